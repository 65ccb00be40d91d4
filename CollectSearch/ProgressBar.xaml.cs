/*
 * Window that shows a looping progress bar and lets the user cancel work run by a
 * MyBackgroundWorker or a WebClient, whichever the constructor received. Each constructor
 * registers the window in application properties under ProgressBarWindow and wires the Cancel
 * button. The public progress methods post their work to the window's dispatcher, so background
 * threads can call them. Cancelling records the abort in a flag and an application property, stops
 * the worker or download, and closes the window.
 */
using CollectSearch.GUI.Common;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using UserControls;
using System.Net;

namespace CollectSearch
{
    /// <summary>
    /// Interaction logic for ProgressBar.xaml
    /// </summary>
    public partial class Progressbar : Window
    {
        #region public property

        /// <summary>
        /// Both constructors set this to true, so the looping animation starts as soon as the
        /// window loads.
        /// </summary>
        bool startAnimation = false;

        MyBackgroundWorker _worker = null;

        System.Net.WebClient _webClient = null;


        #endregion

        public MyBackgroundWorker Worker
        {
            get { return _worker; }
            set { _worker = value; }
        }

        public System.Net.WebClient WebClient
        {
            get { return _webClient; }
            set { _webClient = value; }
        }
        public bool StartAnimation
        {
            get { return startAnimation; }
            set { startAnimation = value; }
        }

        public Progressbar(MyBackgroundWorker worker)
        {
            InitializeComponent();

            _worker = worker;
            StartAnimation = true;

            // Only one window is held under this key; a newer Progressbar replaces the reference
            // to an older one.
            System.Windows.Application.Current.Properties["ProgressBarWindow"] = this;

            CancelButton.Click += new RoutedEventHandler(CancelButton_Click);
            CancelButton.Content = UserControls.WindowPgrogressbarRes.CancelButton_Content;
            
        }

        public Progressbar(System.Net.WebClient client)
        {
            InitializeComponent();

            _webClient = client;
            StartAnimation = true;
            System.Windows.Application.Current.Properties["ProgressBarWindow"] = this;

            CancelButton.Click += new RoutedEventHandler(CancelButton_Click);
            CancelButton.Content = UserControls.WindowPgrogressbarRes.CancelButton_Content;
        }

        /// <summary>
        /// Becomes true only through the Cancel click or the public setter, and callers can read it
        /// after the window has closed.
        /// </summary>
        bool canceled = false;
        
        public bool Canceled
        {
            get { return canceled; }
            set { canceled = value; }
        }
        
        void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops the click from routing further, and disabling the
            // button keeps a second click from repeating the cancel calls.
            e.Handled = true;
            canceled = true;
            CancelButton.IsEnabled = false;
            // Code that does not hold a reference to this window can check this application
            // property for the abort marker.
            System.Windows.Application.Current.Properties["progressBar"] = "OPERATION_ABORT";

            if (_worker != null)
            {
                _worker.CancelAllProcesses();
            }

            if (_webClient != null)
            {
                // CancelAsync stops a pending WebClient operation, and its completion event then
                // reports the operation as cancelled.
                _webClient.CancelAsync();
            }

            Close();
        }

        #region - Methods -
        public void UpdateProgress(double progress)
        {
            // BeginInvoke returns at once; the value is applied later on the UI thread at
            // Background priority, after input and rendering work.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
            {
                ProgressBar_1.SetValue(RangeBase.ValueProperty, progress);
            }));

            
        }

        public void BeginAnimation()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
            {
                Animation();
            }));
        }

        public void Finish()
        {
            // Closing is also posted asynchronously, so the window may still be open when Finish
            // returns.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
            {
                this.Close();
            }));
        }
        #endregion

        #region Event

        private void proggessBar_Loaded(object sender, RoutedEventArgs e)
        {
            if (StartAnimation)
            {
                // The bar runs from 0 to 100 over 10 seconds and then restarts, about 10 units per
                // second, with no end.
                Duration duration = new Duration(TimeSpan.FromSeconds(10d));
                System.Windows.Media.Animation.DoubleAnimation doubleanimation = new System.Windows.Media.Animation.DoubleAnimation(0, 100, duration);
                doubleanimation.RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever;

                ProgressBar_1.BeginAnimation(System.Windows.Controls.ProgressBar.ValueProperty, doubleanimation);
            }
        }

        private void Animation()
        {
            StartAnimation = true;
            // Maximum is reset to 100 to match the animation's range; after SetMax(500), a value
            // of 100 would fill only a fifth of the bar.
            ProgressBar_1.Maximum = 100;
                Duration duration = new Duration(TimeSpan.FromSeconds(10d));
                System.Windows.Media.Animation.DoubleAnimation doubleanimation = new System.Windows.Media.Animation.DoubleAnimation(0, 100, duration);
                doubleanimation.RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever;

                ProgressBar_1.BeginAnimation(System.Windows.Controls.ProgressBar.ValueProperty, doubleanimation);
            
        }

        private void WinProg_Close(object sender, CancelEventArgs e)
        {
        }
        #endregion

        public void SetMax(Int32 value)
        {
            // Unlike the other public methods, this one touches the control directly, so it must
            // be called on the window's UI thread.
            this.ProgressBar_1.Maximum = value;
        }
    }
}
