using System;
using static CollectSearch.GUI.Common.Messengers;
using DataLayer;
using System.Windows.Media;
using System.Windows;
using CollectSearch.GUI.Views.SubTabItemViews;
using mshtml;
using CollectSearch.GUI.LocalResources;
using CollectSearch.GUI.Common;

namespace CollectSearch
{
    /// <summary>
    /// Tab helper for web videos
    /// </summary>
    class SubTabWebVideoHelper : SubTabHelperBase
    {
        WebVideoView _parentTabItem;

        public SubTabWebVideoHelper(WebVideoView parentTab)
        {
            this.MyTabName = "Image";
            _parentTabItem = parentTab;

            // register the messenger only when necessary
            if (parentTab != null)
            {
                ProjectBasedMessenger.Register<Record>("Request for Save Web Page as",
                    new Action<Record>(SaveWebAs));
            }
        }

        /// <summary>
        /// Saves the web page referred to by this record, as a file somewhere.
        /// </summary>
        /// <param name="record"></param>
        private void SaveWebAs(Record record)
        {
            //only when this is the message meant for this instance
            if (record.RecordType.ToLower() == "web image")
            {
                base.SaveAs(record);
            }
        }

        /// <summary>
        /// Loads the content of the video record
        /// </summary>
        /// <param name="myRef">the record which contains the data</param>
        public override void LoadContent(Record myRef)
        {
            if (myRef != null)
            {
                //When no embedded contents:
                if( String.IsNullOrEmpty(myRef.Misc))
                {
                    string refLocation = (myRef.Link.StartsWith("http")) 
                        ? myRef.Link : ("http://" + myRef.Link);
                    _parentTabItem.MyBrowser.Source = 
                        new Uri(refLocation, UriKind.RelativeOrAbsolute);
                    return;
                }

                // Adjust the sizes
                double iframeWidth = _parentTabItem.ActualWidth * 0.95;
                double iframeHeight = _parentTabItem.ActualHeight * 0.95;

                // Stick the embedded contents in a pure-html document
                string html = "<html><body style=\"background-color:black; vertical-align:middle\">"
                    + "<div style=\"text-align:center; vertical-align:middle\">" + myRef.Misc +
                    "<div></body></html>";

                IHTMLDocument2 doc = new HTMLDocumentClass();

                //The tags we are interested in replacing sizes:
                string[] tagTypes = { "iframe", "object", "embed" };
                
                //Start work on the HTML
                try
                {
                    //Open-close document for edits
                    doc.write(new object[] { html });
                    doc.close();

                    //Do the stuff for each tag type:
                    IHTMLElementCollection ele = null;

                    for (int tagTypesCount = 0; tagTypesCount < tagTypes.Length; tagTypesCount++)
                    {
                        ele = (IHTMLElementCollection)doc.all.tags(tagTypes[tagTypesCount]);
                        if (ele.length > 0)
                        {
                            if (tagTypes[tagTypesCount] == "iframe")
                            {
                                foreach (IHTMLElement node in ele)
                                {
                                    //Old dimensions
                                    string strHeight = node.getAttribute("width", 0).ToString();
                                    string strWidth = node.getAttribute("height", 0).ToString();

                                    double ifOriWidth = Double.Parse(strHeight);
                                    double ifOriHeight = Double.Parse(strWidth);

                                    if (iframeWidth != 0 && iframeHeight != 0)
                                    {
                                        iframeWidth = ifOriWidth / ifOriHeight * iframeHeight;
                                    }

                                    //New sizes    
                                    node.setAttribute("width", iframeWidth, 1);
                                    node.setAttribute("height", iframeHeight, 1);
                                }
                                break;
                            }
                            else // Object and embed tags case:
                            {
                                if (!(tagTypes[tagTypesCount] == "object"))
                                    break;

                                foreach (IHTMLElement currentObject in ele)
                                {
                                    //getting video resource
                                    int indexOfSrc = currentObject.outerHTML.IndexOf("src=", StringComparison.OrdinalIgnoreCase);

                                    if (indexOfSrc == -1)
                                        continue;

                                    indexOfSrc = currentObject.outerHTML.IndexOf("\"", indexOfSrc) + 1;

                                    if (indexOfSrc == -1)
                                        return;

                                    //get the end index of the value of the SRC attribute
                                    int lastIndexOfSrc = currentObject.outerHTML.IndexOf("\"", indexOfSrc);

                                    if (lastIndexOfSrc == -1)
                                        return;

                                    //Get the src text
                                    string body = currentObject.outerHTML.Substring(indexOfSrc, lastIndexOfSrc - indexOfSrc);

                                    if (String.IsNullOrEmpty(body))
                                        return;

                                    //Old dimensions
                                    string strHeight = currentObject.getAttribute("width", 0).ToString();
                                    string strWidth = currentObject.getAttribute("height", 0).ToString();

                                    double ifOriWidth = Double.Parse(strHeight);
                                    double ifOriHeight = Double.Parse(strWidth);

                                    // Adjust the dimensions
                                    if (iframeWidth != 0 && iframeHeight != 0)
                                    {
                                        iframeWidth = ifOriWidth / ifOriHeight * iframeHeight;
                                    }

                                    currentObject.setAttribute("width", iframeWidth, 1);
                                    currentObject.setAttribute("height", iframeHeight, 1);
                                }
                                break;
                            }
                        }
                    }

                    html = ((HTMLDocumentClass)doc).documentElement.outerHTML;
                }
                catch (Exception ex)
                {
                    // keep the unresized html and show it anyway
                    Utilities.Global.Global.Logger.Error("Error error logging", ex);
                }

                _parentTabItem.MyBrowser.NavigateToString(html);
                _parentTabItem.Background = Brushes.Black;
            }

        }

        /// <summary>
        /// Overrides the base funciton to alert the implementation that the 
        /// save called must be delegated to a parent DocView instance for the 
        /// same record.
        /// </summary>
        /// <param name="record">the record to be saved.</param>
        public override void SaveAs(Record record)
        {
            ProjectBasedMessenger.NotifyColleagues("Request for Save Web Page as",
                record);
        }
    }
}
