/*
 * Plays a media record in a shared MediaElement and wires this view's buttons and sliders to it.
 * The player comes from StaticViewHolder for this view's grid. Its opened event sets IsVsLoaded,
 * which the Play button uses to tell a first start, made before the media has opened, from later
 * plays. Records arrive through the project messenger. The tab id of the last media record loaded
 * is sent with the previous and next requests so a listener can pick the neighbouring record in
 * that tab.
 */
namespace CollectSearch.GUI.Views.SubTabItemViews
{
    //
    // MediaView.xaml.cs - Contains code to support MediaView.xaml 
    // Provides methods and event handlers to support logic for MediaView.xaml 
    //

    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;

    using CollectSearch.GUI.Common;
    using static CollectSearch.GUI.Common.Messengers;
    using CollectSearch.GUI.LocalResources;

    using Environment = System.Environment;
    using MessageBox = UIControls.MessageWindow;
    using Path = System.IO.Path;
    using Global = CollectSearch.GUI.Common.Globals;
    using DataLayer;
    using ViewBase = CollectSearch.GUI.Common.ViewBase;

    /// <summary>
    ///     Interaction logic for MediaView.xaml
    /// </summary>
    public partial class MediaView : ViewBase
    {
        //
        //  Private members and methods 
        //
        private int MyTabId = -1;
        /// <summary>
        /// Set true once the player reports the media opened; Play treats false as still loading.
        /// </summary>
        public bool IsVsLoaded;
        private SubTabMediaHelper MySubTabHelpe = null;
        public MediaElement myMediaPlayer;

        public MediaView()
        {
            InitializeComponent();
            MediaPreviousBtn.ToolTip = MediaViewRes.MediaPreviousBtn_ToolTip;
            MediaNextBtn.ToolTip = MediaViewRes.MediaNextBtn_ToolTip;
            myMediaPlayer = StaticViewHolder.GetMediaViewer(mediaGrid);
            myMediaPlayer.MediaOpened += myMediaPlayer_MediaOpened;
            myMediaPlayer.MediaEnded += myMediaPlayer_MediaEnded;
            // Only a view that finds this message unregistered subscribes and loads the open
            // record immediately. Later instances neither subscribe nor load.
            if (!ProjectBasedMessenger.HasRegister("Tab item Selected New Media Record"))
            {
                ProjectBasedMessenger.Register<DataLayer.Record>("Tab item Selected New Media Record",
                    LoadRecordContent);
                LoadRecordContent(Global.OpenRecord);
            }
        }

        private void LoadRecordContent(Record newRecord)
        {
            if (newRecord.RecordType.ToLower() !=
                StringEnum.stringValueOf(DocumentType.MEDIA).ToLower())
                return;
            // Kept so the previous and next buttons can name the tab. It stays -1 until a media
            // record is loaded.
            MyTabId = newRecord.Tab.TabID;
            if (MySubTabHelpe == null)
                MySubTabHelpe = new SubTabMediaHelper(this);
            MySubTabHelpe.LoadContent(newRecord);
        }

        private void myMediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            IsVsLoaded = true;
        }

        private void myMediaPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // At the end of playback the Play button returns to its idle text and tooltip. The
            // player is then stopped, which rewinds it, and any exception from Stop is ignored.
            MediaPlayBtn.Content = MediaViewRes.MediaPlayBtn_Content;
            MediaPlayBtn.ToolTip = MediaViewRes.MediaPlayBtn_ToolTip;
            try
            {
                myMediaPlayer.Stop();
            }
            catch
            {
            }
        }

        private void ChangeMediaVolume(object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            // The null check covers slider changes raised before the constructor assigns the
            // player, since InitializeComponent runs first.
            if (myMediaPlayer != null)
                this.myMediaPlayer.Volume = (double) volumeSlider.Value;
        }

        private void ChangeMediaSpeedRatio(object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            if (myMediaPlayer != null)
                this.myMediaPlayer.SpeedRatio = (double) speedRatioSlider.Value;
        }

        private void Element_MediaOpened(object sender, EventArgs e)
        {
            // NaturalDuration.TimeSpan throws while the duration is unknown, so this needs media
            // that has opened with a real length.
            timelineSlider.Maximum = myMediaPlayer.NaturalDuration.TimeSpan.TotalMilliseconds;
        }

        private void Element_MediaEnded(object sender, EventArgs e)
        {
            myMediaPlayer.Stop();
        }

        // Change the movie's position with the slider.
        private void SeekToMediaPosition(object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            // The maximum is refreshed in milliseconds whenever the duration is known, so slider
            // units match the TimeSpan built below.
            if (myMediaPlayer.NaturalDuration.HasTimeSpan)
                timelineSlider.Maximum = myMediaPlayer.NaturalDuration.TimeSpan.TotalMilliseconds;
            // Fractions are truncated: a slider value of 90500.7 becomes 90500 ms, which is a
            // position of 1 min 30.5 s.
            int SliderValue = (int) timelineSlider.Value;

            // Overloaded constructor takes the arguments days, hours, minutes, seconds, miniseconds.
            // Create a TimeSpan with miliseconds equal to the slider value.
            TimeSpan ts = new TimeSpan(0, 0, 0, 0, SliderValue);
            myMediaPlayer.Position = ts;
        }

        //
        // Initialize Media element property values.
        //
        private void InitializePropertyValues()
        {
            //Default value
            myMediaPlayer.Volume = (double) volumeSlider.Value;
            myMediaPlayer.SpeedRatio = (double) speedRatioSlider.Value;
        }

        //
        // Event handler for the Play button
        //
        private void MediaPlayBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // Before the media has opened, Play is tried with errors swallowed, the slider volume
            // and speed are applied, and the tooltip shows a waiting text. Once MediaOpened has
            // fired, a click plays directly.
            if (!IsVsLoaded)
            {
                try
                {
                    myMediaPlayer.Play();
                }
                catch
                {
                }

                InitializePropertyValues();
                MediaPlayBtn.ToolTip = MediaViewRes.MediaPlayBtn_ContentWait2;
                return;
            }
            myMediaPlayer.Play();
            MediaPlayBtn.ToolTip = MediaViewRes.MediaPlayBtn_ContentPlaying;
        }

        //
        // Event handler for the Pause button
        //
        private void MediaPauseBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // Media that cannot pause leaves the click with no effect and the button text
            // unchanged.
            if (myMediaPlayer.CanPause)
            {
                myMediaPlayer.Pause();
                MediaPlayBtn.Content = MediaViewRes.MediaPlayBtn_Content;
                MediaPlayBtn.ToolTip = MediaViewRes.MediaPlayBtn_Content;
            }
        }

        //
        // Event handler for the Stop button 
        //
        private void MediaStopBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            myMediaPlayer.Stop();
        }

        private void MediaPreviousBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // Sends the tab id so a listener for this message can load the record before the
            // current one in that tab.
            ProjectBasedMessenger.NotifyColleagues("Request Sub TabItem to load previous record", MyTabId);
        }

        private void MediaNextBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // The same as the previous button, but it asks for the following record.
            ProjectBasedMessenger.NotifyColleagues("Request Sub TabItem to load next record", MyTabId);
        }
    }
}
