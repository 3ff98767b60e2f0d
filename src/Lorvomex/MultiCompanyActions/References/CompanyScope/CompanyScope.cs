namespace Lorvomex.MultiCompanyActions.References.CompanyScope {
    using Lorvomex.Common.DAL;
    using Lorvomex.MultiCompanyActions.Interfaces.LoginDetails;
    using Lorvomex.MultiCompanyActions.References.CompanyScope.Interfaces;
    using Sage.PL.Database.Interfaces;

    /// <summary>
    /// A session in one company database: Start logs in and lets the login's error through as it
    /// is, Dispose ends the session.
    /// </summary>
    public class CompanyScope : ICompanyScope {
        private readonly IMultiCompanyDatabaseCMN _database;

        public CompanyScope(IMultiCompanyDatabaseCMN database) {
            _database = database;
        }

        public void Start(DatabaseLoginDetails databaseLoginDetails, ICompanyLoginDetails companyLoginDetails, bool exclusive) {
            _database.Login(databaseLoginDetails, companyLoginDetails);
        }

        public void Dispose() {
            _database.Logout();
        }
    }
}
