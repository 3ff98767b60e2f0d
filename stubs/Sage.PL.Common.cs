// Stand-in for the platform's common libraries (Sage.PL.Common.*, Sage.PL.AssemblyResolver,
// Sage.PL.Database.Interfaces), which are not served here: the bootstrapper base, the windows and
// helpers that the shell navigator uses, and the services that the bootstrapper registers.
namespace Sage.PL.Common.Interfaces {
    using System;

    public interface IApplicationInfo {
        string ModuleCode { get; }
    }

    public interface IProductLineInfo {
        string ProductLine { get; }
    }

    public interface ITraceLogger {
        void LogException(Exception exception);
    }

    public interface IModulesExtender {
        void PostInitializeModules();
    }

    public interface IFilterable {
        void SetFilter(string filter);
    }

    public interface ISettingsService { }
    public interface IRuntimeContext { }
    public interface IApplicationFolders { }
    public interface IModulesContainer { }
    public interface IExceptionHandler { }
    public interface IShowMessage { }
    public interface IMainWindowHandleProvider { }
    public interface ICloudAgentConfigService { }
}

namespace Sage.PL.Common.Interfaces.LoginDetails {
    using System.Security;

    public interface ILoginDetails {
        string Login { get; }
        SecureString Password { get; }
        bool IsIntegrated { get; }
    }
}

namespace Sage.PL.Common.Interfaces.OrganizationUnits {
    public interface IBusinessLine { }
}

namespace Sage.PL.Common.Business.HttpClientFacade {
    public interface IHttpClientFacade { }
    public class HttpClientFacade : IHttpClientFacade { }
}

namespace Sage.PL.Database.Interfaces {
    using System.Security;

    public class DatabaseLoginDetails {
        public DatabaseLoginDetails(SecureString password, string login, string location, string databaseName, string companyName, bool isIntegrated) {
            Password = password;
            Login = login;
            Location = location;
            DatabaseName = databaseName;
            CompanyName = companyName;
            IsIntegrated = isIntegrated;
        }

        public SecureString Password { get; }
        public string Login { get; }
        public string Location { get; }
        public string DatabaseName { get; }
        public string CompanyName { get; }
        public bool IsIntegrated { get; }
    }
}

namespace Sage.PL.AssemblyResolver {
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;

    /// <summary>
    /// Resolves the assemblies that the program does not find beside itself from the folders listed
    /// in AssemblyResolver.xml beside the program, one element a folder.
    /// </summary>
    public static class AssemblyResolver {
        public static void Setup() {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var folders = XDocument.Load(Path.Combine(baseDirectory, "AssemblyResolver.xml")).Root.Elements()
                .Select(e => Path.Combine(baseDirectory, e.Value.Trim())).ToList();
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => {
                var fileName = new AssemblyName(args.Name).Name + ".dll";
                var path = folders.Select(f => Path.Combine(f, fileName)).FirstOrDefault(File.Exists);
                return path == null ? null : Assembly.LoadFrom(path);
            };
        }
    }
}

namespace Sage.PL.Common.Application {
    using System.ComponentModel;
    using System.Diagnostics;
    using Prism.Ioc;
    using Prism.Unity;
    using Sage.PL.App.Interfaces;
    using Sage.PL.App.Interfaces.Enums;
    using Sage.PL.Common.Interfaces;
    using Sage.PL.Users.Interfaces;
    using Sage.PL.OnlineLicencing.Interfaces;
    using Unity;

    public abstract class CommonSessionAwareBootstrapper : PrismBootstrapper {
        protected IProductLineInfo productLineInfo;
        protected ApplicationInfo applicationInfo;

        protected virtual TraceSource TraceSource { get; set; }

        protected override void RegisterTypes(IContainerRegistry containerRegistry) {
            containerRegistry.RegisterSingleton<ISettingsService, SettingsService>();
            containerRegistry.RegisterInstance<ITraceLogger>(new TraceLogger(TraceSource));
        }
    }

    public class ApplicationInfo : IApplicationInfo, IProductLineInfo {
        public string ProductLine { get; set; }
        public string ModuleCode { get; set; }
    }

    public class TraceLogger : ITraceLogger {
        private readonly TraceSource _traceSource;

        public TraceLogger(TraceSource traceSource) {
            _traceSource = traceSource;
        }

        public void LogException(System.Exception exception) => _traceSource.TraceEvent(TraceEventType.Error, 0, exception.ToString());
    }

    public class AppStateManager : IAppStateManager {
        private AppStates _appState;

        public event PropertyChangedEventHandler PropertyChanged;

        public AppStates AppState {
            get => _appState;
            set {
                _appState = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AppState)));
            }
        }
    }

    public class RuntimeContext : IRuntimeContext {
        public RuntimeContext(IUnityContainer container, bool isMainApplication) { }
    }

    public class SettingsService : ISettingsService { }
    public class UsersModuleRunParams : IUsersModuleRunParams { }
    // Grants nothing: the platform's licence administration is not here.
    public class LicenceAdminApp : ILicencesAdminApp { }
}

namespace Sage.PL.Common.Application.Services {
    using Sage.PL.Common.Interfaces;

    /// <summary>No module here has work to do after all modules are initialized.</summary>
    public class ModulesExtender : IModulesExtender {
        public void PostInitializeModules() { }
    }

    public class ApplicationFolders : IApplicationFolders { }
    public class ModulesContainer : IModulesContainer { }
    public class ExceptionHandler : IExceptionHandler { }
    public class CloudAgentConfigService : ICloudAgentConfigService { }
}

namespace Sage.PL.Common.Tools {
    using System;
    using Sage.PL.Common.Interfaces.OrganizationUnits;

    public static class MemoryCleanupHelper {
        public static void Collect(bool waitForPendingFinalizers) {
            GC.Collect();
            if(waitForPendingFinalizers) {
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }
    }

    public class SetableBussinesLine : IBusinessLine {
        public SetableBussinesLine(string name) { }
    }
}

namespace Sage.PL.Common.Styles.Generic.Behaviors {
    using System.Collections.Generic;
    using System.Windows.Input;

    /// <summary>Where the online help of the windows points.</summary>
    public static class HelpProvider {
        public static bool OnlineHelp { get; set; }
        public static string ModuleCode { get; set; }
        public static string ProductLine { get; set; }
        public static string ModuleVersion { get; set; }
    }

    /// <summary>The platform's theme is not here: the windows keep the system's look.</summary>
    public static class Styles {
        public static void SetApplicationSageTheme() { }
    }

    /// <summary>A modal window shows the normal cursor; the wait cursor comes back after it.</summary>
    public static class WaitCursorCore {
        private static readonly Stack<Cursor> SavedCursors = new Stack<Cursor>();

        public static void BeforeShowDialog() {
            SavedCursors.Push(Mouse.OverrideCursor);
            Mouse.OverrideCursor = null;
        }

        public static void AfterShowDialog() {
            if(SavedCursors.Count > 0)
                Mouse.OverrideCursor = SavedCursors.Pop();
        }
    }
}

namespace Sage.PL.Common.Controls {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Xpf.Core;
    using Sage.PL.Common.Interfaces;

    public class ControlParams {
        public Size DesiredSize { get; set; } = Size.Empty;
        public string Title { get; set; }
    }

    public interface IHasControlParams {
        ControlParams ControlParams { get; }
    }

    public interface IDialogResultInform {
        event Action<bool?> DialogResultSet;
    }

    public class BaseWindow : DXWindow {
        public Control InnerControl { get => Content as Control; set => Content = value; }
    }

    public class CommonWindow : DXWindow {
        public Control InnerControl { get => Content as Control; set => Content = value; }
        public ISettingsService SettingsService { get; set; }
    }
}

namespace Sage.PL.Common.Wpf {
    using Sage.PL.Common.Interfaces;

    public class DXShowMessage : IShowMessage { }
    public class MainWindowHandleProvider : IMainWindowHandleProvider { }
}

namespace Sage.PL.Common.Wpf.Extensions {
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public static class IconExtensions {
        public static ImageSource ToImageSource(this Icon icon) =>
            Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
    }

    public static class ViewHelper {
        /// <summary>What a view calls to close itself.</summary>
        public static readonly DependencyProperty CloseActionProperty =
            DependencyProperty.RegisterAttached("CloseAction", typeof(Action), typeof(ViewHelper));

        public static void SetCloseAction(DependencyObject view, Action closeAction) => view.SetValue(CloseActionProperty, closeAction);
    }
}

namespace Sage.PL.Common.Wpf.ViewModel {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    public abstract class ViewModelBase : INotifyPropertyChanged {
        private static readonly List<WeakReference> Instances = new List<WeakReference>();

        protected ViewModelBase() {
            lock(Instances)
                Instances.Add(new WeakReference(this));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public static int InstancesCount {
            get {
                lock(Instances) {
                    Instances.RemoveAll(i => !i.IsAlive);
                    return Instances.Count;
                }
            }
        }

        public static void ReportExistingVModels() {
            lock(Instances)
                foreach(var instance in Instances)
                    if(instance.Target != null)
                        Trace.WriteLine(instance.Target.GetType().FullName);
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
