namespace Lorvomex.MultiCompanyActions.Application.Services {
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Lorvomex.Common.DAL;
    using Lorvomex.Common.Subjects.Interfaces;
    using Lorvomex.MultiCompanyActions.Application.ViewModels;
    using Lorvomex.MultiCompanyActions.Application.Views;
    using Prism.Ioc;
    using Prism.Modularity;
    using Sage.PL.Administration.Interfaces.Services;
    using Sage.PL.App.Interfaces.Navigation;

    public class MultiCompanyService : IMultiCompanyServiceShowWizard {
        private readonly IContainerExtension _container;
        private readonly ICompanyService _companyService;
        private readonly IMultiCompanyDatabaseCMN _database;
        private readonly IShellNavigator _shellNavigator;

        public MultiCompanyService(IContainerExtension container, ICompanyService companyService, IMultiCompanyDatabaseCMN database, IShellNavigator shellNavigator) {
            _container = container;
            _companyService = companyService;
            _database = database;
            _shellNavigator = shellNavigator;
        }

        /// <summary>
        /// Initializes the modules of the additional assemblies with the application's container,
        /// then shows the wizard over the companies of the registry.
        /// </summary>
        public void ShowWizard(List<ICompanyInfo> companies, List<string> actionList, IEnumerable<AssemblyName> additionalModules, string actionName, string userName = null, string dataBaseName = null) {
            // A null module list counts as empty. Only concrete IModule types are taken, so
            // interfaces and abstract bases are skipped. The query is lazy, so an assembly that
            // fails to load throws in the loop below, before the wizard is shown.
            var moduleTypes = (additionalModules ?? Enumerable.Empty<AssemblyName>()).SelectMany(a => Assembly.Load(a).GetTypes())
                .Where(t => typeof(IModule).IsAssignableFrom(t) && !t.IsAbstract);
            foreach(var moduleType in moduleTypes) {
                // Each module is built by the container, then registers into it and initializes,
                // in that order. Calling ShowWizard again repeats this for the same assemblies.
                var module = (IModule)_container.Resolve(moduleType);
                module.RegisterTypes(_container);
                module.OnInitialized(_container);
            }

            // The view model gets the full company registry alongside the companies passed in.
            var viewModel = new MultiCompanyWizardViewModel(_database, _companyService.GetCompanyInfoCollection(), companies, actionList, actionName, userName, dataBaseName);
            _shellNavigator.ShowDialog(new MultiCompanyWizardView { DataContext = viewModel }, "Akcje wielofirmowe");
        }
    }
}
