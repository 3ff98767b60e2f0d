/*
 * Runs a single-instance WPF host that reads a base64-encoded JSON request file named by the first
 * command-line argument, then opens the multi-company actions wizard through the bootstrapper's
 * container. Main sets up the assembly resolver before the App is built. The Startup handler takes
 * a named mutex, installs a hidden main window, parses and deletes the request file, then picks
 * one of two paths. Without a database name it runs the bootstrapper at once and shows the wizard
 * for the requested companies. With one it asks for administrator credentials, and a chain of
 * login-changed handlers stores them, closes the dialog and opens the wizard inside a company
 * scope.
 */
namespace Lorvomex.MultiCompanyActions.HostApplication {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using Sage.PL.AssemblyResolver;
    using Lorvomex.Common.Application;
    using Lorvomex.Common.DAL;
    using Lorvomex.Common.Subjects.Interfaces;
    using Lorvomex.MultiCompanyActions.Application.Services;
    using Lorvomex.MultiCompanyActions.Business.Models.LoginDetails;
    using Lorvomex.MultiCompanyActions.Business.Models.MultiCompanyParameters;
    using Lorvomex.MultiCompanyActions.Business.Models.CompanyDetails;
    using Lorvomex.MultiCompanyActions.Business.Utils;
    using System.Threading.Tasks;
    using System.Threading;
    using Sage.PL.Common.Interfaces;
    using System.Windows.Threading;
    using System.Reflection;
    using DevExpress.Xpf.Core.Native;
    using Sage.PL.Database.Interfaces;
    using Lorvomex.MultiCompanyActions.Interfaces.LoginDetails;
    using Sage.PL.Common.Interfaces.LoginDetails;
    using Lorvomex.MultiCompanyActions.References.CompanyScope.Interfaces;
    using Lorvomex.MultiCompanyActions.References.Interfaces;
    using Newtonsoft.Json;
    using Sage.PL.Administration.Interfaces.Services;
    using Sage.PL.Common.Controls;
    using Prism.Ioc;
    using Sage.PL.Administration.Interfaces;
    using System.Globalization;
    using Sage.PL.Common.Styles.Generic.Behaviors;

    public partial class App : Application {

        /// <summary>
        /// Replaced at startup by the result of GetArgumentsFromArgs; when that is null, startup
        /// shuts down before anything else reads this field.
        /// </summary>
        private MultiCompanyArguments _appArguments = new MultiCompanyArguments();
        private ICompanyService _companyService;
        private List<ICompanyInfo> _selectedCompanies;

        public Mutex MaMutex;

        /// <summary>
        /// Raised by the login dialog with the entered credentials; the handlers attached at
        /// startup run in the order they were added.
        /// </summary>
        private event EventHandler<EventArgsLoginChanged> _companyLoginChanged;

        /// <summary>
        /// Static, and filled only when the request lists assembly names, otherwise null; only the
        /// standard wizard path passes it on, and the login path passes null instead.
        /// </summary>
        private static IEnumerable<AssemblyName> _additionalModulesToLoad;

        /// <summary>
        /// Set by CompanyLoginChanged; while it is null, ShowWizardWithLoginPopup opens nothing.
        /// </summary>
        ICompanyLoginDetails companyLoginDetails;

        [STAThread]
        public static void Main() {
            // Runs before the App is constructed, so the resolver is in place before types from
            // the referenced assemblies are loaded.
            SetupAssemblyResolver();
            var app = new App();
            app.InitializeComponent();
            app.Run();
        }

        public App() {
            // Sets pl-PL as the default culture and UI culture for threads that do not set their
            // own.
            var culture = new CultureInfo("pl-PL");
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Styles.SetApplicationSageTheme();
            Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);

            Startup += (app, startupArgs) => {
                // Only the first copy creates and owns this named mutex; a later copy gets
                // createdNew false, shows the message and shuts down without reading its
                // request file.
                MaMutex = new Mutex(true, "MultiCompanyActionMutex", out Boolean createdNew);
                if(!createdNew) {
                    MessageBox.Show("Okno akcji wielofirmowych jest już otwarte!");
                    Shutdown();
                    return;
                }
                SetMainWindow();
                // Missing arguments or an unreadable request file yield null here, which the next
                // check turns into a message and a shutdown.
                _appArguments = GetArgumentsFromArgs(startupArgs.Args);

                if(_appArguments == null || string.IsNullOrEmpty(_appArguments.ActionName)) {
                    MessageBox.Show("Nie udało się odtworzyć żądania.");
                    Shutdown();
                    return;
                }
                try {
                    var bootstrapper = new Bootstrapper(_appArguments);
                    // A null DataBaseName selects the standard path; any other value selects the
                    // credential-prompt path for that database.
                    if(_appArguments.DataBaseName == null) {
                        bootstrapper.Run();
                        bootstrapper.Container.Resolve<IModulesExtender>().PostInitializeModules();
                        SetCompanyService(bootstrapper);
                        FApplication.Info.AdministrationModule = true;
                        FModulesVersions.VerifySystemVersion = true;
                        ShowWizardStandardWindow(bootstrapper);
                    } else {
                        // Order matters: credentials are stored first, the dialog is closed
                        // second, and the wizard handler last reads the stored credentials.
                        _companyLoginChanged += (o, eArgs) => CompanyLoginChanged(o, eArgs);

                        _companyLoginChanged += (o, eArgs) => eArgs.Close();

                        _companyLoginChanged += (o, eArgs) => ShowWizardWithLoginPopup(bootstrapper);

                        // The bootstrapper run is queued to the UI dispatcher from a pool task, so
                        // it is not executed inline before the login window is requested.
                        Task.Factory.StartNew(() => {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                bootstrapper.Run();
                                bootstrapper.Container.Resolve<IModulesExtender>().PostInitializeModules();
                            }));
                        });
                        var dialogService = new MultiCompanyDialogService();
                        FApplication.Info.AdministrationModule = true;
                        ShowCompanyLoginWindow(dialogService);
                    }
                } finally {
                    // ReleaseMutex throws when the current thread does not own the mutex; the
                    // empty catch lets Dispose and the nulling still run.
                    try {
                        MaMutex.ReleaseMutex();
                    } catch {

                    }
                    MaMutex.Dispose();
                    MaMutex = null;
                }
                // Reached once the chosen path returns, so the process ends after the wizard or
                // login calls come back.
                Shutdown();
            };
        }
        

        /// <summary>
        /// Registers an invisible, zero-sized, taskbar-less window as MainWindow so nothing is
        /// displayed; the Loaded handler hides it again if it is ever shown.
        /// </summary>
        private void SetMainWindow() {
            var mainWindow = new Window { 
                Visibility = Visibility.Hidden,
                ShowInTaskbar = false,
                Width = 0,
                Height = 0
            };
            mainWindow.Loaded += (s, e) => {
                mainWindow.Visibility = Visibility.Hidden;
            };
            Current.MainWindow = mainWindow;
        }

        private void CompanyLoginChanged(object o, EventArgsLoginChanged eventArgsLoginChanged) {
            companyLoginDetails = new CompanyLoginDetails(eventArgsLoginChanged.LoginDetails.Login, eventArgsLoginChanged.LoginDetails.Password, eventArgsLoginChanged.LoginDetails.IsIntegrated);
        }

        private void SetCompanyService(Bootstrapper bootstrapper) {
            // With CompanyList null or empty, _selectedCompanies stays null and is passed as null
            // to the wizard. A request entry (S1, DB1) keeps only the company whose ServerName is
            // S1 and whose DatabaseName is DB1.
            if(_appArguments.CompanyList != null && _appArguments.CompanyList.Count() > 0) {
                _companyService = bootstrapper.Container.Resolve<ICompanyService>();
                var data = _companyService.GetCompanyInfoCollection();
                _selectedCompanies = data.Where(c => _appArguments.CompanyList.Any(d => d.ServerName == c.ServerName && d.DatabaseName == c.DatabaseName)).ToList();
            }
        }

        private void ShowWizardStandardWindow(Bootstrapper bootstrapper) {
            bootstrapper.Container.Resolve<IMultiCompanyServiceShowWizard>()
                   .ShowWizard(_selectedCompanies, _appArguments.actionList, _additionalModulesToLoad, _appArguments.ActionName);
        }

        private void ShowWizardWithLoginPopup(Bootstrapper bootstrapper) {
            // The scope is disposed when this block ends, after the wizard call has returned or
            // failed.
            using(ICompanyScope companyScope = bootstrapper.Container.Resolve<ICompanyScopeFactory>().CreateCompanyScope()) {
                if(companyLoginDetails != null) {
                    try {
                        var databaseLoginDetails = CreateDatabaseLoginDetails(bootstrapper.Container.Resolve<IJoinedCompaniesManager>(), _appArguments.DataBaseName);
                        companyScope.Start(databaseLoginDetails, companyLoginDetails, false);
                        var multiCompanyService = bootstrapper.Container.Resolve<IMultiCompanyServiceShowWizard>();

                        // Invoke runs ShowWizard on the UI thread and waits for it, passing an
                        // empty company list, no extra modules, and the user and database from the
                        // request.
                        Application.Current.Dispatcher.Invoke(() =>
                            multiCompanyService.ShowWizard(new List<ICompanyInfo>(), _appArguments.actionList,
                        null,
                        _appArguments.ActionName,
                        _appArguments.UserName,
                        _appArguments.DataBaseName)
                        );
                    } catch(Exception ex) {
                        // Known login-failure texts map to a bad-credentials message, and an exact
                        // admin-rights text maps to a no-permission message; matching is on
                        // message text only.
                        if(ex.Message.Contains("Błąd logowania") || ex.Message.Contains("Operacja zakończona błędem: LoadData->DAL: Przetwarzanie komendy 'SCTReservedCommandRead'->DAL: Wykonywanie komendy 'SCTReservedCommandRead', CDALRequest_Prepared.ConfigData->Niepoprawne parametry połączeniowe do bazy danych. ") || ex.Message.Contains("Wprowadzono nieprawidłowy login lub hasło") || ex.Message.Contains("Wprowadzono nieprawidłowy login lub hasło.")) {
                            MessageBox.Show("Podano błędne poświadczenia administratora.", "Akcje wielofirmowe", MessageBoxButton.OK, MessageBoxImage.Error);
                        } else if(ex.Message.Equals("Zalogowanie do modułu wymaga uprawnień administratora Systemu Lorvomex")) {
                            MessageBox.Show("Użytkownik nie posiada uprawnień administratora.", "Akcje wielofirmowe", MessageBoxButton.OK, MessageBoxImage.Error);
                        } else {
                            // Only unrecognised errors are logged before their raw message is
                            // shown.
                            bootstrapper.Container.Resolve<ITraceLogger>().LogException(ex);
                            MessageBox.Show(ex.Message, "Akcje wielofirmowe", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }
        }

        private void ShowCompanyLoginWindow(IMultiCompanyDialogService dialogService) {
            // The event's current delegate is passed, with all three handlers already attached; a
            // delegate is immutable, so handlers added afterwards would not be called through this
            // copy.
            dialogService.GetAdminCredentials(_companyLoginChanged);
        }

        private DatabaseLoginDetails CreateDatabaseLoginDetails(IJoinedCompaniesManager companyManager, string dataBaseName) {
            // SingleOrDefault throws when two joined companies share the database name; with no
            // match, company is null and the next line throws, which ShowWizardWithLoginPopup
            // reports in its generic branch.
            var company = companyManager.GetJoinedCompanies().SingleOrDefault(c => c.DatabaseName == dataBaseName);
            return new DatabaseLoginDetails(SecureStringUtils.StringToSecureString(""), null, company.Location, company.DatabaseName, company.CompanyName, false);
        }

        private MultiCompanyArguments GetArgumentsFromArgs(string[] args) {
            MultiCompanyArguments arguments = null;
            try {
                var encodedArguments = "";
                // With no arguments, args[0] throws inside the try, the delete in finally fails
                // the same way and is swallowed, and null is returned.
                using(var stream = File.OpenRead(args[0]))
                    encodedArguments = stream.ReadToString();

				// Decodes base64 and then JSON; a JSON literal null leaves arguments null, so the
				// next line throws into the catch.
				arguments = JsonConvert.DeserializeObject<MultiCompanyArguments>(Base64Utils.Base64Decode(encodedArguments));
				if (arguments.AssemblyNames != null && arguments.AssemblyNames.Count() > 0) {
					_additionalModulesToLoad = arguments.AssemblyNames.Select(x => new AssemblyName(x)).ToList();
				}
			} catch(Exception ex) {
                MessageBox.Show(ex.ToString());
            } finally {
                try {
                    // The request file is deleted whether parsing succeeded or not, so each file
                    // is read at most once.
                    File.Delete(args[0]);
                } catch(Exception) { }
            }
            return arguments;
        }

        void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
            // Handled is left false, so after the message the exception continues on WPF's
            // unhandled path.
            MessageBox.Show(e.Exception.ToString());
        }

        private static bool ShouldRunAssemblyResolver() {
            // Looks for AssemblyResolver.xml in the directory of the executable path given as the
            // first command-line element.
            return File.Exists(
                Path.Combine(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]), "AssemblyResolver.xml"));
        }

        private static void SetupAssemblyResolver() {
            if(ShouldRunAssemblyResolver()) {
                AssemblyResolver.Setup();
            }
        }
    }
}
