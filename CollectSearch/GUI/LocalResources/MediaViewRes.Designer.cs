namespace CollectSearch.GUI.LocalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MediaViewRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MediaViewRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.MediaViewRes", typeof(MediaViewRes).Assembly);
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
        
        internal static string MediaNextBtn_ToolTip {
            get {
                return ResourceManager.GetString("MediaNextBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string MediaPauseBtn_Content {
            get {
                return ResourceManager.GetString("MediaPauseBtn.Content", resourceCulture);
            }
        }
        
        internal static string MediaPauseBtn_ToolTip {
            get {
                return ResourceManager.GetString("MediaPauseBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string MediaPlayBtn_Content {
            get {
                return ResourceManager.GetString("MediaPlayBtn.Content", resourceCulture);
            }
        }
        
        internal static string MediaPlayBtn_ContentPlaying {
            get {
                return ResourceManager.GetString("MediaPlayBtn_ContentPlaying", resourceCulture);
            }
        }
        
        internal static string MediaPlayBtn_ContentWait {
            get {
                return ResourceManager.GetString("MediaPlayBtn_ContentWait", resourceCulture);
            }
        }
        
        internal static string MediaPlayBtn_ContentWait2 {
            get {
                return ResourceManager.GetString("MediaPlayBtn_ContentWait2", resourceCulture);
            }
        }
        
        internal static string MediaPlayBtn_ToolTip {
            get {
                return ResourceManager.GetString("MediaPlayBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string MediaPreviousBtn_ToolTip {
            get {
                return ResourceManager.GetString("MediaPreviousBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string MediaStopBtn_Content {
            get {
                return ResourceManager.GetString("MediaStopBtn.Content", resourceCulture);
            }
        }
        
        internal static string MediaStopBtn_ToolTip {
            get {
                return ResourceManager.GetString("MediaStopBtn.ToolTip", resourceCulture);
            }
        }
        
        internal static string tbkSeek_Text {
            get {
                return ResourceManager.GetString("tbkSeek.Text", resourceCulture);
            }
        }
        
        internal static string tbkSpeed_Text {
            get {
                return ResourceManager.GetString("tbkSpeed.Text", resourceCulture);
            }
        }
        
        internal static string tbkVolume_Text {
            get {
                return ResourceManager.GetString("tbkVolume.Text", resourceCulture);
            }
        }
    }
}
