namespace Lorvomex.MultiCompanyActions.Module {
    using Lorvomex.MultiCompanyActions.Application.Services;
    using Lorvomex.MultiCompanyActions.References;
    using Lorvomex.MultiCompanyActions.References.CompanyScope;
    using Lorvomex.MultiCompanyActions.References.CompanyScope.Interfaces;
    using Lorvomex.MultiCompanyActions.References.Interfaces;
    using Prism.Ioc;
    using Prism.Modularity;

    public class MultiCompanyActionsModule : IModule {
        public void RegisterTypes(IContainerRegistry containerRegistry) {
            // Plain Register gives a new instance on every resolve, so each wizard service, scope
            // factory and manager is fresh.
            containerRegistry.Register<IMultiCompanyServiceShowWizard, MultiCompanyService>();
            containerRegistry.Register<ICompanyScopeFactory, CompanyScopeFactory>();
            containerRegistry.Register<IJoinedCompaniesManager, JoinedCompaniesManager>();
        }

        /// <summary>
        /// Nothing is left to do after registration.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider) {
        }
    }
}
