/*
 * Lets the user pick one of the open project's small thumbnails, found in the project folder and
 * all its subfolders as files ending in "_smallnals.png", with one button per file. A click stores
 * that file's path in ThumbnailPath; a double click or OK closes with DialogResult true, and
 * Cancel clears the path and closes with false.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using CollectSearch.GUI.Common;

namespace CollectSearch.GUI.Dialogs
{
    public partial class SelectThumbnailDialog : Window
    {
        public string ThumbnailPath;
        public SelectThumbnailDialog()
        {
            InitializeComponent();

            string projectpath = Globals.GetProjectPath(Globals.OpenProject);
            string[] sm_thumb_files = Directory.GetFiles(projectpath, "*_smallnals.png", SearchOption.AllDirectories);
            foreach (string sm_thumb in sm_thumb_files)
            {
                Button button = new Button();
                button.Height = 67;
                button.Width = 90;
                button.Margin = new System.Windows.Thickness(5);
                button.Tag = sm_thumb;
                Image image = new Image();
                image.Tag = sm_thumb;

                System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                Stream stream = new MemoryStream();
                // The bitmap is copied into a memory stream and disposed, which releases
                // System.Drawing's hold on the file; a file that cannot be opened as a bitmap
                // throws here, outside the try, and ends the constructor.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(sm_thumb);
                try
                {
                    bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    bitmap.Dispose();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = stream;
                    bitmapImage.EndInit();
                    image.Source = bitmapImage;
                    button.Content = image;
                    button.MouseDoubleClick += new MouseButtonEventHandler(button_MouseDoubleClick);
                }
                catch (Exception)
                {
                }
                // Reached even when conversion failed, so a button without an image can still be
                // clicked to select its path, though double-clicking it does nothing.
                button.Click += new RoutedEventHandler(button_Click);
                spThumb.Children.Add(button);

            }
        }
        /// <summary>
        /// The first click of a double click has already run button_Click, so ThumbnailPath is set
        /// before the dialog closes.
        /// </summary>
        void button_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        void button_Click(object sender, RoutedEventArgs e)
        {
            this.ThumbnailPath = (sender as Button).Tag.ToString();
        }

        /// <summary>
        /// ThumbnailPath is still null here if no thumbnail was clicked.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.ThumbnailPath = null;
            this.DialogResult = false;
            this.Close();
        }

    }
}
