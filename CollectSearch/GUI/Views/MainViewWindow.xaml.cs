/*
 * Main application window that also runs a system tray icon whose menu opens or creates
 * collections, shows or hides the window, and exits. Closing the window does not end the program:
 * the close is cancelled, the window is minimised and hidden, and a timer hides it again a second
 * later; only Exit_Click or a set IsExst ends it. Most show, hide and restore paths also show or
 * hide the FloatingToolbar kept in Application.Current.Properties["WindowToolbar"]. The window
 * sizes itself from the primary screen, keeps below the toolbar, publishes its handle through
 * shared memory, and enables capture only once a project-loaded message delivers a non-null
 * project.
 */
using CollectSearch.GUI.Common;
using CollectSearch.GUI.LocalResources;
using CollectSearch.GUI.ViewModels;
using Utilities.Global;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Threading;
using UIControls;

namespace CollectSearch.GUI.Views
{
	/// <summary>
	/// Interaction logic for MainViewWindow.xaml
	/// </summary>

	public partial class MainViewWindow : Window
	{
		public System.Windows.Forms.NotifyIcon m_notifyIcon;
		/// <summary>
		/// State restored on tray double-click; it is only assigned when a close does not end
		/// minimised, otherwise it stays at the enum default, Normal.
		/// </summary>
		private WindowState m_storedWindowState;
		private System.Windows.Forms.ContextMenu m_menu;
		/// <summary>
		/// When false, closing hides the window to the tray instead of closing it.
		/// </summary>
		public bool IsExst;
		private bool putInSysTray;
		/// <summary>
		/// Set by StartPage_Click so that the next close hides without the tray balloon tip; the
		/// close then resets it.
		/// </summary>
		private bool openStartPage;
		private DispatcherTimer timer1 = new System.Windows.Threading.DispatcherTimer();
		/// <summary>
		/// Counts hide-timer ticks; reset to 0 once the timer stops.
		/// </summary>
		private int ticks;
		/// <summary>
		/// Minimum width in pixels of the first grid column while the splitter is dragged.
		/// </summary>
		private double PROJ_TAB_MIN_LEN = 115;
		/// <summary>
		/// Column width saved before collapsing, restored on uncheck.
		/// </summary>
		private GridLength gridLength;
		public MainViewWindow()
		{
			InitializeComponent();
			MainViewModel mvm = new MainViewModel();
			DataContext = mvm;
			Title = MainViewWindowRes.WindowTitle;
			
			// Tray setup failures are only logged, so the window can run with no tray icon;
			// ShowTrayIcon checks for that null.
			try
			{
				m_menu = new System.Windows.Forms.ContextMenu();
				m_menu.MenuItems.Add(0 , new System.Windows.Forms.MenuItem(MainViewWindowRes.OpenCollectionMsg,new System.EventHandler(OpenProjects_Click)));
				m_menu.MenuItems.Add(1 , new System.Windows.Forms.MenuItem(MainViewWindowRes.CreateCollectionMsg,new System.EventHandler(CreateProject_Click)));
				// A "-" caption makes this item a separator.
				m_menu.MenuItems.Add(2 , new System.Windows.Forms.MenuItem("-"));
				m_menu.MenuItems.Add(3 , new System.Windows.Forms.MenuItem(MainViewWindowRes.ShowMsg,new System.EventHandler(Show_Click)));
				m_menu.MenuItems.Add(4 , new System.Windows.Forms.MenuItem(MainViewWindowRes.HideMsg,new System.EventHandler(Hide_Click)));
				m_menu.MenuItems.Add(5 , new System.Windows.Forms.MenuItem(MainViewWindowRes.ExitMsg,new System.EventHandler(Exit_Click)));
				m_notifyIcon = new System.Windows.Forms.NotifyIcon();
				m_notifyIcon.BalloonTipText = MainViewWindowRes.BalloonTipText;
				m_notifyIcon.BalloonTipTitle = MainViewWindowRes.CollectSearchTitle;
				m_notifyIcon.Text = MainViewWindowRes.CollectSearchTitle;
				string startPath = Application.Current.Properties["CYBERKEEPER_START_PATH"] as string;
				// Loads a 16x16 icon from the Resource folder under the start path stored in
				// application properties.
				m_notifyIcon.Icon = new System.Drawing.Icon(startPath + "\\Resource\\CollectSearch.ico" , new System.Drawing.Size(new System.Drawing.Point(16,16)));
				m_notifyIcon.Visible = true;
				m_notifyIcon.DoubleClick += new System.EventHandler(trayIcon_DoubleClick);
				m_notifyIcon.ContextMenu = m_menu;
			}
			catch(Exception exce)
			{
				Global.Logger.Error("Error error logging" , exce);
			}

			double screenWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
			double screenHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
			double screenRatio = screenWidth / screenHeight;
			// Example: 1920x1080 has ratio 1.78, so width is min(1824, 1440) = 1440 and height
			// 1440*8.7/16 = 783.
			if ( screenRatio > 1.4 )
			{
				double wValue = System.Windows.SystemParameters.PrimaryScreenWidth * 0.95;
				if (wValue > 1440)
				{
					this.Width = 1440;
				}
				else
				{
					this.Width = wValue;
				}
				this.Height = this.Width * 8.7 / 16;
			}
			else
			{
				this.Width = screenWidth;
				this.Height = screenWidth * 3 / 5;
				// Example: 1024x768 gives height 614.4, below 650; 768-650 = 118 is not under 50,
				// so height ends as 650.
				if (this.Height < 650)
				{
					this.Height = 650 + (screenHeight - 650) / 2;
					if (screenHeight - 650 < 50)
					{
						this.Height = screenHeight - 40;
					}
					else
					{
						this.Height = 650;
					}
				}
			}
			// Capture stays disabled until this message arrives carrying a project.
			Messengers.MainMessenger.Register< DataLayer.Project >( "Nav Mgr load project step 3" , new Action< DataLayer.Project >( EnableCaptureButton ) );
			// Published under two keys so other code can reach this window through application
			// properties.
			System.Windows.Application.Current.Properties[ "MainViewWindow" ] = this;
			System.Windows.Application.Current.Properties[ "Container" ] = this;
			EnableCaptureButton( null );
				
		}
		private void EnableCaptureButton( DataLayer.Project project )
		{
			if ( project != null )
			{
				CaptureBtn.IsEnabled = true;
			}
			else
			{
				CaptureBtn.IsEnabled = false;
			}
		}
		/// <summary>
		/// Whether the dialog succeeds or throws, the window is afterwards shown, activated,
		/// restored to Normal, and the toolbar shown.
		/// </summary>
		protected void OpenProjects_Click(object sender, EventArgs e)
		{
			try
			{
				GUI.Dialogs.OpenProjectDialog openProjectDlg = new GUI.Dialogs.OpenProjectDialog( GUI.Dialogs.OpenProjectDialog.OpenPageType.OPEN_PROJECT );
				openProjectDlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
				openProjectDlg.ShowDialog();
			}
			catch (Exception exce)
			{
				
				MessageWindow.ShowMessage(MainToolbarViewRes.OpenProjectCaption, MainToolbarViewRes.OpenProjectMsg, MessageBoxButton.OK, MessageBoxImage.Error);
				Global.Logger.Error("Error logging", exce);
			}
			Activate();
			Show();
			this.WindowState = WindowState.Normal;
			FloatingToolbar toolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
			if ( toolbar != null )
			{
				toolbar.Show();
			}
		}

		protected void CreateProject_Click(object sender, EventArgs e)
		{
			try
			{
				GUI.Dialogs.CreateProjectDialog creteProjectDialog = new GUI.Dialogs.CreateProjectDialog();
				creteProjectDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
				creteProjectDialog.ShowDialog();

				}
			catch (Exception exce)
			{
				UIControls.MessageWindow.ShowMessage(MainToolbarViewRes.NewProjectCaption, MainToolbarViewRes.FailCreatecollectionMsg, MessageBoxButton.OK, MessageBoxImage.Error);
				Global.Logger.Error("Error logging", exce);
			}
			Activate();
			Show();
			this.WindowState = WindowState.Normal;
			
			FloatingToolbar toolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
			if (toolbar != null)
			{
				toolbar.Show();
			}

		}

		/// <summary>
		/// Shrinks the window to 620x420 and sets openStartPage so the next close hides without a
		/// balloon tip.
		/// </summary>
		protected void StartPage_Click(object sender , EventArgs e)
		{
			this.Activate();
			this.Show();
			GUI.Dialogs.StartDialog startDialog = new GUI.Dialogs.StartDialog();
			
			this.Height = 420;
			this.Width = 620;
			this.WindowState = WindowState.Normal;
			this.openStartPage = true;
		}

		/// <summary>
		/// Saves to the database before removing the tray icon and shutting down the application.
		/// </summary>
		protected void Exit_Click(object sender , EventArgs e)
		{
			Globals.SaveToDabase();
			m_notifyIcon.BalloonTipText = "Application is shutting down";
			m_notifyIcon.Visible = false;
			m_notifyIcon.Icon = null;
			m_notifyIcon.Dispose();
			System.Windows.Application.Current.Shutdown();
		}

		protected void Hide_Click(object sender , EventArgs e)
		{
			this.Hide();
			FloatingToolbar toolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
			if ( toolbar != null )
			{
				toolbar.Hide();
			}
		}

		protected void Show_Click(object sender , EventArgs e)
		{
			this.Show();
			this.Activate();
			this.WindowState = WindowState.Normal;
			FloatingToolbar toolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
			if ( toolbar != null )
			{
				toolbar.Show();
			}
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			// With a one-second interval this hides the window on the second tick, about two
			// seconds after the close.
			this.ticks++;
			if (this.ticks > 1)
			{
				this.Hide();
				this.timer1.Stop();
				// Unsubscribing here keeps each close from adding a second handler to the same
				// timer.
				this.timer1.Tick -= new System.EventHandler(this.timer1_Tick);
				this.ticks = 0;
			}
		}

		protected override void OnStateChanged(EventArgs e)
		{
			base.OnStateChanged(e);
			// Minimising, which includes a cancelled close, forces a garbage collection and starts
			// a silent update; returning to Normal cancels the delayed upgrade timer.
			if (WindowState == WindowState.Minimized)
			{
				GC.Collect();
				CollectSearch.Utils.VersionHelper vh = new CollectSearch.Utils.VersionHelper();
				vh.SilentUpdate();
			}
			else if (WindowState == WindowState.Normal)
			{
				CollectSearch.Utils.VersionHelper.CancelDelayUpgradeTimer();
			}
		}

		private void OnIsVisibleChanged(object sender , DependencyPropertyChangedEventArgs args)
		{
			this.CheckTrayIcon();
		}

		private void CheckTrayIcon()
		{
			// The tray icon is shown only while the window is hidden, so the two are never both
			// visible.
			ShowTrayIcon(!this.IsVisible);
		}

		private void ShowTrayIcon(bool show)
		{
			if (m_notifyIcon != null)
				m_notifyIcon.Visible = show;
		}

		private void NavigationWindow_Closing(object sender , System.ComponentModel.CancelEventArgs e)
		{
			if (!IsExst)
			{
				// Cancelling the close keeps the process and window alive; minimising first also
				// triggers OnStateChanged's update path.
				e.Cancel = true;
				this.putInSysTray = true;
				this.WindowState = WindowState.Minimized;
				if (this.WindowState == WindowState.Minimized && this.putInSysTray)
				{
					try{
						this.Hide();
					}
					catch{ }
					if (m_notifyIcon != null && !openStartPage)
						m_notifyIcon.ShowBalloonTip(2000);
					FloatingToolbar toolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
					if ( toolbar != null)
					{
						toolbar.Hide();
					}
					GC.Collect();
				}
				else
					this.m_storedWindowState = this.WindowState;
				this.putInSysTray = false;
				this.openStartPage = false;
				timer1.Interval = new TimeSpan(0 , 0 , 1);
				timer1.Tick += new EventHandler(timer1_Tick);
				timer1.Start();
			}
			else
			{
				// Close proceeds: the tray icon is removed and disposed so it does not stay in the
				// notification area.
				m_notifyIcon.Visible = false;
				m_notifyIcon.Icon = null;
				m_notifyIcon.Dispose();
				IsExst = true;
			}
		}

		private void trayIcon_DoubleClick(object sender, EventArgs e)
		{
			this.Show();
			this.Activate();
			// Restores the stored state, which is Normal unless a close recorded another state.
			this.WindowState = m_storedWindowState;
			FloatingToolbar toolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
			if ( toolbar != null )
			{
				toolbar.Show();
				toolbar.WindowState = WindowState.Normal;
			}
		}

		private void myMainGridFirstColumnSplitter_DragDelta(object sender, DragDeltaEventArgs e)
		{
			// Dragging while the panel is collapsed expands it; the Unchecked handler sees
			// IsDragging and skips restoring gridLength, so the column starts at 115.
			if (myMainGridToggleButton.IsChecked == true && myMainGridToggleButton.IsChecked != null)
			{
				myMainGridToggleButton.IsChecked = false;
				myMainGridFirstColumn.Width = new GridLength(PROJ_TAB_MIN_LEN);
			}
			else if (e.HorizontalChange < 0 && myMainGridFirstColumn.ActualWidth <= PROJ_TAB_MIN_LEN)
			{
				myMainGridFirstColumn.Width = new GridLength(PROJ_TAB_MIN_LEN);
			}

		}

		private void myMainGridToggleButton_Checked(object sender, RoutedEventArgs e)
		{
			e.Handled = true;

			// Only widths above 100 are saved, so a collapsed column width never becomes the
			// restore value.
			if (myMainGridFirstColumn.ActualWidth > 100)
			{
				gridLength = myMainGridFirstColumn.Width;
			}
			
			// The collapsed column width is taken from the sidebar's ActualHeight.
			myMainGridFirstColumn.Width = new GridLength(mySidebarControl.ActualHeight);
			mySidebarControl.Visibility = Visibility.Visible;
			myMainGridToggleButton.ToolTip = "Open Overview Panel";
			if (Messengers.ProjectBasedMessenger != null)
				Messengers.ProjectBasedMessenger.NotifyColleagues("TabItem ListView Panel Collapse");
		}

		private void myMainGridToggleButton_Unchecked(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
			// During a splitter drag the drag handler sets the width instead.
			if (!myMainGridFirstColumnSplitter.IsDragging)
			{
				myMainGridFirstColumn.Width = gridLength;
			}
			
			mySidebarControl.Visibility = Visibility.Hidden;
			myMainGridToggleButton.ToolTip = "Minimize Overview Panel";
			if (Messengers.ProjectBasedMessenger != null)
				Messengers.ProjectBasedMessenger.NotifyColleagues("TabItem ListView Panel Expand");
		}

		private void CaptureBtn_Click(object sender , System.Windows.RoutedEventArgs e)
		{
			try
			{
				CaptureGuide captureGuide = new CaptureGuide();
				captureGuide.Show();
			}
			catch ( Exception exce )
			{
				Global.Logger.Error( "Error logging" , exce );
			}
		}

		private void Window_Initialized(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Needs the toolbar in application properties; its Top and Height are read without a null
		/// check.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			double screenHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
			FloatingToolbar toolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
			// j is the toolbar's bottom edge plus 5 pixels; e.g. toolbar Top 0 and Height 60 give
			// 65.
			double j = toolbar.Height + toolbar.Top + 5;
			// If centring vertically would already put the top above j, the window is centred;
			// otherwise its top is pushed down to j when needed.
			if ((screenHeight - Height) / 2 < j)
				Top = (screenHeight - Height) / 2;
			else
			{
				if (Top < j)
					Top = j;

				// Show a Green border if collect search is not the first instance
				if (Globals.IsSecondInstance)
				{
					BorderThickness = new Thickness(2);
					BorderBrush = System.Windows.Media.Brushes.Green;
				}

			}

			Global.CheckLicense();


		}

		private void Window_SourceInitialized(object sender, EventArgs e)
		{
			IntPtr hWndMainWindow = new WindowInteropHelper(this).Handle;
			try
			{
				// Held on the FloatingToolbar type object, so other code locking that same object
				// cannot run alongside this write.
				lock (typeof(FloatingToolbar))
				{
					// Eight bytes are enough for the window handle on 64-bit systems; the named
					// mapping lets the handle be read under that name.
					Globals.SharedMemory = MemoryMappedFile.CreateMMF("Local\\CollectSearchWindow",
																			MemoryMappedFile.FileAccess.WRITE,
																			8);
					Globals.SharedMemory.WriteHandle(hWndMainWindow);
				}
			}
			catch (Exception exce)
			{
				Global.Logger.Error("Error error logging", exce);
				// Without the shared handle the application shuts down rather than run.
				Application.Current.Shutdown();
			}
		}

		private void Window_Activated(object sender, EventArgs e)
		{
			// Each activation also shows the toolbar and restores it to Normal.
			Show();
			Activate();
			this.BringIntoView();
			FloatingToolbar toolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
			if (toolbar != null)
			{
				toolbar.Show();
				toolbar.WindowState = WindowState.Normal;
			}
		}
  
    }
}
