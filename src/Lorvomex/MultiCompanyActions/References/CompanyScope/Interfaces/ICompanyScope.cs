namespace Lorvomex.MultiCompanyActions.References.CompanyScope.Interfaces {
    using System;
    using Lorvomex.MultiCompanyActions.Interfaces.LoginDetails;
    using Sage.PL.Database.Interfaces;

    /// <summary>
    /// Disposable; whoever gets a scope from the factory disposes it.
    /// </summary>
    public interface ICompanyScope : IDisposable {
        void Start(DatabaseLoginDetails databaseLoginDetails, ICompanyLoginDetails companyLoginDetails, bool exclusive);
    }
}
