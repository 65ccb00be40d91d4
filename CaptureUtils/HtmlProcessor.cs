/*
 * Rewrites a page held in a live MSHTML document so that it can be saved to disk and viewed
 * offline. The three-argument constructor keeps the document, a downloader and a temp-file lookup,
 * and derives a base URL by cutting the page address at its last slash. The disable methods strip
 * script, noscript, iframe and object nodes from the live DOM. saveHtmlPage then does the rest in
 * order: it makes anchor hrefs absolute, copies each referenced resource into a folder named after
 * the page and repoints the attributes at it, rewrites stylesheet imports inside STYLE blocks, and
 * finally writes the serialized document using its own charset. baseUrl, baseUri and
 * CurrentSaveNumber are state that all these steps share.
 */
using System;
using System.IO;
using System.Net;
using System.Collections;
using System.Text;
using mshtml;
using IntTempFile;

namespace CaptureUtils
{
	/// <summary>
	/// Process the downloaded HTML.
	/// </summary>
	internal class HtmlProcessor
	{
		#region HtmlProcessorException
		/// <summary>
		/// Raised by saveHtmlElem only when a stylesheet cannot be fetched by any route. Its catch
		/// rethrows this type alone, so the exception leaves the per-element loop and is swallowed
		/// by saveHtmlPage's per-pair catch.
		/// </summary>
		public class HtmlProcessorException: System.ApplicationException
		{
			public HtmlProcessorException(string message):base(message)
			{
			}
		}
		#endregion

        /// <summary>
        /// When true, saveHtmlElem polls the temp-file lookup up to ten more times, 200 ms apart
        /// (about two seconds), before treating a resource as not cached.
        /// </summary>
        private bool saveImageOnly = false;
     
        public bool SaveImageOnly
        {
            get { return saveImageOnly; }
            set { saveImageOnly = value; }
        }


        /// <summary>
        /// Stores only the page address and name. browserDocument, the downloader, the temp-file
        /// lookup and the base URIs stay unset, so every method that touches the document needs the
        /// three-argument constructor.
        /// </summary>
        public HtmlProcessor(string loUrl, string loName)
		{			
            locationUrl = loUrl;
            locationName = loName;			
		}

       
        public HtmlProcessor(IHTMLDocument2 browserDoc, string loUrl, string loName)
		{			
			downloaderMgr = new FileDownloader();
			browserDocument = browserDoc;
			locationUrl = loUrl;
			locationName = loName;
            html = browserDocument.body.outerHTML;
			myTemp = new IntTempFile.TempFile();

			locationUri = new Uri(locationUrl);

            string urlTail = locationUri.AbsoluteUri;
            // An absolute URI always contains the slashes after its scheme, so LastIndexOf never
            // returns -1 here and Substring cannot fail on a missing slash.
            urlTail = urlTail.Substring(0, urlTail.LastIndexOf("/"));
			baseUrl = urlTail;
					
			// baseUri supplies Host and Scheme when root-relative "/..." and protocol-relative
			// "//..." references are resolved later.
			baseUri = new Uri(baseUrl);			
		}
				
				
		/// <summary>
		/// Removes each SCRIPT element, children included, from the live DOM. Any exception partway
		/// through is swallowed, and nodes already removed stay removed.
		/// </summary>
		public void disableScripting()
		{
			IHTMLElementCollection scriptNodes = (IHTMLElementCollection)browserDocument.all.tags("SCRIPT");
			try
			{
				foreach (IHTMLElement ele in scriptNodes)
				{
					((IHTMLDOMNode) ele).removeNode(true);
				}

				// Repeats the sweep with the lower-case tag name.
				scriptNodes = (IHTMLElementCollection)browserDocument.all.tags("script");
				foreach (IHTMLElement lele in scriptNodes)
				{
					((IHTMLDOMNode) lele).removeNode(true);
				}
                                																							
			}
            catch (Exception e)
			{
				
			}
		}

       /// <summary>
       /// Same removal as disableScripting, applied to NOSCRIPT elements.
       /// </summary>
       public void disableNonScripting()
       {
           try
           {
               IHTMLElementCollection scriptNodes = (IHTMLElementCollection)browserDocument.all.tags("NOSCRIPT");
               foreach (IHTMLElement ele in scriptNodes)
               {
                   ((IHTMLDOMNode)ele).removeNode(true);

               }
               scriptNodes = (IHTMLElementCollection)browserDocument.all.tags("noscript");
               foreach (IHTMLElement lele in scriptNodes)
               {
                   ((IHTMLDOMNode)lele).removeNode(true);
               }
           }
           catch (Exception e)
           {

           }

       }

		/// <summary>
		/// Same removal applied to IFRAME elements. Any error is swallowed.
		/// </summary>
		public void disableEmbeddedIframe()
		{
			try
			{
				IHTMLElementCollection scriptNodes = (IHTMLElementCollection)browserDocument.all.tags("IFRAME");
				
				foreach (IHTMLElement ele in scriptNodes)
				{
					((IHTMLDOMNode) ele).removeNode(true);

				}
				scriptNodes = (IHTMLElementCollection)browserDocument.all.tags("iframe");
				foreach (IHTMLElement lele in scriptNodes)
				{
					((IHTMLDOMNode)lele).removeNode(true);
				}
			}
			catch
			{

			}
				
		}

		/// <summary>
		/// Same removal applied to OBJECT elements. Any error is swallowed.
		/// </summary>
		public void disableEmbeddedObject()
		{
			try
			{
				IHTMLElementCollection scriptNodes = (IHTMLElementCollection)browserDocument.all.tags("OBJECT");
				foreach (IHTMLElement ele in scriptNodes)
				{
					((IHTMLDOMNode) ele).removeNode(true);

				}
                
				scriptNodes = (IHTMLElementCollection)browserDocument.all.tags("object");
				foreach (IHTMLElement lele in scriptNodes)
				{
					((IHTMLDOMNode)lele).removeNode(true);
				}
			}
			catch
			{

			}
		
		}


        /// <summary>
        /// Makes relative anchor hrefs absolute, so that links in the saved copy still reach the
        /// live site. Hrefs beginning with "http" are left alone, and an "about:" prefix is removed
        /// before resolving. This runs before resources are localized, and it only touches A
        /// elements.
        /// </summary>
        public void updateRelativeLink()
        {

            IHTMLElementCollection allHrefs = (IHTMLElementCollection)browserDocument.all.tags("A");
            Uri baseYahooUri = new Uri(locationUrl);
            Uri baseUri1 = null;
            try
            {
                if (!(baseUrl.StartsWith("http")))
                {
                    baseUri1 = new Uri(baseYahooUri.Scheme + "://" + baseUrl);
                }
                else
                {
                    baseUri1 = new Uri(locationUrl);
                }
            }
            catch
            {

            }
         
            foreach (IHTMLElement elem in allHrefs)
            {
                // The progress counter advances for every anchor visited, including skipped ones.
                CurrentSaveNumber++;
                Uri hrefuri;
                string href = null;
                try
                {
                    // A missing href makes ToString throw, and the catch skips that anchor.
                    href = ((object)elem.getAttribute("href", 0)).ToString();
                    if (href.StartsWith("http"))
                    {
                        continue;
                    }
                    if (href.StartsWith("about:"))
                    {
                        href = href.Remove(0, ("about:").Length);
                    }
                
                    hrefuri = new Uri(baseUri1, href);
                    href = hrefuri.AbsoluteUri;
                }
                catch
                {
                   continue;
                }
                if (href != null)
                {
                    try
                    {
                        elem.setAttribute("href", href, 0);
                    }
                    catch
                    {
                       
                    }
                }

            }

        }

        private System.Collections.ArrayList mySetFiles = new System.Collections.ArrayList();
				
		/// <summary>
		/// The order matters: anchors are made absolute first, then resources are copied and their
		/// attributes repointed, then STYLE blocks are handled, and only then is the modified DOM
		/// serialized. For saveFile "page.htm", resources go to savePath\page\ and are referenced
		/// as "./page/&lt;name&gt;".
		/// </summary>
		public void saveHtmlPage(mshtml.HTMLDocument iDoc, String savePath, String saveFile, String htmlUrl)
		{
            // The page's resources go to a folder named after the page, which the page then refers to as "./<name>/".
            string resourceName = Path.GetFileNameWithoutExtension(saveFile);
            string relativePath = "./" + resourceName + "/";
            string resourcePath = Path.Combine(savePath, resourceName) + Path.DirectorySeparatorChar;
            // Passed by ref so that each saveHtmlElem call can record the name of the last file it
            // wrote.
            string lastSaved = saveFile;
            // Flat list of tag/attribute pairs read two at a time (LINK/href, IMG/src, and so on).
            // Any addition must keep the length even.
            string[] tagAttributes = { "LINK", "href", "IMG", "src", "TD", "background", "P", "background",
                                       "BODY", "background", "TABLE", "background", "INPUT", "src" };

            updateRelativeLink();
            Directory.CreateDirectory(resourcePath);
            // Each pair is attempted on its own. An exception abandons only the remaining elements
            // of that tag; the other pairs still run.
            for (int i = 0; i < tagAttributes.Length; i += 2)
            {
                try
                {
                    saveHtmlElem(relativePath, resourcePath, ref lastSaved, tagAttributes[i], tagAttributes[i + 1]);
                }
                catch
                {
                }
            }
            saveStyleSheet(relativePath, resourcePath, lastSaved);
            // docType is null, so nothing is prepended. saveHTML joins savePath and saveFile by
            // plain concatenation, so savePath must already end with a separator.
            saveHTML((IHTMLDocument2)iDoc, savePath, saveFile, htmlUrl, null);
        }

		private void saveEmbeddedDoc(IHTMLDocument2 iDoc, String savePath, String saveFile, String htmlUrl)
		{
            // A fresh processor is built for the nested document, so it gets its own base URL,
            // downloader and temp-file lookup but keeps this page's locationName.
            new HtmlProcessor(iDoc, htmlUrl, locationName).saveHtmlPage((mshtml.HTMLDocument)iDoc, savePath, saveFile, htmlUrl);
        }

		/// <summary>
		/// True only for one exact, case-sensitive URL string. For that URL, saveHTML and
		/// PrePareHTML skip prepending the doctype.
		/// </summary>
		private bool IsVoidUrls(string url)
		{
			if (url.Equals("http://www.yahoo.com/"))
				return true;
			
			return false;
			
		}


		/// <summary>
		/// Works on raw markup, not the DOM. For each case-insensitive &lt;tag
		/// ...&gt;...&lt;/tag&gt; span, it finds the first "src" inside and replaces the
		/// double-quoted value after it with an absolute URL built from baseUrl. Values beginning
		/// with "http" are kept. A span without a closing tag ends the scan.
		/// </summary>
		private void makeIframeSrcUnralative(string tagName, ref string html)
		{
			if (html == null)
			{
				return;
			}

			//Initial value
			int startPos = 0;
			int endPos = 0;
			string tag = "<" + tagName;
            string closeTag = "</" + tagName + ">";

			startPos = html.IndexOf(tag, System.StringComparison.OrdinalIgnoreCase);
			if (startPos == -1)
				return;

			endPos = html.IndexOf(closeTag, startPos, System.StringComparison.OrdinalIgnoreCase );
			while( (startPos != -1) && (endPos != -1) )
			{
				// The search is limited to the span between the opening tag and its closing tag.
				int pos = html.IndexOf("src", startPos, endPos - startPos, System.StringComparison.OrdinalIgnoreCase );
				if (pos != -1)
				{
			
				int pos1 = html.IndexOf("\"", pos + 3);
				int pos2 = html.IndexOf("\"", pos1 + 1);
				string src = html.Substring(pos1 + 1, pos2 - pos1 - 1);
				if ( ! (src.StartsWith("http") ) )
				{
					string tempBase = baseUrl.ToString();
					if (src.StartsWith("../"))//relative path 
					{
						while (src.StartsWith("../"))
						{

							int lastSlashPos = tempBase.LastIndexOf("/");

							src = src.Substring(3);
							// The last slash being the second slash of "//" means only the host is
							// left, so no further segment is dropped.
							if (lastSlashPos != tempBase.IndexOf("//") + 1)
							{
								tempBase = tempBase.Substring(0, lastSlashPos);
								
							}//if
							
						}					
					}
					else if (src.StartsWith("./"))
					{
						// "./x.js" becomes "x.js", which is then appended to baseUrl.
						src = src.Substring(2);
					}				
					else if (src.StartsWith("//"))//relativeback to http
					{
						tempBase = baseUri.Scheme + ":";
					}
					else if (src.StartsWith("/"))
					{
						tempBase = "http://" + baseUri.Host + "/";
						
					}

					if (!tempBase.EndsWith("/") && !src.StartsWith("/"))
					{
						tempBase = tempBase + "/";
					}
					html = html.Remove(pos1 + 1, pos2 - pos1 - 1).Insert(pos1 + 1, tempBase + src.Substring((tempBase.EndsWith("/") && src.StartsWith("/")) ? 1 : 0));
			
				}



				}

				// The search resumes just past the previous closing tag's recorded position.
				startPos = html.IndexOf(tag, endPos + 1, System.StringComparison.OrdinalIgnoreCase);
				if(startPos == -1)
					return;

				endPos = html.IndexOf(closeTag, startPos, System.StringComparison.OrdinalIgnoreCase );
			}//while
						
		}



        


		/// <summary>
		/// Serializes the whole document element of browserDocument, not only the body, with iframe
		/// and object sources made absolute. The file is overwritten, not appended to. Any failure,
		/// including an unknown charset name in Encoding.GetEncoding, is printed to the console and
		/// not rethrown.
		/// </summary>
		public void saveHTML(IHTMLDocument2 iDoc,String savePath, String saveFile, String htmlUrl, String docType)
		{			
            string docCharset = browserDocument.charset;
            HTMLDocument myHtmldoc = (mshtml.HTMLDocument)(browserDocument.body.document);

            DispHTMLDocument realHTMLdoc = ((mshtml.DispHTMLDocument)myHtmldoc);

            string html = realHTMLdoc.documentElement.outerHTML;

			String filePath = savePath + saveFile;

            StreamWriter writer = null;

			// The doctype text is prepended unless the URL is the one IsVoidUrls matches.
			if (docType != null && (IsVoidUrls(htmlUrl) != true))
			{
				html = html.Insert(0, docType);
			}
           
            // Because matching ignores case, each upper/lower pair visits the same spans twice.
            // Values rewritten in the first pass from an http base begin with "http", so the
            // second pass keeps them.
            makeIframeSrcUnralative("IFRAME", ref html);
            makeIframeSrcUnralative("iframe", ref html);
            makeIframeSrcUnralative("OBJECT", ref html);
            makeIframeSrcUnralative("object", ref html);
            

            try
            {
                writer = new System.IO.StreamWriter(filePath, false, Encoding.GetEncoding(docCharset));
                writer.Write(html);

            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.Message);
            }

            // Closing flushes the buffered text to disk. It sits outside the try, so a writer that
            // was opened is released even when Write throws.
            if (writer != null)
            {
                writer.Close();
                writer = null;
            }
		}

        /// <summary>
        /// Applies the same doctype and source rewrites as saveHTML but returns the markup through
        /// htmlFile instead of writing it. The caller can then edit the text and pass it to the
        /// string overload of saveHTML.
        /// </summary>
        public void PrePareHTML(IHTMLDocument2 iDoc, String htmlUrl, String docType, ref string htmlFile)
        {
            string docCharset = browserDocument.charset;
            HTMLDocument myHtmldoc = (mshtml.HTMLDocument)(browserDocument.body.document);

            DispHTMLDocument realHTMLdoc = ((mshtml.DispHTMLDocument)myHtmldoc);

            string html = realHTMLdoc.documentElement.outerHTML;

            if (docType != null && (IsVoidUrls(htmlUrl) != true))
            {
                html = html.Insert(0, docType);
            }

            makeIframeSrcUnralative("IFRAME", ref html);
            makeIframeSrcUnralative("iframe", ref html);
            makeIframeSrcUnralative("OBJECT", ref html);
            makeIframeSrcUnralative("object", ref html);

            htmlFile = html;
        }

        /// <summary>
        /// Writes caller-supplied markup with the document's charset, overwriting any existing
        /// file. Failures are printed to the console.
        /// </summary>
        public void saveHTML(string htmlstring, String savePath, String saveFile, String htmlUrl)
        {
            string docCharset = browserDocument.charset;


            String filePath = savePath + saveFile;

            StreamWriter writer = null;

            try
            {
                writer = new System.IO.StreamWriter(filePath, false, Encoding.GetEncoding(docCharset));
                writer.Write(htmlstring);

            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.Message);
            }

            if (writer != null)
            {
                writer.Close();
                writer = null;
            }
        }
        /// <summary>
        /// Writes only the URL text as the file's content, encoded with the document's charset.
        /// Unlike the other writers, exceptions here propagate to the caller.
        /// </summary>
        public void saveWebLink(String savePath, String saveFile, String htmlUrl)
        {
            string docCharset = browserDocument.charset;
          
            String filePath = savePath + saveFile;

           StreamWriter writer = null;
            writer = new System.IO.StreamWriter(filePath, false, Encoding.GetEncoding(docCharset));

            writer.Write(htmlUrl);           

            writer.Close();
            writer = null;
        }

        /// <summary>
        /// Returns true when ".css" appears anywhere in the file's text. Callers use this to keep a
        /// stylesheet's remote URL instead of its local copy. A missing file makes the StreamReader
        /// throw.
        /// </summary>
        public bool FileContainCss(string fileName)
        {
            bool isCss = false;
            StreamReader reader = new StreamReader(fileName);
            string line = reader.ReadToEnd();
            if (line.Contains(".css"))
                isCss = true;
            reader.Close();
            return isCss;
        }
        /// <summary>
        /// For each STYLE element whose text mentions ".css", walks its url(...) references. Each
        /// one ending in ".css" is resolved, copied from the temp-file lookup or downloaded into
        /// savePath under a hashed name, and replaced in the text. The edited text is then written
        /// back to the stylesheet. Other url() targets, such as images, are left as written.
        /// </summary>
        public void saveStyleSheet(string relativeSavePath, string savePath, string saveFile)
        {
            WebClient wClient = new WebClient();

            string previousUnformatSrc = "";
            string previousCssStr = "";

            IHTMLElementCollection allScriptNodes = (IHTMLElementCollection)browserDocument.all.tags("STYLE");

            foreach (IHTMLElement elem in allScriptNodes)
            {
                CurrentSaveNumber++;
                string cssStr = null;
                try
                {
                    cssStr = ((HTMLStyleElementClass)elem).styleSheet.cssText.ToString();

                    // Blocks with no ".css" substring are skipped entirely.
                    if (cssStr.Contains(".css") != true)
                        continue;
                    previousCssStr = cssStr;
                    

                    if (previousCssStr == "")
                        break;

                    if (cssStr.StartsWith("about:"))
                    {
                        cssStr = cssStr.Remove(0, ("about:").Length);
                    }
                }
            
                catch
                {
                   continue;
                }

                int pos = 0;
                int pos2;
                string source =cssStr;


                string fullSourcePath = null;

                while (previousCssStr != "")
                {
                    try
                    {
                        // For `url("a/b.css")`, pos moves to "(", then to the first quote, and
                        // pos2 to the closing quote, giving "a/b.css". Unquoted url(a.css) takes
                        // the text between the parentheses. The loop ends when no further "url",
                        // "(" or ")" is found.
                        pos = previousCssStr.IndexOf("url", pos, System.StringComparison.OrdinalIgnoreCase);
                        if (pos == -1)
                            break;
                        pos = previousCssStr.IndexOf("(", pos);
                        if (pos == -1)
                            break;
                        pos2 = previousCssStr.IndexOf(")", pos);
                        if (pos2 == -1)
                            break;
                        if (previousCssStr.IndexOf("\"", pos, (pos2 - pos)) != -1)
                        {
                            pos = previousCssStr.IndexOf("\"", pos);
                            if (pos == -1)
                                break;
                            pos2 = previousCssStr.IndexOf("\"", pos + 1);
                            if (pos2 == -1)
                                break;
                        }

                        // An empty "url()" yields an empty source. That resolves to the base
                        // folder, does not end in ".css", and is ignored.
                        int length = pos2 - pos - 1;
                        if (length < 1)
                        {
                            length = 0;
                        }

                        source = previousCssStr.Substring(pos + 1, length);
                        previousUnformatSrc = source;
                        
                      
                        Uri hrefuri = null;

                        if (source.StartsWith("http") != true)
                        {
                            string cssUnformattedSrc = source;
                            
                                string tempBase = baseUrl;
                                if (cssUnformattedSrc.StartsWith("../"))//relative path 
                                {
                                    while (cssUnformattedSrc.StartsWith("../"))
                                    {
                                        cssUnformattedSrc = cssUnformattedSrc.Substring(3);

                                        string trimmedBase = tempBase.TrimEnd('/');
                                        if (trimmedBase.LastIndexOf("/") > trimmedBase.IndexOf("//") + 1)
                                        {
                                            tempBase = trimmedBase.Substring(0, trimmedBase.LastIndexOf("/") + 1);
                                        }

                                    }//while
                                }//else if
                                else if (cssUnformattedSrc.StartsWith("./"))//relative current path
                                {
                                    cssUnformattedSrc = cssUnformattedSrc.Substring(2);
                                }//else if
                                else if (cssUnformattedSrc.StartsWith("/"))
                                {
                                    tempBase = "http://" + baseUri.Host + "/";
                                }
                                else if (cssUnformattedSrc.StartsWith("//"))//relativeback to http
                                {
                                    tempBase = cssUnformattedSrc;
                                }
                            if(tempBase.EndsWith("/") == false)
                            {
                                tempBase = tempBase + "/";
                            }

                            Uri baseTmpUri = new Uri(tempBase);


                            // Uri resolution also handles any remaining relative parts of the
                            // reference.
                            hrefuri = new Uri(baseTmpUri, cssUnformattedSrc);
                            source = hrefuri.AbsoluteUri;


                        }


                        else
                        {

                            // The source is already absolute, so resolving it against baseUri just
                            // yields that URL.
                            hrefuri = new Uri(baseUri, source);
                        }

                        if (source != null)
                        {
                            if (source.EndsWith(".css") == true)
                            {
                                fullSourcePath = hrefuri.LocalPath;

                                string extension = System.IO.Path.GetExtension(fullSourcePath);

                                // The local name is the string hash of the absolute URL plus its
                                // extension, for example "-12345678.css". The same URL therefore
                                // maps to the same file within a run.
                                string imgName = string.Concat(source.GetHashCode(), extension);
                                // The code treats a null path as "not cached".
                                // Path.GetFileName(null) returns null, which selects the download
                                // branch.
                                string myTempFilePath = myTemp.GetNextTempFile(source);
                                string fileName = System.IO.Path.GetFileName(myTempFilePath);

                                if (fileName != null)
                                {
                                    System.IO.File.Copy(myTempFilePath, savePath + imgName, true);
                                }
                                else
                                {
                                    if ((System.IO.Path.GetExtension(hrefuri.AbsoluteUri) != ""))
                                    {
                                        downloaderMgr.Download(hrefuri.ToString(), savePath + imgName);
                                    }
                                }


                                // If the saved file itself mentions ".css", the reference is
                                // replaced with the absolute remote URL; otherwise it becomes
                                // "./name/<hash>.css". Replace changes every occurrence of the
                                // original text in the block.
                                if (FileContainCss(savePath + imgName) == false)
                                {
                                    previousCssStr = previousCssStr.Replace(previousUnformatSrc, relativeSavePath + imgName);
                                }
                                else
                                {
                                    previousCssStr = previousCssStr.Replace(previousUnformatSrc, source);
                                }
                            }//original is css
                        }

                    }//try
                    catch (Exception e)
                    {
                        // Any failure, such as a download error or a missing file, stops
                        // processing the rest of this block's references. Rewrites made so far are
                        // still written back.
                        break;
                    }

                }//while


                ((HTMLStyleElementClass)elem).styleSheet.cssText = previousCssStr;

            }//inner foreach
			
        }


		#region saveHtmlElem
		/// <summary>
		/// For every element with tagName, reads attrName, resolves it to an absolute URL and
		/// copies the cached file into savePath under a hashed name. Failing a cached copy, it
		/// downloads the file, then points the attribute at relativeSavePath plus that name.
		/// Repeats of the same value within this call reuse the first result. saveFile ends up
		/// holding the last file written.
		/// </summary>
		public void saveHtmlElem(string relativeSavePath, string savePath, ref string saveFile, string tagName, string attrName)
		{
			WebClient wClient = new WebClient();

			string ele = "";
			IHTMLElementCollection allEleNodes;

			
            string myprefix = null;

            //Hashtable to keep track of the resources (images, css, ...) we have saved so far
			Hashtable resources = new Hashtable();
			Uri hrefuri = null;
			
			string relPath = relativeSavePath;	
			
			allEleNodes = (IHTMLElementCollection)browserDocument.all.tags(tagName);

			foreach(IHTMLElement elem in allEleNodes)
			{
                CurrentSaveNumber++;
				string eleSubPath = null;
				try
				{
					// A missing attribute makes ToString throw, and the catch skips the element.
					ele = ((object)elem.getAttribute(attrName,0)).ToString();			

					if( (ele == null) || (ele == "") )
					{
						continue;
					}				

					// Keys are the attribute values as first read, before "about:" is removed.
					if(resources.ContainsKey(ele))
					{
						elem.setAttribute(attrName, resources[ele], 0);
						continue;
					}
					else
					{
						myprefix = ele;  //maintain a current source
                        // A rel value of exactly "stylesheet" later forces the ".css" extension.
                        eleSubPath = ((object)elem.getAttribute("rel", 0)).ToString();
					}

					if (ele == "")
					{
						continue;
					}
					if (ele.StartsWith("about:"))
					{
						ele = ele.Remove(0, ("about:").Length);
					}
				}
				catch
				{
					continue;
				}

				//back to calc uri for element...				
				if (ele.StartsWith("http") != true)
				{
                    string tagLink = ele;
					string tempBase = null;
                    // Only taken when baseUrl is unset. Whatever base this derives is stored in
                    // baseUrl and used for later elements and later calls.
                    if (baseUrl == null)
                    {
                        if (tagLink.StartsWith("../"))//relative path 
                        {
                            while (tagLink.StartsWith("../"))
                            {
                                int lastSlashPos = tempBase.LastIndexOf("/");

                                tagLink = tagLink.Substring(3);
                                if (lastSlashPos != tempBase.IndexOf("//") + 1)
                                {
                                    tempBase = tempBase.Substring(0, lastSlashPos);

                                }//if

                            }//while
                        }//if
                        else if (tagLink.StartsWith("./"))//copy from current folder!; relative path
                        {
                            tagLink = tagLink.Substring(2);
                        }//else if				
                        else if (tagLink.StartsWith("/"))
                        {
                            tempBase = "http://" + baseUri.Host + "/";
                        }
                        else if (tagLink.StartsWith("//"))//relative back to http
                        {
                            tempBase = tagLink;//complete link
                        }

                        baseUrl = tempBase;
                    }

                    else
                    {
                        tempBase = baseUrl;
                    }

					
                    if(tempBase.EndsWith("/") == false)
                    {
                        tempBase = tempBase + "/";
                    }

					Uri baseTmpUri = new Uri(tempBase);
			  
					hrefuri = new Uri(baseTmpUri, tagLink);
					ele = hrefuri.AbsoluteUri;
					

				}//if
				else
				{
					try
					{
						if (ele.StartsWith("http") != true)
						{
							hrefuri = new Uri(baseUri, ele);
						}
						else
						{
							// The value already starts with "http". A malformed one makes the Uri
							// constructor throw, and the element is skipped.
							hrefuri = new Uri(ele);
						}
					}
					catch
					{
                        continue;
					}
				}


                if (ele != null)
                {
                    //image

                    string extension = null;
                    try
                    {
                        extension = System.IO.Path.GetExtension(ele);
                        if(eleSubPath == "stylesheet")
                        {
                            extension = ".css";
                        }

                    }
                    catch
                    {
                        continue;
                    }


					try
					{
							int i = 0;
							string myTempFilePath = myTemp.GetNextTempFile(hrefuri.AbsoluteUri);
                            // The retry happens only when SaveImageOnly is set; otherwise a single
                            // lookup decides whether the file is cached.
                            if (SaveImageOnly)
                            {
                                i = 0;
                                while (i < 10)
                                {
                                    if (myTempFilePath != null)
                                    {
                                        break;
                                    }
                                    System.Threading.Thread.Sleep(200);
                                    myTempFilePath = myTemp.GetNextTempFile(hrefuri.AbsoluteUri);

                                    i = i + 1;

                                }

                            }

                             string fileName = System.IO.Path.GetFileName(myTempFilePath);
							//this is a url
							//it's possible to have a html with the following eatension: .asp, .aspx. It does not make sense to make these extension
							//static file. Therefore we have to ignore these cases due to the http GET method
                             string REALExtension = System.IO.Path.GetExtension(System.IO.Path.GetExtension(hrefuri.AbsoluteUri));

                             //In some cases, the extension is too long (like .gif?ID....?55554.3154544), which is not what we want
                             if (REALExtension.Length == 0 || (REALExtension.Length > 4 && REALExtension.ToLower() != ".aspx"))
                             {
                                 REALExtension = System.IO.Path.GetExtension(myTempFilePath);
                             }
                             
                             REALExtension = REALExtension.ToLower();

                             // Server-page resources are neither saved nor rewritten, so their
                             // attribute keeps its value.
                             if ((REALExtension == ".asp") || (REALExtension == ".aspx"))//do not save it ourselves.
                             {
                                 continue;
                             }
							if(REALExtension != extension)
							{
								extension = REALExtension;
							}
							
							

							// The name hashes the URL together with the current millisecond, for
							// example "-1234567890.gif". Saving the same URL in a later call
							// therefore normally gives a different file name.
							string imgName = String.Concat(string.Concat(ele, DateTime.Now.Millisecond).GetHashCode(), extension);

							
							
                            if(fileName !=  null)
                            {
								//properly set image type

                                if (elem.parentElement is HTMLAnchorElementClass)
                                {

                                    try
                                    {
                                        System.Drawing.Image im = System.Drawing.Image.FromFile(myTempFilePath);

                                        if (im.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                                        {
                                            if (extension != ".jpg" && extension != ".jpeg")
                                            {
                                                extension = ".jpg";
                                            }
                                        }
                                        else if (im.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                                        {
                                            if (extension != ".bmp")
                                            {

                                                extension = ".bmp";
                                            }
                                        }
                                        else if (im.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
                                        {
                                            if (extension != ".gif")
                                            {
                                                extension = ".gif";
                                            }
                                        }
                                        else if (im.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                                        {
                                            if (extension != ".png")
                                            {
                                                extension = ".png";
                                            }
                                        }
                                        im.Dispose();

                                    }    //end try
                                    catch (System.OutOfMemoryException ooe)
                                    {
                                        continue;
                                    }

                                    //Change the extension of the image to what fits it better
                                    imgName = String.Concat(string.Concat(ele, DateTime.Now.Millisecond).GetHashCode(), extension);
                                }
								// Overwrites any file of the same name in the resource folder.
								System.IO.File.Copy(myTempFilePath, savePath + imgName, true);
                                resources.Add(myprefix, relPath + imgName);
								
								// Just update saveFile so that doSave() in SaveWorker knows about the file so that it can make sure to save it
								saveFile = imgName;

                                // The stylesheet rule matches saveStyleSheet: a saved file that
                                // mentions ".css" keeps the remote URL, and any other file gets
                                // the local path.
                                if(extension == ".css")
                                {
                                    if(FileContainCss(savePath + imgName) == false)
                                    {
                                        elem.setAttribute(attrName, relPath + imgName, 0);
                                    }
                                    else
                                    {
                                        elem.setAttribute(attrName, hrefuri.AbsoluteUri, 0);
                                    }
                                }
                                else
                                {
                                    elem.setAttribute(attrName, relPath + imgName, 0);
                                }
                            }
							else
							{
								// A file that is not cached is downloaded only when its URL has an
								// extension. URLs without one are treated as pages and linked
								// absolutely.
								if((System.IO.Path.GetExtension(hrefuri.AbsoluteUri) != ""))
								{
                                    // It is possible to have document extension different that what we have in Content
                                    // cache, e.g. a .doc link whose content type is a newer Word document format.
                                    // In such a case we can use our own file downloader implementation (HttpWebClient)
                                    // to download the content rather then using the same temp file.
                                    try
                                    {
                                        // downloaderMgr is tried first. A WebClient using default
                                        // credentials is the fallback.
                                        downloaderMgr.Download(hrefuri.ToString(), savePath + imgName);
                                        
                                        // At this point we can safely assume that the document has been downloaded, so we can 
                                        // update the all referrences and continue our work...
                                        elem.setAttribute(attrName, relPath + imgName, 0);
                                        resources.Add(myprefix, relPath + imgName);
                                        saveFile = imgName; 
                                    }
                                    catch(Exception httpEx)
                                    {
                                        try
                                        {
                                            wClient.UseDefaultCredentials = true;
                                            wClient.DownloadFile(hrefuri, savePath + imgName);

                                            elem.setAttribute(attrName, relPath + imgName, 0);
                                            resources.Add(myprefix, relPath + imgName);
                                            saveFile = imgName;
                                        }
                                        catch (Exception webEx)
                                        {
                                            // There are some cases where we could not find the file even in the cache folder.
                                            // All we can do is leave it as is and hope that the user is connected to the
                                            // Internet while viewing the page.
                                            if (hrefuri.ToString().EndsWith(".css"))
                                            {
                                                // Failing stylesheets abort the rest of this tag
                                                // through the rethrow below. Any other resource that
                                                // fails is left pointing at its original address and
                                                // only this element is skipped.
                                                throw new HtmlProcessorException("wClient.DownloadFile failed.");
                                            }
                                           continue;
                                        }
                                    }
								}
                                else
                                {
                                    // The file extension is mising, because this is a real HTML page, we just change
                                    // the link address to point to the external page.
                                    //
                                    // Note: a query string such as "page.aspx?somevalue=http://..." would not meet
                                    //       the format of a file name, so it is never saved locally.
                                    elem.setAttribute(attrName, hrefuri.AbsoluteUri, 0);
                                    resources.Add(myprefix, myprefix);
                                }
							}
                        
                    }
					catch (HtmlProcessorException hpe)
					{
						// Only this exception type leaves the method. Every other exception from
						// the save step is swallowed for this element.
						throw hpe;
					}
					catch (Exception e)
					{
					}
				}

			} //foreach(IHTMLElement elem in allEleNodes)
        }
		#endregion

       /// <summary>
       /// Nothing in this class reads or changes this value; it is only exposed for callers.
       /// </summary>
       private int totalSaveCount = 0;
        public int TotalSaveCount
        {
            get { return totalSaveCount; }
            set { totalSaveCount = value; }
        }

        private int currentSaveNumber = 0;
        /// <summary>
        /// Incremented once per anchor, STYLE element and tagged element visited, whether or not
        /// anything is saved.
        /// </summary>
        public int CurrentSaveNumber
        {
            get { return currentSaveNumber; }
            set { currentSaveNumber = value; }
        }

        /// <summary>
        /// Setting this changes the host and scheme used for root-relative and protocol-relative
        /// resolution in the rewrite methods.
        /// </summary>
        private Uri baseUri;
        public System.Uri BaseUri
        {
            get { return baseUri; }
            set { baseUri = value; }
        }

        /// <summary>
        /// Created only by the three-argument constructor. It is used when the temp-file lookup has
        /// no copy of a resource.
        /// </summary>
        public FileDownloader downloaderMgr;

        /// <summary>
        /// The live document that every DOM method reads and changes in place.
        /// </summary>
        public mshtml.IHTMLDocument2 browserDocument;

        private string html;
        /// <summary>
        /// Has no trailing slash when set by the constructor. saveHtmlElem may replace it when it
        /// is unset.
        /// </summary>
        private string baseUrl;
        private string locationName;
        private string locationUrl;
        /// <summary>
        /// Looked up by absolute URL. A null result is taken to mean the resource is not cached.
        /// </summary>
        private IntTempFile.TempFile myTemp;
        private Uri locationUri;
        
	}//end of class HtmlProcessor
  

}//end of namespace CaptureUtils
