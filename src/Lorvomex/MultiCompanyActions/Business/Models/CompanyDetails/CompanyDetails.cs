namespace Lorvomex.MultiCompanyActions.Business.Models.CompanyDetails {
    /// <summary>
    /// A plain settable holder; both values stay null until assigned.
    /// </summary>
    public class CompanyDetails {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
    }
}
