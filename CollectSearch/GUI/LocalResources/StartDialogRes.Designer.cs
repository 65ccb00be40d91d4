namespace CollectSearch.GUI.LocalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StartDialogRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StartDialogRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.StartDialogRes", typeof(StartDialogRes).Assembly);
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
        
        internal static string FirstProjectDescription {
            get {
                return ResourceManager.GetString("FirstProjectDescription", resourceCulture);
            }
        }
        
        internal static string FirstProjectName {
            get {
                return ResourceManager.GetString("FirstProjectName", resourceCulture);
            }
        }
        
        internal static string OpenDemoPageCaption {
            get {
                return ResourceManager.GetString("OpenDemoPageCaption", resourceCulture);
            }
        }
        
        internal static string OpenDemoPageFailMsg {
            get {
                return ResourceManager.GetString("OpenDemoPageFailMsg", resourceCulture);
            }
        }
        
        internal static string OpenHelpPageCaption {
            get {
                return ResourceManager.GetString("OpenHelpPageCaption", resourceCulture);
            }
        }
        
        internal static string OpenHelpPageFailMsg {
            get {
                return ResourceManager.GetString("OpenHelpPageFailMsg", resourceCulture);
            }
        }
        
        internal static string RunDownload_Text {
            get {
                return ResourceManager.GetString("RunDownload_Text", resourceCulture);
            }
        }
        
        internal static string RunFirstProject_Text {
            get {
                return ResourceManager.GetString("RunFirstProject_Text", resourceCulture);
            }
        }
        
        internal static string RunHomePage_Text {
            get {
                return ResourceManager.GetString("RunHomePage_Text", resourceCulture);
            }
        }
        
        internal static string RunLetStart_Text {
            get {
                return ResourceManager.GetString("RunLetStart_Text", resourceCulture);
            }
        }
        
        internal static string RunOnlineHelp_Text {
            get {
                return ResourceManager.GetString("RunOnlineHelp_Text", resourceCulture);
            }
        }
        
        internal static string RunSampleProject_Text {
            get {
                return ResourceManager.GetString("RunSampleProject_Text", resourceCulture);
            }
        }
        
        internal static string RunSignUp_Text {
            get {
                return ResourceManager.GetString("RunSignUp_Text", resourceCulture);
            }
        }
        
        internal static string RunTip_Text {
            get {
                return ResourceManager.GetString("RunTip_Text", resourceCulture);
            }
        }
        
        internal static string RunTutorial_Text {
            get {
                return ResourceManager.GetString("RunTutorial_Text", resourceCulture);
            }
        }
    }
}
