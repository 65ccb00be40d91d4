namespace CollectSearch.GUI.LocalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class WebPageViewRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WebPageViewRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.WebPageViewRes", typeof(WebPageViewRes).Assembly);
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
        
        internal static string ColorSelectBtn3_ToolTip {
            get {
                return ResourceManager.GetString("ColorSelectBtn3.ToolTip", resourceCulture);
            }
        }
        
        internal static string SelectColorCaption {
            get {
                return ResourceManager.GetString("SelectColorCaption", resourceCulture);
            }
        }
        
        internal static string SelectColorFailMsg {
            get {
                return ResourceManager.GetString("SelectColorFailMsg", resourceCulture);
            }
        }
        
        internal static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        internal static string tbkSelectColor_Text {
            get {
                return ResourceManager.GetString("tbkSelectColor.Text", resourceCulture);
            }
        }

        internal static string txtb_Text {
            get {
                return ResourceManager.GetString("txtb.Text", resourceCulture);
            }
        }
        
        internal static string TxtWebViewEditBtn_Text {
            get {
                return ResourceManager.GetString("TxtWebViewEditBtn.Text", resourceCulture);
            }
        }
        
        internal static string TxtWebViewEditBtn_ToolTip {
            get {
                return ResourceManager.GetString("TxtWebViewEditBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string TxtWebViewHomeBtn_Text {
            get {
                return ResourceManager.GetString("TxtWebViewHomeBtn.Text", resourceCulture);
            }
        }
        
        internal static string TxtWebViewHomeBtn_ToolTip {
            get {
                return ResourceManager.GetString("TxtWebViewHomeBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string WebOrgViewBtn_Content {
            get {
                return ResourceManager.GetString("WebOrgViewBtn.Content", resourceCulture);
            }
        }
        
        internal static string WebOrgViewBtn_ToolTip {
            get {
                return ResourceManager.GetString("WebOrgViewBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string WebViewEraserBtn_ToolTip {
            get {
                return ResourceManager.GetString("WebViewEraserBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string WebViewHomeBtn_ToolTip {
            get {
                return ResourceManager.GetString("WebViewHomeBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string WebViewMakerBtn_ToolTip {
            get {
                return ResourceManager.GetString("WebViewMakerBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string WebViewNextBtn_ToolTip {
            get {
                return ResourceManager.GetString("WebViewNextBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string WebViewUpBtn_ToolTip {
            get {
                return ResourceManager.GetString("WebViewUpBtn.ToolTip", resourceCulture);
            }
        }
    }
}
