namespace CollectSearch.GUI.LocalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StoreFolderDialogRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StoreFolderDialogRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.StoreFolderDialogRes", typeof(StoreFolderDialogRes).Assembly);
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
        
        internal static string FailOpenFolderMsg {
            get {
                return ResourceManager.GetString("FailOpenFolderMsg", resourceCulture);
            }
        }
        
        internal static string HasChildFolderMsg {
            get {
                return ResourceManager.GetString("HasChildFolderMsg", resourceCulture);
            }
        }
        
        internal static string MoveCaption {
            get {
                return ResourceManager.GetString("MoveCaption", resourceCulture);
            }
        }
        
        internal static string MoveSpaceFailMsg {
            get {
                return ResourceManager.GetString("MoveSpaceFailMsg", resourceCulture);
            }
        }
        
        internal static string NotNewWorkFolderMsg {
            get {
                return ResourceManager.GetString("NotNewWorkFolderMsg", resourceCulture);
            }
        }
        
        internal static string NotQuiteMsg {
            get {
                return ResourceManager.GetString("NotQuiteMsg", resourceCulture);
            }
        }
        
        internal static string NotWorkFolderMsg {
            get {
                return ResourceManager.GetString("NotWorkFolderMsg", resourceCulture);
            }
        }
        
        internal static string PathBlankMsg {
            get {
                return ResourceManager.GetString("PathBlankMsg", resourceCulture);
            }
        }
        
        internal static string RestartMsg1 {
            get {
                return ResourceManager.GetString("RestartMsg1", resourceCulture);
            }
        }
        
        internal static string RestartMsg2 {
            get {
                return ResourceManager.GetString("RestartMsg2", resourceCulture);
            }
        }
        
        internal static string WindowProgressbar_Title {
            get {
                return ResourceManager.GetString("WindowProgressbar_Title", resourceCulture);
            }
        }
    }
}
