/*
 * Builds the tree node for one project category and supplies its context-menu commands. The
 * constructor makes sure the category's Projects collection is loaded, since both the node label
 * and the child count depend on it. The delete and create-project commands each open a modal
 * dialog for the Category passed as the command parameter, and report any exception to the user
 * and the logger. Child project nodes come from a separate database query that runs when the base
 * class calls LoadChildren.
 */
using CollectSearch.GUI.Dialogs;
using CollectSearch.GUI.LocalResources;
using DataLayer;
using MvvmFoundation.Wpf;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using UIControls;
using Utilities.Global;

namespace CollectSearch.GUI.ViewModels
{
    class CategoryNodeViewModel : TreeViewItemViewModel
    {
        #region Data
        readonly Category _category;
        string _createProjectMenuItemHeader;
        string _deleteCategoryMenuItemHeader;
        ICommand _deleteCategoryCommand;
        ICommand _createProjectCommand;
        #endregion // Data

        #region Constructors
        /// <summary>
        /// The parent is a type node and lazy loading is on, so project nodes are only built when
        /// LoadChildren is called.
        /// </summary>
        public CategoryNodeViewModel(Category category, TypeNodeViewModel parentState)
            : base(parentState, lazyLoadChildren: true)
        {
            this._category = category;


            // Loading here lets CategoryName and the check below read an accurate Projects.Count.
            if (!category.Projects.IsLoaded) category.Projects.Load();
            // When the category has no projects and Children already holds an entry, that first
            // entry is removed, so an empty category starts with one fewer child.
            if (category.Projects.Count == 0 && Children.Count > 0) Children.RemoveAt(0);

            CreateProjectMenuItemHeader = ProjectTreeViewRes.MenuItemCategoryCreateProject_Header;
            DeleteCategoryMenuItemHeader = ProjectTreeViewRes.MenuItemCategoryDelete_Header;
        }
        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Appends the project count when there is at least one project: a category "Books" with 3
        /// projects reads "Books (3)", and one with none reads just "Books".
        /// </summary>
        public string CategoryName
        {
            get
            {
                if (_category.Projects.Count > 0) return _category.CategoryName + " (" + _category.Projects.Count + ")";
                return _category.CategoryName;
            }

        }
        public Category Category
        {
            get { return _category; }
        }

        public string CreateProjectMenuItemHeader
        {
            get { return _createProjectMenuItemHeader; }
            set
            {
                _createProjectMenuItemHeader = value;
                this.OnPropertyChanged("CreateProjectMenuItemHeader");
            }
        }
        public string DeleteCategoryMenuItemHeader
        {
            get { return _deleteCategoryMenuItemHeader; }
            set
            {
                _deleteCategoryMenuItemHeader = value;
                this.OnPropertyChanged("DeleteCategoryMenuItemHeader");
            }
        }
        /// <summary>
        /// Built once on first read and reused. Because CanDeleteCategory returns true, the command
        /// is always enabled.
        /// </summary>
        public ICommand DeleteCategoryCommand
        {
            get
            {
                if (_deleteCategoryCommand == null)
                {
                    _deleteCategoryCommand = new RelayCommand(
                        param => this.DeleteCategory(param),
                        param => this.CanDeleteCategory(param)
                        );
                }
                return _deleteCategoryCommand;
            }
        }

        /// <summary>
        /// Does nothing unless the parameter is a Category. Any exception thrown while the dialog
        /// is open shows an error message and is logged instead of propagating.
        /// </summary>
        private void DeleteCategory(object param)
        {
            if (param != null && param is Category)
            {
                var category = (Category)param;

                var deleteCategoryDialog = new DeleteCategoryDialog(category);

                try
                {
                    deleteCategoryDialog.ShowDialog();
                }
                catch (Exception ex)
                {

                    MessageWindow.ShowMessage(CreateCategoryDialogRes.DeleteCategoryCaption, CreateCategoryDialogRes.CategoryDeleteFailMsg, MessageBoxButton.OK, MessageBoxImage.Error);
                    Global.Logger.Error("Error logging", ex);
                }
            }
        }

        private bool CanDeleteCategory(object param)
        {
            return true;
        }


        public ICommand CreateProjectCommand
        {
            get
            {
                if (_createProjectCommand == null)
                {
                    _createProjectCommand = new RelayCommand(
                        param => this.CreateProject(param),
                        param => this.CanCreateProject(param)
                        );
                }
                return _createProjectCommand;
            }
        }


        /// <summary>
        /// Only the category name is passed to the dialog. A non-Category parameter is ignored, and
        /// failures are reported and logged the same way as for delete.
        /// </summary>
        private void CreateProject(object param)
        {
            if (param != null && param is Category)
            {
                var category = (Category)param;

                try
                {
                    // Building the dialog is inside the try as well, so a constructor failure is
                    // caught too.
                    var createProjectDialog = new CreateProjectDialog(category.CategoryName) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                    createProjectDialog.ShowDialog();
                }
                catch (Exception ex)
                {
                    MessageWindow.ShowMessage(CreateCategoryDialogRes.CollectionCreateCaption, CreateCategoryDialogRes.CollectionCreateFailMsg, MessageBoxButton.OK, MessageBoxImage.Error);
                    Global.Logger.Error("Error logging", ex);
                }

            }
        }

        private bool CanCreateProject(object param)
        {
            return true;
        }
        #endregion // Properties

        #region Basic Methods
        /// <summary>
        /// Queries the database by category ID instead of using the Projects collection loaded in
        /// the constructor. The most recently modified project is added first.
        /// </summary>
        protected override void LoadChildren()
        {
            var dbContext = DataRepository.GetDatabasesContext();
            var query = from p in dbContext.Projects
                        where p.Category.CategoryID == _category.CategoryID
                        orderby p.LastModifyTime descending
                        select p;

            var projects = query.ToArray();

            foreach (var project in projects)
            {
                base.Children.Add(new ProjectNodeViewModel(project, this));
            }
        }


        #endregion
    }
}
