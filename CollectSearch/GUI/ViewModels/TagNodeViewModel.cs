/*
 * Tree node for a tag, labeled with its name and project count. It also exposes a delete command
 * that opens a deletion dialog for the tag passed as the command parameter.
 */
using System;
using DataLayer;
using MvvmFoundation.Wpf;
using System.Windows.Input;
using CollectSearch.GUI.Dialogs;
using UIControls;


namespace CollectSearch.GUI.ViewModels
{
    class TagNodeViewModel : TreeViewItemViewModel
    {
        readonly Tag _tag;
        private IxderaLocalDatabaseEntities MyEFModel = DataRepository.GetDatabasesContext();
        private ICommand _deleteTagCommand;
        private string _deleteTagMenuItemHeader;
        
        public TagNodeViewModel(Tag tag, TypeNodeViewModel parentState)
            : base(parentState, true)
        {
            _tag = tag;
            // Loads the tag's project relation on demand so the Count checks and the TagName count
            // reflect stored data.
            if (!tag.Projects.IsLoaded) tag.Projects.Load();
            // A tag with no projects loses its first child entry, while a tag with projects keeps
            // it. The Count check avoids calling RemoveAt on an empty collection.
            if (tag.Projects.Count == 0 && this.Children.Count > 0)
            {
                this.Children.RemoveAt(0);
            }
            DeleteTagMenuItemHeader = LocalResources.ProjectTreeViewRes.MenuItemTagDelete_Header;
        }

        public string DeleteTagMenuItemHeader
        {
            get
            {
                return _deleteTagMenuItemHeader;
            }
            set
            {
                _deleteTagMenuItemHeader = value;
                base.OnPropertyChanged("DeleteTagMenuItemHeader");
            }
        }

        public string TagName
        {
            get
            {
                if (_tag.Projects.Count > 0)
                {
                    // A tag named Work with three projects shows as "Work (3)", and with no
                    // projects just "Work".
                    return _tag.TagName + " (" + _tag.Projects.Count + ")";
                } 
                else
                {
                    return _tag.TagName;
                }
            }
        }

        public Tag Tag
        {
            get
            {
                return _tag;
            }
        }

        public ICommand DeleteTagCommand
        {
            get
            {
                if (_deleteTagCommand == null)
                {
                    // Created on the first read and reused afterwards, so every binding gets the
                    // same command instance.
                    _deleteTagCommand =
                        new RelayCommand(param => this.DeleteTag(param),
                                         param => this.CanDeleteTag(param));
                }

                return _deleteTagCommand;

            }
        }

        private void DeleteTag(object param)
        {
            // Parameters that are not a Tag are ignored. The dialog works on the parameter's tag,
            // which need not be this node's _tag.
            if (param != null && param is Tag)
            {
                Tag x = (Tag)param;
                DeleteTagDialog t_DeleteTagDialog = new DeleteTagDialog(x);

                try
                {
                    t_DeleteTagDialog.ShowDialog();
                }
                catch (Exception e)
                {
                    // Any exception while showing the dialog is reported to the user and logged
                    // instead of leaving the command.
                    MessageWindow.ShowMessage(LocalResources.TagDialogRes.DeleteTagWindow_Title, LocalResources.TagDialogRes.DeleteTagFailMsg, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    Utilities.Global.Global.Logger.Error(string.Format("Error logging"), e);
                }
            }
        }
        private bool CanDeleteTag(object param)
        {
            // Always returns true, so the command is never disabled.
            return true;
        }
    }
}
