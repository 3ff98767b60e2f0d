// Stand-in for the platform's application interfaces (Sage.PL.App.Interfaces), which are not served
// here: the shell navigator's contract, the application state and the navigation items.
namespace Sage.PL.App.Interfaces {
    using System.ComponentModel;
    using Sage.PL.App.Interfaces.Enums;

    public interface IAppStateManager : INotifyPropertyChanged {
        AppStates AppState { get; }
    }
}

namespace Sage.PL.App.Interfaces.Enums {
    public enum AppStates {
        UserLoggedOff
    }

    public enum WindowLayoutType {
        Base,
        Common
    }
}

namespace Sage.PL.App.Interfaces.ShowInformation {
    public class ShowInformation {
    }
}

namespace Sage.PL.App.Interfaces.Events {
    using Prism.Events;

    public class ShowInformationEvent : PubSubEvent<ShowInformation.ShowInformation> {
    }
}

namespace Sage.PL.App.Interfaces.Navigation {
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Prism;
    using Sage.PL.App.Interfaces.Enums;
    using Sage.PL.Common.Interfaces;

    public class ShowWindowParams {
    }

    public interface IShellNavigator {
        void RegisterCommand(ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute);
        void AddNavigationItem(string uniqueKey, string title, Action execute, Func<bool> canExecute, Func<bool> isVisible = null, double order = 1000);
        void AddNavigationItem(string uniqueKey, string title, ICommand command, Func<bool> isVisible = null, double order = 1000);
        void AddNavigationItem(string uniqueKey, string group, string title, Action execute, Func<bool> canExecute, Func<bool> isVisible = null, double order = 1000);
        void AddNavigationItem(string uniqueKey, string group, string title, ICommand command, Func<bool> isVisible = null, double order = 1000);
        bool? ShowWindow(UserControl control, string title = null, WindowLayoutType windowLayoutType = WindowLayoutType.Common, bool isSingleInstanceWindow = true);
        bool? ShowDialog(UserControl control, string title = null, WindowLayoutType windowLayoutType = WindowLayoutType.Common);
        TNavi Navigate<TNavi, TView>(string uniqueKey, Func<TNavi> navigationSupplier, Func<TView> viewSupplier)
            where TNavi : class
            where TView : class, IActiveAware;
        TView ShowView<TView>(Func<TView> viewSupplier, bool createNew, object parameter)
            where TView : class, IActiveAware, IFilterable;
        TView ShowView<TView>(Func<TView> viewSupplier, bool createNew = false, Action<TView> showAction = null)
            where TView : class;
        void ShowError(string errorMessage);
        void ShowInfo(string message);
        void ShowCancelEdit(string warningMessage);
        MessageBoxResult AskUser(string question);
        void AddMenuItem(string parentRegionName, MenuItem menuItem, string regionName = null);
        bool? Show(UserControl control, ShowWindowParams showWindowParams);
    }

    /// <summary>
    /// A first-level menu item. Its visibility and whether it can run are evaluated again whenever
    /// the property it listens to changes.
    /// </summary>
    public class SimpleNavigationItem : INotifyPropertyChanged {
        private readonly Func<bool> _canExecute;
        private readonly Func<bool> _isVisible;
        private bool _isActive;

        public SimpleNavigationItem(string title, Action execute, Func<bool> canExecute, Func<bool> isVisible, string uniqueKey)
            : this(title, isVisible, uniqueKey) {
            _canExecute = canExecute;
        }

        public SimpleNavigationItem(string title, ICommand command, Func<bool> isVisible, string uniqueKey)
            : this(title, isVisible, uniqueKey) {
            _canExecute = () => command.CanExecute(null);
        }

        private SimpleNavigationItem(string title, Func<bool> isVisible, string uniqueKey) {
            Title = title;
            UniqueKey = uniqueKey;
            _isVisible = isVisible ?? (() => true);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get; }
        public string UniqueKey { get; }
        public bool IsVisible { get; private set; } = true;
        public bool CanExecute { get; private set; } = true;

        public bool IsActive {
            get => _isActive;
            set {
                _isActive = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsActive)));
            }
        }

        public void OnExternalPropertyChanged(object sender, PropertyChangedEventArgs e) {
            IsVisible = _isVisible();
            CanExecute = _canExecute();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }
}
