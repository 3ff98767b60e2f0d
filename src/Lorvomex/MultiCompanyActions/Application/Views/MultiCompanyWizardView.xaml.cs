namespace Lorvomex.MultiCompanyActions.Application.Views {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Lorvomex.MultiCompanyActions.Application.ViewModels;
    using Sage.PL.Common.Controls;

    /// <summary>
    /// The wizard over a MultiCompanyWizardViewModel. Close reports a result, so the window that
    /// shows it closes.
    /// </summary>
    public partial class MultiCompanyWizardView : UserControl, IDialogResultInform {
        public event Action<bool?> DialogResultSet;

        public MultiCompanyWizardView() {
            InitializeComponent();
        }

        private void Run_Click(object sender, RoutedEventArgs e) {
            ((MultiCompanyWizardViewModel)DataContext).Run();
        }

        private void Close_Click(object sender, RoutedEventArgs e) {
            DialogResultSet?.Invoke(true);
        }
    }
}
