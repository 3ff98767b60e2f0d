/*
 * Connects a WPF shell to Prism regions: a left panel, a main area and a first-level navigation
 * strip, plus popup windows and message boxes. Navigate and ShowView reuse or create main-region
 * views and hook each new view's IsActiveChanged. Two type-keyed maps then let
 * OnCardViewIsActiveChanged bring back the matching left-panel view and highlight the matching
 * navigation item when a view becomes active, and clear them when it goes inactive. ShowWindow and
 * ShowDialog wrap a control in a layout-specific window, size it and give it an icon. When the app
 * state turns to logged off, the main and left regions are emptied and the view-to-navigation map
 * is cleared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Core;
using Prism;
using Prism.Events;
using Prism.Regions;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.Enums;
using Sage.PL.App.Interfaces.Events;
using Sage.PL.App.Interfaces.Navigation;
using Sage.PL.App.Interfaces.ShowInformation;
using Sage.PL.Common.Controls;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Styles.Generic.Behaviors;
using Sage.PL.Common.Tools;
using Sage.PL.Common.Wpf.Extensions;
using Sage.PL.Common.Wpf.ViewModel;
using MultiCompanyActions.Properties;

namespace Lorvomex.MultiCompanyActions.HostApplication
{
    using Application = System.Windows.Application;

    public class MCShellNavigator : IShellNavigator
    {

        /// <summary>
        /// Region names used with the region manager's indexer, so they must match regions that are
        /// registered by the time these members run.
        /// </summary>
        private const string _LeftPanelRegion = "LeftPanelRegion";
        private const string _MainRegion = "MainRegion";

        private const string FirstLevelNavigationRegion = "FirstLevelNavigationRegion";

        private RegionManager regionManager;
        private IAppStateManager appStateManager;
        private IEventAggregator eventAggregator;
        private ISettingsService settingsService;

        /// <summary>
        /// Maps a main-region view type to the left-panel navigation name (the TNavi type name)
        /// first used for it, so reactivating that view restores the same left panel.
        /// </summary>
        private readonly Dictionary<Type, string> card2navi = new Dictionary<Type, string>();
        /// <summary>
        /// Maps a main-region view type to the unique key of its first-level navigation item; only
        /// filled when Navigate gets a non-blank key.
        /// </summary>
        private readonly Dictionary<Type, string> relationNavigate = new Dictionary<Type, string>();
        private readonly IApplicationInfo appInfo;

        public MCShellNavigator(RegionManager regionManager, IAppStateManager appStateManager, IEventAggregator eventAggregator, ISettingsService settingsService, IApplicationInfo appInfo)
        {
            this.regionManager = regionManager;
            this.appStateManager = appStateManager;
            this.eventAggregator = eventAggregator;
            this.settingsService = settingsService;
            this.appInfo = appInfo;
            // The navigator listens for app-state changes for its whole lifetime so it can tear
            // down views on logoff.
            this.appStateManager.PropertyChanged += AppStateManager_PropertyChanged;
        }

        private void AppStateManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to the AppState property, and only when the new state is UserLoggedOff.
            if (e.PropertyName == nameof(IAppStateManager.AppState) && this.appStateManager.AppState == AppStates.UserLoggedOff)
            {
                RemoveViewsFromRegion(_MainRegion, _LeftPanelRegion);
                // Clearing the map means view types created after the next login are recorded
                // again by Navigate.
                card2navi.Clear();

                ClearBottomPanelInformation();
            }
        }

        /// <summary>
        /// Removes every view from each named region, disposing views that implement IDisposable,
        /// and forces a collection only if at least one view was disposed.
        /// </summary>
        private void RemoveViewsFromRegion(params string[] regionNames)
        {
            var findDisposableViewModel = false;
            foreach (var regionName in regionNames)
            {
                var currentRegion = this.regionManager.Regions[regionName];
                // Views is copied with ToList because removing from the region while enumerating
                // the live collection would invalidate the enumeration.
                foreach (var view in currentRegion.Views.ToList())
                {
                    currentRegion.Remove(view);
                    if (view is IDisposable)
                    {
                        (view as IDisposable).Dispose();
                        findDisposableViewModel = true;
                    }
                }
            }

            if (findDisposableViewModel)
            {
                MemoryCleanupHelper.Collect(true);
                // Writes the count of ViewModelBase instances still alive after the collection to
                // the console, then reports them.
                Console.WriteLine($"Pozostała {ViewModelBase.InstancesCount} ViewModelBase w pamięci");
                ViewModelBase.ReportExistingVModels();
            }
        }

        public void RegisterCommand(ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
        {
            // The binding is registered for the Window class, so the command is handled in every
            // window of the application, not only the shell.
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(command, executed, canExecute));
        }

        public void AddNavigationItem(string uniqueKey, string title, Action execute, Func<bool> canExecute, Func<bool> isVisible = null, double order = 1000)
        {
            var navigationItem = new SimpleNavigationItem(title, execute, canExecute, isVisible, uniqueKey);
            // Each item receives every app-state property change through its own
            // OnExternalPropertyChanged handler.
            this.appStateManager.PropertyChanged += new PropertyChangedEventHandler(navigationItem.OnExternalPropertyChanged);
            this.regionManager.AddToRegion(FirstLevelNavigationRegion, navigationItem);
        }

        public void AddNavigationItem(string uniqueKey, string title, ICommand command, Func<bool> isVisible = null, double order = 1000)
        {
            var navigationItem = new SimpleNavigationItem(title, command, isVisible, uniqueKey);
            this.appStateManager.PropertyChanged += new PropertyChangedEventHandler(navigationItem.OnExternalPropertyChanged);
            this.regionManager.AddToRegion(FirstLevelNavigationRegion, navigationItem);
        }

        public bool? ShowWindow(UserControl control, string title = null, WindowLayoutType windowLayoutType = WindowLayoutType.Common, bool isSingleInstanceWindow = true)
        {
            // A new popup opens when single instance is not requested or no window holds this
            // control type; for example, with isSingleInstanceWindow true and a matching window
            // already open, the existing window is brought forward instead.
            if (isSingleInstanceWindow && !IsWindowWithControlOpen(control.GetType()) || !isSingleInstanceWindow)
            {
                return ShowControlInPopup(control, title, windowLayoutType, false);
            }
            else
            {
                ActivateWindowWithControl(control.GetType());
                // Returns false, not null, when an existing window was only activated.
                return false;
            }

        }

        public bool? ShowDialog(UserControl control, string title = null, WindowLayoutType windowLayoutType = WindowLayoutType.Common)
        {
            return ShowControlInPopup(control, title, windowLayoutType, true);
        }


        /// <summary>
        /// Compares the exact runtime type of each window's inner control, so a control of a
        /// derived type does not count as a match.
        /// </summary>
        public static bool IsWindowWithControlOpen(Type controlType)
        {
            return Application.Current.Windows.OfType<BaseWindow>().Any(w => w.InnerControl.GetType() == controlType) ||
                   Application.Current.Windows.OfType<CommonWindow>().Any(w => w.InnerControl.GetType() == controlType);
        }

        public static void ActivateWindowWithControl(Type controlType)
        {
            // The first window with this control type is activated. BaseWindow is searched before
            // CommonWindow.
            Window foundWindow = Application.Current.Windows.OfType<BaseWindow>().FirstOrDefault(w => w.InnerControl.GetType() == controlType);

            if (foundWindow == null)
                foundWindow = Application.Current.Windows.OfType<CommonWindow>().FirstOrDefault(w => w.InnerControl.GetType() == controlType);

            if (foundWindow != null)
            {
                if (foundWindow.WindowState == WindowState.Minimized)
                {
                    foundWindow.WindowState = WindowState.Normal;
                }

                foundWindow.Activate();
            }
        }

        /// <summary>
        /// Builds the window, sets title, size, result wiring and icon, then shows it modally or
        /// not; a modeless window always reports true.
        /// </summary>
        private bool? ShowControlInPopup(UserControl control, string title, WindowLayoutType windowLayoutType, bool isDialog)
        {
            DXWindow dialog = GetWindowByLayoutType(control, windowLayoutType);

            if (!String.IsNullOrWhiteSpace(title))
            {
                dialog.Title = title;
            }

            // Sizing runs after the title is set, so a control with IHasControlParams replaces the
            // passed title with its own.
            SetDialogSize(control, dialog);

            var dialogResultInform = control as IDialogResultInform;

            if (dialogResultInform != null)
            {
                // Lets the control close a modal window by setting its DialogResult through the
                // DialogResultSet event.
                dialogResultInform.DialogResultSet += (v) => dialog.DialogResult = v;
            }

            // An application-wide icon resource takes precedence; without it the icon is hidden
            // and a module-specific one is set instead.
            if (Application.Current.Resources.Contains("ApplicationDialogIcon"))
            {
                dialog.Icon = Application.Current.Resources["ApplicationDialogIcon"] as ImageSource;
            }
            else
            {
                dialog.ShowIcon = false;
                UpdateIcon(dialog, this.appInfo.ModuleCode);
            }



            if (isDialog)
            {
                try
                {
                    // The finally block makes sure AfterShowDialog runs even if ShowDialog throws,
                    // so the wait-cursor calls stay paired.
                    WaitCursorCore.BeforeShowDialog();
                    return dialog.ShowDialog();
                }
                finally
                {
                    WaitCursorCore.AfterShowDialog();
                }
            }
            dialog.Show();
            return true;
        }

        public static void UpdateIcon(Window window, string moduleCode)
        {
            // The code is upper-cased and trimmed first, so " fkf" matches "FKF"; any other code
            // leaves the window icon unchanged.
            moduleCode = moduleCode.ToUpperInvariant().Trim();

            if (moduleCode == "FKF")
                window.Icon = Resources.ico_FKF.ToImageSource();
            else if (moduleCode == "HMF")
                window.Icon = Resources.ico_HMF.ToImageSource();
            else if (moduleCode == "STF")
                window.Icon = Resources.ico_STF.ToImageSource();
        }

        private DXWindow GetWindowByLayoutType(Control control, WindowLayoutType windowLayoutType)
        {
            DXWindow dxWindow = null;
            // Base gets a BaseWindow without the settings service; Common and any other layout
            // value get a CommonWindow that receives it.
            switch (windowLayoutType)
            {
                case WindowLayoutType.Base:
                    dxWindow = new BaseWindow { InnerControl = control };
                    break;
                case WindowLayoutType.Common:
                    dxWindow = new CommonWindow { InnerControl = control, SettingsService = settingsService };
                    break;
                default:
                    dxWindow = new CommonWindow { InnerControl = control, SettingsService = settingsService };
                    break;
            }
            // The control's name is copied to the window only when set, so unnamed controls leave
            // the window name at its default.
            if (!string.IsNullOrEmpty(control.Name))
            {
                dxWindow.Name = control.Name;
            }
            return dxWindow;
        }




        /// <summary>
        /// Takes size and title from IHasControlParams when the control has them; otherwise the
        /// window sizes itself to its content.
        /// </summary>
        private static void SetDialogSize(UserControl userControl, Window dialog)
        {
            var hasControlParams = userControl as IHasControlParams;
            if (hasControlParams != null)
            {
                var controlParams = hasControlParams.ControlParams;
                // Size.Empty is WPF's empty-size marker; only a real desired size switches the
                // window to manual sizing.
                if (controlParams.DesiredSize != Size.Empty)
                {
                    dialog.Width = controlParams.DesiredSize.Width;
                    dialog.Height = controlParams.DesiredSize.Height;
                    dialog.SizeToContent = SizeToContent.Manual;
                }
                // The title is always overwritten for such controls, whatever value
                // ControlParams.Title holds.
                dialog.Title = controlParams.Title;
            }
            else
            {
                dialog.SizeToContent = SizeToContent.WidthAndHeight;
            }

            // Minimum sizes add a fixed margin to the control's own minimums: MinWidth 400 and
            // MinHeight 300 give a window minimum of 430 by 370; zero leaves the window minimums
            // untouched.
            if (userControl.MinWidth > 0)
                dialog.MinWidth = userControl.MinWidth + 30;
            if (userControl.MinHeight > 0)
                dialog.MinHeight = userControl.MinHeight + 70;
        }

        /// <summary>
        /// Returns the first active view in the main region, or null when none is active.
        /// </summary>
        private object GetMainRegionActiveView()
        {
            return this.regionManager.Regions[_MainRegion].ActiveViews.FirstOrDefault();
        }

        /// <summary>
        /// Returns a main-region view of type T, preferring one already active; otherwise activates
        /// the first inactive match, or returns null when none exists.
        /// </summary>
        private T MainRegionActivateAnyIfNotActive<T>() where T : class
        {
            var view = regionManager.Regions[_MainRegion].ActiveViews.FirstOrDefault(o => o is T) as T;
            if (view == null)
            {
                view = regionManager.Regions[_MainRegion].Views.FirstOrDefault(o => o is T) as T;
                if (view != null)
                {
                    regionManager.Regions[_MainRegion].Activate(view);
                }
            }
            return view;
        }

        private void MainRegionAdd(object view, bool activate = true)
        {
            // With activate false the view is only added and stays inactive in the main region.
            regionManager.AddToRegion(_MainRegion, view);
            if (activate)
                regionManager.Regions[_MainRegion].Activate(view);
        }

        private void MainRegionRemove(object view)
        {
            regionManager.Regions[_MainRegion].Remove(view);
        }

        private void MainRegionActivate(object view)
        {
            regionManager.Regions[_MainRegion].Activate(view);
        }

        /// <summary>
        /// Makes sure a TNavi view is in the left panel and a TView in the main region, creating
        /// each through its supplier only when missing, and returns the navigation view.
        /// </summary>
        public TNavi Navigate<TNavi, TView>(string uniqueKey, Func<TNavi> navigationSupplier, Func<TView> viewSupplier)
            where TNavi : class
            where TView : class, IActiveAware
        {
            var navi = regionManager.Regions[_LeftPanelRegion].Views.FirstOrDefault(o => o is TNavi) as TNavi;
            if (navi == null)
            {
                navi = navigationSupplier();
                this.regionManager.AddToRegion(_LeftPanelRegion, navi);
            }

            // The left panel is navigated by the TNavi type name, the same name later stored in
            // card2navi.
            regionManager.RequestNavigate(_LeftPanelRegion, typeof(TNavi).Name);
            // Reactivating an existing view does not pass through the mapping code below;
            // OnCardViewIsActiveChanged handles its later activations.
            var mainRegionView = this.MainRegionActivateAnyIfNotActive<TView>();
            if (mainRegionView == null)
            {
                mainRegionView = viewSupplier();
                this.MainRegionAdd(mainRegionView);
                // Only newly created views get the handler, so each instance is hooked once.
                mainRegionView.IsActiveChanged += OnCardViewIsActiveChanged;

                var viewType = mainRegionView.GetType();
                // The first navigation name recorded for a view type wins; later calls with a
                // different TNavi do not replace it.
                if (!card2navi.ContainsKey(viewType))
                {
                    card2navi.Add(viewType, typeof(TNavi).Name);
                }

                // The first-level item is highlighted here only the first time this view type gets
                // a non-blank key; afterwards activation changes drive highlighting.
                if (!relationNavigate.ContainsKey(viewType) && !string.IsNullOrWhiteSpace(uniqueKey))
                {
                    relationNavigate.Add(viewType, uniqueKey);

                    this.SetActiveNavigation(uniqueKey);
                }
            }

            return navi;
        }

        /// <summary>
        /// Reuses or creates a filterable view and applies the parameter as a filter when it is a
        /// string.
        /// </summary>
        public TView ShowView<TView>(Func<TView> viewSupplier, bool createNew, object parameter)
            where TView : class, IActiveAware, IFilterable
        {
            var view = default(TView);
            if (!createNew)
            {
                view = this.MainRegionActivateAnyIfNotActive<TView>();
            }
            if (view == null)
            {
                view = viewSupplier();
                this.MainRegionAdd(view);

                if (view is DependencyObject)
                {
                    // The close action removes this exact view instance from the main region.
                    ViewHelper.SetCloseAction(view as DependencyObject, () => this.MainRegionRemove(view));
                }
                view.IsActiveChanged += OnCardViewIsActiveChanged;
            }

            // The filter is applied to reused views too; a null or non-string parameter leaves the
            // current filter as is.
            var filter = parameter as string;
            if (filter != null)
            {
                view.SetFilter(filter);
            }


            return view;
        }

        /// <summary>
        /// Same reuse-or-create logic for any view type; IsActiveChanged is hooked only when the
        /// view implements IActiveAware, and showAction runs on both new and reused views.
        /// </summary>
        public TView ShowView<TView>(Func<TView> viewSupplier, bool createNew = false, Action<TView> showAction = null)
            where TView : class
        {
            var view = default(TView);
            if (!createNew)
            {
                view = this.MainRegionActivateAnyIfNotActive<TView>();
            }
            if (view == null)
            {
                view = viewSupplier();
                this.MainRegionAdd(view);

                if (view is DependencyObject)
                {
                    ViewHelper.SetCloseAction(view as DependencyObject, () => this.MainRegionRemove(view));
                }

                var ia = view as IActiveAware;
                if (ia != null)
                {
                    ia.IsActiveChanged += OnCardViewIsActiveChanged;
                }
            }

            if (showAction != null)
            {
                showAction(view);
            }

            return view;
        }

        /// <summary>
        /// Handles main-region activation changes: on activation it restores the mapped left-panel
        /// view and highlights the mapped first-level item, on deactivation it clears the bottom
        /// panel and removes the highlight.
        /// </summary>
        private void OnCardViewIsActiveChanged(object sender, EventArgs e)
        {
            var ia = sender as IActiveAware;
            var viewType = sender.GetType(); // widok

            // A sender that is not IActiveAware falls into the deactivation branch.
            if (ia != null && ia.IsActive)
            {
                string naviName;
                if (this.card2navi.TryGetValue(viewType, out naviName))
                {
                    this.regionManager.RequestNavigate(_LeftPanelRegion, naviName);// pokaż odpowiednie UC
                }

                string firstLevelNaviUniqueKey;

                if (this.relationNavigate.TryGetValue(viewType, out firstLevelNaviUniqueKey))
                {
                    this.SetActiveNavigation(firstLevelNaviUniqueKey);
                }
            }
            else
            {
                this.ClearBottomPanelInformation();

                string firstLevelNaviUniqueKey;

                if (this.relationNavigate.TryGetValue(viewType, out firstLevelNaviUniqueKey))
                {
                    this.UnsetActiveNavigation(firstLevelNaviUniqueKey);
                }
            }
        }

        /// <summary>
        /// Finds the SimpleNavigationItem with the given key in the named region, or null for a
        /// blank key, a missing region or no match.
        /// </summary>
        private SimpleNavigationItem GetNavigationItemByUniqueKey(string region, string uniqueKey)
        {
            if (string.IsNullOrWhiteSpace(uniqueKey))
                return null;

            // Searches the region collection by name instead of using the indexer, so a missing
            // region gives null rather than an exception.
            var navigationRegion = this.regionManager.Regions.FirstOrDefault(x => x.Name == region);

            if (navigationRegion == null)
                return null;

            var navigationItem = navigationRegion.Views.Where(x => x is SimpleNavigationItem)
                .Cast<SimpleNavigationItem>()
                .FirstOrDefault(x => x.UniqueKey == uniqueKey);

            return navigationItem;
        }


        private void SetActiveNavigation(string uniqueKey, string region = FirstLevelNavigationRegion)
        {
            if (string.IsNullOrWhiteSpace(uniqueKey))
                return;

            var navigationItem = this.GetNavigationItemByUniqueKey(region, uniqueKey);

            if (navigationItem == null)
                return;

            navigationItem.IsActive = true;
        }

        /// <summary>
        /// A blank key needs no check here because GetNavigationItemByUniqueKey already returns
        /// null for it.
        /// </summary>
        private void UnsetActiveNavigation(string uniqueKey, string region = FirstLevelNavigationRegion)
        {
            var navigationItem = this.GetNavigationItemByUniqueKey(region, uniqueKey);

            if (navigationItem == null)
                return;

            navigationItem.IsActive = false;
        }

        public void ShowError(string errorMessage)
        {
            // Message boxes use fixed Polish captions; each blocks until the user closes it.
            DXMessageBox.Show(errorMessage, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void ShowInfo(string message)
        {
            DXMessageBox.Show(message, "Informacja", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public void ShowCancelEdit(string warningMessage)
        {
            // The pressed button is not returned, so the caller cannot tell OK from Cancel.
            DXMessageBox.Show(warningMessage, "Ostrzeżenie", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
        }

        private void ClearBottomPanelInformation()
        {
            // Publishes a newly constructed ShowInformation to every ShowInformationEvent
            // subscriber.
            var information = new ShowInformation();
            this.eventAggregator.GetEvent<ShowInformationEvent>().Publish(information);
        }

        public MessageBoxResult AskUser(string question)
        {
            // Returns MessageBoxResult.Yes or No from the two-button box.
            return DXMessageBox.Show(question, "Pytanie", MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        public void AddMenuItem(string parentRegionName, MenuItem menuItem, string regionName = null)
        {
            // With a region name the menu item becomes a region itself and is added through view
            // discovery when the parent region is created; otherwise it is injected into the
            // parent region immediately.
            if (!string.IsNullOrEmpty(regionName))
            {
                menuItem.SetValue(RegionManager.RegionNameProperty, regionName);
                this.regionManager.RegisterViewWithRegion(parentRegionName, () => menuItem);
            }
            else
            {
                this.regionManager.AddToRegion(parentRegionName, menuItem);
            }
        }

        public void AddNavigationItem(string uniqueKey, string group, string title, Action execute, Func<bool> canExecute, Func<bool> isVisible = null, double order = 1000)
        {

        }

        public void AddNavigationItem(string uniqueKey, string group, string title, ICommand command, Func<bool> isVisible = null, double order = 1000)
        {

        }

        public bool? Show(UserControl control, ShowWindowParams showWindowParams)
        {
            throw new NotSupportedException();
        }
    }
}
