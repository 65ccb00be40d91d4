/*
 * Code-behind for a record view that shows, replaces and previews the thumbnail image of the
 * currently open record. The constructor sets a RecordViewModel as the data context and subscribes
 * to a project-load message. RegisterMsg then subscribes to the project-scoped messages that load
 * or clear the thumbnail, so record-driven updates only begin after that message arrives.
 * Thumbnail files sit under the project folder, in a subfolder chosen by record type, at the path
 * that GetRecordThumbnailPath builds. The select and paste buttons write that file, stamp the
 * record as modified, save to the database and flag the summary for rebuilding.
 */
#region

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.Dialogs;
using CollectSearch.GUI.ViewModels;

using DataLayer;

using Utilities.Global;

using Image = System.Drawing.Image;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxResult = System.Windows.Forms.DialogResult;

#endregion

namespace CollectSearch.GUI.Views {
    /// <summary>
    /// Interaction logic for RecordView.xaml
    /// </summary>
    public partial class RecordView {
        /// <summary>
        /// Holds the hover preview popup; while it is non-null, Image_MouseEnter returns early, so
        /// at most one preview is built per hover.
        /// </summary>
        private System.Windows.Controls.Primitives.Popup imgPopup;

        public RecordView() {
            this.InitializeComponent();
            RecordViewModel element = new RecordViewModel();
            this.DataContext = element;
            // RegisterMsg runs only when this message is sent, and it adds the record-load and
            // thumbnail-reset subscriptions.
            MainMessenger.Register<Project>("Nav Mgr load project step 4", this.RegisterMsg);
        }

        void OpenLinkPageBtn_Click(object sender, RoutedEventArgs e) {
            string url = this.txtBoxRecordLink.Text;
            try {
                if (!url.StartsWith("http")) {
                    url = "http://" + url;
                }
                Process.Start(new ProcessStartInfo(url));
            }
            catch (Exception exception) {
                Global.Logger.Error("Error logging", exception);
            }
        }

        private void ChangeTagBtn_Click(object sender, RoutedEventArgs e) {
            // Marking the event handled stops it from bubbling to handlers on parent elements.
            e.Handled = true;
            ChangeTagDialog dlg = new ChangeTagDialog(Globals.OpenRecord) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
            dlg.ShowDialog();
        }

        private void comBoxRecordTab_SelectionChanged(object sender, SelectionChangedEventArgs e) {}

        /// <summary>
        /// Only a dialog result of true proceeds; null returns at once, and false falls through
        /// both branches, so nothing changes. The chosen file is copied unscaled over the record's
        /// thumbnail path, unlike the paste path, which rescales.
        /// </summary>
        private void btnSelectThumbnail_Click(object sender, RoutedEventArgs e) {
            string filename = null;
            SelectThumbnailDialog dlg = new SelectThumbnailDialog();
            bool? result = dlg.ShowDialog();
            if (result == null) {
                return;
            }
            else if (result.HasValue && result.Value) {
                this.imgThumbnail.Source = null;
                filename = dlg.ThumbnailPath;
                if (filename == null) {
                    return;
                }
                BitmapImage bmp = new BitmapImage();
                Stream stream = new MemoryStream();
                // The bitmap is re-encoded as PNG into memory and disposed, so the source file is
                // not held open by the displayed image. The position is reset to 0 so BitmapImage
                // reads from the start.
                Bitmap img = new Bitmap(filename);

                img.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                img.Dispose();
                bmp.BeginInit();
                bmp.StreamSource = stream;
                bmp.EndInit();
                this.imgThumbnail.Source = bmp;
                // A null destination makes File.Copy throw; that is logged and returns before the
                // record is saved.
                string desFile = this.GetRecordThumbnailPath(Globals.OpenRecord);
                try {
                    File.Copy(filename, desFile, true);
                }
                catch (Exception ex) {
                    Global.Logger.Error("Error copying thumbnail", ex);
                    return;
                }

                // Reached only after a successful copy: stamp modification time in UTC, persist,
                // and request a summary rebuild.
                Globals.OpenRecord.LastModifyTime = DateTime.UtcNow;
                Globals.SaveToDabase();
                Globals.ReCreateSummary = true;
            }
        }

        /// <summary>
        /// Despite the name, this picks an image file, scales it into the record's thumbnail file,
        /// and then redisplays it.
        /// </summary>
        private void btnPasteThumbnail_Click(object sender, RoutedEventArgs e) {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.RestoreDirectory = true;
            dlg.Filter = @"Images (*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF|All files (*.*)|*.*";
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
                return;
            }
            if (dlg.FileName == null) {
                return;
            }
            this.SaveRecordThumbnals(dlg.FileName);
            this.LoadRecordThumbnail(Globals.OpenRecord);
        }

        /// <summary>
        /// Scales the image into a thumbnail box that is 142 wide or 80 high. For example, 400x200
        /// gives scale 0.5, so the result is 142x71. 300x600 gives scale 2, so the result is 40x80.
        /// A square image takes the else branch, giving 80x80. An unreadable source file returns
        /// silently with no save.
        /// </summary>
        private void SaveRecordThumbnals(string copyImageFile) {
            if (Globals.OpenProject == null) {
                return;
            }
            string img = this.GetRecordThumbnailPath(Globals.OpenRecord);
            
            Image Img = null, thumnail = null;
            try {
                Img = Image.FromFile(copyImageFile);
            }
            catch (Exception ex) {
                return;
            }
            double scale = (double)Img.Height / (double)Img.Width;
            int newHeight = 0;
            int newWidth = 0;
            if (scale < 1) {//only resize if it is too wide
                newWidth = 142;
                newHeight = (int)(142 * scale);
            } else {
                newWidth = (int)(80 / scale);
                newHeight = 80;
            }

            try {
                // The finally block disposes both images even if saving throws; the exception then
                // propagates and the database save below is skipped.
                thumnail = Img.GetThumbnailImage(newWidth, newHeight, null, new IntPtr());
                thumnail.Save(img);
            }
            finally {
                Img.Dispose();
                if (thumnail != null) {
                    thumnail.Dispose();
                }
            }

            Globals.OpenRecord.LastModifyTime = DateTime.UtcNow;
            Globals.SaveToDabase();
            Globals.ReCreateSummary = true;
        }

        private void ResetRecordThumbnail() {
            this.imgThumbnail.Source = null;
        }

        /// <summary>
        /// A null record clears the image, and a missing thumbnail file clears it too. Email
        /// records leave whatever image is already shown. Otherwise the stored thumbnail is scaled
        /// to fit the parent panel's current area.
        /// </summary>
        private void LoadRecordThumbnail(Record record) {
            if (record == null) {
                this.imgThumbnail.Source = null;
                return;
            }
            if (record.RecordType == "Email") {
                //ignore preview for mail files
                return;
            }
            if (Globals.OpenProject == null) {
                return;
            }
            string rootPath = Globals.GetProjectPath(record.Tab.Project);
            string thumnnail = this.GetRecordThumbnailPath(record);
            if (!File.Exists(thumnnail)) {
                this.imgThumbnail.Source = null;
                return;
            }

            // The image's parent is treated as a StackPanel. Before layout has measured it, its
            // size is zero, and the 70x57 default area is used instead.
            double height = ((StackPanel)this.imgThumbnail.Parent).ActualHeight;
            double width = ((StackPanel)this.imgThumbnail.Parent).ActualWidth;

            if (height == 0 || width == 0) {
                height = 57;
                width = 70;
            }
            
            if (File.Exists(thumnnail)) {
                BitmapImage bmp = new BitmapImage();
                Stream stream = new MemoryStream();
                
                Bitmap img = new Bitmap(thumnnail);

                Bitmap thumbImg = null;
                int newHeight = 57, newWidth = 70;// load the smallnals

                double scale = (double)img.Height / (double)img.Width;

                // With the default 70x57 area, the area ratio is 0.814. A 100x200 image has scale
                // 2, which is taller, so it becomes 28x57. A 200x100 image has scale 0.5, so it
                // becomes 70x35. The tall branch always uses height 57, not the measured height.
                if (scale > height / width) { // if the smallnals are taller than the thumbnail area
                    newHeight = 57;
                    newWidth = (int)(newHeight / scale);
                } else {
                    newWidth = (int)width;
                    newHeight = (int)(newWidth * scale);
                }

                // Very thin images can round one side to 0; this returns and leaves the previous
                // image shown.
                if (newWidth == 0 || newHeight == 0) {
                    img.Dispose();
                    return;
                }
                try {
                    thumbImg = this.ResizeBitmap(img, newWidth, newHeight);
                    thumbImg.Save(stream, ImageFormat.Png);
                    stream.Position = 0;
                    img.Dispose();
                    thumbImg.Dispose();
                    bmp.BeginInit();
                    
                    bmp.StreamSource = stream;
                    bmp.EndInit();
                    
                    this.imgThumbnail.Source = bmp;
                    this.imgThumbnail.Width = newWidth;
                    this.imgThumbnail.Height = newHeight;
                }
                catch (Exception ex) {
                    img.Dispose();
                    Global.Logger.Error("Error error logging", ex);
                }
            }
        }

        /// <summary>
        /// Draws the whole source stretched into a new bitmap of the given size, which the caller
        /// owns and must dispose. Returns null when either side is zero.
        /// </summary>
        private Bitmap ResizeBitmap(Bitmap sourceBMP, int width, int height) {
            if (width == 0 || height == 0) {
                return null;
            }
            Bitmap result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result)) {
                g.DrawImage(sourceBMP, 0, 0, width, height);
            }
            return result;
        }

        /// <summary>
        /// Returns null when the record, the application start-path property, the record's tab, or
        /// the project folder is missing, and also for any record type not listed below. The folder
        /// is joined without adding a separator, so the project path must already end with one.
        /// </summary>
        private string GetRecordThumbnailPath(Record myRefInfo) {
            if (myRefInfo == null) {
                return null;
            }

            string thumnnail = null;
            string ext = myRefInfo.FileExtension;
            string type = myRefInfo.RecordType;

            string startPath = Application.Current.Properties["CYBERKEEPER_START_PATH"] as string;
            if (string.IsNullOrEmpty(startPath)) {
                return null;
            }

            if (myRefInfo.Tab == null) {
                return null;
            }

            string folder = Globals.GetProjectPath(myRefInfo.Tab.Project);
            if (string.IsNullOrEmpty(folder)) {
                return null;
            }
            if (type == "Picture") {
                thumnnail = folder + "Picture\\" + myRefInfo.FileName + "_smallnals.png";
            } else
            if (type == "Web Image" || type == "Web Page") {
                thumnnail = folder + "Webpage\\" + myRefInfo.FileName + "_smallnals.png";
            } else if (type == "HyperLink" || type == "Web Video") {
                // A FileName that does not end in ".xaml" is itself the thumbnail file name. A
                // null or ".xaml" name instead gets a name built from the hash code of RecordName.
                if (myRefInfo.FileName != null && !myRefInfo.FileName.EndsWith(".xaml")) {
                    thumnnail = folder + "Weblink\\" + myRefInfo.FileName;
                } else {
                    thumnnail = folder + "Weblink\\link_" + myRefInfo.RecordName.GetHashCode() + "_smallnals.png";
                }
            } else if (type == "Media") {
                thumnnail = folder + "Media\\" + myRefInfo.FileName + "_smallnals.png";
                // Media records without their own thumbnail fall back to a shared icon under the
                // start path.
                if (!File.Exists(thumnnail)) {
                    thumnnail = startPath + "\\Resource\\.wmv.png";
                }
            } else if (type == "Citation") {
                thumnnail = folder + "Citation\\" + myRefInfo.FileName + "_smallnals.png";
            } else if (type == "Web Mail" || type == "Email") {
                thumnnail = folder + "Email\\" + myRefInfo.FileName + "_smallnals.png";
            } else if (type == "Document") {
                thumnnail = folder + "Document\\" + myRefInfo.FileName + "_smallnals.png";
            } else if (type == "Note") {
                thumnnail = folder + "Note\\" + myRefInfo.FileName + "_smallnals.png";
            }
            return thumnnail;
        }

        private void RegisterMsg(Project project) {
            // Both handlers are registered through the project-scoped messenger, so each project
            // load adds these subscriptions through that messenger.
            ProjectBasedMessenger.Register<Record>("Request Sub TabItem to load the record", this.LoadRecordThumbnail);
            ProjectBasedMessenger.Register("Record ViewModel Reset Thumbnail", this.ResetRecordThumbnail);
        }

        /// <summary>
        /// Taller images fix the popup height at 80, and others fix its width at 142, leaving the
        /// other side to the image's own sizing. If no thumbnail path can be built, the empty popup
        /// object still stays assigned until MouseLeave.
        /// </summary>
        private void Image_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
            if (this.imgPopup != null) {
                return;
            }
            this.imgPopup = new System.Windows.Controls.Primitives.Popup();
            string thumnnail = this.GetRecordThumbnailPath(Globals.OpenRecord);
            if (this.imgPopup != null && thumnnail != null) {
                try {
                    System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                    BitmapImage bmp = new BitmapImage();
                    Stream stream = new MemoryStream();
                    // Throws when the thumbnail file is missing or unreadable; the catch below
                    // logs it, and no popup is shown.
                    Bitmap bitmap = new Bitmap(thumnnail);

                    bitmap.Save(stream, ImageFormat.Png);
                    stream.Position = 0;
                    bitmap.Dispose();
                    bmp.BeginInit();
                    bmp.StreamSource = stream;
                    bmp.EndInit();
                    img.Source = bmp;
                    double h = bmp.Height, w = bmp.Width;
                    if (h > w) {
                        this.imgPopup.Height = 80;
                    } else {
                        this.imgPopup.Width = 142;
                    }
                    this.imgPopup.Child = img;
                    this.imgPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                    this.imgPopup.IsOpen = true;
                }
                catch (Exception ex) {
                    Global.Logger.Error("Error loading thumbnail preview", ex);
                }
            }
        }

        /// <summary>
        /// Closes the popup and drops it, so the next hover builds a fresh preview for whichever
        /// record is open then.
        /// </summary>
        private void Image_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
            if (this.imgPopup != null) {
                this.imgPopup.IsOpen = false;
            }
            this.imgPopup = null;
        }
    }
}
