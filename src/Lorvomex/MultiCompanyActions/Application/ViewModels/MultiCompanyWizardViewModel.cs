namespace Lorvomex.MultiCompanyActions.Application.ViewModels {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lorvomex.Common.DAL;
    using Lorvomex.Common.Subjects.Interfaces;
    using Sage.PL.Common.Wpf.ViewModel;

    public class MultiCompanyWizardViewModel : ViewModelBase {
        private readonly IMultiCompanyDatabaseCMN _database;

        /// <summary>
        /// With a database name only that database of the registry is listed, checked. Otherwise
        /// every company is listed, and those in companies (same server and database) are checked.
        /// </summary>
        public MultiCompanyWizardViewModel(IMultiCompanyDatabaseCMN database, IEnumerable<ICompanyInfo> registry, List<ICompanyInfo> companies, List<string> actionList, string actionName, string userName, string dataBaseName) {
            _database = database;
            ActionList = actionList ?? new List<string>();
            ActionName = actionName;
            UserName = userName;
            Companies = registry.Where(c => dataBaseName == null || c.DatabaseName == dataBaseName)
                .Select(c => new CompanyItemViewModel(c, dataBaseName != null
                    || companies != null && companies.Any(s => s.ServerName == c.ServerName && s.DatabaseName == c.DatabaseName)))
                .ToList();
        }

        public string ActionName { get; }
        public string UserName { get; }
        public List<string> ActionList { get; }
        public List<CompanyItemViewModel> Companies { get; }

        /// <summary>
        /// Carries out the action on each checked company in turn. A company that fails shows its
        /// error and the others still run.
        /// </summary>
        public void Run() {
            foreach(var item in Companies.Where(c => c.IsSelected)) {
                try {
                    _database.RunAction(item.Company, ActionName, ActionList);
                    item.Result = "Wykonano";
                } catch(Exception ex) {
                    item.Result = ex.Message;
                }
            }
        }
    }
}
