/*
 * The in-app summary of a collection: a FlowDocument with the collection's details and, section by
 * section, its records (thumbnail, link, date, type, source, notes), laid out as CreateHtmlSummary
 * lays out the HTML one. It is kept as ProjectSummary.xaml in the collection folder (in Meta\ when
 * that exists), which Globals.ReCreateSummary deletes, and is rebuilt when that file is missing.
 * A record's link carries "#jina#\Record_<id>\", which SummaryTabItemView turns into the record.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DataLayer;
using CollectSearch.GUI.Common;
using Utilities.Global;

namespace CollectSearch
{
    /// <summary>
    /// Builds the summary once, in the constructor, and exposes it through DocumentContent. The
    /// constructor first tries the saved XAML; when that is absent or fails to load, it builds the
    /// document with CreateDocument and saves it. In both cases LoadImages runs last, because the
    /// saved document keeps only each picture's file name in Image.Tag and the pictures must be
    /// read again after every load. CreateDocument writes the title and details, then a heading for
    /// each non-empty section, and AddRecord adds each record as a two-column table with an
    /// optional notes paragraph.
    /// </summary>
    public class ProjectSumInfo
    {
        /// <summary>
        /// One frozen-colour brush shared by all labels and section headings in every instance.
        /// </summary>
        private static readonly Brush LabelBrush = new SolidColorBrush(Color.FromRgb(0x00, 0x33, 0x66));

        private FlowDocument _documentContent;

        public FlowDocument DocumentContent
        {
            get { return _documentContent; }
        }

        public ProjectSumInfo(Project project)
        {
            string projectPath = Globals.GetProjectPath(project);
            // The summary file and the collection picture are both looked up in Meta when that
            // folder exists, and otherwise in the collection root.
            string metaPath = Directory.Exists(projectPath + "Meta") ? projectPath + @"Meta\" : projectPath;
            string file = metaPath + "ProjectSummary.xaml";
            if (File.Exists(file))
            {
                try
                {
                    using (FileStream stream = File.OpenRead(file))
                    {
                        _documentContent = (FlowDocument)XamlReader.Load(stream);
                    }
                }
                catch (Exception ex)
                {
                    Global.Logger.Error("Error logging", ex);
                }
            }
            if (_documentContent == null)
            {
                _documentContent = CreateDocument(project, projectPath, metaPath);
                try
                {
                    using (FileStream stream = File.Create(file))
                    {
                        XamlWriter.Save(_documentContent, stream);
                    }
                }
                catch (Exception ex)
                {
                    Global.Logger.Error("Error logging", ex);
                }
            }
            LoadImages(_documentContent);
        }

        private FlowDocument CreateDocument(Project project, string projectPath, string metaPath)
        {
            FlowDocument document = new FlowDocument();
            document.FontFamily = new FontFamily("Arial");
            document.PagePadding = new Thickness(60, 20, 60, 20);

            Paragraph title = new Paragraph(new Run(project.ProjectName));
            title.FontSize = 26;
            title.TextAlignment = TextAlignment.Center;
            document.Blocks.Add(title);
            if (File.Exists(metaPath + "CollectionSmallnals.png"))
            {
                document.Blocks.Add(new BlockUIContainer(CreateImage(metaPath + "CollectionSmallnals.png", 128, 72)));
            }

            if (!project.CategoryReference.IsLoaded)
            {
                project.CategoryReference.Load();
            }
            Paragraph details = new Paragraph();
            // A null value writes only the label with no line break, so for Description the text
            // Run that follows sits on the label's line.
            AddField(details, "Category:", project.Category == null ? null : project.Category.CategoryName);
            AddField(details, "Created Date:", project.CreatedDate.ToShortDateString());
            AddField(details, "Description:", null);
            details.Inlines.Add(new Run(project.Description ?? string.Empty));
            document.Blocks.Add(details);

            if (!project.Tabs.IsLoaded)
            {
                project.Tabs.Load();
            }
            // Sections appear in TabIndex order, and a section with no records gets no heading at
            // all.
            foreach (Tab tab in project.Tabs.OrderBy(x => x.TabIndex))
            {
                if (!tab.Records.IsLoaded)
                {
                    tab.Records.Load();
                }
                if (tab.Records.Count == 0)
                {
                    continue;
                }
                Paragraph heading = new Paragraph(new Run(tab.TabName + ":"));
                heading.FontSize = 18;
                heading.Foreground = LabelBrush;
                heading.BorderBrush = Brushes.Silver;
                heading.BorderThickness = new Thickness(0, 1, 0, 0);
                document.Blocks.Add(heading);
                // Records appear in DisplayIndex order, with CaptureDate breaking ties.
                foreach (Record record in tab.Records.OrderBy(x => x.DisplayIndex).ThenBy(x => x.CaptureDate))
                {
                    AddRecord(document, project, projectPath, metaPath, record);
                }
            }
            return document;
        }

        private void AddRecord(FlowDocument document, Project project, string projectPath, string metaPath, Record record)
        {
            string recordPath = Globals.GetMovedRecordPath(project, record);
            string startPath = Application.Current.Properties["CYBERKEEPER_START_PATH"] as string;
            string thumbnail;
            // Notes use the app's edit-panel picture, links use the record path itself, and PDFs,
            // or documents without a "_smallnals.png" file, use the generic file icon. Anything
            // else uses the record path with "_smallnals.png" appended, for example
            // X_smallnals.png for a picture stored at X.
            if (record.RecordType == Globals.SAVE_NOTE)
            {
                thumbnail = startPath + @"\Resource\EditPanel.png";
            }
            else if (record.RecordType == Globals.SAVE_LINK)
            {
                thumbnail = recordPath;
            }
            else if (record.FileExtension == ".pdf" || (record.RecordType == Globals.SAVE_DOCUMENT && !File.Exists(recordPath + "_smallnals.png")))
            {
                thumbnail = startPath + @"\Resource\.file.png";
            }
            else
            {
                thumbnail = recordPath + "_smallnals.png";
            }

            Table table = new Table();
            table.Columns.Add(new TableColumn() { Width = new GridLength(150) });
            table.Columns.Add(new TableColumn());
            TableRow row = new TableRow();
            TableCell imageCell = new TableCell();
            // With no record path or no thumbnail file the cell stays empty, but the column keeps
            // its 150 width so the text still lines up.
            if (recordPath != null && File.Exists(thumbnail))
            {
                imageCell.Blocks.Add(new BlockUIContainer(CreateImage(thumbnail, 134, 84)));
            }
            row.Cells.Add(imageCell);

            Paragraph text = new Paragraph();
            Hyperlink link = new Hyperlink(new Run(record.RecordName));
            link.NavigateUri = new Uri("file:///" + (projectPath + "%23jina%23\\Record_" + record.RecordID + "\\").Replace('\\', '/'));
            text.Inlines.Add(link);
            text.Inlines.Add(new LineBreak());
            AddField(text, "Date:", record.CaptureDate.ToShortDateString());
            AddField(text, "Type:", record.RecordType);
            AddField(text, "Source:", record.Publishers);
            row.Cells.Add(new TableCell(text));
            table.RowGroups.Add(new TableRowGroup());
            table.RowGroups[0].Rows.Add(row);
            document.Blocks.Add(table);

            if (!string.IsNullOrEmpty(record.Notes))
            {
                Paragraph notes = new Paragraph();
                // The left margin of 150 lines the notes up with the text column beside the
                // thumbnail.
                notes.Margin = new Thickness(150, 0, 0, 10);
                // Notes longer than 110 characters are justified; shorter ones stay left-aligned.
                notes.TextAlignment = record.Notes.Length > 110 ? TextAlignment.Justify : TextAlignment.Left;
                AddField(notes, "Summary:", null);
                notes.Inlines.Add(new Run(record.Notes));
                document.Blocks.Add(notes);
            }
        }

        private static void AddField(Paragraph paragraph, string label, string value)
        {
            // The label always gets a trailing space; the line break comes only with a value, so a
            // later inline can continue the same line.
            Run labelRun = new Run(label + " ");
            labelRun.Foreground = LabelBrush;
            paragraph.Inlines.Add(labelRun);
            if (value != null)
            {
                paragraph.Inlines.Add(new Run(value));
                paragraph.Inlines.Add(new LineBreak());
            }
        }

        /// <summary>
        /// The file is kept in Tag, so the saved document names it; the picture itself is read by LoadImages.
        /// </summary>
        private static Image CreateImage(string file, double maxWidth, double maxHeight)
        {
            Image image = new Image();
            image.Tag = file;
            image.MaxWidth = maxWidth;
            image.MaxHeight = maxHeight;
            // Uniform stretch keeps the picture's aspect ratio while it fits inside the maximum
            // box.
            image.Stretch = Stretch.Uniform;
            image.HorizontalAlignment = HorizontalAlignment.Left;
            return image;
        }

        /// <summary>
        /// Reads each picture into memory, so the summary holds no record file open.
        /// </summary>
        private static void LoadImages(DependencyObject parent)
        {
            // Walks the logical tree recursively; the children include non-element content such as
            // text, and only DependencyObjects are searched further.
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                Image image = child as Image;
                if (image != null)
                {
                    string file = image.Tag as string;
                    // A missing file leaves the Image with no source, so no picture is drawn; new
                    // Uri needs the absolute path that CreateImage was given.
                    if (file != null && File.Exists(file))
                    {
                        BitmapImage bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        // OnLoad reads the whole file during EndInit.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.UriSource = new Uri(file);
                        bitmap.EndInit();
                        image.Source = bitmap;
                    }
                }
                else if (child is DependencyObject)
                {
                    LoadImages((DependencyObject)child);
                }
            }
        }
    }
}
