/*
 * Sets up the host application for multi-company actions on Prism with Unity. The constructor
 * takes the product line, module code and action name from the arguments, sets up online help for
 * known module codes, and records whether the action is a database conversion. The framework calls
 * CreateShell, CreateModuleCatalog and RegisterTypes on this instance after construction, so the
 * state set in the constructor is ready before they run. The database-conversion flag adds two
 * extra modules to the catalog and three message and permission services to the container.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;

using DevExpress.Xpf.Core;

using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;

using Sage.PL.Administration.Interfaces.Services;
using Sage.PL.AssemblyResolver;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.Navigation;
using Sage.PL.Common.Application;
using Sage.PL.Common.Application.Services;
using Sage.PL.Common.Business.HttpClientFacade;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.OrganizationUnits;
using Sage.PL.Common.Tools;
using Sage.PL.Common.Wpf;
using Sage.PL.Company.ApplicationLayer.Services;
using Sage.PL.Company.Interfaces.Services;
using Sage.PL.Database;
using Sage.PL.OnlineLicencing.Interfaces;
using Sage.PL.Users.Interfaces;
using Sage.PL.Users.Interfaces.Repositories;
using Sage.PL.Users.Interfaces.Services;

using Lorvomex.Common.Application;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Subjects.Services;
using Lorvomex.MultiCompanyActions.Application.Services;
using Lorvomex.MultiCompanyActions.Business;
using Lorvomex.MultiCompanyActions.Business.Models.MultiCompanyParameters;
using Lorvomex.MultiCompanyActions.Enums.Actions;
using Lorvomex.MultiCompanyActions.Interfaces;
using Lorvomex.MultiCompanyActions.Module;
using Lorvomex.MultiCompanyActions.References.CompanyScope;
using Lorvomex.PL.Common.eArchive.Module;

using Unity;

using MultiCompanyActions;

using MultiDatabaseCMN = Lorvomex.Common.DAL.MultiDatabaseCMN;

namespace Lorvomex.MultiCompanyActions.HostApplication
{
   public class Bootstrapper : CommonSessionAwareBootstrapper
   {
      /// <summary>
      /// Set once in the constructor and read later by CreateModuleCatalog and RegisterTypes.
      /// </summary>
      private bool _isActionDbUpgrade;
      private readonly TraceSource _traceSource = new TraceSource("MultiCompany");
      /// <summary>
      /// The getter always returns the local "MultiCompany" source; a value assigned goes only to
      /// the base property and does not change what the getter returns.
      /// </summary>
      protected override TraceSource TraceSource { get => _traceSource; set => base.TraceSource = value; }

      /// <summary>
      /// Parametry nadmiarowe (podobieństwo do konstruktora dla d1 licencyjnego) sa uzasadnione ew. przyszłościową hermetyzacją parametrów.
      /// </summary>
      public Bootstrapper(MultiCompanyArguments args)
      {
         // Both fields hold the same ApplicationInfo instance, which the IProductLineInfo and
         // IApplicationInfo registrations hand out later.
         this.productLineInfo = applicationInfo = new ApplicationInfo()
         {
            ProductLine = args.SageProductLine,
            ModuleCode = args.ModuleCode,
         };
         this.InitHelpProvider(args.ModuleCode);

         // Only the database conversion action turns on the extra modules and services; every
         // other action name leaves the flag false.
         _isActionDbUpgrade = args.ActionName == ActionNames.DatabaseConversion.Name;
         FApplication.Info.AdministrationModule = true;
      }

      private void InitHelpProvider(String moduleCode)
      {
         // Dots in the readable core version become underscores, so a version read as 2.1 becomes
         // 2_1.
         var versionForUrl = SCTUtility.GetReadableVersion(SCTUtility.GetCoreVersion()).Replace('.', '_');

         // Upper-casing and trimming let input such as " adm" match the "ADM" case below.
         moduleCode = moduleCode.ToUpperInvariant().Trim();
         // ADM gets the ERP product line and the real version; FKF, HMF and STF share module "s50"
         // with "-" as version; any other code leaves the help provider unchanged.
         switch (moduleCode)
         {
            case "ADM":
               InitHelpProvider("ADM", "ERP", versionForUrl);
               break;
            case "FKF":
               InitHelpProvider("s50", "fk" + "50c", "-");
               break;
            case "HMF":
               InitHelpProvider("s50", "hm" + "50c", "-"); //Nazwa z grubsza
               break;
            case "STF":
               InitHelpProvider("s50", "st" + "50c", "-");
               break;
            default:
               break;
         }
      }

      /// <summary>
      /// Writes static HelpProvider properties, so the settings apply to the whole process rather
      /// than to one window.
      /// </summary>
      private void InitHelpProvider(String module, String productLine, String versionForUrl)
      {
         Sage.PL.Common.Styles.Generic.Behaviors.HelpProvider.OnlineHelp = true;
         Sage.PL.Common.Styles.Generic.Behaviors.HelpProvider.ModuleCode = module;
         Sage.PL.Common.Styles.Generic.Behaviors.HelpProvider.ProductLine = productLine;
         Sage.PL.Common.Styles.Generic.Behaviors.HelpProvider.ModuleVersion = versionForUrl;
      }

      protected override DependencyObject CreateShell()
      {
         // The shell is a hidden, zero-size window with no taskbar entry.
         var mainWindow = new Window
         {
            Visibility = Visibility.Hidden,
            ShowInTaskbar = false,
            Width = 0,
            Height = 0
         };
         // Sets Hidden again once the window has loaded, so it stays invisible even if something
         // shows it during startup.
         mainWindow.Loaded += (s, e) =>
         {
            mainWindow.Visibility = Visibility.Hidden;
         };
         // The window icon is picked from the module code given in the constructor.
         MCShellNavigator.UpdateIcon(mainWindow, this.applicationInfo.ModuleCode);
         return mainWindow;
      }

      protected override IModuleCatalog CreateModuleCatalog()
      {
         // The base catalog comes first; the modules below are added on top of it.
         IModuleCatalog moduleCatalog = base.CreateModuleCatalog();

         moduleCatalog.AddModule(typeof(Sage.PL.CMNLibs.Module.CMNLibsModule));
         moduleCatalog.AddModule(typeof(Sage.PL.Database.SQL.Module.DatabaseSQLModule));
         moduleCatalog.AddModule(typeof(Sage.PL.Administration.SQL.Module.AdministrationSQLModule));
         moduleCatalog.AddModule(typeof(eArchiveModule));
         moduleCatalog.AddModule(typeof(Sage.PL.Users.Module.UsersSQLModule));
         moduleCatalog.AddModule(typeof(Sage.PL.Company.SQL.Module.CompanySQLModule));
         moduleCatalog.AddModule(typeof(Sage.PL.LockService.Module.LockServiceModule));
         moduleCatalog.AddModule(typeof(Sage.PL.OnlineLicencing.SQL.Module.OnlineLicencingSQLModule));
         moduleCatalog.AddModule(typeof(MultiCompanyActionsModule));
         // The contact manager and BI registration modules load only for the database conversion
         // action.
         if (_isActionDbUpgrade)
         {
            moduleCatalog.AddModule(typeof(Contacts.Module.ContactManagerRegistrationModule));
            moduleCatalog.AddModule(typeof(Sage.PL.Forte.BI.Module.BIRegistrationModule));
         }
         return moduleCatalog;
      }

      protected override void RegisterTypes(IContainerRegistry containerRegistry)
      {
         base.RegisterTypes(containerRegistry);
         var container = containerRegistry.GetContainer();

         new RuntimeContext(container, true);

         //Services
         containerRegistry.RegisterInstance<IRuntimeContext>(new RuntimeContext(container, true));

         // Registered as a singleton with a factory, so the run parameters are built once, from
         // the module code, on first resolve.
         containerRegistry.RegisterSingleton<Sage.PL.CMNLibs.Interfaces.ICMNLibsRunParams>(CreateCmnLibsRunParams);
         containerRegistry.Register<IShellNavigator, MCShellNavigator>();

         containerRegistry.Register<IApplicationFolders, ApplicationFolders>();
         containerRegistry.Register<IModulesExtender, ModulesExtender>();
         containerRegistry.RegisterSingleton<IModulesContainer, ModulesContainer>();
         containerRegistry.RegisterSingleton<IHttpClientFacade, HttpClientFacade>();

         // The factories return the fields set in the constructor, so every resolve yields that
         // same ApplicationInfo instance.
         containerRegistry.Register(typeof(IProductLineInfo), () =>
         {
            return productLineInfo;
         });
         containerRegistry.Register(typeof(IApplicationInfo), () =>
         {
            return applicationInfo;
         });
         containerRegistry.RegisterSingleton<IAppStateManager, AppStateManager>();
         //Services
         //Company
         containerRegistry.RegisterSingleton<ICompanyDataService, CompanyDataService>();

         containerRegistry.RegisterSingleton<IUsersModuleRunParams, UsersModuleRunParams>();

         containerRegistry.RegisterSingleton<ILicencesAdminApp, LicenceAdminApp>();
         containerRegistry.Register<IBusinessLine>(CreateBussinesLine);
         containerRegistry.Register<Lorvomex.Common.DAL.IMultiCompanyDatabaseCMN, MultiDatabaseCMN>();

         containerRegistry.Register<IExceptionHandler, ExceptionHandler>();

         containerRegistry.Register<ICompanyDataListService, Sage50cCompanyInfoService>();
         containerRegistry.Register<IMainWindowHandleProvider, MainWindowHandleProvider>();
         containerRegistry.RegisterSingleton<ICloudAgentConfigService, CloudAgentConfigService>();

         // The message display and permission services are registered only for the database
         // conversion action, to match the extra modules added to the catalog.
         if(_isActionDbUpgrade)
         {
            containerRegistry.Register<IShowMessage, DXShowMessage>();
            containerRegistry.Register<IPermissionsRepository, Sage.PL.Users.DAL.Repositories.PermissionsRepository>();
            containerRegistry.RegisterSingleton<IPermissionsManager, Sage.PL.Users.ApplicationLayer.Services.PermissionsManager>();
         }
        
      }

      /// <summary>
      /// Registered without a singleton, so each resolve of IBusinessLine creates a new instance
      /// with the fixed name "Lorvomex ERP".
      /// </summary>
      object CreateBussinesLine()
      {
         return new SetableBussinesLine("Lorvomex ERP");
      }

      /// <summary>
      /// Reads the module code from applicationInfo, which the constructor has already set.
      /// </summary>
      private Sage.PL.CMNLibs.Interfaces.ICMNLibsRunParams CreateCmnLibsRunParams() => new McCmnLibsRunParams(applicationInfo.ModuleCode);
   }
}
