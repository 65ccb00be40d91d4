namespace CollectSearch.GUI.LocalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class CaptureGuideRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CaptureGuideRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectSearch.GUI.LocalResources.CaptureGuideRes", typeof(CaptureGuideRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string btnClose_Content {
            get {
                return ResourceManager.GetString("btnClose.Content", resourceCulture);
            }
        }
        
        public static string btnSaveAppWindow_ToolTip {
            get {
                return ResourceManager.GetString("btnSaveAppWindow.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSaveCitation_ToolTip {
            get {
                return ResourceManager.GetString("btnSaveCitation.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSaveDragPicture_ToolTip {
            get {
                return ResourceManager.GetString("btnSaveDragPicture.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSaveEmail_ToolTip {
            get {
                return ResourceManager.GetString("btnSaveEmail.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSaveFile_ToolTip {
            get {
                return ResourceManager.GetString("btnSaveFile.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSaveMediaFile_ToolTip {
            get {
                return ResourceManager.GetString("btnSaveMediaFile.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSaveOfficeDoc_ToolTip {
            get {
                return ResourceManager.GetString("btnSaveOfficeDoc.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSaveOutlookEmail_ToolTip {
            get {
                return ResourceManager.GetString("btnSaveOutlookEmail.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSavePartScreen_ToolTip {
            get {
                return ResourceManager.GetString("btnSavePartScreen.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSavePartWeb_ToolTip {
            get {
                return ResourceManager.GetString("btnSavePartWeb.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSavePicture_ToolTip {
            get {
                return ResourceManager.GetString("btnSavePicture.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSaveWebImage_ToolTip {
            get {
                return ResourceManager.GetString("btnSaveWebImage.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSaveWebLink_ToolTip {
            get {
                return ResourceManager.GetString("btnSaveWebLink.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSaveWebPage_ToolTip {
            get {
                return ResourceManager.GetString("btnSaveWebPage.ToolTip", resourceCulture);
            }
        }
        
        public static string btnSaveWindowEmail_ToolTip {
            get {
                return ResourceManager.GetString("btnSaveWindowEmail.ToolTip", resourceCulture);
            }
        }
        
        public static string CancelGuide {
            get {
                return ResourceManager.GetString("CancelGuide", resourceCulture);
            }
        }
        
        public static string CaptureGuideWindow_Title {
            get {
                return ResourceManager.GetString("CaptureGuideWindow.Title", resourceCulture);
            }
        }
        
        public static string ClickClipGuide {
            get {
                return ResourceManager.GetString("ClickClipGuide", resourceCulture);
            }
        }
        
        public static string ClickPictureGuide {
            get {
                return ResourceManager.GetString("ClickPictureGuide", resourceCulture);
            }
        }
        
        public static string ClickSaveOfficeGuide {
            get {
                return ResourceManager.GetString("ClickSaveOfficeGuide", resourceCulture);
            }
        }
        
        public static string ClickSaveOutlookGuide {
            get {
                return ResourceManager.GetString("ClickSaveOutlookGuide", resourceCulture);
            }
        }
        
        public static string ClickWebBtnGuide {
            get {
                return ResourceManager.GetString("ClickWebBtnGuide", resourceCulture);
            }
        }
        
        public static string ClickWebImageGuide {
            get {
                return ResourceManager.GetString("ClickWebImageGuide", resourceCulture);
            }
        }
        
        public static string ClickWebLinkGuide {
            get {
                return ResourceManager.GetString("ClickWebLinkGuide", resourceCulture);
            }
        }
        
        public static string ClickWebPageGuide {
            get {
                return ResourceManager.GetString("ClickWebPageGuide", resourceCulture);
            }
        }
        
        public static string CopyPictureGuide {
            get {
                return ResourceManager.GetString("CopyPictureGuide", resourceCulture);
            }
        }
        
        public static string DragDropGuide {
            get {
                return ResourceManager.GetString("DragDropGuide", resourceCulture);
            }
        }
        
        public static string DragFileGuide {
            get {
                return ResourceManager.GetString("DragFileGuide", resourceCulture);
            }
        }
        
        public static string DragMediaGuide {
            get {
                return ResourceManager.GetString("DragMediaGuide", resourceCulture);
            }
        }
        
        public static string DragPictrueGuide {
            get {
                return ResourceManager.GetString("DragPictrueGuide", resourceCulture);
            }
        }
        
        public static string DropEmailGuide {
            get {
                return ResourceManager.GetString("DropEmailGuide", resourceCulture);
            }
        }
        
        public static string DropFileGuide {
            get {
                return ResourceManager.GetString("DropFileGuide", resourceCulture);
            }
        }
        
        public static string DropMediaGuide {
            get {
                return ResourceManager.GetString("DropMediaGuide", resourceCulture);
            }
        }
        
        public static string DropTextGuide {
            get {
                return ResourceManager.GetString("DropTextGuide", resourceCulture);
            }
        }
        
        public static string SaveClipGuide {
            get {
                return ResourceManager.GetString("SaveClipGuide", resourceCulture);
            }
        }
        
        public static string SaveClipScreenTxtBlk_Text {
            get {
                return ResourceManager.GetString("SaveClipScreenTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SaveClipWindowTxtBlk_Text {
            get {
                return ResourceManager.GetString("SaveClipWindowTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SaveEmailWebTxtBlk_Text {
            get {
                return ResourceManager.GetString("SaveEmailWebTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SaveEmainWindowTxtBlk_Text {
            get {
                return ResourceManager.GetString("SaveEmainWindowTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SaveFileMediaTxtBlk_Text {
            get {
                return ResourceManager.GetString("SaveFileMediaTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SaveFileTextTxtBlk_Text {
            get {
                return ResourceManager.GetString("SaveFileTextTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SaveFileTxtBlk_Text {
            get {
                return ResourceManager.GetString("SaveFileTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SaveOfficeDocTxtBlk_Text {
            get {
                return ResourceManager.GetString("SaveOfficeDocTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SaveOutlookEmailTxtBlk_Text {
            get {
                return ResourceManager.GetString("SaveOutlookEmailTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SavePcitureCopyTxtBlk_Text {
            get {
                return ResourceManager.GetString("SavePcitureCopyTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SavePcitureDragTxtBlk_Text {
            get {
                return ResourceManager.GetString("SavePcitureDragTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SaveWebImageTxtBlk_Text {
            get {
                return ResourceManager.GetString("SaveWebImageTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SaveWebLinkxtBlk_Text {
            get {
                return ResourceManager.GetString("SaveWebLinkxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SaveWebPageTxtBlk_Text {
            get {
                return ResourceManager.GetString("SaveWebPageTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SaveWebPartPageTxtBlk_Text {
            get {
                return ResourceManager.GetString("SaveWebPartPageTxtBlk.Text", resourceCulture);
            }
        }
        
        public static string SelectAppGuide {
            get {
                return ResourceManager.GetString("SelectAppGuide", resourceCulture);
            }
        }
        
        public static string SelectEmailGuide {
            get {
                return ResourceManager.GetString("SelectEmailGuide", resourceCulture);
            }
        }
        
        public static string SelectEndPointGuide {
            get {
                return ResourceManager.GetString("SelectEndPointGuide", resourceCulture);
            }
        }
        
        public static string SelectOfficeDocGuide {
            get {
                return ResourceManager.GetString("SelectOfficeDocGuide", resourceCulture);
            }
        }
        
        public static string SelectOutlookGuide {
            get {
                return ResourceManager.GetString("SelectOutlookGuide", resourceCulture);
            }
        }
        
        public static string SelectPartWebGuide {
            get {
                return ResourceManager.GetString("SelectPartWebGuide", resourceCulture);
            }
        }
        
        public static string SelectStartPointGuide {
            get {
                return ResourceManager.GetString("SelectStartPointGuide", resourceCulture);
            }
        }
        
        public static string SelectTextGuide {
            get {
                return ResourceManager.GetString("SelectTextGuide", resourceCulture);
            }
        }
        
        public static string SelectTopWindowGuide {
            get {
                return ResourceManager.GetString("SelectTopWindowGuide", resourceCulture);
            }
        }
        
        public static string SelectWbrowserGuide {
            get {
                return ResourceManager.GetString("SelectWbrowserGuide", resourceCulture);
            }
        }
        
        public static string tbkCitation_Text {
            get {
                return ResourceManager.GetString("tbkCitation.Text", resourceCulture);
            }
        }
        
        public static string tbkClip_Text {
            get {
                return ResourceManager.GetString("tbkClip.Text", resourceCulture);
            }
        }
        
        public static string tbkhint_Text {
            get {
                return ResourceManager.GetString("tbkhint.Text", resourceCulture);
            }
        }
        
        public static string tbkLiveEmail_Text {
            get {
                return ResourceManager.GetString("tbkLiveEmail.Text", resourceCulture);
            }
        }
        
        public static string tbkMediaFile_Text {
            get {
                return ResourceManager.GetString("tbkMediaFile.Text", resourceCulture);
            }
        }
        
        public static string tbkOfficeDoc_Text {
            get {
                return ResourceManager.GetString("tbkOfficeDoc.Text", resourceCulture);
            }
        }
        
        public static string tbkOutLookEmail_Text {
            get {
                return ResourceManager.GetString("tbkOutLookEmail.Text", resourceCulture);
            }
        }
        
        public static string tbkPartWeb_Text {
            get {
                return ResourceManager.GetString("tbkPartWeb.Text", resourceCulture);
            }
        }
        
        public static string tbkPicture_Text {
            get {
                return ResourceManager.GetString("tbkPicture.Text", resourceCulture);
            }
        }
        
        public static string tbkPictureDragdrop_Text {
            get {
                return ResourceManager.GetString("tbkPictureDragdrop.Text", resourceCulture);
            }
        }
        
        public static string tbkText_Text {
            get {
                return ResourceManager.GetString("tbkText.Text", resourceCulture);
            }
        }
        
        public static string tbkTopAppWindow_Text {
            get {
                return ResourceManager.GetString("tbkTopAppWindow.Text", resourceCulture);
            }
        }
        
        public static string tbkWebEmail_Text {
            get {
                return ResourceManager.GetString("tbkWebEmail.Text", resourceCulture);
            }
        }
        
        public static string tbkWebImage_Text {
            get {
                return ResourceManager.GetString("tbkWebImage.Text", resourceCulture);
            }
        }
        
        public static string tbkWebLink_Text {
            get {
                return ResourceManager.GetString("tbkWebLink.Text", resourceCulture);
            }
        }
        
        public static string tbkWebPage_Text {
            get {
                return ResourceManager.GetString("tbkWebPage.Text", resourceCulture);
            }
        }
        
        public static string TitleTxtBlk_Text {
            get {
                return ResourceManager.GetString("TitleTxtBlk.Text", resourceCulture);
            }
        }
    }
}
