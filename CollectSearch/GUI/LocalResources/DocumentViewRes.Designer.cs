namespace CollectSearch.GUI.LocalResources {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class DocumentViewRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DocumentViewRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.DocumentViewRes", typeof(DocumentViewRes).Assembly);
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
        
        internal static string btnOpen_Content {
            get {
                return ResourceManager.GetString("btnOpen_Content", resourceCulture);
            }
        }
        
        internal static string FieldAttributes {
            get {
                return ResourceManager.GetString("FieldAttributes", resourceCulture);
            }
        }
        
        internal static string FieldDate {
            get {
                return ResourceManager.GetString("FieldDate", resourceCulture);
            }
        }

        internal static string FieldFrom {
            get {
                return ResourceManager.GetString("FieldFrom", resourceCulture);
            }
        }
        
        internal static string FieldLocation {
            get {
                return ResourceManager.GetString("FieldLocation", resourceCulture);
            }
        }
        
        internal static string FieldModified {
            get {
                return ResourceManager.GetString("FieldModified", resourceCulture);
            }
        }
        
        internal static string FieldName {
            get {
                return ResourceManager.GetString("FieldName", resourceCulture);
            }
        }
        
        internal static string FieldReadOnly {
            get {
                return ResourceManager.GetString("FieldReadOnly", resourceCulture);
            }
        }
        
        internal static string FieldSize {
            get {
                return ResourceManager.GetString("FieldSize", resourceCulture);
            }
        }
        
        internal static string FieldType {
            get {
                return ResourceManager.GetString("FieldType", resourceCulture);
            }
        }
        
        internal static string HeaderProperty {
            get {
                return ResourceManager.GetString("HeaderProperty", resourceCulture);
            }
        }
        
        internal static string HeaderValue {
            get {
                return ResourceManager.GetString("HeaderValue", resourceCulture);
            }
        }
    }
}
