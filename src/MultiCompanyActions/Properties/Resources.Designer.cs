namespace MultiCompanyActions.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("MultiCompanyActions.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Drawing.Icon ico_FKF {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("ico_FKF", null)));
            }
        }
        
        internal static global::System.Drawing.Icon ico_HMF {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("ico_HMF", null)));
            }
        }
        
        internal static global::System.Drawing.Icon ico_STF {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("ico_STF", null)));
            }
        }
    }
}
