namespace Lorvomex.MultiCompanyActions.References.CompanyScope.Interfaces {
    public interface ICompanyScopeFactory {
        /// <summary>
        /// CompanyScopeFactory returns a new scope on every call.
        /// </summary>
        ICompanyScope CreateCompanyScope();
    }
}
