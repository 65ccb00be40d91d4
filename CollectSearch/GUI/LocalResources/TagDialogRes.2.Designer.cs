namespace CollectSearch.GUI.LocalResources {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class TagDialogRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TagDialogRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.TagDialogRes", typeof(TagDialogRes).Assembly);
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
        
        internal static string btnCancel_Content {
            get {
                return ResourceManager.GetString("btnCancel.Content", resourceCulture);
            }
        }
        
        internal static string btnClose_Content {
            get {
                return ResourceManager.GetString("btnClose.Content", resourceCulture);
            }
        }
        
        internal static string btnCreate_Content {
            get {
                return ResourceManager.GetString("btnCreate.Content", resourceCulture);
            }
        }
        
        internal static string btnOK_Content {
            get {
                return ResourceManager.GetString("btnOK.Content", resourceCulture);
            }
        }
        
        internal static string CreateTagCaption {
            get {
                return ResourceManager.GetString("CreateTagCaption", resourceCulture);
            }
        }
        
        internal static string CreateTagFailMsg {
            get {
                return ResourceManager.GetString("CreateTagFailMsg", resourceCulture);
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
        
        internal static string DeleteTagFailMsg {
            get {
                return ResourceManager.GetString("DeleteTagFailMsg", resourceCulture);
            }
        }
        
        internal static string DeleteTagWindow_Title {
            get {
                return ResourceManager.GetString("DeleteTagWindow.Title", resourceCulture);
            }
        }
        
        internal static string TagChangeWindow_Title {
            get {
                return ResourceManager.GetString("TagChangeWindow.Title", resourceCulture);
            }
        }
        
        internal static string TagCreateWindow_Title {
            get {
                return ResourceManager.GetString("TagCreateWindow.Title", resourceCulture);
            }
        }
        
        internal static string TagListDataGrid_Columns_0_Header {
            get {
                return ResourceManager.GetString("TagListDataGrid_Columns_0_Header", resourceCulture);
            }
        }
        
        internal static string TagListDataGrid_Columns_1_Header {
            get {
                return ResourceManager.GetString("TagListDataGrid_Columns_1_Header", resourceCulture);
            }
        }
        
        internal static string tbSelectTag_Text {
            get {
                return ResourceManager.GetString("tbSelectTag.Text", resourceCulture);
            }
        }
        
        internal static string tbTagName_Text {
            get {
                return ResourceManager.GetString("tbTagName.Text", resourceCulture);
            }
        }
    }
}
