namespace CollectSearch.GUI.LocalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CreateProjectDialogRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CreateProjectDialogRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.CreateProjectDialogRes", typeof(CreateProjectDialogRes).Assembly);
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
        
        internal static string CollectionDescriptionLimitMsg {
            get {
                return ResourceManager.GetString("CollectionDescriptionLimitMsg", resourceCulture);
            }
        }
        
        internal static string CollectionDescriptionLimitMsg2 {
            get {
                return ResourceManager.GetString("CollectionDescriptionLimitMsg2", resourceCulture);
            }
        }
        
        internal static string CollectionNameBlankMsg {
            get {
                return ResourceManager.GetString("CollectionNameBlankMsg", resourceCulture);
            }
        }
        
        internal static string CollectionNameLimitMsg {
            get {
                return ResourceManager.GetString("CollectionNameLimitMsg", resourceCulture);
            }
        }
        
        internal static string CollectionNameLimitMsg2 {
            get {
                return ResourceManager.GetString("CollectionNameLimitMsg2", resourceCulture);
            }
        }
        
        internal static string CreateCategoryFailedMsg {
            get {
                return ResourceManager.GetString("CreateCategoryFailedMsg", resourceCulture);
            }
        }
        
        internal static string CreateProjectCaption {
            get {
                return ResourceManager.GetString("CreateProjectCaption", resourceCulture);
            }
        }
        
        internal static string ProjectInfoCaption {
            get {
                return ResourceManager.GetString("ProjectInfoCaption", resourceCulture);
            }
        }
    }
}
