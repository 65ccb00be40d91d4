namespace CollectSearch.GUI.LocalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CreateCategoryDialogRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CreateCategoryDialogRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.CreateCategoryDialogRes", typeof(CreateCategoryDialogRes).Assembly);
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
        
        internal static string CategoryDeleteFailMsg {
            get {
                return ResourceManager.GetString("CategoryDeleteFailMsg", resourceCulture);
            }
        }
        
        internal static string CategoryNameBlankMsg {
            get {
                return ResourceManager.GetString("CategoryNameBlankMsg", resourceCulture);
            }
        }
        
        internal static string CategoryNameDuplicatedMsg {
            get {
                return ResourceManager.GetString("CategoryNameDuplicatedMsg", resourceCulture);
            }
        }
        
        internal static string CategoryNameLimitMsg {
            get {
                return ResourceManager.GetString("CategoryNameLimitMsg", resourceCulture);
            }
        }
        
        internal static string CategoryNameLimitMsg2 {
            get {
                return ResourceManager.GetString("CategoryNameLimitMsg2", resourceCulture);
            }
        }
        
        internal static string CategoryNameMsgCaption {
            get {
                return ResourceManager.GetString("CategoryNameMsgCaption", resourceCulture);
            }
        }
        
        internal static string CategoryNotExistMsg {
            get {
                return ResourceManager.GetString("CategoryNotExistMsg", resourceCulture);
            }
        }
        
        internal static string CollectionCreateCaption {
            get {
                return ResourceManager.GetString("CollectionCreateCaption", resourceCulture);
            }
        }
        
        internal static string CollectionCreateFailMsg {
            get {
                return ResourceManager.GetString("CollectionCreateFailMsg", resourceCulture);
            }
        }
        
        internal static string CreateTagCaption {
            get {
                return ResourceManager.GetString("CreateTagCaption", resourceCulture);
            }
        }
        
        internal static string DeleteCategoryCaption {
            get {
                return ResourceManager.GetString("DeleteCategoryCaption", resourceCulture);
            }
        }
        
        internal static string DeleteCategoryConfirmMsg {
            get {
                return ResourceManager.GetString("DeleteCategoryConfirmMsg", resourceCulture);
            }
        }
        
        internal static string DeleteTagCaption {
            get {
                return ResourceManager.GetString("DeleteTagCaption", resourceCulture);
            }
        }
        
        internal static string DeleteTagConfirmMsg {
            get {
                return ResourceManager.GetString("DeleteTagConfirmMsg", resourceCulture);
            }
        }
        
        internal static string DeletProjectFirstMsg {
            get {
                return ResourceManager.GetString("DeletProjectFirstMsg", resourceCulture);
            }
        }
        
        internal static string DeletTagProjectFirstMsg {
            get {
                return ResourceManager.GetString("DeletTagProjectFirstMsg", resourceCulture);
            }
        }
        
        internal static string TagNameBlankMsg {
            get {
                return ResourceManager.GetString("TagNameBlankMsg", resourceCulture);
            }
        }
        
        internal static string TagNameLimitMsg {
            get {
                return ResourceManager.GetString("TagNameLimitMsg", resourceCulture);
            }
        }
        
        internal static string TagNameLimitMsg2 {
            get {
                return ResourceManager.GetString("TagNameLimitMsg2", resourceCulture);
            }
        }
        
        internal static string TagNotExistMsg {
            get {
                return ResourceManager.GetString("TagNotExistMsg", resourceCulture);
            }
        }
    }
}
