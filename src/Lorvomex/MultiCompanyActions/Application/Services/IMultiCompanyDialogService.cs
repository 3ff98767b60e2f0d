namespace Lorvomex.MultiCompanyActions.Application.Services {
    using System;
    using Lorvomex.MultiCompanyActions.Business.Models.LoginDetails;

    public interface IMultiCompanyDialogService {
        /// <summary>
        /// The entered credentials come back through this handler, not as a return value.
        /// </summary>
        void GetAdminCredentials(EventHandler<EventArgsLoginChanged> loginChanged);
    }
}
