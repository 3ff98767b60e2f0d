namespace Lorvomex.MultiCompanyActions.References.Interfaces {
    using System.Collections.Generic;

    public interface IJoinedCompaniesManager {
        /// <summary>
        /// The sequence may be lazy, so each enumeration may map again.
        /// </summary>
        IEnumerable<JoinedCompany> GetJoinedCompanies();
    }
}
