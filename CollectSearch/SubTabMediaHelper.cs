/*
 * Loads media records into a media view's player and enables its play button once a source is set.
 * Relative file names resolve under the project's Media folder. Rooted names are used directly,
 * but a missing rooted file whose FileName equals its Link is reported and left unloaded. Any
 * failure disables play, logs the error and shows a message.
 */
using System;
using System.IO;

using DataLayer;
using CollectSearch.GUI.Common;
using System.Windows.Controls;
using CollectSearch.GUI.Views.SubTabItemViews;
using CollectSearch.GUI.Views;
using System.Windows;
using CollectSearch.GUI.LocalResources;


namespace CollectSearch
{
    class SubTabMediaHelper : SubTabHelperBase
    {
        private MediaView _parentTabItem;

        public SubTabMediaHelper(MediaView parentTab)
        {
            MyTabName = "Image";
            _parentTabItem = parentTab;
        }

        public SubTabMediaHelper(MediaView parentTab, int tabId)
        {
            MyTabName = "Image";
            _parentTabItem = parentTab;
        }


        public override void LoadContent(Record myRef)
        {
            string path = null;
            if (!Path.IsPathRooted(myRef.FileName))
            {
                path = Globals.GetProjectPath(Globals.OpenProject) + @"Media\" + myRef.FileName;
            }
            else
            {
                path = myRef.FileName;
                if ((!File.Exists(path))
                    && myRef.FileName == myRef.Link)
                {
                    UIControls.MessageWindow.ShowMessage(SubTabHelperRes.DisplayDocumentCaption
                        , SubTabHelperRes.DocumentNotLocatedMsg + myRef.FileName + SubTabHelperRes.DocumentNotLocatedMsg2
                        , MessageBoxButton.OK, MessageBoxImage.Hand);
                    path = null;
                }
            }

            // With no path, the play button is disabled so the user can't start a file that isn't
            // there.
            if (path == null)
            {
                _parentTabItem.MediaPlayBtn.IsEnabled = false;
                return;
            }

            try
            {
                // A path the Uri constructor rejects lands in the outer catch, which disables play
                // and reports the error.
                _parentTabItem.myMediaPlayer.Source = new Uri(path);
                try
                {
                    // Manual loaded behaviour keeps the player from starting on its own; playback
                    // then waits for the view's play control.
                    _parentTabItem.myMediaPlayer.LoadedBehavior = MediaState.Manual;
                    _parentTabItem.IsVsLoaded = false;
                    _parentTabItem.MediaPlayBtn.IsEnabled = true;
                }
                catch (Exception e)
                {
                    _parentTabItem.MediaPlayBtn.IsEnabled = false;
                    Utilities.Global.Global.Logger.Error("Error error logging", e);
                    UIControls.MessageWindow.ShowMessage(SubTabHelperRes.DisplayMediaCaption
                    , SubTabHelperRes.MediaNotDisplayMsg
                    , MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (Exception e)
            {
                _parentTabItem.MediaPlayBtn.IsEnabled = false;
                Utilities.Global.Global.Logger.Error("Error error logging", e);
                UIControls.MessageWindow.ShowMessage(SubTabHelperRes.DisplayMediaCaption
                    , SubTabHelperRes.MediaNotDisplayMsg
                    , MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
