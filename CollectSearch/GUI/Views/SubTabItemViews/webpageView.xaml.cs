/*
 * Shows a record's saved content in a hosted browser and lets the user edit, highlight, zoom and
 * re-save web pages. The constructor takes a shared browser from StaticViewHolder, builds one
 * helper per record family and subscribes to the project messenger, so each newly selected record
 * flows through LoadRecordContent to the matching helper's LoadContent. Editing runs
 * WebViewEditBtn_Click, which swaps in the HTML editor and calls LoadContent to capture the page's
 * prefix and title and make image paths absolute. SaveEditWebPage then makes image paths relative
 * again, rebuilds the full page around the edited body, writes it and returns through
 * SwitchToWebView. The marker colour lives as a hex string in Application.Current.Properties and
 * in the workspace row of the database, and zoom is a percentage kept in zoomLevel and pushed to
 * the browser over COM.
 */
namespace CollectSearch.GUI.Views.SubTabItemViews
{
    using mshtml;
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Navigation;
    using UIControls;
    using System.Windows.Media;
    using System.Security.Permissions;
    using DataLayer;
    using Utilities.Global;
    using System.CodeDom.Compiler;
    using SHDocVw;
    using CollectSearch.GUI.Common;
    using WebBrowser = System.Windows.Controls.WebBrowser;
    using Application = System.Windows.Application;
    using ViewBase = CollectSearch.GUI.Common.ViewBase;

    public partial class WebPageView : ViewBase
    {
        #region local variable
        /// <summary>
        /// Service id handed to QueryService to reach the browser's IWebBrowser2 from its document;
        /// it is copied into the instance field serviceGuid because QueryService takes both guids
        /// by ref.
        /// </summary>
        private static readonly Guid SID_SWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
        private Guid serviceGuid = SID_SWebBrowserApp;
        /// <summary>
        /// Interface id for QueryService, taken from the interop type so it matches the
        /// IWebBrowser2 cast in the zoom handlers.
        /// </summary>
        private Guid iid = typeof(SHDocVw.IWebBrowser2).GUID;

        public WebBrowser MyBrowser;
        /// <summary>
        /// One helper per record family; LoadRecordContent recreates any of them that is null
        /// before using it.
        /// </summary>
        private SubTabHelperBase MyWebSubTabHelpe;
        private SubTabHelperBase MyDocSubTabHelpe;
        private SubTabHelperBase MyMailSubTabHelpe;

        /// <summary>
        /// Optical zoom in percent, changed in steps of 15; starting from 100 the plus button stops
        /// at 400 and the minus button at 10.
        /// </summary>
        private int zoomLevel = 100;
        //electric editor
        public Smith.WPF.HtmlEditor.HtmlEditor webPageEditor;

        /// <summary>
        /// Tells LoadRecordContent whether webGrid currently holds the editor, so it can switch
        /// back before loading another web record.
        /// </summary>
        private WebMode WebViewerMode;

        public bool IsCursorChanged;
        private string originalCursor;

        /// <summary>
        /// Filled by LoadContent when editing starts and read by SaveEditWebPage to rebuild the
        /// page around the edited body, so editing must start before a save.
        /// </summary>
        private string _currentEditPageHtmlHeader;
        private string _currentEditPageHtmlTag;
        private string _currentEditPageTitleTag;

        //web user interface
        private IServiceProvider serviceProvider;
        private SHDocVw.IWebBrowser2 myWebBrowser2;
        private enum WebMode { VIEW, EDIT };
        #endregion

        #region Load and init data
        public WebPageView()
        {
            // Order matters: the shared browser and the helpers must exist before
            // LoadRecordContent runs at the end of the constructor.
            InitializeComponent();
            WebViewMakerBtn.ToolTip = LocalResources.WebPageViewRes.WebViewMakerBtn_ToolTip;
            WebViewEraserBtn.ToolTip = LocalResources.WebPageViewRes.WebViewEraserBtn_ToolTip;
            // Insert code required on object creation below this point.
            MyBrowser = StaticViewHolder.GetWebBrowser(webGrid);
            MyWebSubTabHelpe = new SubTabWebHelper(this);
            MyDocSubTabHelpe = new SubTabDocumentHelper(this);
            MyMailSubTabHelpe = new SubTabEmailHelper(this);

            // Loads the category's workspace reference so Workspace.WorkspaceID is available to
            // GetMarkerColor on the next line.
            Globals.OpenProject.Category.WorkspaceReference.Load();

            GetMarkerColor(Globals.OpenProject.Category.Workspace.WorkspaceID);

            // GetWebBrowser may yield null, in which case no Navigating handler is attached and
            // script errors are not silenced.
            if (MyBrowser != null)
            {
                MyBrowser.Navigating += new NavigatingCancelEventHandler(MyBrowser_Navigating);
            }

            // When the key is already registered, this instance skips both the subscription and
            // the initial load of Globals.OpenRecord.
            if (!Messengers.ProjectBasedMessenger.HasRegister("Tab item Selected New Web Record"))
            {
                Messengers.ProjectBasedMessenger.Register<Record>("Tab item Selected New Web Record", this.LoadRecordContent);
                this.LoadRecordContent(Globals.OpenRecord);
            }
        }
        /// <summary>
        /// Reaches the WPF WebBrowser's private COM browser field by reflection and sets its Silent
        /// property by late binding. It does nothing when the field is not found or the COM object
        /// has not been created yet.
        /// </summary>
        public void HideScriptErrors(WebBrowser wb, bool Hide)
        {
            FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);

            if (fiComWebBrowser == null) return;

            object objComWebBrowser = fiComWebBrowser.GetValue(wb);

            if (objComWebBrowser == null)
                return;

            objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });

        }
        /// <summary>
        /// Runs before every navigation, so the Silent setting is applied again once the COM
        /// browser object exists.
        /// </summary>
        private void MyBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            HideScriptErrors(MyBrowser, true);

        }

        /// <summary>
        /// Updates the status bar after a navigation: web addresses show the path in red, local
        /// files show a localized caption in green. Arguments that are not
        /// WebBrowserNavigatedEventArgs end the handler, and any other exception is swallowed,
        /// leaving the status bar as it was.
        /// </summary>
        private void BrowserNavigatedEventHandler(object sender, System.EventArgs e)
        {
            try
            {
                string CurrentUrl = null;
                try
                {

                    CurrentUrl = ((WebBrowserNavigatedEventArgs)e).Url.ToString();
                }
                catch
                {
                    return;
                }

                TextBlock myStatusText = new TextBlock();
                myStatusText.FontSize = 11;
                myStatusText.VerticalAlignment = VerticalAlignment.Top;

                string strSource = null;
                // With a loaded document the browser's current Source is used; otherwise the URL
                // from the event.
                if (MyBrowser.Document != null)
                {
                    strSource = MyBrowser.Source.AbsolutePath;
                }
                else
                {
                    strSource = CurrentUrl;
                }

                // Sources matching neither prefix leave the status bar unchanged.
                if (strSource.StartsWith("http"))
                {
                    //remove the old one first
                    WebViewStatusbar.Items.Clear();

                    myStatusText.Text = MyBrowser.Source.AbsolutePath;
                    myStatusText.Foreground = System.Windows.Media.Brushes.Red;
                    WebViewStatusbar.Items.Add(myStatusText);
                }
                else if (strSource.StartsWith("file"))
                {
                    //remove the old one first
                    WebViewStatusbar.Items.Clear();

                    myStatusText.Text = LocalResources.WebPageViewRes.txtb_Text;
                    myStatusText.Foreground = System.Windows.Media.Brushes.Green;
                    WebViewStatusbar.Items.Add(myStatusText);
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion

        #region user action interface

        /// <summary>
        /// Dispatches a record to the helper for its type. Home, marker, eraser and colour controls
        /// are hidden for image, document and mail records and shown otherwise. A record whose type
        /// matches none of the branches below gets the toolbar but no content load.
        /// </summary>
        private void LoadRecordContent(Record newRecord)
        {
            string recordType = newRecord.RecordType;
            if (newRecord.RecordType == "Web Image" || newRecord.RecordType == "Document" || newRecord.RecordType == "Email" || newRecord.RecordType == "Web Mail")
            {
                this.WebViewHomeBtn.Visibility = Visibility.Hidden;
                this.tbkSelectColor.Visibility = Visibility.Hidden;
                this.ColorSelectBtn3.Visibility = Visibility.Hidden;
                this.WebViewMakerBtn.Visibility = Visibility.Hidden;
                this.WebViewEraserBtn.Visibility = Visibility.Hidden;
            }
            else
            {
                // The editor is replaced by the browser before the new content is loaded;
                // SwitchToWebView itself reloads Globals.OpenRecord through the web helper first.
                if (this.WebViewerMode == WebMode.EDIT)
                {
                    this.SwitchToWebView();
                }
                this.WebViewHomeBtn.Visibility = Visibility.Visible;
                this.tbkSelectColor.Visibility = Visibility.Visible;
                this.ColorSelectBtn3.Visibility = Visibility.Visible;
                this.WebViewMakerBtn.Visibility = Visibility.Visible;
                this.WebViewEraserBtn.Visibility = Visibility.Visible;
            }

            // Web Image records share the web helper with Web Page records.
            if (recordType == "Web Page" || recordType == "Web Image")
            {
                if (this.MyWebSubTabHelpe == null)
                {
                    this.MyWebSubTabHelpe = new SubTabWebHelper(this);
                }

                this.MyWebSubTabHelpe.LoadContent(newRecord);
            }
            else if (recordType == "Document")
            {
                if (this.MyDocSubTabHelpe == null)
                {
                    this.MyDocSubTabHelpe = new SubTabDocumentHelper(this);
                }

                this.MyDocSubTabHelpe.LoadContent(newRecord);
            }
            else if (recordType == "Email" || recordType == "Web Mail")
            {
                if (this.MyMailSubTabHelpe == null)
                {
                    this.MyMailSubTabHelpe = new SubTabEmailHelper(this);
                }

                this.MyMailSubTabHelpe.LoadContent(newRecord);
            }
        }

        /// <summary>
        /// Hides the viewer toolbar, swaps the editor into webGrid and wires its save and cancel
        /// callbacks to this view. LoadContent must run after the editor exists because it writes
        /// webPageEditor.ContentHtml. The mode becomes EDIT even when LoadContent returns early.
        /// </summary>
        private void WebViewEditBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            myWebViewerToolbar.Visibility = Visibility.Collapsed;
            webPageEditor = StaticViewHolder.SwitchToEditorView(webGrid);
            webPageEditor.SaveHandler = new Smith.WPF.HtmlEditor.SaveMethod(this.SaveEditWebPage);
            webPageEditor.CancelHandler = new Smith.WPF.HtmlEditor.CancelMethod(this.CancelEditWebPage);
            LoadContent();
            WebViewerMode = WebMode.EDIT;
            webPageEditor.Focus();

            // Focus is pushed down to the document body so typing goes into the editable page.
            webPageEditor.Document.Focus();
            webPageEditor.Document.Body.Focus();
        }

        /// <summary>
        /// Prepares the open record's saved file for the editor. It keeps the text before the HTML
        /// tag and the complete title element for SaveEditWebPage, turns relative image sources
        /// into absolute file URLs, and hands over only the body's outer HTML. A null record path
        /// returns without touching the editor; read or parse errors are logged and reported in a
        /// message window.
        /// </summary>
        private void LoadContent()
        {
            _currentEditPageHtmlHeader = null;

            Record currentRecord = Globals.OpenRecord;
            string newPath = Globals.GetRecordPath(currentRecord);
            if (newPath == null)
            {
                return;
            }
            try
            {
                string sourcePage = System.IO.File.ReadAllText(newPath);
                string sourcePath = Path.GetDirectoryName(newPath);
                string IMG_SRC = "src";

                //parse tag <HTML>
                int indexOfHTMLTag = sourcePage.IndexOf("<HTML", StringComparison.OrdinalIgnoreCase);
                if (indexOfHTMLTag != -1)
                {
                    // Everything before the HTML tag is kept verbatim; for a file starting with
                    // <!DOCTYPE html><html> that is the 15-character doctype.
                    _currentEditPageHtmlTag = sourcePage.Substring(0, indexOfHTMLTag);
                }
                else
                {
                    _currentEditPageHtmlTag = null;
                }

                //parse title tag
                int indexOfTitleBegin = sourcePage.IndexOf("<TITLE>", StringComparison.OrdinalIgnoreCase);
                int indexOfTitleEnd = -1;
                if (indexOfTitleBegin != -1)
                {
                    indexOfTitleEnd = sourcePage.IndexOf("</TITLE>", indexOfTitleBegin, StringComparison.OrdinalIgnoreCase);
                    if (indexOfTitleEnd == -1)
                    {
                        indexOfTitleEnd = sourcePage.IndexOf("</title>", indexOfTitleBegin, StringComparison.OrdinalIgnoreCase);
                    }
                }

                if (indexOfTitleBegin != -1 && indexOfTitleEnd != -1)
                {
                    // The length reaches through the closing tag: with <TITLE> at index 10 and
                    // </TITLE> at 30, 30 - 10 + 7 + 1 = 28 characters cover indexes 10 to 37, the
                    // last being the closing '>'.
                    _currentEditPageTitleTag = sourcePage.Substring(indexOfTitleBegin, indexOfTitleEnd - indexOfTitleBegin + "<TITLE>".Length + 1);
                }
                else
                {
                    _currentEditPageTitleTag = null;
                }


                //add full path for image in html code
                IHTMLDocument2 htmlDoc = new HTMLDocumentClass();
                try
                {
                    // The page is parsed into a standalone MSHTML document so image sources can be
                    // changed as DOM attributes rather than by string search.
                    htmlDoc.write(sourcePage);
                    htmlDoc.close();

                    // Sources already starting with file:/ or http are left alone. Any exception
                    // inside this loop ends the rewriting for the remaining images, but the body
                    // is still handed to the editor.
                    foreach (IHTMLElement img in htmlDoc.all.tags("IMG") as IHTMLElementCollection)
                    {
                        string orgValue = img.getAttribute(IMG_SRC, 0).ToString();
                        if (!orgValue.StartsWith("file:/") && !orgValue.StartsWith("http"))
                        {
                            orgValue = orgValue.Substring(orgValue.IndexOf(@"./") + 1);
                            string newValue = @"file:///" + sourcePath.Replace(@"\", @"/") + "/" + orgValue.TrimStart('/');
                            img.setAttribute(IMG_SRC, newValue, 0);
                        }
                    }

                }
                catch
                {

                }

                // Only the body is edited; the head is rebuilt on save from the captured prefix
                // and title.
                webPageEditor.ContentHtml = htmlDoc.body.outerHTML;
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging",ex);

                string ErrMsg = LocalResources.SubTabHelperRes.CitationNotDisplayMsg;
                string Caption = LocalResources.SubTabHelperRes.DisplayCitationCaption;
                MessageWindow.ShowMessage(Caption, ErrMsg, MessageBoxButton.OK, MessageBoxImage.Hand);
            }


        }

        private void VisualEditor_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
        }

        /// <summary>
        /// Discards the edit by swapping back to the browser and reloading the open record's stored
        /// file.
        /// </summary>
        public void CancelEditWebPage()
        {
            this.SwitchToWebView();
        }
        /// <summary>
        /// Called through the editor's save callback. Rebuilds a full page from the edited body,
        /// writes it over the record's file in the encoding the editor document reports, updates
        /// the record and database, regenerates the thumbnail and returns to the browser. An empty
        /// editor or a missing target file switches back without saving. A failure while building
        /// or writing shows a message and returns without calling SwitchToWebView.
        /// </summary>
        public void SaveEditWebPage()
        {
            myWebViewerToolbar.Visibility = Visibility.Visible;

            if (webPageEditor == null || string.IsNullOrEmpty(webPageEditor.ContentHtml))
            {
                this.SwitchToWebView();
                return;
            }

            // The target is built from the project folder and the record's file name under a fixed
            // Webpage folder, not from Globals.GetRecordPath as in LoadContent.
            string newPath = Globals.RootPath + "\\Projects\\" + Globals.OpenProject.ProjectFolder + "\\" + "Webpage\\" + Globals.OpenRecord.FileName;

            if (newPath == null || !System.IO.File.Exists(newPath))
            {
                this.SwitchToWebView();
                return;
            }

            //make sure default content encoding is right
            string sourceEncoding = webPageEditor.Document.Encoding;

            try
            {
                string htmlFragment = webPageEditor.ContentHtml;
                //make sure the font is correct
                if (!htmlFragment.StartsWith("<FONT size=2 face=Arial>"))
                {
                    htmlFragment = "<FONT size=2 face=Arial>" + htmlFragment + "</FONT>";
                }
                
                #region Change the image path to relative path.
                string IMG_SRC = "src";
                IHTMLDocument2 htmlDoc = new HTMLDocumentClass();
                try
                {
                    htmlDoc.write(htmlFragment);
                    htmlDoc.close();

                    foreach (IHTMLElement img in htmlDoc.all.tags("IMG") as IHTMLElementCollection)
                    {
                        string orgValue = img.getAttribute(IMG_SRC, 0).ToString();
                        if (orgValue.IndexOf("Webpage/") != -1)
                        {
                            orgValue = @"./" + orgValue.Substring(orgValue.IndexOf("Webpage/") + "Webpage/".Length);
                            img.setAttribute(IMG_SRC, orgValue, 0);
                        }
                    }

                }
                catch
                {

                }
                #endregion

                #region Change the font style in content html.
                string newHtml1 = null;

                // On every save the body gets a fixed centred, bordered Arial layout, replacing
                // these properties in any earlier inline style.
                htmlDoc.body.style.width = "90%";
                htmlDoc.body.style.margin = "auto";
                htmlDoc.body.style.padding = "20px";
                htmlDoc.body.style.fontSize = "14px";
                htmlDoc.body.style.fontFamily = "arial";
                htmlDoc.body.style.borderStyle = "solid";
                htmlDoc.body.style.borderColor = "silver";
                htmlDoc.body.style.borderWidth = "1";

                // Paragraphs and images are styled through both upper- and lower-case tag lookups;
                // the first of each pair appends to the existing cssText, the second replaces it.
                IHTMLElementCollection pTags = ((IHTMLElementCollection)htmlDoc.all.tags("P"));
                foreach (IHTMLElement pTag in pTags)
                {
                    pTag.style.cssText += "font-family:arial;font-size:14px;";
                }

                IHTMLElementCollection pTags2 = ((IHTMLElementCollection)htmlDoc.all.tags("p"));
                foreach (IHTMLElement pTag2 in pTags2)
                {
                    pTag2.style.cssText = "font-family:arial;font-size:14px;";
                }

                IHTMLElementCollection imgTags = ((IHTMLElementCollection)htmlDoc.all.tags("IMG"));
                foreach (IHTMLElement imgTag in imgTags)
                {
                    imgTag.style.cssText = "FLOAT: left; MARGIN-RIGHT: 20px";
                }

                IHTMLElementCollection imgTags2 = ((IHTMLElementCollection)htmlDoc.all.tags("img"));
                foreach (IHTMLElement imgTag2 in imgTags2)
                {
                    imgTag2.style.cssText += "FLOAT: left; MARGIN-RIGHT: 20px";
                }

                // Only the restyled body becomes page content; anything outside it in the parsed
                // document is not written.
                htmlFragment = htmlDoc.body.outerHTML;

                // Concatenating onto the null newHtml1 yields just the captured prefix; without a
                // prefix an XHTML 1.1 doctype is written instead.
                if (!string.IsNullOrEmpty(_currentEditPageHtmlTag))
                {
                    newHtml1 += _currentEditPageHtmlTag;
                }
                else
                {
                    newHtml1 = "<!DOCTYPE html PUBLIC \" -//W3C//DTD XHTML 1.1//EN\" \"http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd\">";
                }



                //build new html tag
                newHtml1 += "<HTML>" + "\n";

                //build the header with the title tag
                newHtml1 += "<HEAD>" + "\n";
                // The head holds only the captured title element, if any; no other head content of
                // the original page is written back.
                if (!string.IsNullOrEmpty(_currentEditPageTitleTag))
                {
                    newHtml1 += _currentEditPageTitleTag;
                }

                newHtml1 += "</HEAD>" + "\n";

                //add new content
                newHtml1 += htmlFragment;

                newHtml1 += "</HTML>";

                #endregion

                string strOutFile = null;
                StreamWriter tw = null;

                #region Write the new html content into the file.
                // The writer overwrites the file. On failure it is closed and the exception
                // rethrown to the outer catch, which shows the save-failed message.
                // Encoding.GetEncoding throws for an encoding name it does not know, which also
                // ends there.
                try
                {
                    strOutFile = newPath;
                    // Create an instance of StreamWriter to write text to a file.
                    tw = new StreamWriter(strOutFile, false, Encoding.GetEncoding(sourceEncoding));
                    tw.Write(newHtml1);
                    // The modify time and database are updated here and again after the writer is
                    // closed.
                    Globals.OpenRecord.LastModifyTime = DateTime.UtcNow;
                    Globals.SaveToDabase();
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc.Message);
                    if (tw != null)
                    {
                        tw.Close();
                    }
                    throw;
                }
                #endregion

                // Closing flushes the buffered text to disk; only then is the file complete for
                // the thumbnail capture below.
                if (tw != null)
                {
                    tw.Close();
                    tw = null;
                }
            }
            catch
            {
                MessageWindow.ShowMessage(LocalResources.SubTabHelperRes.SaveFileCaption, LocalResources.SubTabHelperRes.SaveFileFailedMsg,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            Globals.OpenRecord.LastModifyTime = DateTime.UtcNow;
            Globals.SaveToDabase();
            // Flags that the summary must be rebuilt from the changed page.
            Globals.ReCreateSummary = true;

            string webPath = newPath;
            string thumbName = webPath;
            // The thumbnail sits next to the page: for Webpage\a.htm it is
            // Webpage\a.htm_smallnals.png.
            string smallSaveFileName = webPath + "_smallnals.png";
           
            CapturManager manager = CapturManager.CreateCaptureManager();
            manager.SaveWebThumbnail(smallSaveFileName, thumbName, true);

            this.SwitchToWebView();

        }
        /// <summary>
        /// Puts the browser back into webGrid, marks VIEW mode, shows the toolbar and reloads
        /// Globals.OpenRecord through the web helper, whatever the record's type.
        /// </summary>
        private void SwitchToWebView()
        {
            StaticViewHolder.SwitchToWebView(webGrid);

            Record currentRecord = Globals.OpenRecord;
            this.WebViewerMode = WebMode.VIEW;
            myWebViewerToolbar.Visibility = Visibility.Visible;

            this.MyWebSubTabHelpe.LoadContent(currentRecord);
        }

        /// <summary>
        /// Reloads the open record's stored content through the web helper, replacing whatever page
        /// the browser has navigated to.
        /// </summary>
        private void WebViewHomeBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            Record currentRecord = Globals.OpenRecord;
            this.MyWebSubTabHelpe.LoadContent(currentRecord);
        }

        //
        //convert color to hex string 
        //
        public static string ToHex(System.Drawing.Color color)
        {
            // Returns six upper-case hex digits for red, green and blue with alpha masked off:
            // ARGB 0xFFFF8000 gives FF8000. Transparent is returned as the word Transparent
            // instead.
            if (System.Drawing.Color.Transparent == color) return "Transparent";

            return "" + (color.ToArgb() & 0x00FFFFFF).ToString("X6");

        }

        /// <summary>
        /// Lets the user pick a solid colour from the basic palette. It stores the hex in
        /// Application.Current.Properties for the marker button, paints the colour button at full
        /// opacity and saves the hex to the current workspace in the database. Cancelling the
        /// dialog changes nothing, and any exception shows a colour-selection error.
        /// </summary>
        private void ColorSelectBtn3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Drawing.Color myHighlightColor;

                Project newProject = Globals.OpenProject;
                ColorDialog MyDialog = new ColorDialog();
                // Hides the help button.
                MyDialog.ShowHelp = false;
                // Keeps the user from selecting a custom color.
                MyDialog.AllowFullOpen = false;
                // Does not open the custom color section.
                MyDialog.FullOpen = false;
                //Only show solid color
                MyDialog.SolidColorOnly = true;

                // Show the color dialog.
                if (MyDialog.ShowDialog() == DialogResult.OK)
                {
                    myHighlightColor = MyDialog.Color;
                    string myHexMarkerColor = ToHex(myHighlightColor);

                    //MarkerColor
                    string htmlHexTransparency = "#54" + myHexMarkerColor;
                    Color color_Transparent = (Color)ColorConverter.ConvertFromString(htmlHexTransparency);

                    string htmlHexSolid = "#FF" + myHexMarkerColor;
                    Color color_Solid = (Color)ColorConverter.ConvertFromString(htmlHexSolid);

                    // Stored without '#'; WebViewMakerBtn_Click adds it when applying the colour.
                    Application.Current.Properties["MarkerColor"] = myHexMarkerColor;

                    this.ColorSelectBtn3.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color_Solid.A, color_Solid.R, color_Solid.G, color_Solid.B)); ;
                    DataRepository.UpdateDbWorkspaceMarkerColor(newProject.Category.Workspace.WorkspaceID, myHexMarkerColor);

                }
            }
            catch (Exception)
            {
                string ErrMsg = LocalResources.WebPageViewRes.SelectColorFailMsg;
                string Caption = LocalResources.WebPageViewRes.SelectColorCaption;
                MessageWindow.ShowMessage(Caption, ErrMsg, MessageBoxButton.OK, MessageBoxImage.Hand);
            }

        }

        //get marker color from db
        private void GetMarkerColor(int workspaceId)
        {
            // Loads the workspace's stored hex colour, publishes it for the marker button and
            // paints the colour button the same way ColorSelectBtn3_Click does after a pick.
            // Nothing here catches errors, so a value ColorConverter cannot parse throws back into
            // the constructor.
            string myHexMarkerColor = DataRepository.GetDbWorkspaceMarkerColor(workspaceId);

            //MarkerColor
            string htmlHexTransparency = "#54" + myHexMarkerColor;
            Color color_Transparent = (Color)ColorConverter.ConvertFromString(htmlHexTransparency);

            string htmlHexSolid = "#FF" + myHexMarkerColor;
            Color color_Solid = (Color)ColorConverter.ConvertFromString(htmlHexSolid);

            Application.Current.Properties["MarkerColor"] = myHexMarkerColor;

            this.ColorSelectBtn3.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color_Solid.A, color_Solid.R, color_Solid.G, color_Solid.B));
        }
        //设置属性

        private void setDocumentAttribute(IHTMLDocument2 theHTMLDocument
                , string theAttributeName
                , Object theAttributeValue)
        {
            // Sets the attribute on the root html element in standards mode, and on the body when
            // the document is in BackCompat mode or has no root element. The casts sit outside the
            // try, so a document lacking these interfaces throws to the caller; errors while
            // setting are only logged.
            IHTMLDocument5 hTMLDocument5 = (IHTMLDocument5)theHTMLDocument;
            IHTMLDocument3 hTMLDocument3 = (IHTMLDocument3)theHTMLDocument;
            try
            {
                if (hTMLDocument3.documentElement != null
                      && !(hTMLDocument5.compatMode.Equals("BackCompat")))
                    hTMLDocument3.documentElement.setAttribute(theAttributeName, theAttributeValue, 0);
                else
                    theHTMLDocument.body.setAttribute(theAttributeName, theAttributeValue, 0);
            }

            catch (Exception e)
            {
                Global.Logger.Error("Error error logging",e);
            }
        }
        /// <summary>
        /// Raises zoom by 15 percent up to 400. The level is raised before the document check, so a
        /// click with no document still changes the value used by the next zoom.
        /// </summary>
        private void WebViewFontPlusBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            if (zoomLevel < 400)
            {
                zoomLevel += 15;
            }

            IHTMLDocument document = (IHTMLDocument)MyBrowser.Document;
            IHTMLDocument2 doc = (IHTMLDocument2)document;

            if (document != null)
            {
                // The browser's IWebBrowser2 is fetched by querying the document's service
                // provider; ExecWB with OLECMDID_OPTICAL_ZOOM then applies zoomLevel as a
                // percentage without prompting.
                serviceProvider = (IServiceProvider)MyBrowser.Document;
                myWebBrowser2 = (IWebBrowser2)serviceProvider.QueryService(ref serviceGuid, ref iid);

                object obj = zoomLevel;

                try
                {
                    myWebBrowser2.ExecWB(OLECMDID.OLECMDID_OPTICAL_ZOOM,
                   OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref obj, IntPtr.Zero);

                    // After zooming in, scrollLeft is set to 0 so the page starts at its left
                    // edge; errors from either call are ignored.
                    setDocumentAttribute(doc, "scrollLeft", 0);
                }
                catch (Exception)
                { }


            }
           
        }

        /// <summary>
        /// Lowers zoom by 15 percent while above 15, so from 100 it goes 85, 70, 55, 40, 25, 10 and
        /// then stays. Unlike the plus button, the level only changes when a document is loaded,
        /// and ExecWB errors are ignored.
        /// </summary>
        private void WebViewFontMinusBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            IHTMLDocument document = (IHTMLDocument)MyBrowser.Document;
            IHTMLDocument2 doc = (IHTMLDocument2)document;

            if (document != null)
            {
                if (zoomLevel > 15)
                {
                    zoomLevel -= 15;
                }
                serviceProvider = (IServiceProvider)MyBrowser.Document;
                myWebBrowser2 = (IWebBrowser2)serviceProvider.QueryService(ref serviceGuid, ref iid);

                object obj = zoomLevel;
                try
                {
                    myWebBrowser2.ExecWB(OLECMDID.OLECMDID_OPTICAL_ZOOM,
                   OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref obj, IntPtr.Zero);
                }
                catch (Exception)
                { }

            }
        }

        private void WebOrgViewBtn_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void WebOrgViewBtn_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void WebAddNotePadBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        // Marks the selected text with the workspace's marker colour.
        private void WebViewMakerBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            IHTMLDocument2 doc = MyBrowser.Document as IHTMLDocument2;
            if (doc != null)
            {
                // The property holds bare hex digits, so '#' is prefixed; the value is the one set
                // by GetMarkerColor or by the last colour pick.
                doc.execCommand("BackColor", false, "#" + Application.Current.Properties["MarkerColor"]);
            }
        }

        /// <summary>
        /// Runs the browser's RemoveFormat command on the current selection and does nothing when
        /// no document is loaded.
        /// </summary>
        private void WebViewEraserBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            IHTMLDocument2 doc = MyBrowser.Document as IHTMLDocument2;
            if (doc != null)
            {
                doc.execCommand("RemoveFormat", false, null);
            }
        }

        private void WebDeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

       
        private void WebAddNoteBtn_Click(object sender, RoutedEventArgs e)
        {
        }
        
        #endregion

        #region Local methodes


        /// <summary>
        /// Removes every block running from an opening tag through its next closing tag,
        /// case-insensitively, searching again from the start after each removal. Example: tagName
        /// script on a&lt;SCRIPT&gt;x&lt;/script&gt;b finds 1 and 10 and removes 10 - 1 + 9 = 18
        /// characters, leaving ab. It stops at the first opening tag with no closing tag after it,
        /// and a null string is left as is.
        /// </summary>
        public void removeHtmlTag(string tagName, ref string html)
        {
            if (html == null)
            {
                return;
            }

            int indexOfBegin = 0;
            int indexOfEnd = 0;

            string beginTag = "<" + tagName;
            string endTag = "</" + tagName + ">";

            int endTagLength = endTag.Length;
            indexOfBegin = html.IndexOf(beginTag, StringComparison.OrdinalIgnoreCase);
            if (indexOfBegin == -1)
            {
                return;
            }
            indexOfEnd = html.IndexOf(endTag, indexOfBegin, StringComparison.OrdinalIgnoreCase);

            while (indexOfBegin != -1 && indexOfEnd != -1)
            {
                //remove this part from html
                html = html.Remove(indexOfBegin, indexOfEnd - indexOfBegin + endTagLength);

                indexOfBegin = html.IndexOf(beginTag, StringComparison.OrdinalIgnoreCase);
                if (indexOfBegin == -1)
                {
                    return;
                }


                indexOfEnd = html.IndexOf(endTag, indexOfBegin, StringComparison.OrdinalIgnoreCase);
            }



        }
        #endregion

    }
}
