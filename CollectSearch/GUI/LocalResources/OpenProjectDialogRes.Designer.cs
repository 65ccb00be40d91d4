namespace CollectSearch.GUI.LocalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class OpenProjectDialogRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal OpenProjectDialogRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.OpenProjectDialogRes", typeof(OpenProjectDialogRes).Assembly);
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
                return ResourceManager.GetString("btnCancel_Content", resourceCulture);
            }
        }
        
        internal static string btnOK_Delete_Content {
            get {
                return ResourceManager.GetString("btnOK_Delete_Content", resourceCulture);
            }
        }
        
        internal static string btnOK_Move_Content {
            get {
                return ResourceManager.GetString("btnOK_Move_Content", resourceCulture);
            }
        }
        
        internal static string btnOK_Open_Content {
            get {
                return ResourceManager.GetString("btnOK_Open_Content", resourceCulture);
            }
        }
        
        internal static string btnOK_SaveAs_Content {
            get {
                return ResourceManager.GetString("btnOK_SaveAs_Content", resourceCulture);
            }
        }
        
        internal static string CategoryColumnHeader {
            get {
                return ResourceManager.GetString("CategoryColumnHeader", resourceCulture);
            }
        }
        
        internal static string DialogDeleteTitle {
            get {
                return ResourceManager.GetString("DialogDeleteTitle", resourceCulture);
            }
        }
        
        internal static string DialogMoveTitle {
            get {
                return ResourceManager.GetString("DialogMoveTitle", resourceCulture);
            }
        }
        
        internal static string DialogOpenTitle {
            get {
                return ResourceManager.GetString("DialogOpenTitle", resourceCulture);
            }
        }
        
        internal static string DialogSaveAsTitle {
            get {
                return ResourceManager.GetString("DialogSaveAsTitle", resourceCulture);
            }
        }
        
        internal static string LastAccessedColumnHeader {
            get {
                return ResourceManager.GetString("LastAccessedColumnHeader", resourceCulture);
            }
        }
        
        internal static string ProjectNameColumnHeader {
            get {
                return ResourceManager.GetString("ProjectNameColumnHeader", resourceCulture);
            }
        }
        
        internal static string TotalFilesColumnHeader {
            get {
                return ResourceManager.GetString("TotalFilesColumnHeader", resourceCulture);
            }
        }
    }
}
