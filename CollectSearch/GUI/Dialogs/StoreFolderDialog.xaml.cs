/*
 * Lets the user move the application's data folder, starting from the location of the workspace
 * named "default". A chosen folder not named CollectSearch gets a CollectSearch subfolder as its
 * target; after two confirmations, the old folder is copied there on a background worker behind a
 * progress window. A chosen CollectSearch folder is adopted only if it holds the expected database
 * file. CompleteFolderChange saves the accepted path to user settings and offers to shut the
 * application down, while newPathName, winProgbar and moveFailed carry state from the OK handler
 * to the worker and its completion handler.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using CollectSearch.GUI.Common;
using CollectSearch.GUI.LocalResources;
using CollectSearch.GUI.Views;
using DataLayer;
using UIControls;
using Utilities.Global;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// Interaction logic for StoreFolderDialog.xaml
    /// </summary>
    public partial class StoreFolderDialog : Window
    {

        /// <summary>
        /// Target set by the OK handler, possibly with "\CollectSearch" appended; the worker copies
        /// into it and CompleteFolderChange saves it.
        /// </summary>
        private string newPathName;
        /// <summary>
        /// Default workspace location when the dialog opened: the copy source and the value the new
        /// path is compared with.
        /// </summary>
        private string oldPathName;

        public static Thread MoveProcessThread;

        private WindowProgressbar winProgbar;

        /// <summary>
        /// Set by the worker when both copy attempts fail; tells the completion handler not to save
        /// the new path.
        /// </summary>
        private bool moveFailed;

        /// <summary>
        /// Requires a workspace named "default" after lowercasing and trimming, since Location is
        /// read straight from the match.
        /// </summary>
        public StoreFolderDialog()
        {
            InitializeComponent();
            this.Title = StoreFolderDialogRes.MoveCaption;
            var database = DataRepository.GetDatabasesContext();
            string value = database.Workspaces.FirstOrDefault(x => x.WorkspaceName.ToLower().Trim() == "default").Location;
            txtBoxLocation.Text = value;
            oldPathName = value;
        }

        public StoreFolderDialog(string oldFilename)
        {
            InitializeComponent();
            this.Title = StoreFolderDialogRes.MoveCaption;
            var database = DataRepository.GetDatabasesContext();
            string value = database.Workspaces.FirstOrDefault(x => x.WorkspaceName.ToLower().Trim() == "default").Location;
            txtBoxLocation.Text = value;
            oldPathName = value;
        }

        /// <summary>
        /// Copies src into dst recursively, creating folders as needed and overwriting same-named
        /// files; src stays in place. Example: src "C:\A" holding "x.txt" and folder "B", with dst
        /// "D:\N", gives "D:\N\x.txt" and a recursive copy into "D:\N\B". dst must be non-empty, as
        /// its last character is read.
        /// </summary>
        public static void copyDirectory(string src, string dst)
        {
            if (dst[dst.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                dst += System.IO.Path.DirectorySeparatorChar;
            }
            if (!Directory.Exists(dst))
            {
                Directory.CreateDirectory(dst);
            }
            String[] filesList = Directory.GetFileSystemEntries(src);
            foreach (String file in filesList)
            {
                if (Directory.Exists(file))
                {
                    copyDirectory(file, dst +System.IO.Path.GetFileName(file));
                }
                else
                {
                    System.IO.File.Copy(file, dst +System.IO.Path.GetFileName(file), true);
                }
            }
        }

        /// <summary>
        /// Runs on the background worker. A first failure triggers one full retry, and since
        /// File.Copy overwrites, files copied before the failure are copied again; a second failure
        /// sets moveFailed, shows the error and logs it.
        /// </summary>
        private void moveFolderLoaction()
        {
            moveFailed = false;
            try
            {
                try
                {
                    copyDirectory(oldPathName, newPathName);
                }
                catch (Exception)
                {
                    try
                    {
                        copyDirectory(oldPathName, newPathName);
                    }
                    catch (Exception e)
                    {
                        moveFailed = true;
                        UIControls.MessageWindow.ShowMessage(StoreFolderDialogRes.MoveCaption, StoreFolderDialogRes.MoveSpaceFailMsg, MessageBoxButton.OK, MessageBoxImage.Error);
                        Global.Logger.Error("Error error logging", e);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging", ex);
            }
        }

        /// <summary>
        /// The progress window always closes; the new path is saved only when no copy failure was
        /// recorded.
        /// </summary>
        private void moveFolderLoactionCompleted(RunWorkerCompletedEventArgs e)
        {
            winProgbar.Close();

            if (moveFailed)
            {
                return;
            }

            CompleteFolderChange();
        }

        /// <summary>
        /// 完成文件移动后对主程序的操作
        /// </summary>
        private void CompleteFolderChange()
        {
            // If saving the setting throws, the error is logged and the restart prompt still
            // appears.
            try
            {
                Properties.Settings.Default.AppDataLocation = newPathName;
                Properties.Settings.Default.Save();
            }
            catch (Exception e)
            {
                Global.Logger.Error("Error error logging", e);
            }

            //更改成功了
            String productName = System.Windows.Forms.Application.ProductName;
            
            //直接退出程序重进
            MessageBoxResult result = MessageWindow.ShowMessage(StoreFolderDialogRes.MoveCaption, StoreFolderDialogRes.RestartMsg1 + productName + StoreFolderDialogRes.RestartMsg2, MessageBoxButton.YesNo, MessageBoxImage.Warning);
            // On Yes the tray icon is hidden and disposed before Shutdown so it does not linger in
            // the notification area; on No the application keeps running.
            if (result == MessageBoxResult.Yes)
            {
                var windowMain = Application.Current.Properties["MainViewWindow"] as MainViewWindow;

                if (windowMain != null)
                {
                    windowMain.m_notifyIcon.Visible = false;
                    windowMain.m_notifyIcon.Icon = null;
                    windowMain.m_notifyIcon.Dispose();
                }

                App.Current.Shutdown();
            }
        }


        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            newPathName = txtBoxLocation.Text;
            String productName = System.Windows.Forms.Application.ProductName;
            if (string.IsNullOrEmpty(newPathName))
            {
                MessageWindow.ShowMessage(StoreFolderDialogRes.MoveCaption, StoreFolderDialogRes.PathBlankMsg, MessageBoxButton.OK, MessageBoxImage.Error);

                return;
            }

            // An unchanged path skips every check and ends at DialogResult = true.
            if (newPathName != oldPathName)
            {
                // The last segment is compared case-insensitively, so "D:\Data\collectsearch" is
                // treated as a work folder, while "D:\Work" becomes the target
                // "D:\Work\CollectSearch".
                if (Path.GetFileNameWithoutExtension(newPathName).ToLower().Trim() != "collectsearch")
                {
                    //检查目录是否存在

                    newPathName += @"\CollectSearch";
                    // Copying only happens into a CollectSearch subfolder that does not exist yet;
                    // an existing one is refused.
                    if (!Directory.Exists(newPathName))
                    {
                        MessageBoxResult result = MessageWindow.ShowMessage(StoreFolderDialogRes.MoveCaption,
                            StoreFolderDialogRes.NotWorkFolderMsg , MessageBoxButton.YesNo, MessageBoxImage.Warning);
                        // Yes leads to a second confirmation before copying; No saves the new path
                        // without copying any data and closes the dialog.
                        if (result == MessageBoxResult.Yes)
                        {
                            //还需要提示用户 移动的路径
                            MessageBoxResult resultCancel = MessageWindow.ShowMessage(StoreFolderDialogRes.MoveCaption,
                                StoreFolderDialogRes.NotQuiteMsg, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                            if (resultCancel == MessageBoxResult.OK)
                            {
                                if (Globals.OpenProject != null)
                                {
                                    Messengers.MainMessenger.NotifyColleagues("Remove all the app tabs from Content Tab Control");
                                   
                                }
                                // Kept in winProgbar so the completion handler can close it.
                                winProgbar = new WindowProgressbar {WindowStartupLocation = WindowStartupLocation.CenterOwner};
                                winProgbar.InitializeComponent();
                                winProgbar.Title = CollectSearch.GUI.LocalResources.StoreFolderDialogRes.WindowProgressbar_Title;

                                winProgbar.Show();

                                try
                                {
                                    var m_Worker = new MyBackgroundWorker();
                                    //cancel still be doing its previous transaction

                                    m_Worker.CancelAllProcesses();

                                    // The first lambda runs the copy on the worker and the second
                                    // handles completion. RunWorkerAsync returns at once, so the
                                    // handler falls through to DialogResult = true while the copy
                                    // continues; cancelling the second prompt also falls through
                                    // there.
                                    m_Worker.CreateBackgroundWorker(true, (o, e1) => { moveFolderLoaction(); }, (o, e1) => moveFolderLoactionCompleted(e1)).RunWorkerAsync();
                                }
                                catch (Exception ex)
                                {
                                    Global.Logger.Error("Error error logging", ex);
                                }

                            }
                        }
                        else
                        {
                            CompleteFolderChange();
                            DialogResult = true;
                            return;
                        }
                    }
                    else
                    {
                        MessageWindow.ShowMessage(StoreFolderDialogRes.MoveCaption,
                            StoreFolderDialogRes.HasChildFolderMsg, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
                else
                {
                    //路径有效的情况
                    //确定目录下有本程序的用data文件

                    string dbFilename = newPathName + "\\Data\\IxderaLocalDatabase.sdf";
                    // Adopting an existing CollectSearch folder requires
                    // Data\IxderaLocalDatabase.sdf inside it; then only the path is saved and
                    // nothing is copied.
                    if (!File.Exists(dbFilename))
                    {
                        MessageWindow.ShowMessage(StoreFolderDialogRes.MoveCaption,
                            StoreFolderDialogRes.NotNewWorkFolderMsg, MessageBoxButton.OK, MessageBoxImage.Error);

                        return;
                    }
                    CompleteFolderChange();
                }
            }
            DialogResult = true;
        }

        /// <summary>
        /// Opens a folder picker preset to the current text; an accepted choice replaces the text
        /// and moves focus to OK, and a failure to open the picker is logged and reported.
        /// </summary>
        private void btnChange_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var fbd = new FolderBrowserDialog();
                fbd.ShowNewFolderButton = true;
                fbd.SelectedPath = txtBoxLocation.Text;

                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string pathName0 = fbd.SelectedPath;

                    string pathName = pathName0;
                    txtBoxLocation.Text = pathName;

                    btnOK.Focus();
                }
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging", ex);
                MessageWindow.ShowMessage(StoreFolderDialogRes.MoveCaption, StoreFolderDialogRes.FailOpenFolderMsg, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void txtBoxLocation_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Shows the full path, which may be wider than the box.
            txtBoxLocation.ToolTip = txtBoxLocation.Text;
        }

        /// <summary>
        /// 选择默认的文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckDefaultFolder_Checked(object sender, RoutedEventArgs e)
        {
            string defaultDataFolder = Properties.Settings.Default.AppDataLocation;

            defaultDataFolder = System.Windows.Forms.Application.LocalUserAppDataPath;
            
            //得到需要搜寻的文件夹名称
            string productName = System.Windows.Forms.Application.ProductName;
            int length = defaultDataFolder.LastIndexOf(productName) + productName.Length;

            defaultDataFolder = defaultDataFolder.Substring(0, length);

            txtBoxLocation.Text = defaultDataFolder;
            btnOK.Focus();
        }


    }
}
