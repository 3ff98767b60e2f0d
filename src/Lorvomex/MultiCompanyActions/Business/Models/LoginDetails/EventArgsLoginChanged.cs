namespace Lorvomex.MultiCompanyActions.Business.Models.LoginDetails {
    using System;
    using Sage.PL.Common.Interfaces.LoginDetails;

    /// <summary>
    /// The credentials entered in the login window; Close closes the window that raised it.
    /// </summary>
    public class EventArgsLoginChanged : EventArgs {
        private readonly Action _close;

        public EventArgsLoginChanged(ILoginDetails loginDetails, Action close) {
            LoginDetails = loginDetails;
            _close = close;
        }

        public ILoginDetails LoginDetails { get; }

        public void Close() {
            _close();
        }
    }
}
