/*
 * Shows picture and web image records in a picture view and resets ink, zoom and scroll state on
 * each load. When an edited copy, named with .bak before the extension, is newer than the
 * original, that copy is shown instead. The image is then shown at actual size or fitted to the
 * scroll viewer, depending on its dimensions and origin. The view's actual-size button text is set
 * to match the mode chosen.
 */
using System;
using System.IO;

using DataLayer;
using CollectSearch.GUI.Common;
using System.Windows.Controls;
using System.Windows.Ink;
using CollectSearch.GUI.Views.SubTabItemViews;
using CollectSearch.GUI.LocalResources;
using System.Windows.Media;
using System.Windows;
using System.Windows.Threading;


namespace CollectSearch
{
    class SubTabPictureHelper : SubTabHelperBase
    {
        private PictureView _parentTabItem;

        public SubTabPictureHelper(PictureView parentTab)
        {
            MyTabName = "Image";
            _parentTabItem = parentTab;
        }

        public SubTabPictureHelper(PictureView parentTab, int tabId)
        {
            MyTabName = "Image";
            _parentTabItem = parentTab;
        }

        /// <summary>
        /// Forwards only records of type picture, in any letter case, to the base save.
        /// </summary>
        private void SavePictureAs(Record record)
        {
            if (record.RecordType.ToLower() == "picture")
            {
                base.SaveAs(record);
            }
        }

        public override void LoadContent(Record myRef)
        {
            // Type checks ignore case, so "Picture" and "WEB IMAGE" both load.
            if (myRef.RecordType.ToLower() != "picture" && myRef.RecordType.ToLower() != "web image")
                return;

            string filePath = Globals.GetRecordPath(myRef);
            if (filePath == null) return;

            // Disabling ink editing and clearing strokes keeps annotations from the previously
            // shown image off the new one.
            _parentTabItem.inkCanvas1.EditingMode = InkCanvasEditingMode.None;
            _parentTabItem.inkCanvas1.Strokes.Clear();
            try
            {
                //because preview image follow "xxx.bak.jpg" pattern
                int index = filePath.LastIndexOf(Path.GetExtension(filePath));
                // For C:\p\photo.jpg the candidate copy is C:\p\photo.bak.jpg; ".bak" is inserted
                // at the last occurrence of the extension text.
                string tempPath = filePath.Insert(index, ".bak");
                bool bTempExist = File.Exists(tempPath);
                if (bTempExist)
                {
                    DateTime tOldOne = File.GetLastWriteTime(filePath);
                    DateTime tNewOne = File.GetLastWriteTime(tempPath);
                    // The copy is used only when its last write time is strictly later than the
                    // original's.
                    bool bUseNewOne = tOldOne.CompareTo(tNewOne) < 0;
                    if (bUseNewOne)
                        filePath = tempPath;
                }


                _parentTabItem.CurrentImage = new ManuscriptImage(filePath);
                _parentTabItem.myImageViewer.Source = _parentTabItem.CurrentImage.Frame;
                _parentTabItem.hasZoomIned = false;
                _parentTabItem.ZoomFactor = 1;
                _parentTabItem.OriginalImageHeight = _parentTabItem.CurrentImage.Frame.Height;
                _parentTabItem.OriginalImageWidth = _parentTabItem.CurrentImage.Frame.Width;
                // && binds tighter than ||, so actual size is used when the image fits inside the
                // viewer on both axes, when the type is exactly "Web Image", or when the Link
                // equals the CaptureUtils.CaptureApplScreen marker. For example, an 800×600 image
                // in a 1024×768 viewer shows unscaled with nearest-neighbour sampling, while a
                // 3000×2000 one is fitted.
                if (_parentTabItem.OriginalImageWidth < _parentTabItem.PicScrollViewer.ActualWidth &&
                    _parentTabItem.OriginalImageHeight < _parentTabItem.PicScrollViewer.ActualHeight ||
                    myRef.RecordType == "Web Image" || myRef.Link == "CaptureUtils.CaptureApplScreen")
                {
                    RenderOptions.SetBitmapScalingMode(_parentTabItem.myImageViewer, BitmapScalingMode.NearestNeighbor);
                    _parentTabItem.myImageViewer.Width = _parentTabItem.OriginalImageWidth;
                    _parentTabItem.myImageViewer.Height = _parentTabItem.OriginalImageHeight;
                    _parentTabItem.myImageViewer.Stretch = Stretch.None;
                    _parentTabItem.TxtViewActualSizeBtn.Text = PictureViewRes.PicViewActualSizeBtn_ToolTip2;                   
                }
                else
                {
                    RenderOptions.SetBitmapScalingMode(_parentTabItem.myImageViewer, BitmapScalingMode.HighQuality);
                    double actualHeight = _parentTabItem.PicScrollViewer.ActualHeight;
                    double actualWidth = _parentTabItem.PicScrollViewer.ActualWidth;
                    // A viewer that has not been laid out yet reports zero size; the image is then
                    // shown unstretched instead of being fitted into a zero-size area.
                    if (0 == actualHeight && 0 == actualWidth)
                    {
                        actualHeight = _parentTabItem.OriginalImageHeight;
                        actualWidth = _parentTabItem.OriginalImageWidth;
                        _parentTabItem.myImageViewer.Stretch = Stretch.None;
                        _parentTabItem.TxtViewActualSizeBtn.Text = PictureViewRes.PicViewActualSizeBtn_ToolTip2;
                    }
                    else
                    {
                        _parentTabItem.myImageViewer.Width = actualWidth;
                        _parentTabItem.myImageViewer.Height = actualHeight;
                        _parentTabItem.myImageViewer.Stretch = Stretch.Uniform;
                        _parentTabItem.TxtViewActualSizeBtn.Text = PictureViewRes.PicViewActualSizeBtn_ToolTip;
                    }
                }
                // The zoom slider and scroll bars are reset for every newly loaded image.
                _parentTabItem.ZoomSlider.Value = 1;
                _parentTabItem.PicScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                _parentTabItem.PicScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
            catch (Exception e)
            {
                // On any load failure the viewer is emptied so a stale image isn't left showing.
                _parentTabItem.myImageViewer.Source = null;
                Utilities.Global.Global.Logger.Error("Error error logging", e);
                System.Windows.MessageBox.Show("CollectSearch can't display the selected picture."
                        , "CollectSearch", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
