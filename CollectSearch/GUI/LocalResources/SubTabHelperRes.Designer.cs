namespace CollectSearch.GUI.LocalResources {
    
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class SubTabHelperRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SubTabHelperRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.SubTabHelperRes", typeof(SubTabHelperRes).Assembly);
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
        
        internal static string CitationNotDisplayMsg {
            get {
                return ResourceManager.GetString("CitationNotDisplayMsg", resourceCulture);
            }
        }
        
        internal static string DisplayCitationCaption {
            get {
                return ResourceManager.GetString("DisplayCitationCaption", resourceCulture);
            }
        }
        
        internal static string DisplayDocumentCaption {
            get {
                return ResourceManager.GetString("DisplayDocumentCaption", resourceCulture);
            }
        }
        
        internal static string DisplayEmailCaption {
            get {
                return ResourceManager.GetString("DisplayEmailCaption", resourceCulture);
            }
        }
        
        internal static string DisplayMediaCaption {
            get {
                return ResourceManager.GetString("DisplayMediaCaption", resourceCulture);
            }
        }
        
        internal static string DisplayWebCaption {
            get {
                return ResourceManager.GetString("DisplayWebCaption", resourceCulture);
            }
        }
        
        internal static string DocumentNotLocatedMsg {
            get {
                return ResourceManager.GetString("DocumentNotLocatedMsg", resourceCulture);
            }
        }
        
        internal static string DocumentNotLocatedMsg2 {
            get {
                return ResourceManager.GetString("DocumentNotLocatedMsg2", resourceCulture);
            }
        }
        
        internal static string EmailNotDisplayMsg {
            get {
                return ResourceManager.GetString("EmailNotDisplayMsg", resourceCulture);
            }
        }
        
        internal static string MediaNotDisplayMsg {
            get {
                return ResourceManager.GetString("MediaNotDisplayMsg", resourceCulture);
            }
        }
        
        internal static string SaveFileCaption {
            get {
                return ResourceManager.GetString("SaveFileCaption", resourceCulture);
            }
        }
        
        internal static string SaveFileFailedMsg {
            get {
                return ResourceManager.GetString("SaveFileFailedMsg", resourceCulture);
            }
        }
        
        internal static string WebNotDisplayMsg {
            get {
                return ResourceManager.GetString("WebNotDisplayMsg", resourceCulture);
            }
        }
    }
}
