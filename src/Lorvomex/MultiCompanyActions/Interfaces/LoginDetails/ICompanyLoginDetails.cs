namespace Lorvomex.MultiCompanyActions.Interfaces.LoginDetails {
    using Sage.PL.Common.Interfaces.LoginDetails;

    /// <summary>The administrator's credentials for a company database.</summary>
    public interface ICompanyLoginDetails : ILoginDetails {
    }
}
