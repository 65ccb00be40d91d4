namespace CollectSearch.GUI.LocalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PictureViewRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PictureViewRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.PictureViewRes", typeof(PictureViewRes).Assembly);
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
        
        internal static string OpenPictureCaption {
            get {
                return ResourceManager.GetString("OpenPictureCaption", resourceCulture);
            }
        }
        
        internal static string OpenPictureFailMsg {
            get {
                return ResourceManager.GetString("OpenPictureFailMsg", resourceCulture);
            }
        }
        
        internal static string PicDrawBtn_ToolTip {
            get {
                return ResourceManager.GetString("PicDrawBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string PicSaveBtn_ToolTip {
            get {
                return ResourceManager.GetString("PicSaveBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string PicViewActualSizeBtn_ToolTip {
            get {
                return ResourceManager.GetString("PicViewActualSizeBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string PicViewActualSizeBtn_ToolTip2 {
            get {
                return ResourceManager.GetString("PicViewActualSizeBtn.ToolTip2", resourceCulture);
            }
        }
        
        internal static string PicViewAddTxtBtn_ToolTip {
            get {
                return ResourceManager.GetString("PicViewAddTxtBtn.ToolTip", resourceCulture);
            }
        }   

        internal static string PicViewDownBtn_ToolTip {
            get {
                return ResourceManager.GetString("PicViewDownBtn.ToolTip", resourceCulture);
            }
        }

        internal static string PicViewEraserBtn_ToolTip {
            get {
                return ResourceManager.GetString("PicViewEraserBtn.ToolTip", resourceCulture);
            }
        }

        internal static string PicViewRotateLeftBtn_ToolTip {
            get {
                return ResourceManager.GetString("PicViewRotateLeftBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string PicViewRotateRighttBtn_ToolTip {
            get {
                return ResourceManager.GetString("PicViewRotateRighttBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string PicViewUpBtn_ToolTip {
            get {
                return ResourceManager.GetString("PicViewUpBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        internal static string tbkSaveBtn_Text {
            get {
                return ResourceManager.GetString("tbkSaveBtn.Text", resourceCulture);
            }
        }
        
        internal static string TxtViewActualSizeBtn_Text {
            get {
                return ResourceManager.GetString("TxtViewActualSizeBtn.Text", resourceCulture);
            }
        }

        internal static string TxtViewActualSizeBtn_Text2 {
            get {
                return ResourceManager.GetString("TxtViewActualSizeBtn.Text2", resourceCulture);
            }
        }
        
        internal static string zoomButton_ToolTip {
            get {
                return ResourceManager.GetString("zoomButton.ToolTip", resourceCulture);
            }
        }
        
        internal static string ZoomSlider_ToolTip {
            get {
                return ResourceManager.GetString("ZoomSlider.ToolTip", resourceCulture);
            }
        }
    }
}
