/*
 * Shows a project's summary as a FlowDocument inside a frame, using a reader shared through
 * Globals, and turns clicks on record links into tab switches. A project is loaded when the view
 * is built and when the reload message arrives. It is also loaded when the data context changes
 * from one summary view model to another. A load is skipped if that project is already shown,
 * unless Globals.ReCreateSummary asks for a rebuild. The shown project is kept in a static field,
 * so every instance compares against the last project any instance loaded.
 */
namespace CollectSearch.GUI.Views
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;

    using CollectSearch.GUI.Common;
    using static CollectSearch.GUI.Common.Messengers;
    using CollectSearch.GUI.LocalResources;
    using CollectSearch.GUI.ViewModels;

    using UIControls;
    using Utilities.Global;
    using ViewBase = CollectSearch.GUI.Common.ViewBase;

    /// <summary>
    /// Interaction logic for SummaryTabItemView.xaml
    /// </summary>
    public partial class SummaryTabItemView : ViewBase
    {
        private static DataLayer.Project _openProject;
        private SummaryTabViewModel myVm = null;

        private FlowDocumentReader mySummaryViewerReader;
        /// <summary>
        /// Set by the first load-project step message and cleared at the end of each
        /// HandleLoadProject call.
        /// </summary>
        private static bool _reloadDocument;
        /// <summary>
        /// Last fragment navigated to. It lets the navigating handler tell its own repeated event
        /// from a new fragment click.
        /// </summary>
        private string lastFragUrl;
        public SummaryTabItemView()
        {
            InitializeComponent();

            RegisterProjectMessages();
            MainMessenger.Register<DataLayer.Project>("Nav Mgr load project step 1",
                              ResetDocumentHandle);

            // One reader instance is shared through Globals and hosted as this frame's content.
            mySummaryViewerReader = Common.Globals.SumFlowDocumentReader;
            mySummaryFrame.Content = mySummaryViewerReader;
            if (Globals.OpenProject != null)
                HandleLoadProject(Globals.OpenProject);
        }

        protected override void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            base.UserControl_Loaded(sender, e);
        }

        private void RegisterProjectMessages()
        {
            ProjectBasedMessenger.Register<DataLayer.Project>("Nav Mgr reload the summary after update",
                              HandleLoadProject);
            ProjectBasedMessenger.Register("Summary page re-generate and reload", ReloadSummaryPage);
        }

        protected override void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SummaryTabViewModel curViewModel = e.NewValue as SummaryTabViewModel;
            // Only a switch from one summary view model to another re-registers messages and
            // reloads. A first assignment, or a context of another type, does nothing here.
            if (e.OldValue is SummaryTabViewModel && curViewModel != null)
            {
                RegisterProjectMessages();
                HandleLoadProject(curViewModel.MyProject);
            }
        }

        private void ReloadSummaryPage()
        {
            // Nothing is regenerated until a project has been loaded. After that, the summary info
            // is rebuilt from scratch and displayed.
            if (_openProject == null)
                return;
            Globals.OpenProjectSumInfo = new ProjectSumInfo(_openProject);
            LoadFile(Globals.OpenProjectSumInfo);
        }

        private void ResetDocumentHandle(DataLayer.Project project)
        {
            _reloadDocument = true;
        }

        private void HandleLoadProject(DataLayer.Project project)
        {
            // Returns early for the same project unless a save set ReCreateSummary. The
            // non-short-circuit & evaluates both sides.
            if (project == _openProject & !Globals.ReCreateSummary)
            {
                return;
            }

            _openProject = project;

            // The wait cursor is cleared in finally. A failure while building the summary is
            // logged, not shown.
            Mouse.OverrideCursor = Cursors.Wait;
            string pathSummary = Globals.GetProjectPath(Common.Globals.OpenProject);

            try
            {
                Globals.OpenProjectSumInfo = new ProjectSumInfo(_openProject);
                LoadFile(Globals.OpenProjectSumInfo);
            }
            catch (System.Exception ex)
            {

                Global.Logger.Error("Error logging", ex);
            }
            finally
            {

                _reloadDocument = false;
                Mouse.OverrideCursor = null;
            }
        }

        public void LoadSummary(FlowDocument document)
        {
            mySummaryViewerReader.Document = document;
        }

        public void LoadFile(ProjectSumInfo mySummary)
        {
            // First, load the icon file path
            string cfile = Globals.GetProjectPath( Globals.OpenProject) + "CollectionIconFile.txt";
            // The first line of the icon file is stored in the application properties. A missing
            // file leaves the property as it was, and read errors are ignored.
            if (File.Exists(cfile))
            {
                try
                {
                    StreamReader myFile = File.OpenText(cfile);
                    string IconFilePath = myFile.ReadLine();
                    myFile.Close();
                    System.Windows.Application.Current.Properties["CollectionIconFile"] = IconFilePath;
                }
                catch
                {
                }
            }

            // The icon step runs before this check, so it happens even when the summary is null.
            if (mySummary == null)
            {
                throw new ApplicationException("Internal software error, operation aborted!");
            }

            try
            {
                // Set to sceen resolution
                double x = SystemParameters.PrimaryScreenWidth;
                // Zoom follows the primary screen width. For example, 1366 fails the > 1600 test,
                // passes > 1360 and gives 92, while 1024 or less gives 80.
                if (x > 1600)
                    mySummaryViewerReader.Zoom = 95;
                else if (x > 1360)
                    mySummaryViewerReader.Zoom = 92;
                else if (x > 1280)
                    mySummaryViewerReader.Zoom = 90;
                else if (x > 1024)
                    mySummaryViewerReader.Zoom = 85;
                else
                    mySummaryViewerReader.Zoom = 80;

                if(mySummaryViewerReader.Document !=null)
                    mySummaryViewerReader.Document = null;
                mySummaryViewerReader.ViewingMode = FlowDocumentReaderViewingMode.Scroll;
                mySummaryViewerReader.Document = mySummary.DocumentContent;
                // A Loaded handler is added on each call. After running once it removes itself and
                // scrolls to the first block.
                mySummaryViewerReader.Loaded += new RoutedEventHandler(mySummaryViewerReader_Loaded);
            }
            catch (Exception ex)
            {
                MessageWindow.ShowMessage(
                    SummaryRes.SumPageError,
                    SummaryRes.SumPageCorruptMsg,
                                               MessageBoxButton.OK,
                                               MessageBoxImage.Exclamation);
                Global.Logger.Error("Error logging", ex);
            }
        }

        public void mySummaryViewerReader_Loaded(object sender, RoutedEventArgs e)
        {
            // Requires the document to hold at least one block, because FirstBlock is used
            // directly.
            mySummaryViewerReader.Document.Blocks.FirstBlock.BringIntoView();
            mySummaryViewerReader.Loaded -= new RoutedEventHandler(mySummaryViewerReader_Loaded);
        }
        
        private void mySummaryFrame_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            int id = -1;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Returning before e.Cancel is set lets the navigation go ahead; the same happens
                // for a repeated fragment below.
                if (e.Uri == null) return;
                string path = null;
                try
                {
                    path = e.Uri.LocalPath;
                }
                catch
                {
                    path = e.Uri.OriginalString;
                }
                // A fragment link is re-issued as a new navigation and this one is cancelled. The
                // re-issued navigation raises this handler again with the same path, and the
                // lastFragUrl check lets it through.
                if (path.StartsWith("#"))
                {
                    if (path == lastFragUrl) return;
                    lastFragUrl = path;
                    Uri goFrag = new Uri(path, UriKind.RelativeOrAbsolute);
                    mySummaryFrame.Navigate(goFrag);
                }
                else
                {
                    // A record link holds this key followed by a folder name, and the text after
                    // the folder's first underscore is the record id. For example,
                    // <key>Rec_42\page.htm gives folder Rec_42 and id 42. A folder with no
                    // underscore is parsed whole. Paths lacking the key, or lacking a backslash
                    // after it, navigate normally.
                    string key = "\\#jina#\\";
                    int keyPos = path.IndexOf(key);
                    if (keyPos == -1)
                    {
                        return;
                    }
                    string last = path.Substring(keyPos + key.Length);
                    int slashPos = last.IndexOf("\\");
                    if (slashPos == -1)
                    {
                        return;
                    }
                    string recordFolder = last.Substring(0, slashPos);
                    int index = recordFolder.IndexOf("_");
                    string idText = recordFolder.Substring(index + 1, recordFolder.Length - index - 1);
                    if (idText == null) return;
                    // A non-numeric id makes int.Parse throw, and the catch cancels the
                    // navigation. A valid id sets IsSummaryNavigating and asks for a tab switch to
                    // that record.
                    id = int.Parse(idText);
                    Globals.IsSummaryNavigating = true;
                    ProjectBasedMessenger.NotifyColleagues("Summary Navigating make Tab Switch for New Record with ID", id);
                }
                // Links that were handled here are cancelled so the frame stays on the summary
                // document.
                e.Cancel = true;
            }
            catch (Exception )
            {
                e.Cancel = true;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
