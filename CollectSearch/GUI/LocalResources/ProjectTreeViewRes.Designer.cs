namespace CollectSearch.GUI.LocalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ProjectTreeViewRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ProjectTreeViewRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.ProjectTreeViewRes", typeof(ProjectTreeViewRes).Assembly);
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
        
        internal static string MenuItemCategoryCreateProject_Header {
            get {
                return ResourceManager.GetString("MenuItemCategoryCreateProject_Header", resourceCulture);
            }
        }
        
        internal static string MenuItemCategoryDelete_Header {
            get {
                return ResourceManager.GetString("MenuItemCategoryDelete_Header", resourceCulture);
            }
        }
        
        internal static string MenuItemDelete_Header {
            get {
                return ResourceManager.GetString("MenuItemDelete_Header", resourceCulture);
            }
        }
        
        internal static string MenuItemOpen_Header {
            get {
                return ResourceManager.GetString("MenuItemOpen_Header", resourceCulture);
            }
        }
        
        internal static string MenuItemRefresh_Header {
            get {
                return ResourceManager.GetString("MenuItemRefresh_Header", resourceCulture);
            }
        }
        
        internal static string MenuItemRename_Header {
            get {
                return ResourceManager.GetString("MenuItemRename_Header", resourceCulture);
            }
        }
        
        internal static string MenuItemTagDelete_Header {
            get {
                return ResourceManager.GetString("MenuItemTagDelete_Header", resourceCulture);
            }
        }
        
        internal static string RunFindCollection_Text {
            get {
                return ResourceManager.GetString("RunFindCollection_Text", resourceCulture);
            }
        }
    }
}
