namespace Lorvomex.MultiCompanyActions.References {
    using System.Collections.Generic;
    using System.Linq;
    using Lorvomex.MultiCompanyActions.References.Interfaces;
    using Sage.PL.Administration.Interfaces.Services;

    /// <summary>The joined companies are those of the platform's company registry.</summary>
    public class JoinedCompaniesManager : IJoinedCompaniesManager {
        private readonly ICompanyService _companyService;

        public JoinedCompaniesManager(ICompanyService companyService) {
            _companyService = companyService;
        }

        public IEnumerable<JoinedCompany> GetJoinedCompanies() {
            // The registry is read once per call, but the mapping is lazy. Each enumeration builds
            // new JoinedCompany objects, with ServerName as Location.
            return _companyService.GetCompanyInfoCollection()
                .Select(c => new JoinedCompany { Location = c.ServerName, DatabaseName = c.DatabaseName, CompanyName = c.CompanyName });
        }
    }
}
