namespace Lorvomex.MultiCompanyActions.References.CompanyScope {
    using Lorvomex.Common.DAL;
    using Lorvomex.MultiCompanyActions.References.CompanyScope.Interfaces;

    public class CompanyScopeFactory : ICompanyScopeFactory {
        private readonly IMultiCompanyDatabaseCMN _database;

        public CompanyScopeFactory(IMultiCompanyDatabaseCMN database) {
            _database = database;
        }

        public ICompanyScope CreateCompanyScope() {
            // Each call gives a new scope over the same database object. The factory keeps no
            // reference, so the caller disposes it.
            return new CompanyScope(_database);
        }
    }
}
