namespace Lorvomex.MultiCompanyActions.Business {
    using Sage.PL.CMNLibs.Interfaces;

    public class McCmnLibsRunParams : ICMNLibsRunParams {
        public McCmnLibsRunParams(string moduleCode) {
            // Set once at construction and never changed afterwards.
            ModuleCode = moduleCode;
        }

        public string ModuleCode { get; }
    }
}
