namespace CollectSearch.GUI.LocalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TabNameDialogRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TabNameDialogRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.TabNameDialogRes", typeof(TabNameDialogRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string DeleteTabCaption {
            get {
                return ResourceManager.GetString("DeleteTabCaption", resourceCulture);
            }
        }
        
        internal static string DeleteTabConfirmMsg {
            get {
                return ResourceManager.GetString("DeleteTabConfirmMsg", resourceCulture);
            }
        }
        
        internal static string TabNameBlankMsg {
            get {
                return ResourceManager.GetString("TabNameBlankMsg", resourceCulture);
            }
        }
        
        internal static string TabNameLimitMsg1 {
            get {
                return ResourceManager.GetString("TabNameLimitMsg1", resourceCulture);
            }
        }
        
        internal static string TabNameLimitMsg2 {
            get {
                return ResourceManager.GetString("TabNameLimitMsg2", resourceCulture);
            }
        }
        
        internal static string TabNameWindow_Title {
            get {
                return ResourceManager.GetString("TabNameWindow_Title", resourceCulture);
            }
        }
    }
}
