namespace Lorvomex.MultiCompanyActions.Application.ViewModels {
    using Lorvomex.Common.Subjects.Interfaces;
    using Sage.PL.Common.Wpf.ViewModel;

    /// <summary>A company of the wizard: whether the action runs on it, and how it ended there.</summary>
    public class CompanyItemViewModel : ViewModelBase {
        private bool _isSelected;
        private string _result;

        /// <summary>
        /// The starting selection raises no PropertyChanged. Result starts null.
        /// </summary>
        public CompanyItemViewModel(ICompanyInfo company, bool isSelected) {
            Company = company;
            _isSelected = isSelected;
        }

        public ICompanyInfo Company { get; }

        public bool IsSelected {
            get => _isSelected;
            set {
                // Both setters raise PropertyChanged on every assignment, even when the value is
                // unchanged.
                _isSelected = value;
                RaisePropertyChanged();
            }
        }

        public string Result {
            get => _result;
            set {
                _result = value;
                RaisePropertyChanged();
            }
        }
    }
}
