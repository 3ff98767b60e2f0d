namespace Lorvomex.MultiCompanyActions.Application.Services {
    using System.Collections.Generic;
    using System.Reflection;
    using Lorvomex.Common.Subjects.Interfaces;

    public interface IMultiCompanyServiceShowWizard {
        /// <summary>
        /// userName and dataBaseName are null when the caller leaves them out.
        /// </summary>
        void ShowWizard(List<ICompanyInfo> companies, List<string> actionList, IEnumerable<AssemblyName> additionalModules, string actionName, string userName = null, string dataBaseName = null);
    }
}
