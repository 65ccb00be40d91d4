/*
 * Shows the open email record's thumbnail, lets the user replace it, and opens a larger preview
 * popup while the mouse is over it. The constructor sets a view model and listens for a
 * project-load message. That handler then listens for record-load requests, which drive
 * LoadRecordThumbnail. Each thumbnail file is found by GetRecordThumbnailPath from the record
 * type, the project path and an application start-path property. On success, both replace handlers
 * write the file for Globals.OpenRecord, stamp its modify time, save to the database and set
 * Globals.ReCreateSummary.
 */
using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.Dialogs;
using CollectSearch.GUI.ViewModels;
using DataLayer;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Image = System.Windows.Controls.Image;

using Color = System.Windows.Media.Color;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ViewBase = CollectSearch.GUI.Common.ViewBase;

namespace CollectSearch.GUI.Views
{
    /// <summary>
    /// Interaction logic for EmailRecordView.xaml
    /// </summary>
    public partial class EmailRecordView : ViewBase
    {
        /// <summary>
        /// Non-null from mouse enter until mouse leave; Image_MouseEnter builds nothing while it is
        /// set, and Image_MouseLeave closes and clears it.
        /// </summary>
        private Popup imgPopup;

        public EmailRecordView()
        {
            InitializeComponent();

            EmailRecordViewModel viewModel = new EmailRecordViewModel();
            this.DataContext = viewModel;
            // The record listener is registered only when this message delivers a project, so
            // thumbnails react to record requests only after a project load reaches this step.
            MainMessenger.Register<Project>("Nav Mgr load project step 4", RegisterMsg);
        }

        private void RegisterMsg(Project project)
        {
            // Every record request on the project messenger reaches LoadRecordThumbnail, which
            // ignores records whose type is not "Email".
            ProjectBasedMessenger.Register<Record>("Request Sub TabItem to load the record", LoadRecordThumbnail);
        }

        private void OpenLinkPageBtn_Click(object sender, RoutedEventArgs e)
        {
            return;
        }

        private void ChangeTagBtn_Click(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops the routed click from bubbling to parent elements.
            e.Handled = true;

            // The dialog works on whichever record is open now, and ShowDialog blocks until it
            // closes.
            ChangeTagDialog changeTagDialog = new ChangeTagDialog(Globals.OpenRecord) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
            
            changeTagDialog.ShowDialog();
        }

        private void comBoxRecordTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btnSelectThumbnail_Click(object sender, RoutedEventArgs e)
        {
            string fileName = null;
            SelectThumbnailDialog dlg = new SelectThumbnailDialog();
            System.Nullable<bool> result = dlg.ShowDialog();

            if (result.HasValue)
            {
                System.Windows.Media.Imaging.BitmapImage bmi;
                Stream stream;
                System.Drawing.Bitmap customersImage;
                String path;

                // HasValue alone lets a false result through, so only an explicit true goes on to
                // replace the thumbnail.
                if (result != null && result == true)
                {

                    //remove handle of file
                    imgThumbnail.Source = null;
                    
                    fileName = dlg.ThumbnailPath;

                    if (fileName == null)
                        return;

                    // The chosen file is re-encoded as PNG into a memory stream and the GDI bitmap
                    // disposed before the BitmapImage reads the stream, so the displayed image
                    // keeps no handle on the file.
                    bmi = new System.Windows.Media.Imaging.BitmapImage();
                    stream = new MemoryStream();
                    customersImage = new System.Drawing.Bitmap(fileName);
                    customersImage.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    customersImage.Dispose();
                    bmi.BeginInit();
                    bmi.StreamSource = stream;
                    bmi.EndInit();
                    imgThumbnail.Source = bmi;


                    
                    // File.Copy overwrites any existing thumbnail. If the copy fails, the error is
                    // logged and the record is neither stamped nor saved, though the view already
                    // shows the new image.
                    path = GetRecordThumbnailPath(Globals.OpenRecord);
                    try
                    {
                        File.Copy(fileName, path, true);
                    }
                    catch (Exception ex)
                    {
                        Utilities.Global.Global.Logger.Error("Error copying thumbnail", ex);
                        return;
                    }

                    // UTC stamp, database save and the summary flag run only after the copy
                    // succeeded.
                    Globals.OpenRecord.LastModifyTime = DateTime.UtcNow;
                    Globals.SaveToDabase();

                    Globals.ReCreateSummary = true;
                }
            }
        }

        private void btnPasteThumbnail_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            // The filter offers common image types first and all files as a second choice.
            openFileDialog.Filter = "Images (*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF|" + "All files (*.*)|*.*";

            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            if (openFileDialog.FileName == null)
            {
                return;
            }

            // SaveRecordThumbnals writes a scaled copy to the record's thumbnail path, then the
            // display is reloaded from that written file.
            SaveRecordThumbnals(openFileDialog.FileName);

            LoadRecordThumbnail(Globals.OpenRecord);
        }

        private void SaveRecordThumbnals(string copyImageFile)
        {
            if (Globals.OpenProject == null) return;

            string path = GetRecordThumbnailPath(Globals.OpenRecord);
            System.Drawing.Image orgImg = null;
            System.Drawing.Image ti = null;

            try
            {
                // An unreadable or non-image file ends the operation silently, with nothing
                // written or saved.
                orgImg = System.Drawing.Image.FromFile(copyImageFile);
            }
            catch (Exception)
            {
                return;
            }

            double orgHeight = orgImg.Height;
            double orgWidth = orgImg.Width;

            // Ratio is height over width. Landscape images get width 142; others get height 80.
            // Example: 1000x500 gives ratio 0.5, so 142x71; 600x900 gives ratio 1.5, so
            // (int)(80/1.5)=53 by 80; a square gives 80x80.
            double ratio = orgHeight / orgWidth;

            int thumbHeight = 0;
            int thumbWidth = 0;

            if (ratio < 1)
            {
                thumbWidth = 142;
                thumbHeight = (int)((double)142 * ratio);
            }
            else
            {
                thumbWidth = (int)((double)80 / ratio);
                thumbHeight = 80;
            }
            try
            {
                // The finally block disposes both images even if saving throws; the exception
                // still propagates, and the record is then not stamped or saved.
                ti = orgImg.GetThumbnailImage(thumbWidth, thumbHeight, null, IntPtr.Zero);
                ti.Save(path);
            }
            finally
            {
                orgImg.Dispose();
                if (ti != null)
                    ti.Dispose();
            }

            // Only reached after the thumbnail was written, so the stamp and save reflect a real
            // change.
            Globals.OpenRecord.LastModifyTime = DateTime.UtcNow;
            Globals.SaveToDabase();
            Globals.ReCreateSummary = true;
        }

        private void LoadRecordThumbnail(Record record)
        {
            if (record.RecordType != "Email")
                return;

            if (Globals.OpenProject == null)
            {
                return;
            }

            String path = GetRecordThumbnailPath(record);

            // A missing file clears any previous thumbnail rather than leaving a stale one shown.
            if (File.Exists(path) == false)
            {
                imgThumbnail.Source = null;
                return;
            }

            // The size comes from the parent panel, which must be a StackPanel for this cast; a
            // hidden panel reports 0, hence the 50x70 fallback.
            double maxHeight = ((StackPanel)imgThumbnail.Parent).ActualHeight;
            double maxWidth = ((StackPanel)imgThumbnail.Parent).ActualWidth;


            // Useful when ActualHeight and ActualWidth are both equal 0 (invisible element) because it cannot find the actual scale
            if (maxHeight == 0 || maxWidth == 0)
            {
                maxHeight = 50;
                maxWidth = 70;
            }


            if (File.Exists(path))
            {
                System.Windows.Media.Imaging.BitmapImage bmi = new System.Windows.Media.Imaging.BitmapImage();
                Stream stream = new MemoryStream();
                System.Drawing.Bitmap customersImage = new System.Drawing.Bitmap(path);
                System.Drawing.Bitmap customersResizeImage = null;
                int height = 57;
                int width = 70;

                // Portrait images keep height 57 and width 57/ratio, e.g. 400x800 gives ratio 2
                // and width 28; other images take the panel width at height 57, e.g. 70x57 with
                // the fallback.
                double ratio = (double)customersImage.Height / (double)customersImage.Width;

                if (ratio > 1)//height > width
                {
                    height = 57;
                    width = (int)((double)height / ratio);
                }
                else
                {
                    width = (int)maxWidth;
                    height = 57;
                }

                // An extreme ratio or zero-width panel can make a side 0; returning here also
                // keeps ResizeBitmap from returning null into the save below.
                if (width == 0 || height == 0)
                {
                    customersImage.Dispose();
                    return;
                }

                try
                {
                    customersResizeImage = ResizeBitmap(customersImage, width, height);
                    customersResizeImage.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    customersImage.Dispose();
                    customersResizeImage.Dispose();

                    bmi.BeginInit();
                    bmi.StreamSource = stream;
                    bmi.EndInit();
                    imgThumbnail.Source = bmi;
                    // The Image element is sized explicitly to the computed box so layout matches
                    // the resized bitmap.
                    imgThumbnail.Width = width;
                    imgThumbnail.Height = height;
                }
                catch (Exception e)
                {
                    // Any failure is logged and the view keeps its previous source.
                    Utilities.Global.Global.Logger.Error("Error error logging", e);
                }
                finally
                {
                    customersImage.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns null for a zero side; otherwise draws the whole source stretched into a new
        /// bitmap that the caller owns and must dispose.
        /// </summary>
        private System.Drawing.Bitmap ResizeBitmap(System.Drawing.Bitmap sourceBMP, int width, int height)
        {
            if (width == 0 || height == 0)
                return null;

            System.Drawing.Bitmap result = new System.Drawing.Bitmap(width, height);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(result))
            {
                g.DrawImage(sourceBMP, 0, 0, width, height);
            }
            return result;
        }

        /// <summary>
        /// Returns null for a null record, a missing start-path property, an empty project path or
        /// an unrecognised record type. The folder name is appended to the project path with no
        /// separator added.
        /// </summary>
        private string GetRecordThumbnailPath(Record myRefInfo)
        {
            if (myRefInfo == null)
                return null;

            string path = null;

            string recordType = myRefInfo.RecordType;

            string startPath = System.Windows.Application.Current.Properties["CYBERKEEPER_START_PATH"] as string;
            if (string.IsNullOrEmpty(startPath))
                return null;

            string projectPath = Globals.GetProjectPath(myRefInfo.Tab.Project);

            if (string.IsNullOrEmpty(projectPath))
                return null;

            if (recordType == "Picture")
            {
                // Most types follow project path + type folder + FileName + "_smallnals.png"; an
                // Email record with FileName "a" maps to projectPath + "Email\\a_smallnals.png".
                path = projectPath + "Picture\\" + myRefInfo.FileName + "_smallnals.png";
            }
            else if (recordType == "Web Image" || recordType == "Web Page")
            {
                path = projectPath + "Webpage\\" + myRefInfo.FileName + "_smallnals.png";
            }
            else if (recordType == "HyperLink" || recordType == "Web Video")
            {
                // Link records use FileName as stored unless it is null or ends in ".xaml"; then
                // the name is built from the hash code of RecordName.
                if (myRefInfo.FileName != null && !myRefInfo.FileName.EndsWith(".xaml"))
                    path = projectPath + "Weblink\\" + myRefInfo.FileName;
                else
                    path = projectPath + "Weblink\\" + "link_" + myRefInfo.RecordName.GetHashCode() + "_smallnals.png";
            }
            else if (recordType == "Media")
            {
                path = projectPath + "Media\\" + myRefInfo.FileName + "_smallnals.png";

                // Media without its own thumbnail falls back to a shared icon under the start
                // path.
                if(!File.Exists(path))
                    path = startPath + "\\Resource\\.wmv.png";
            }
            else if (recordType == "Citation")
            {
                path = projectPath + "Citation\\" + myRefInfo.FileName + "_smallnals.png";
            }
            else if (recordType == "Web Mail" || recordType == "Email")
            {
                path = projectPath + "Email\\" + myRefInfo.FileName + "_smallnals.png";
            }
            else if (recordType == "Document")
            {
                path = projectPath + "Document\\" + myRefInfo.FileName + "_smallnals.png";
            }
            else if (recordType == "Note")
            {
                path = projectPath + "Note\\" + myRefInfo.FileName + "_smallnals.png";
            }
            return path;
        }

        private void Image_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (imgPopup != null)
                return;

            // The popup is created before the path is checked, so after a failed load the field
            // stays set and blocks retries until the mouse leaves.
            imgPopup = new Popup();

            String path = GetRecordThumbnailPath(Globals.OpenRecord);

            if (imgPopup != null && path != null)
            {
                try
                {
                    Image selectedImage = new Image();

                    System.Windows.Media.Imaging.BitmapImage bmi = new System.Windows.Media.Imaging.BitmapImage();
                    Stream stream = new MemoryStream();
                    System.Drawing.Bitmap customersImage = new System.Drawing.Bitmap(path);
                    customersImage.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    customersImage.Dispose();
                    bmi.BeginInit();
                    bmi.StreamSource = stream;
                    bmi.EndInit();
                    selectedImage.Source = bmi;


                    double height = bmi.PixelHeight;
                    double width = bmi.PixelWidth;

                    // Taller images are fixed at height 80 and others at width 142, the same
                    // bounds SaveRecordThumbnals uses. The popup then opens at the mouse point.
                    if (height > width)
                    {
                        imgPopup.Height = 80;
                    }
                    else
                    {
                        imgPopup.Width = 142;
                    }
                    imgPopup.Child = selectedImage;
                    imgPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                    imgPopup.IsOpen = true;
                }
                catch (Exception)
                { }
            }
        }

        private void Image_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (imgPopup != null)
            {
                imgPopup.IsOpen = false;
            }
            // Clearing the field lets the next mouse enter build a fresh popup.
            imgPopup = null;
        }
    }
}
