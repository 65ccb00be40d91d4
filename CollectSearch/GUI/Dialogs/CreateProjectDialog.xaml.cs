/*
 * Dialog that collects a collection's name, description and category, validates them, and then
 * either hands the values back to the caller or creates the project through ProjectManager. The
 * constructors fill the fields in one of two ways: the default ones load gray placeholder text and
 * categories sorted by name, while the import ones prefill from a given category or Project and
 * set isImportProject. Gray foreground marks placeholder text, which the GotFocus handlers clear.
 * _descriptionChanged records whether the description was edited, so an untouched description is
 * sent empty. btnOK_Click validates first; on the import path it only stores the results in
 * ProjectName, ProjectCategory and ProjectDescription, and otherwise it calls CreateProject and
 * closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using CollectSearch.GUI.Common;
using DataLayer;
using System.Threading;
using System.Windows.Threading;
using System.Data.Objects.DataClasses;
using CollectSearch.GUI.LocalResources;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateProjectDialog.xaml
    /// </summary>
    public partial class CreateProjectDialog : Window
    {
        /// <summary>
        /// Set by the constructors that prefill from a category or a Project; btnOK_Click uses it
        /// to choose between returning values through the properties and creating the project
        /// directly.
        /// </summary>
        private bool isImportProject = false;
        private string tempImportProjectFolder;
        /// <summary>
        /// Project passed to the Project constructors; when set, the creation path builds
        /// ProjectManager from it and copies its tag names.
        /// </summary>
        private DataLayer.Project myProjectInfo;
        private bool isFirstProject;
        private bool preSelectCategory;
        private bool quickReturn = false;
        private string projectName;
        private Category projectCategory;
        private string projectDescription;
		/// <summary>
		/// The caller reads these results after the dialog closes with DialogResult true;
		/// btnOK_Click fills them only on the import path.
		/// </summary>
		public string ProjectDescription
        {
            get { return projectDescription; }
            set { projectDescription = value; }
        }
        /// <summary>
        /// Holds the raw combo selection, so it can be null even though btnOK_Click uses a fallback
        /// category ID for creation.
        /// </summary>
        public Category ProjectCategory
        {
            get { return projectCategory; }
            set { projectCategory = value; }
        }
        public string ProjectName
        {
            get { return projectName; }
            set { projectName = value; }
        }

        public bool QuickReturn
        {
            get { return quickReturn; }
            set { quickReturn = value; }
        }

        /// <summary>
        /// Both text boxes get gray text as a placeholder marker; the GotFocus handlers clear any
        /// gray text, so the default name survives only if the user never focuses the name box.
        /// </summary>
        private void DefaultDataFields()
        {
            //Set value to its initial state
            txtBoxProjectName.Text = "Collection on "+DateTime.Now.ToString("MM-dd-yyyy");
            txtBoxProjectName.Foreground = Brushes.Gray;
            txtBoxDescription.Text = "Click on 'OK' to keep defaults, or click on the fileds to make changes and create a new collection.";
            txtBoxDescription.Foreground = Brushes.Gray;
			// Assigning txtBoxDescription.Text above raises TextChanged, which sets the flag;
			// resetting it here keeps the placeholder from counting as a user edit.
			_descriptionChanged = false;
            comBoxCategory.DataContext = DataRepository.GetDatabasesContext().Categories.OrderBy(x => x.CategoryName).ToList();
        }

        public CreateProjectDialog()
        {
            InitializeComponent();
            DefaultDataFields();
            // Preselects the category whose lower-cased name is "undefined"; if none exists,
            // SelectedItem is null and btnOK_Click falls back to a fixed category ID.
            comBoxCategory.SelectedItem = DataRepository.GetDatabasesContext().Categories.FirstOrDefault(x => x.CategoryName.ToLower()=="undefined");
        }

        public CreateProjectDialog(string category)
        {
            InitializeComponent();
            DefaultDataFields();
            txtBoxProjectName.Focus();
            comBoxCategory.SelectedItem = DataRepository.GetDatabasesContext().Categories.FirstOrDefault(x => x.CategoryName.ToLower()==category);
        }

        public CreateProjectDialog(Category category, string projectName, string projectDesc)
        {
            InitializeComponent();
            // DefaultDataFields is not called here, so only the name is gray: focusing the name
            // box clears the passed name, while the description stays as ordinary text.
            isImportProject = true;

            txtBoxProjectName.Text = projectName;
            txtBoxProjectName.Foreground = Brushes.Gray;

            txtBoxDescription.Text = projectDesc;
            comBoxCategory.DataContext = DataRepository.GetDatabasesContext().Categories.OrderBy(x => x.CategoryName).ToList();
            comBoxCategory.SelectedItem = DataRepository.GetDatabasesContext().Categories.FirstOrDefault(x => x.CategoryName.ToLower()==category.CategoryName);
        }

        public CreateProjectDialog(bool firstProject)
        {
            InitializeComponent();
            isFirstProject = firstProject;

            DefaultDataFields();

            comBoxCategory.SelectedItem = DataRepository.GetDatabasesContext().Categories.FirstOrDefault(x => x.CategoryName.ToLower()=="undefined");           
        }


        public CreateProjectDialog(DataLayer.Project myProjInfo)
        {
            DataLayer.IxderaLocalDatabaseEntities myContext;

            InitializeComponent();

            myContext = DataLayer.DataRepository.GetDatabasesContext();

            // Marked as import, so btnOK_Click returns the values through the properties instead
            // of calling ProjectManager; neither text box is gray, so focusing them keeps the
            // prefilled text.
            isImportProject = true;

            tempImportProjectFolder = myProjInfo.ProjectFolder;

            myProjectInfo = myProjInfo;

            string newCategory = myProjInfo.Category.CategoryName;

            comBoxCategory.DataContext = myContext.Categories.ToList();


            txtBoxProjectName.Text = myProjInfo.ProjectName;
            txtBoxDescription.Text = myProjInfo.Description;
            comBoxCategory.SelectedItem = DataLayer.DataRepository.GetDatabasesContext().Categories.FirstOrDefault(x => x.CategoryName.ToLower()==newCategory);
        }

        public CreateProjectDialog(DataLayer.Project myProjInfo, bool qReturn)
            :this(myProjInfo)
        {
            quickReturn = qReturn;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
		/// Create collection's  complete event
		/// </summary>
		public event CreateCompletedHandler CreateCompleted;
		/// <summary>
		/// Create completed event 
		/// </summary>
		private void HandleCreateCompletEvent()
		{
			CreateProcessDone = true;
		}
        private bool CreateProcessDone =false;

        public static Thread CreateProcessThread;
        DispatcherTimer timer1 = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Resolves the category ID, validates name and description, then branches on
        /// isImportProject; any validation failure shows a message and returns with the dialog
        /// still open.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e) 
        {
            string newProjectName = txtBoxProjectName.Text;
            int newCategoryID = -1;
            string projectType = "default";
            
            string newProjectDesc = txtBoxDescription.Text;

            string curCulture = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();
            // Without a selection, the ID falls back by UI culture: a culture string containing
            // "zh", such as "zh-CN", gives 61, and anything else, such as "en-US", gives 30.
            if (comBoxCategory.SelectedItem != null)
            {
                newCategoryID = ((Category)comBoxCategory.SelectedItem).CategoryID;
            }
            else
            {
                if (curCulture.IndexOf("zh") != -1)
                {
                    newCategoryID = 61; // default category of 'collection' by Chinese -- actual value in categories table
                }
                else
                {
                    newCategoryID = 30; //default category of 'collection' by English -- actual value in categories table
                }
            }


            #region Verification

            //Make sure all inputs are valid
            if (newProjectName == "")
            {
                UIControls.MessageWindow.ShowMessage(CollectSearch.GUI.LocalResources.CreateProjectDialogRes.CreateProjectCaption, CollectSearch.GUI.LocalResources.CreateProjectDialogRes.CollectionNameBlankMsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            //verify project name
            if (newProjectName.IndexOf("/") != -1 || newProjectName.IndexOf(@"\") != -1)
            {
                UIControls.MessageWindow.ShowMessage(CollectSearch.GUI.LocalResources.ProjectManagerRes.CreateProjectCaption, CollectSearch.GUI.LocalResources.ProjectManagerRes.InvalidCharMsg, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            //verify project name
            char[] invalidChars = System.IO.Path.GetInvalidPathChars();
            // Only the first invalid character found is reported, in the order GetInvalidPathChars
            // returns them.
            foreach (char cc in invalidChars)
            {
                if (newProjectName.IndexOf(cc) != -1)
                {
                    UIControls.MessageWindow.ShowMessage(CollectSearch.GUI.LocalResources.ProjectManagerRes.CreateProjectCaption, CollectSearch.GUI.LocalResources.ProjectManagerRes.InvalideNameMsg1 + cc + CollectSearch.GUI.LocalResources.ProjectManagerRes.InvalideNameMsg2, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }

            //verify length of project name
            if (newProjectName.Length > Common.Globals.MAX_PROJECT_NAME_LEN)
            {
                UIControls.MessageWindow.ShowMessage(CollectSearch.GUI.LocalResources.CreateProjectDialogRes.CreateProjectCaption, CollectSearch.GUI.LocalResources.CreateProjectDialogRes.CollectionNameLimitMsg + Common.Globals.MAX_PROJECT_NAME_LEN + CollectSearch.GUI.LocalResources.CreateProjectDialogRes.CollectionNameLimitMsg2, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            //verify length of descritption field
            if (newProjectDesc.Length > Common.Globals.MAX_PROJECT_DESCRIPTION_LEN)
            {
                UIControls.MessageWindow.ShowMessage(CollectSearch.GUI.LocalResources.CreateProjectDialogRes.CreateProjectCaption, CollectSearch.GUI.LocalResources.CreateProjectDialogRes.CollectionDescriptionLimitMsg + Common.Globals.MAX_PROJECT_DESCRIPTION_LEN + CollectSearch.GUI.LocalResources.CreateProjectDialogRes.CollectionDescriptionLimitMsg2, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            #endregion

            //set values and return
            if (isImportProject)
            {
                DialogResult = true;
                ProjectName = newProjectName;
                ProjectCategory = comBoxCategory.SelectedItem as Category;
                ProjectDescription = newProjectDesc;
            }
            else
            {
                // Create new project in my projects list
                try
                {
                    ProjectManager p = null;
                                       
                    // Builds ProjectManager from the stored Project when one was supplied, and
                    // takes that project's tag names for CreateProject; otherwise tags stays null.
                    if (myProjectInfo == null)
                    {
                        p = new ProjectManager();
                    }
                    else
                    {
                        p = new ProjectManager(myProjectInfo);
                    }

                    List<string> tags = null;
                    if (myProjectInfo != null)
                    {
                        tags = myProjectInfo.Tags.Select(x => x.TagName).ToList();
                    }

                    // If description was not touched, we pass empty description, so
                    //  it will be fetched from the web template description.
                    if (!_descriptionChanged)
                    {
                        newProjectDesc = String.Empty;
                    }

                    // On this branch the isImportProject argument is always false.
                    p.CreateProject(projectType, newCategoryID, newProjectName, newProjectDesc, tags, isImportProject);
                    DialogResult = true;
                }
                catch (Exception ex)
                {
                    Utilities.Global.Global.Logger.Error("Error error logging", ex);
                    UIControls.MessageWindow.ShowMessage(CollectSearch.GUI.LocalResources.CreateProjectDialogRes.CreateProjectCaption, ex.Message, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                finally
                {
                    // Runs on success and on failure alike, so the dialog does not stay open after
                    // a creation attempt.
                    Close();
                }
            }

            //PP2 -- Always show personal page 
            Common.Messengers.MainMessenger.NotifyColleagues("Display Online Personal Page");            
        }

        /// <summary>
        /// Add new category to the category list(combo box).
        /// SelectedItem automatically equal to newly created category
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCreateCategory_Click(object sender, RoutedEventArgs e)
        {
            // After a successful category dialog, reloads the categories from the context so the
            // new one is in the list, then selects it by CategoryID; this reload is not sorted by
            // name. Any exception shows a failure message and is logged.
            try
            {
                CreateCategoryDialog myCreateCategoryDialog = new CreateCategoryDialog();
                myCreateCategoryDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // ShowDialog returns a nullable bool; only a true result continues.
                if ((bool)myCreateCategoryDialog.ShowDialog())
                {
                    if (myCreateCategoryDialog.NewCategory != null)
                    {
                        DataLayer.IxderaLocalDatabaseEntities myContext;

                        myContext = DataLayer.DataRepository.GetDatabasesContext();
                        comBoxCategory.DataContext = myContext.Categories.ToList();

                        //select newly added category by its ID
                        comBoxCategory.SelectedItem = DataRepository.GetDatabasesContext().Categories.FirstOrDefault(x => x.CategoryID == myCreateCategoryDialog.NewCategory.CategoryID);
                    }
                }
            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(CollectSearch.GUI.LocalResources.CreateProjectDialogRes.CreateProjectCaption, CollectSearch.GUI.LocalResources.CreateProjectDialogRes.CreateCategoryFailedMsg, MessageBoxButton.OK, MessageBoxImage.Hand);
                Utilities.Global.Global.Logger.Error("Error error logging", ex);
            }
            
        }

        private void txtBoxProjectName_GotFocus(object sender, RoutedEventArgs e)
        {
            // Gray marks the placeholder; once cleared and turned black, later focus leaves the
            // user's text alone.
            if (txtBoxProjectName.Foreground == Brushes.Gray)
            {
                txtBoxProjectName.Text = "";
                txtBoxProjectName.Foreground = Brushes.Black;
            }            
        }

        private void txtBoxDescription_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtBoxDescription.Foreground == Brushes.Gray)
            {
                // Clearing the text raises TextChanged, so just focusing the placeholder marks the
                // description as changed, and the now empty text is what CreateProject receives.
                txtBoxDescription.Text = "";
                txtBoxDescription.Foreground = Brushes.Black;
            }            
        }

		private bool _descriptionChanged;
		private void txtBoxDescription_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Read only on the creation path of btnOK_Click; any edit after DefaultDataFields
			// reset the flag makes the typed description be passed through.
			_descriptionChanged = true;
		}
    }
}
