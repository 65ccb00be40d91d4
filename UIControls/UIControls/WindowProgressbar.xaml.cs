/*
 * Progress window that shows how far work done elsewhere has got and shares itself and its cancel
 * state through Application.Current.Properties. UpdateProgress, BeginAnimation and Finish queue
 * their work on the window's Dispatcher at Background priority, so other threads can call them.
 * When StartAnimation is true, as the constructor sets it, loading the bar starts a 0-to-100
 * animation that repeats every ten seconds.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace UIControls
{
	public partial class WindowProgressbar : Window
	{
		private bool startAnimation;
		public bool StartAnimation
		{
			get { return startAnimation; }
			set { startAnimation = value; }
		}

		public WindowProgressbar()
		{
			this.InitializeComponent();
			StartAnimation = true;
 
			// Stored under this key so other code can reach the open window.
			Application.Current.Properties["ProgressBarWindow"] = this;
			CancelButton.Click += new RoutedEventHandler(CancelButton_Click);
			CancelButton.Content = UserControls.WindowPgrogressbarRes.CancelButton_Content;

		}

		private bool canceled;
		public bool Canceled
		{
			get { return canceled; }
			set { canceled = value; }
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			canceled = true;
			CancelButton.IsEnabled = false;
			// Besides the Canceled flag, this shared value signals the abort to code that reads
			// the application properties.
			Application.Current.Properties["progressBar"] = "OPERATION_ABORT";
			this.Close();
		}

	 
		public void UpdateProgress(double progress)
		{
			  // While the looping animation holds ValueProperty, the animated value takes
			  // precedence over the value set here.
			  this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new SendOrPostCallback(delegate { ProgressBar_1.SetValue(ProgressBar.ValueProperty, progress); }), null);

		}

		public void BeginAnimation()
		{
			 this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new SendOrPostCallback(delegate          { this.Animation(); }), null);

		}

		public void Finish()
		{
			this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new SendOrPostCallback(delegate { this.Close(); }), null);
 
		}

		private void proggessBar_Loaded(object sender, RoutedEventArgs e)
		{
			if (StartAnimation)
			{ 
				Duration duration = new Duration(TimeSpan.FromSeconds(10));
				var doubleanimation = new DoubleAnimation(0, 100, duration);
				doubleanimation.RepeatBehavior = RepeatBehavior.Forever;
				ProgressBar_1.BeginAnimation(ProgressBar.ValueProperty, doubleanimation);
			}
		}

		private void Animation()
		{
			StartAnimation = true;
			ProgressBar_1.Maximum = 100;
			Duration duration = new Duration(TimeSpan.FromSeconds(10));
			var doubleanimation = new DoubleAnimation(0, 100, duration);
			doubleanimation.RepeatBehavior = RepeatBehavior.Forever;
			ProgressBar_1.BeginAnimation(ProgressBar.ValueProperty, doubleanimation);
		}

		private void WinProg_Close(object sender, CancelEventArgs e)
		{
		}

		/// <summary>
		/// Touches the bar directly, so unlike the Dispatcher-wrapped methods it must be called on
		/// the window's thread.
		/// </summary>
		public void SetMax(int value)
		{
			ProgressBar_1.Maximum = value;
		}
	}
}
