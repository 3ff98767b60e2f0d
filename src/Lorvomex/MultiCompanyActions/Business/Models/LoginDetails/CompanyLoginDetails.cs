namespace Lorvomex.MultiCompanyActions.Business.Models.LoginDetails {
    using System.Security;
    using Lorvomex.MultiCompanyActions.Interfaces.LoginDetails;

    public class CompanyLoginDetails : ICompanyLoginDetails {
        public CompanyLoginDetails(string login, SecureString password, bool isIntegrated) {
            Login = login;
            // The SecureString is stored by reference, so disposing it elsewhere affects this
            // object too.
            Password = password;
            IsIntegrated = isIntegrated;
        }

        public string Login { get; }
        public SecureString Password { get; }
        public bool IsIntegrated { get; }
    }
}
