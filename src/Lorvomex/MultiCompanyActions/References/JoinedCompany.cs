namespace Lorvomex.MultiCompanyActions.References {
    /// <summary>A company joined to the product: where its database is, and its name.</summary>
    public class JoinedCompany {
        public string Location { get; set; }
        public string DatabaseName { get; set; }
        public string CompanyName { get; set; }
    }
}
