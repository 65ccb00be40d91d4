/*
 * Builds a static HTML index page for a project and writes it to OpenCollectionIndex.html in the
 * project folder. GenerateHtmlSummaryFile runs the work and passes one StringBuilder by reference
 * through the header, summary, per-tab and closing writers in that order. Each writer appends its
 * markup after the previous one, so the document closes only after every tab. Tabs are written in
 * TabIndex order, and each exported record becomes a thumbnail box, a link and a few detail lines.
 * Before saving, two placeholder icons are copied into the project or its Meta subfolder so the
 * page's relative image references resolve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataLayer;
using System.IO;
using CollectSearch.GUI.Common;
using System.Windows;
using System.Web;
using System.Web.UI;

namespace CollectSearch
{
    class CreateHtmlSummary
    {
        public void CreateTable()
        {

        }

        /// <summary>
        /// Assembles the whole page in memory first and touches the disk only afterwards, so an
        /// exception while building the markup leaves any existing index file untouched.
        /// </summary>
        public void GenerateHtmlSummaryFile(Project projectInfo)
        {
            StringBuilder htmlString = new StringBuilder();
            CreateHtmlHeader(ref htmlString, projectInfo);
            CreateSummarySection(ref htmlString, projectInfo);

            // Sorting a copy by TabIndex fixes the order of tab sections on the page, whatever
            // order the Tabs collection holds them in.
            var sortedTabs = projectInfo.Tabs.OrderBy(x => x.TabIndex).ToList();
            foreach (var tab in sortedTabs)
            {
                CreateTabSection(ref htmlString, tab);
            }
            CreateHtmlEnd(ref htmlString);

            string htmlToSave = htmlString.ToString();
            string projectPath = Globals.GetProjectPath(projectInfo);
            string htmlSummaryFilePath = projectPath + "OpenCollectionIndex.html";
            // The application's start folder, read from an application-wide property, is the
            // source of the placeholder icons, which are taken from its Resource subfolder.
            String htmlFileFullPath = System.Windows.Application.Current.Properties[("CYBERKEEPER_START_PATH")] as string;
            string projPath = Globals.GetProjectPath(Globals.OpenProject);
            // When the open project has a Meta subfolder, the icons go there, matching the Meta\
            // paths CreateTabSection writes into img tags; otherwise they go to the project root.
            // Icons already present are skipped, because File.Copy without the overwrite flag
            // throws if the target exists.
            if (Directory.Exists(projPath + "\\Meta"))
            {
                if (!File.Exists(projPath + "\\Meta\\EditPanel.png"))
                    File.Copy(htmlFileFullPath + "\\Resource\\EditPanel.png", projPath + "\\Meta\\EditPanel.png");
                if (!File.Exists(projPath + "\\Meta\\File.png"))
                    File.Copy(htmlFileFullPath + "\\Resource\\.file.png", projPath + "\\Meta\\File.png");
                // The previous index file is deleted in both branches before the writer below
                // recreates it.
                if (File.Exists(htmlSummaryFilePath))
                    File.Delete(htmlSummaryFilePath);
            }
            else
            {
                if (!File.Exists(projectPath + "EditPanel.png"))
                    File.Copy(htmlFileFullPath + "\\Resource\\EditPanel.png", projectPath + "EditPanel.png");
                if (!File.Exists(projectPath + "File.png"))
                    File.Copy(htmlFileFullPath + "\\Resource\\.file.png", projectPath + "File.png");
                if (File.Exists(htmlSummaryFilePath))
                    File.Delete(htmlSummaryFilePath);
            }

            using (TextWriter tw = new StreamWriter(htmlSummaryFilePath))
            {
                tw.Write(htmlToSave);
                tw.Close();
            }
        }

        /// <summary>
        /// Opens the html and head elements, declares UTF-8, sets the encoded project name as the
        /// title and opens the body with 15% side padding; body and html stay open until
        /// CreateHtmlEnd closes them.
        /// </summary>
        private void CreateHtmlHeader(ref StringBuilder htmlString, Project project)
        {
            // The StringWriter appends straight into the caller's StringBuilder, so disposing the
            // HtmlTextWriter leaves the written text in place for the next section.
            StringWriter myStringWriter = new StringWriter(htmlString);
            using (HtmlTextWriter myHtmlTextWriter = new HtmlTextWriter(myStringWriter))
            {
                myHtmlTextWriter.Write("<html>\r\n<head>\r\n");
                myHtmlTextWriter.Write("<meta http-equiv=\"Content-Type\" content=\"text/html;charset=UTF-8\"/>\r\n");
                myHtmlTextWriter.Write("<title>" + HttpUtility.HtmlEncode(project.ProjectName) + "</title>");
                myHtmlTextWriter.Write("</head>\r\n<body style=\"padding-left: 15%; padding-right: 15%; font-family: Arial, Helvetica, sans-serif;\">\r\n");
            }
        }

        /// <summary>
        /// Writes the project heading, a bordered thumbnail box and a table of category, creation
        /// date and description. Text fields go through HtmlEncode, so characters such as &lt; or
        /// &amp; in a name or description can't break the markup.
        /// </summary>
        private void CreateSummarySection(ref StringBuilder htmlString, Project project)
        {
            StringWriter myStringWriter = new StringWriter(htmlString);
            string projPath = Globals.GetProjectPath(Globals.OpenProject);
            string path = projPath;
            if (Directory.Exists(path + "Meta"))
                path += "Meta\\";

            using (HtmlTextWriter myHtmlTextWriter = new HtmlTextWriter(myStringWriter))
            {
                myHtmlTextWriter.Write("<div style=\"width:80%;font-size:large;\" align=\"center\">\r\n");
                myHtmlTextWriter.Write("<br/>\r\n");
                myHtmlTextWriter.Write("<h1 class=\"projViewTitle\">");
                myHtmlTextWriter.Write(HttpUtility.HtmlEncode(project.ProjectName));
                myHtmlTextWriter.Write("</h1>\r\n");

                myHtmlTextWriter.Write("<div style=\"float:left; width:128px; height:72px; border-style:solid; border-color:Silver; border-width:1.5px; vertical-align:middle; margin-top:2px\">\r\n");
                // The project thumbnail is looked for in Meta when that folder exists, otherwise
                // in the project root; if the image file is missing, the bordered box is written
                // empty.
                if (Directory.Exists(projPath + "Meta"))
                {
                    if (File.Exists(projPath + "Meta\\CollectionSmallnals.png"))
                        myHtmlTextWriter.Write("<img src=\"./Meta/CollectionSmallnals.png\" height=\"70\" />\r\n");
                }
                else if (File.Exists(projPath + "CollectionSmallnals.png"))
                    myHtmlTextWriter.Write("<img src=\"./CollectionSmallnals.png\" height=\"70\" />\r\n");
                myHtmlTextWriter.Write("</div>\r\n<table class=\"projViewInfo\" style=\"border-style:none; width:65%; margin:0 auto; font-size: large; color: #003399;\">\r\n");
                myHtmlTextWriter.Write("<tr>\r\n<td style=\" width:30%; color: #003366\">Category:</td>\r\n<td>");

                myHtmlTextWriter.Write(HttpUtility.HtmlEncode(project.Category.CategoryName));
                myHtmlTextWriter.Write("</td>\r\n</tr>\r\n");

                myHtmlTextWriter.Write("<tr>\r\n<td style=\" width:40%; color: #003366\">Created Date:</td>\r\n<td>\r\n");
                myHtmlTextWriter.Write(project.CreatedDate.ToShortDateString());
                myHtmlTextWriter.Write("</td>\r\n</tr>\r\n");

                // The Description label row has an empty value cell; the description text follows
                // in a full-width row that spans both columns.
                myHtmlTextWriter.Write("<tr>\r\n<td style=\" color: #003366\">Description:</td>\r\n<td>\r\n</td>\r\n</tr>\r\n");

                myHtmlTextWriter.Write("\r\n<tr>\r\n<td colspan=\"2\" style=\"text-align:justify; font-size:medium;\">\r\n");
                myHtmlTextWriter.Write(HttpUtility.HtmlEncode(project.Description));
                myHtmlTextWriter.Write("</td>\r\n</tr>\r\n");
                myHtmlTextWriter.Write("</table>\r\n");
                myHtmlTextWriter.Write("</div>\r\n<br/>\r\n");
                myHtmlTextWriter.Write("<br/>\r\n");
            }
        }

        /// <summary>
        /// Appends one section per tab: a rule and the encoded tab name, then for each record a
        /// thumbnail box, a link, date, type and source lines, and an optional summary table.
        /// </summary>
        private void CreateTabSection(ref StringBuilder htmlString, Tab tab)
        {
            // Tabs with no records produce no section. The check runs on the unfiltered list, so a
            // tab whose records are all excluded from export still gets its heading.
            if (tab.Records.Count == 0) return;
            StringWriter myStringWriter = new StringWriter(htmlString);
            String htmlFileFullPath = System.Windows.Application.Current.Properties[("CYBERKEEPER_START_PATH")] as string;
            String projPath = Globals.GetProjectPath(Globals.OpenProject);
            using (HtmlTextWriter myHtmlTextWriter = new HtmlTextWriter(myStringWriter))
            {
                myHtmlTextWriter.Write("<hr />\r\n<h3 style=\"color: #003366;\">" + HttpUtility.HtmlEncode(tab.TabName) + ":</h3>\r\n");
                // Keeps records whose ExportExcluded flag is false or null; only an explicit true
                // drops a record.
                List<Record> records = tab.Records.Where(x => x.ExportExcluded != true || x.ExportExcluded == null).ToList();
                foreach (Record record in records)
                {
                    string link = null;//Url is called as link here
                    string recordPath = Globals.GetRecordRelativePath(record);
                    string thumbnailFile = null;
                    string localFolder = Globals.GetProjectPath(Globals.OpenProject);
                    // Picks a thumbnail and a link target by record kind. Notes and PDFs use a
                    // shared placeholder icon and link to the record itself. Hyperlinks use the
                    // record path as the image and the stored Link as the target. Documents prefer
                    // a generated _smallnals.png and an .htm rendition when those exist. Any other
                    // kind assumes a _smallnals.png beside the record.
                    if (record.RecordType == "Note")
                    {
                        if (!Directory.Exists(projPath + "\\Meta"))
                            thumbnailFile = "EditPanel.png";
                        else
                            thumbnailFile = "Meta\\EditPanel.png";
                        link = recordPath;
                    }
                    else if (record.RecordType == "HyperLink")
                    {
                        thumbnailFile = recordPath;
                        link = record.Link;
                    }
                    else if (record.FileExtension == ".pdf")
                    {
                        if (!Directory.Exists(projPath + "\\Meta"))
                            thumbnailFile = "File.png";
                        else
                            thumbnailFile = "Meta\\File.png";
                        link = recordPath;
                    }
                    else if (record.RecordType == "Document")
                    {
                        // For a document at path X, the thumbnail X_smallnals.png is used if it
                        // exists under the project folder; otherwise the File.png placeholder
                        // stands in.
                        thumbnailFile = recordPath + "_smallnals.png";
                        if (!File.Exists(projPath + thumbnailFile))
                        {
                            if (!Directory.Exists(projPath + "\\Meta"))
                                thumbnailFile = "File.png";
                            else
                                thumbnailFile = "Meta\\File.png";
                        }
                        // Links to X.htm when that rendition exists under the project folder,
                        // otherwise to the document itself.
                        link = recordPath + ".htm";
                        if (!File.Exists(projPath + link))
                            link = recordPath;
                    }
                    else
                    {
                        thumbnailFile = recordPath + "_smallnals.png";
                        link = recordPath;
                    }

                    string localPath = null;
                    // Builds the file-system path used for sizing. Placeholder and document paths
                    // are used as they are; for other kinds the first two characters are dropped
                    // and forward slashes become backslashes, and then the project folder is
                    // prefixed.
                    if (record.RecordType == "Note" || record.RecordType == "Document" || record.FileExtension == ".pdf")
                        localPath = thumbnailFile;
                    else
                    {
                        localPath = thumbnailFile.Substring(2);
                        localPath = localPath.Replace("/", "\\");
                    }
                    localPath = projPath + localPath;
                    // These are the values written when the thumbnail file can't be found: 134
                    // wide and 84 high. When the file exists, ResizeImageDisplay receives 84 and
                    // 134 as inputs and overwrites width and thumbHeight.
                    int thumbHeight = 84;
                    int thumbWidth = 84;
                    int width = 134;
                    int height = 134;
                    if (File.Exists(localPath))
                        Globals.ResizeImageDisplay(localPath, out width, out thumbHeight, thumbWidth, height);

                    myHtmlTextWriter.Write("<div>\r\n");
                    myHtmlTextWriter.Write("<div style=\"float:left; width:140px; height:90px; border-style:solid; border-color:Silver; border-width:3px; vertical-align:middle; text-align: center; margin-top:2px; margin-right:10px\">\r\n");
                    // Notes and documents always get an img tag, since a placeholder was chosen
                    // for any missing thumbnail; other kinds get one only when the thumbnail file
                    // exists, and their box is left empty otherwise.
                    if (record.RecordType == "Note" || record.RecordType == "Document" || File.Exists(projPath + thumbnailFile))
                    {
                        {
                            // Attribute encoding keeps a quote in the path from ending the src
                            // attribute early.
                            myHtmlTextWriter.Write(" <img src=\"" + HttpUtility.HtmlAttributeEncode(thumbnailFile));
                            myHtmlTextWriter.Write("\" width = \"" + width + "\" height = \"" + thumbHeight + "\" style=\"border-color:Silver; border-width:1px;border-style:none; vertical-align:middle ;float:none;\"/>\r\n");

                        }
                    }
                    // Closes the thumbnail box and writes the record name as a link with an
                    // attribute-encoded href; the outer div opened above is closed after the
                    // detail lines.
                    myHtmlTextWriter.Write("</div>\r\n <a href=\"" + HttpUtility.HtmlAttributeEncode(link) + "\">" + HttpUtility.HtmlEncode(record.RecordName) + " </a>\r\n<br />\r\n");
                    myHtmlTextWriter.Write("<span style=\"color: #003366; width: 60px\">Date:</span>");
                    myHtmlTextWriter.Write(record.CaptureDate.ToShortDateString() + "<br />\r\n");
                    myHtmlTextWriter.Write("<span style=\"color: #003366; width: 60px\">Type:</span>");
                    myHtmlTextWriter.Write(HttpUtility.HtmlEncode(record.RecordType) + "<br />\r\n");
                    myHtmlTextWriter.Write("<span style=\"color: #003366; width: 60px\">Source:</span>");
                    myHtmlTextWriter.Write(HttpUtility.HtmlEncode(record.Publishers) + "<br />\r\n");
                    myHtmlTextWriter.Write("</div>\r\n");
                    myHtmlTextWriter.Write("<br/><br/>\r\n");
                    // Records with no notes get no summary table.
                    if (!string.IsNullOrEmpty(record.Notes))
                    {
                        myHtmlTextWriter.Write("<table width=\"80%\">\r\n<tr>\r\n");
                        myHtmlTextWriter.Write("<td style=\"width: 156px\"></td>\r\n");
                        myHtmlTextWriter.Write("<td valign=\"top\" align=\"left\">\r\n<span style=\"color: #003366; width: 60px\">Summary: </span></td>\r\n");
                        // Long notes are justified and short ones left-aligned: a 150-character
                        // note exceeds the 110 limit and is justified, while an 80-character one
                        // stays left-aligned.
                        if (record.Notes.Length > 110)
                            myHtmlTextWriter.Write("<td><div style=\"text-align: justify\">\r\n");
                        else
                            myHtmlTextWriter.Write("<td><div style=\"text-align: left\">\r\n");
                        myHtmlTextWriter.Write(HttpUtility.HtmlEncode(record.Notes));
                        myHtmlTextWriter.Write("</div></td>\r\n</tr>\r\n</table>\r\n");
                        myHtmlTextWriter.Write("<br/><br/>\r\n");
                    }
                }
                myHtmlTextWriter.Write("<br/>\r\n");
            }
        }

        /// <summary>
        /// Closes body and html, so it must be the last writer called, after every tab section.
        /// </summary>
        private void CreateHtmlEnd(ref StringBuilder htmlString)
        {
            StringWriter myStringWriter = new StringWriter(htmlString);
            using (HtmlTextWriter myHtmlTextWriter = new HtmlTextWriter(myStringWriter))
            {
                myHtmlTextWriter.Write("\r\n</body>\r\n</html>");
            }
        }

    }
}
