/*
 * Code-behind for the link-page sub tab. It sets the localized header of the record grid's second
 * column, shows a hover popup of the image file whose path is stored in the hovered element's Tag,
 * and opens clicked hyperlinks through Process.Start. Popup state lives in imgPopup, which
 * MouseEnter sets and MouseLeave clears.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

using System.IO;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Drawing;

using CollectSearch.GUI.Common;
using DataLayer;
using Microsoft.Windows.Controls.Primitives;
using CollectSearch.GUI.Dialogs;
using System.Diagnostics;



namespace CollectSearch.GUI.Views.SubTabItemViews
{
    /// <summary>
    /// Interaction logic for LinkPageView.xaml
    /// </summary>
    public partial class LinkPageView
    {

        private int MyTabId = -1;
        private System.Windows.Controls.Primitives.Popup imgPopup = null;

        public LinkPageView()
        {
            InitializeComponent();
            // Columns[1] is the record title column; the XAML grid must define at least two
            // columns or this line throws.
            RecordListDataGrid.Columns[1].Header = LocalResources.SectionTabItemViewRes.RecordTitleColumnHeader;
        }

        public LinkPageView(int tabId)
        {
            InitializeComponent();
            RecordListDataGrid.Columns[1].Header = LocalResources.SectionTabItemViewRes.RecordTitleColumnHeader;
        }

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            if (imgPopup != null)
            {
                return;
            }
            imgPopup = new System.Windows.Controls.Primitives.Popup();
            // The image path is read from the Tag of the element the event started on, so the
            // template must store a file path there; a null Tag shows nothing.
            string imgPath = (e.OriginalSource as System.Windows.FrameworkElement).Tag as string;
            if (imgPopup != null && imgPath != null)
            {
                // If the file cannot be read, the exception is swallowed and imgPopup stays set
                // but closed. Further enters then do nothing until MouseLeave clears it.
                try
                {
                    System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                    BitmapImage ColectImage = new BitmapImage();
                    Stream mstream = new MemoryStream();
                    System.Drawing.Bitmap CImg = new System.Drawing.Bitmap(imgPath);

                    CImg.Save(mstream, System.Drawing.Imaging.ImageFormat.Png);
                    // Rewinds the stream after saving, so BitmapImage decodes from the start of
                    // the PNG data instead of from its end.
                    mstream.Position = 0;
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
                catch
                {
                    //this file might not avaiable!
                }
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


        private void LinkSaveLink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            string jumplink = e.Uri.ToString();
            if (!jumplink.StartsWith("http"))
            {
                jumplink = "http://" + jumplink;
            }
            Process.Start(new ProcessStartInfo(jumplink));
            e.Handled = true;
        }

        private void RecordListDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

    }
}
