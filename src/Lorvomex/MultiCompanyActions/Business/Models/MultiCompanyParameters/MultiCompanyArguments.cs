namespace Lorvomex.MultiCompanyActions.Business.Models.MultiCompanyParameters {
    using System.Collections.Generic;
    using Lorvomex.MultiCompanyActions.Business.Models.CompanyDetails;

    /// <summary>
    /// The request that the product hands over in the request file, as JSON with the member names.
    /// </summary>
    public class MultiCompanyArguments {
        public string ActionName { get; set; }
        public string DataBaseName { get; set; }
        public string UserName { get; set; }
        public string ModuleCode { get; set; }
        public string SageProductLine { get; set; }
        public List<CompanyDetails> CompanyList { get; set; }
        public List<string> AssemblyNames { get; set; }
        public List<string> actionList { get; set; }
    }
}
