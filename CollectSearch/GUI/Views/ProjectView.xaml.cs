/*
 * Code-behind for the project tab. It fills labels with localized text, binds a
 * ProjectTabViewModel, and manages the project's collection thumbnail stored as
 * Meta\CollectionSmallnals.png under the project path. LoadPrjectThumbnail runs whenever the main
 * messenger delivers a project on the "Nav Mgr load project step 2" key. It closes the wait
 * splash, then either shows the Meta thumbnail scaled to its panel or, if there is none, shows the
 * first *_smallnals.png found in the project tree and copies it into Meta. The thumbnail buttons
 * write a new Meta file, refresh the image, stamp the open project's times and save through
 * Globals.SaveToDabase; hovering the image shows the Meta file in a popup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.Dialogs;
using CollectSearch.GUI.ViewModels;
using DataLayer;

namespace CollectSearch.GUI.Views
{
    /// <summary>
    /// Interaction logic for ProjectView.xaml
    /// </summary>
    public partial class ProjectView
    {
        /// <summary>
        /// Hover preview for the thumbnail. It is non-null only while the pointer is over the
        /// image, which is how Image_MouseEnter avoids opening a second popup.
        /// </summary>
        private System.Windows.Controls.Primitives.Popup imgPopup = null;
        public ProjectView()
            : base()
        {
            InitializeComponent();

            // Label and button texts come from the resource class at run time, so each named
            // element here must exist in the XAML.
            tbProjectName.Text = LocalResources.ProjectViewRes.tbProjectName_Text;
            tbProjectDate.Text = LocalResources.ProjectViewRes.tbProjectDate_Text;
            tbProjectCategory.Text = LocalResources.ProjectViewRes.tbProjectCategory_Text;
            tbProjectTags.Text = LocalResources.ProjectViewRes.tbProjectTags_Text;
            tbThumbnail.Text = LocalResources.ProjectViewRes.tbThumbnail_Text;
            tbDescription.Text = LocalResources.ProjectViewRes.tbDescription_Text;
            btnPasteThumbnail.Content = LocalResources.ProjectViewRes.btnPasteThumbnail_Content;
            btnSelectThumbnail.Content = LocalResources.ProjectViewRes.btnSelectThumbnail_Content;
            btnDeleteProjectInfo.Content = LocalResources.ProjectViewRes.btnDeleteProjectInfo_Content;
            btnUpSyncProject.Content = LocalResources.ProjectViewRes.btnUpSyncProject_Content;
            btnLogIn.Content = LocalResources.ProjectViewRes.btnLogIn_Content;
            btnUploadProject.Content = LocalResources.ProjectViewRes.btnUploadProject_Content;
            
            // Each view instance gets its own view model as its DataContext.
            var viewModel = new ProjectTabViewModel();
            this.DataContext = viewModel;
            // The thumbnail is not loaded here. LoadPrjectThumbnail runs each time a project is
            // delivered on this key, so the image follows whichever project is loaded.
            MainMessenger.Register<Project>("Nav Mgr load project step 2", LoadPrjectThumbnail);
        }

        private void createCategoryBtn_Click(object sender, RoutedEventArgs e)
        {
            // Marked as handled before the dialog opens, so the click does not bubble on to parent
            // handlers.
            e.Handled = true;
            CreateCategoryDialog dialog = new CreateCategoryDialog();
            dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Both checks must be true, so cancelling or closing the dialog creates nothing.
            if (true == dialog.ShowDialog() && true == dialog.DialogResult)
            {
                //show new category in the TreeView
                Category newCategory = dialog.NewCategory;
                if (newCategory != null)
                {
                    // Other views learn of the new category through the messenger; this view
                    // updates nothing itself.
                    MainMessenger.NotifyColleagues("A new category has been created on project view", newCategory);
                }
            }
            
        }

        protected override void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            base.UserControl_DataContextChanged(sender, e);
        }

        /// <summary>
        /// Scales the whole source onto a new bitmap of exactly width x height, ignoring aspect
        /// ratio; the caller owns the result and must dispose it. A size of 0 in either direction
        /// returns null instead, since a zero-sized Bitmap cannot be constructed.
        /// </summary>
        private System.Drawing.Bitmap ResizeBitmap(System.Drawing.Bitmap sourceBMP, int width, int height)
        {
            if (width == 0 || height == 0)
            {
                return null;
            }

            System.Drawing.Bitmap result = new System.Drawing.Bitmap(width, height);
            using (System.Drawing.Graphics gg = System.Drawing.Graphics.FromImage(result))
            {
                gg.DrawImage(sourceBMP, 0, 0, width, height);
            }
            return result;
        }
        /// <summary>
        /// Refreshes imgThumbnail for the given project. The splash and cursor are reset first, so
        /// they clear even when no project is open and the method returns early. The folder comes
        /// from the project argument, while the timestamps it updates belong to
        /// Globals.OpenProject.
        /// </summary>
        private void LoadPrjectThumbnail(Project project)
        {
            //close main view splash and cursor on project load
            WaitWindow waitWin = Application.Current.Properties["WaitWindow"] as WaitWindow;
            if(null!=waitWin)
            {
                 waitWin.Close();
            }
            // Only the presence of the main window is checked; clearing OverrideCursor restores
            // the normal per-element cursors.
            MainViewWindow mainView = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if(null!=mainView)
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }

            if (Globals.OpenProject == null)
            {
                return;
            }
            string projectPath = Globals.GetProjectPath(project);
            string imgThumbnailPath = projectPath + @"Meta\CollectionSmallnals.png";
            // Meta is created up front, so a later copy into it cannot fail because the folder is
            // missing.
            if (!Directory.Exists(projectPath + @"Meta"))
            {
                Directory.CreateDirectory(projectPath + @"Meta");
            }

            // The parent panel's rendered size bounds the thumbnail. Before layout this size is 0,
            // so a fallback of 66 wide by 46 high is used.
            double thumbnailAreaH = ((StackPanel)imgThumbnail.Parent).ActualHeight;
            double thumbnailAreaW = ((StackPanel)imgThumbnail.Parent).ActualWidth;

            if (thumbnailAreaH == 0 || thumbnailAreaW == 0)
            {
                thumbnailAreaH = 46;
                thumbnailAreaW = 66;
            }
             
            // An existing Meta thumbnail is reused as is; only the copy shown on screen is
            // resized.
            if (File.Exists(imgThumbnailPath))
            {
               
                BitmapImage ColectImage = new BitmapImage();
                Stream mstream = new MemoryStream();
                System.Drawing.Bitmap CImg = new System.Drawing.Bitmap(imgThumbnailPath);
                System.Drawing.Bitmap resizedBitmap = null;
                int ThumbW = 46;
                int ThumbH = 66;
                // ratio is height over width. In this branch ThumbH ends up as the target width
                // and ThumbW as the height, matching how they are passed to ResizeBitmap and set
                // on imgThumbnail. Example: a 200 x 100 (w x h) image in a 66-wide area gives
                // ratio 0.5, ThumbH 66 and ThumbW 33; a 100 x 200 image gives ratio 2, ThumbW 46
                // and ThumbH 23.
                double ratio = (double)CImg.Height / (double)CImg.Width;
                if (ratio > 1)
                {
                    ThumbW = 46;
                    ThumbH = (int)(ThumbW / ratio);
                }
                else
                {
                    ThumbH = (int)thumbnailAreaW;
                    ThumbW = (int)(thumbnailAreaW * ratio);
                }
                
                // A failure while resizing or encoding is logged and leaves the previous image
                // source in place. A zero size makes ResizeBitmap return null, so the Save call
                // then throws into this catch.
                try
                {    
                    resizedBitmap = ResizeBitmap(CImg, ThumbH, ThumbW);
                    resizedBitmap.Save(mstream, System.Drawing.Imaging.ImageFormat.Png);
                    CImg.Dispose();
                    resizedBitmap.Dispose();
                    // The BitmapImage is initialized from mstream between BeginInit and EndInit;
                    // the stream is not disposed here.
                    ColectImage.BeginInit();
                    ColectImage.StreamSource = mstream;
                    ColectImage.EndInit();
                    imgThumbnail.Source = ColectImage;
                    imgThumbnail.Width = ThumbH;
                    imgThumbnail.Height = ThumbW; 
                }
                catch (Exception ex)
                {
                    CImg.Dispose();
                    global::Utilities.Global.Global.Logger.Error("Error error logging", ex);
                }

            }
            else //regenerate thumbnail for this project
            {
                // The old image is cleared first, so nothing stale remains if no candidate file is
                // found.
                imgThumbnail.Source = null;
               
                // Searches the whole project tree and uses only the first match, in the order
                // Directory.GetFiles returns them. Names of this form are what NoteView.SaveNote
                // passes to the capture manager as thumbnail destinations.
                string[] findFiles = Directory.GetFiles(projectPath, "*_smallnals.png", SearchOption.AllDirectories);

                if (findFiles.Count() > 0)
                {
                    string file = findFiles[0];

                    BitmapImage ColectImage = new BitmapImage();
                    Stream mstream = new MemoryStream();
                    System.Drawing.Bitmap CImg = new System.Drawing.Bitmap(file);
                    System.Drawing.Bitmap resizedBitmap = null;
                    int ThumbW = 0;
                    int ThumbH =0;
                    // Here ThumbW is the width and ThumbH the height: a tall image fills the
                    // area's height, a wide one its width. With the 66 x 46 fallback, a 100 x 200
                    // image gives height 46 and width 23; a 200 x 100 image gives width 66 and
                    // height 33.
                    double ratio = (double)CImg.Height / (double)CImg.Width;
                    if (ratio > 1)
                    {                     
                        ThumbH = (int)thumbnailAreaH;
                        ThumbW = (int)(ThumbH / ratio);

                    }
                    else
                    {
                        ThumbW = (int)thumbnailAreaW;
                        ThumbH = (int)(thumbnailAreaW  * ratio);
                    }
                    // A very thin image can round one side down to 0. The method then stops
                    // without copying, so the search runs again on the next load.
                    if (ThumbW == 0 || ThumbH == 0)
                    {
                        CImg.Dispose();
                        return;
                    }
                    resizedBitmap = ResizeBitmap(CImg, ThumbW, ThumbH);
                    resizedBitmap.Save(mstream, System.Drawing.Imaging.ImageFormat.Png);
                    CImg.Dispose();
                    resizedBitmap.Dispose();
                    ColectImage.BeginInit();
                    ColectImage.StreamSource = mstream;
                    ColectImage.EndInit();
                    imgThumbnail.Source = ColectImage;
                    imgThumbnail.Width = ThumbW;
                    imgThumbnail.Height = ThumbH; 
                   // Copying the found file into Meta makes the next load take the first branch
                   // instead of searching again.
                   if (File.Exists(file))
                    {            
                        File.Copy(file, imgThumbnailPath, true);          
                        
                    }
                    
                    // Marks the thumbnail as changed, in UTC, and persists the change.
                    Globals.OpenProject.ThumbnailFileUpdateTime = DateTime.UtcNow;
                    Globals.OpenProject.LastModifyTime = DateTime.UtcNow;
                     Globals.SaveToDabase();


                }

             

            }
        }
        
        /// <summary>
        /// Lets the user pick an image through SelectThumbnailDialog, copies that file unchanged
        /// into Meta and shows it. The final LoadPrjectThumbnail call then re-reads the Meta file
        /// and replaces the full-size preview with one scaled to the panel.
        /// </summary>
        private void btnSelectThumbnail_Click(object sender, RoutedEventArgs e)
        {
            string thumbnailPath = null;

            SelectThumbnailDialog dialog = new SelectThumbnailDialog();

            if (true == dialog.ShowDialog())
            {
                if (true == dialog.DialogResult)
                {
                    imgThumbnail.Source = null;
                   
                    thumbnailPath = dialog.ThumbnailPath;
                    // A confirmed dialog with no path is treated like a cancel, but the image has
                    // already been cleared above.
                    if (null == thumbnailPath)
                    {
                        return;
                    }
                    BitmapImage ColectImage = new BitmapImage();
                    Stream mstream = new MemoryStream();
                    System.Drawing.Bitmap CImg = new System.Drawing.Bitmap(thumbnailPath);
                  
                    CImg.Save(mstream, System.Drawing.Imaging.ImageFormat.Png);
                    CImg.Dispose();
                    ColectImage.BeginInit();
                    ColectImage.StreamSource = mstream;
                    ColectImage.EndInit();

                    string projectPath = Globals.GetProjectPath(Globals.OpenProject);
                    string imgThumbnailPath = projectPath + @"Meta\CollectionSmallnals.png";
                    if (!Directory.Exists(projectPath + @"Meta"))
                    {
                        Directory.CreateDirectory(projectPath + @"Meta");
                    }

                    // Overwrites any existing Meta thumbnail; the copy keeps the source file's
                    // bytes under the .png name.
                    File.Copy(thumbnailPath, imgThumbnailPath, true);

                    imgThumbnail.Source = ColectImage;
                    Globals.OpenProject.ThumbnailFileUpdateTime = DateTime.UtcNow;
                    Globals.OpenProject.LastModifyTime = DateTime.UtcNow;
                     Globals.SaveToDabase();
                     LoadPrjectThumbnail(Globals.OpenProject);
                }

            }
         }

        /// <summary>
        /// Picks an image file with the WinForms open dialog and lets SaveCollectionThumbnals write
        /// a scaled thumbnail into Meta. It then shows that Meta file at its saved size, without
        /// the panel scaling that LoadPrjectThumbnail applies.
        /// </summary>
        private void btnPasteThumbnail_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDlg = new System.Windows.Forms.OpenFileDialog();
            openFileDlg.RestoreDirectory = true;
            openFileDlg.Filter = "Images (*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF|All files (*.*)|*.*";

            System.Windows.Forms.DialogResult result = openFileDlg.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            if (openFileDlg.FileName == null)
            {
                return;
            }
            // False means either no project is open or the image could not be read; in the second
            // case the user has already been warned.
            if (!SaveCollectionThumbnals(openFileDlg.FileName))
            {
                return;
            }

            string projectPath = Globals.GetProjectPath(Globals.OpenProject);
            string ThumbnailPath = projectPath + "Meta\\" + "CollectionSmallnals.png";
            BitmapImage ColectImage = new BitmapImage();
            Stream mstream = new MemoryStream();
            System.Drawing.Bitmap CImg = new System.Drawing.Bitmap(ThumbnailPath);

            CImg.Save(mstream, System.Drawing.Imaging.ImageFormat.Png);
            CImg.Dispose();
            ColectImage.BeginInit();
            ColectImage.StreamSource = mstream;
            ColectImage.EndInit();
            imgThumbnail.Source = ColectImage;
        }
        /// <summary>
        /// Encodes a BitmapSource as JPEG into a file in the current working directory, named from
        /// the hash of the current time, and returns just the file name. Null input returns null.
        /// Any failure while writing is rethrown as ApplicationException without the original
        /// exception.
        /// </summary>
        private string SaveClipboardPicture(BitmapSource CopiedImage)
        {
            string copyImageFileName = null;

            BitmapSource image = null;
            image = CopiedImage;
            if (image == null)
            {
                return null;
            }

            string tempFileName = DateTime.Now.GetHashCode() + ".jpg";
            string fileName = Path.GetFileName(tempFileName);
            try
            {

                using (FileStream fstream = new FileStream(tempFileName, FileMode.Create))
                {

                    // use JpegBitmapEncoder to encode the image
                    JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                    // add the image as a new frame
                    encoder.Frames.Add(BitmapFrame.Create(image));

                    // save the data to the stream
                    encoder.Save(fstream);
                    copyImageFileName = tempFileName;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException(
                            "Failed to save clipboard image, operation aborted!");
            }
            return Path.GetFileName(copyImageFileName);
        }

        /// <summary>
        /// Writes a thumbnail of copyImageFile to Meta\CollectionSmallnals.png and stamps the open
        /// project. Returns false without touching the project when no project is open or the image
        /// cannot be loaded; in the second case a warning is shown first.
        /// </summary>
        private bool SaveCollectionThumbnals(string copyImageFile)
        {

            if (Globals.OpenProject == null)
            {
                return false;
            }
            string projectPath = Globals.GetProjectPath(Globals.OpenProject);
            string ThumbnailPath = projectPath + @"Meta\CollectionSmallnals.png";
            System.Drawing.Image img1 = null;

            System.Drawing.Image img2 = null;

            System.Drawing.Image img3 = null;
            try
            {

                img1 = System.Drawing.Image.FromFile(copyImageFile);
            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(LocalResources.PictureViewRes.OpenPictureCaption, LocalResources.PictureViewRes.OpenPictureFailMsg,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            // ratio is height over width. Wide images get width 142, tall or square ones height
            // 80: a 400 x 200 image gives 142 x 71, and a 100 x 200 image gives 40 x 80.
            double maxH = (double)img1.Height;
            double maxW = (double)img1.Width;
            double ratio = maxH / maxW;
            int H = 0;
            int W = 0;
            if (ratio < 1)
            {
                W = 142;
                H = (int)(142 * ratio);
            }
            else
            {
                W = (int)(80 / ratio);
                H = 80;
            }
            try
            {
                img2 = img1.GetThumbnailImage(W, H, null, System.IntPtr.Zero);
                img2.Save(ThumbnailPath);
                // The same path is written again with a 90-wide version for wide images, so that
                // second image is the file left on disk: 400 x 200 ends as 90 x 45. Tall images
                // get the same 80-high size both times.
                if (ratio < 1)
                {
                    W = 90;
                    H = (int)(90 * ratio);
                }
                else
                {
                    W = (int)(80 / ratio);
                    H = 80;
                }
                img3 = img1.GetThumbnailImage(W, H, null, System.IntPtr.Zero);
                img3.Save(ThumbnailPath);
            }
            finally
            {
                // Image.FromFile keeps the source file locked until the image is disposed, so img1
                // is always released, even when a resize or save throws; such an exception still
                // reaches the caller.
                img1.Dispose();
                if (img2 != null)
                {
                    img2.Dispose();
                }
                if (img3 != null)
                {
                    img3.Dispose();
                }
            }
            Globals.OpenProject.ThumbnailFileUpdateTime = DateTime.UtcNow;
            Globals.OpenProject.LastModifyTime = DateTime.UtcNow;
             Globals.SaveToDabase();
            return true;


        }
        /// <summary>
        /// Opens the tag dialog for the open project. The tag tree is reloaded only when the dialog
        /// returns a non-empty tag list.
        /// </summary>
        private void ChangeTagBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            ChangeTagDialog dialog = new ChangeTagDialog(Globals.OpenProject);
            dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (true == dialog.ShowDialog() && true == dialog.DialogResult)
            {
                //show new tags in the TreeView
                List<DataLayer.Tag> allTagList = dialog.TagList;
                if (allTagList != null && allTagList.Count > 0)
                {
                    MainMessenger.NotifyColleagues("Nav Mgr Reload Tag Tree Node Request");
                }
            }
        }

        /// <summary>
        /// Opens a popup of the stored Meta thumbnail at the pointer. The guard allows one popup
        /// per hover, and Image_MouseLeave closes it and clears the field so the next hover builds
        /// a fresh one. Tall images fix the popup's height at 80 and others its width at 142, the
        /// same bounds SaveCollectionThumbnals uses.
        /// </summary>
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {

            if (imgPopup != null)
            {
                return;
            }
            imgPopup = new Popup();
            string imgPath = Globals.GetProjectPath(Globals.OpenProject) + @"Meta\CollectionSmallnals.png";
            if (imgPopup != null && imgPath != null)
            {
                Image image = new Image();
                BitmapImage ColectImage = new BitmapImage();
                Stream mstream = new MemoryStream();
                // The Bitmap is re-encoded into memory and then disposed, so the file on disk is
                // not held open while the popup is shown.
                System.Drawing.Bitmap CImg = new System.Drawing.Bitmap(imgPath);

                CImg.Save(mstream, System.Drawing.Imaging.ImageFormat.Png);
                CImg.Dispose();
                ColectImage.BeginInit();
                ColectImage.StreamSource = mstream;
                ColectImage.EndInit();
                image.Source = ColectImage;

                double maxH = (double)ColectImage.PixelHeight;
                double maxW = (double)ColectImage.PixelWidth;

                if (maxH > maxW)
                {
                    imgPopup.Height = 80;
                }
                else
                {
                    imgPopup.Width = 142;
                }

                imgPopup.Child = image;
                imgPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                imgPopup.IsOpen = true;
            }

        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            if (imgPopup != null)
            {
                imgPopup.IsOpen = false;
            }
            imgPopup = null;
        }

    }
}
