namespace CollectSearch.GUI.LocalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SearchDialogRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SearchDialogRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.SearchDialogRes", typeof(SearchDialogRes).Assembly);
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
        
        internal static string DialogTitle {
            get {
                return ResourceManager.GetString("DialogTitle", resourceCulture);
            }
        }
        
        internal static string NoResult {
            get {
                return ResourceManager.GetString("NoResult", resourceCulture);
            }
        }
        
        internal static string RecordListView_AccessedTimeColumnHeader {
            get {
                return ResourceManager.GetString("RecordListView_AccessedTimeColumnHeader", resourceCulture);
            }
        }
        
        internal static string RecordListView_CategoryColumnHeader {
            get {
                return ResourceManager.GetString("RecordListView_CategoryColumnHeader", resourceCulture);
            }
        }
        
        internal static string RecordListView_CollectionColumnHeader {
            get {
                return ResourceManager.GetString("RecordListView_CollectionColumnHeader", resourceCulture);
            }
        }
        
        internal static string RecordListView_RecordNameColumnHeader {
            get {
                return ResourceManager.GetString("RecordListView_RecordNameColumnHeader", resourceCulture);
            }
        }
        
        internal static string RecordListView_SearchTypeColumnHeader {
            get {
                return ResourceManager.GetString("RecordListView_SearchTypeColumnHeader", resourceCulture);
            }
        }
        
        internal static string SearchTypeId_CollectionName {
            get {
                return ResourceManager.GetString("SearchTypeId_CollectionName", resourceCulture);
            }
        }
        
        internal static string SearchTypeId_CollectionTag {
            get {
                return ResourceManager.GetString("SearchTypeId_CollectionTag", resourceCulture);
            }
        }
        
        internal static string SearchTypeId_RecordTag {
            get {
                return ResourceManager.GetString("SearchTypeId_RecordTag", resourceCulture);
            }
        }
        
        internal static string SearchTypeId_RecordTitle {
            get {
                return ResourceManager.GetString("SearchTypeId_RecordTitle", resourceCulture);
            }
        }
    }
}
