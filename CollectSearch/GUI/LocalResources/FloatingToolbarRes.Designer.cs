namespace CollectSearch.GUI.LocalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class FloatingToolbarRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FloatingToolbarRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.FloatingToolbarRes", typeof(FloatingToolbarRes).Assembly);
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
        
        internal static string AppRestartCaption {
            get {
                return ResourceManager.GetString("AppRestartCaption", resourceCulture);
            }
        }
        
        internal static string AppRestartMsg {
            get {
                return ResourceManager.GetString("AppRestartMsg", resourceCulture);
            }
        }
        
        internal static string ErrorMsg1 {
            get {
                return ResourceManager.GetString("ErrorMsg1", resourceCulture);
            }
        }
        
        internal static string ErrorMsg10 {
            get {
                return ResourceManager.GetString("ErrorMsg10", resourceCulture);
            }
        }
        
        internal static string ErrorMsg11 {
            get {
                return ResourceManager.GetString("ErrorMsg11", resourceCulture);
            }
        }
        
        internal static string ErrorMsg13 {
            get {
                return ResourceManager.GetString("ErrorMsg13", resourceCulture);
            }
        }
        
        internal static string ErrorMsg14 {
            get {
                return ResourceManager.GetString("ErrorMsg14", resourceCulture);
            }
        }
        
        internal static string ErrorMsg15 {
            get {
                return ResourceManager.GetString("ErrorMsg15", resourceCulture);
            }
        }
        
        internal static string ErrorMsg2 {
            get {
                return ResourceManager.GetString("ErrorMsg2", resourceCulture);
            }
        }
        
        internal static string ErrorMsg3 {
            get {
                return ResourceManager.GetString("ErrorMsg3", resourceCulture);
            }
        }
        
        internal static string ErrorMsg4 {
            get {
                return ResourceManager.GetString("ErrorMsg4", resourceCulture);
            }
        }
        
        internal static string ErrorMsg5 {
            get {
                return ResourceManager.GetString("ErrorMsg5", resourceCulture);
            }
        }
        
        internal static string ErrorMsg6 {
            get {
                return ResourceManager.GetString("ErrorMsg6", resourceCulture);
            }
        }
        
        internal static string ErrorMsg7 {
            get {
                return ResourceManager.GetString("ErrorMsg7", resourceCulture);
            }
        }
        
        internal static string ErrorMsg8 {
            get {
                return ResourceManager.GetString("ErrorMsg8", resourceCulture);
            }
        }
        
        internal static string ErrorMsg9 {
            get {
                return ResourceManager.GetString("ErrorMsg9", resourceCulture);
            }
        }
        
        internal static string ErrorTitle1 {
            get {
                return ResourceManager.GetString("ErrorTitle1", resourceCulture);
            }
        }
        
        internal static string ErrorTitle10 {
            get {
                return ResourceManager.GetString("ErrorTitle10", resourceCulture);
            }
        }
        
        internal static string ErrorTitle11 {
            get {
                return ResourceManager.GetString("ErrorTitle11", resourceCulture);
            }
        }
        
        internal static string ErrorTitle12 {
            get {
                return ResourceManager.GetString("ErrorTitle12", resourceCulture);
            }
        }
        
        internal static string ErrorTitle13 {
            get {
                return ResourceManager.GetString("ErrorTitle13", resourceCulture);
            }
        }
        
        internal static string ErrorTitle14 {
            get {
                return ResourceManager.GetString("ErrorTitle14", resourceCulture);
            }
        }
        
        internal static string ErrorTitle15 {
            get {
                return ResourceManager.GetString("ErrorTitle15", resourceCulture);
            }
        }
        
        internal static string ErrorTitle2 {
            get {
                return ResourceManager.GetString("ErrorTitle2", resourceCulture);
            }
        }
        
        internal static string ErrorTitle3 {
            get {
                return ResourceManager.GetString("ErrorTitle3", resourceCulture);
            }
        }
        
        internal static string ErrorTitle4 {
            get {
                return ResourceManager.GetString("ErrorTitle4", resourceCulture);
            }
        }
        
        internal static string ErrorTitle5 {
            get {
                return ResourceManager.GetString("ErrorTitle5", resourceCulture);
            }
        }
        
        internal static string ErrorTitle6 {
            get {
                return ResourceManager.GetString("ErrorTitle6", resourceCulture);
            }
        }
        
        internal static string ErrorTitle7 {
            get {
                return ResourceManager.GetString("ErrorTitle7", resourceCulture);
            }
        }
        
        internal static string ErrorTitle8 {
            get {
                return ResourceManager.GetString("ErrorTitle8", resourceCulture);
            }
        }
        
        internal static string ErrorTitle9 {
            get {
                return ResourceManager.GetString("ErrorTitle9", resourceCulture);
            }
        }
        
        internal static string ToolbarMinimizeText {
            get {
                return ResourceManager.GetString("ToolbarMinimizeText", resourceCulture);
            }
        }
        
        internal static string txtblkWeb_Text {
            get {
                return ResourceManager.GetString("txtblkWeb_Text", resourceCulture);
            }
        }
        
        internal static string UpdateFailMsg {
            get {
                return ResourceManager.GetString("UpdateFailMsg", resourceCulture);
            }
        }
        
        internal static string UpdateFailTitle {
            get {
                return ResourceManager.GetString("UpdateFailTitle", resourceCulture);
            }
        }
    }
}
