/*
 * Backs the dialog that edits the tag set of one project or one record, depending on which
 * constructor runs. Each constructor loads the owner's tags into AddedTagList and fills
 * AvailableTags with the other tags from the repository's context, sorted by name. Adding a tag by
 * setting CurrentTagID, creating one through CreateTagDialog, or deleting one changes the owner's
 * Tags collection, calls SaveChanges straight away and then updates the two display lists, so
 * every change is stored before OK is pressed. OK only broadcasts a messenger string so the owning
 * view model refreshes its tag text.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.Dialogs;
using CollectSearch.GUI.LocalResources;
using DataLayer;
using MvvmFoundation.Wpf;
using UIControls;

namespace CollectSearch.GUI.ViewModels
{
    class ChangeTagDialogModel : ViewModelBase
    {
        /// <summary>
        /// The constructor used sets one of these two. Every command checks _myProject first, then
        /// _myRecord, and returns without saving when both are null.
        /// </summary>
        private Project _myProject;
        private Record _myRecord;
        private ObservableCollection<TagDisplayData> _addedTagList;
        private ObservableCollection<Tag> _availableTags;
        private int _currentTagID;
        private ICommand _okCommand;
        private ICommand _createTagCommand;
        private ICommand _deleteTagCommand;
        public ChangeTagDialogModel()
        { }
        public ChangeTagDialogModel(Project project)
        {
            _myProject = project;
            // Loads the owner's tag collection before it is read, so AddedTagList and the Contains
            // filter below see the stored tags.
            project.Tags.Load();
            AddedTagList = new ObservableCollection<TagDisplayData>();
            project.Tags.ForEach(x =>
                                     {
                                         AddedTagList.Add(new TagDisplayData(x));
                                     });
            var list = DataRepository.GetDatabasesContext().Tags.OrderBy(x => x.TagName).ToList();
            var displayTags = new System.Collections.Generic.List<Tag>();
            list.ForEach(x =>
            {
                // Leaves out tags already on the project, so each tag starts in only one of the
                // two lists. For example, with tags A, B and C and project tags {B}, AvailableTags
                // becomes A, C.
                if (!project.Tags.Contains(x))
                {
                    displayTags.Add(x);
                }
            });
            AvailableTags = displayTags.ToObservableCollection();
        }

        /// <summary>
        /// Same steps as the project constructor, applied to the record's tags.
        /// </summary>
        public ChangeTagDialogModel(Record record)
        {
            _myRecord = record;
            record.Tags.Load();
            AddedTagList = new ObservableCollection<TagDisplayData>();
            record.Tags.ForEach(x =>
            {
                AddedTagList.Add(new TagDisplayData(x));
            });
            var list = DataRepository.GetDatabasesContext().Tags.OrderBy(x => x.TagName).ToList();
            var displayTags = new System.Collections.Generic.List<Tag>();
            list.ForEach(x =>
            {
                if (!record.Tags.Contains(x))
                {
                    displayTags.Add(x);
                }
            });
            AvailableTags = displayTags.ToObservableCollection();
        }

        public ObservableCollection<TagDisplayData> AddedTagList
        {
            get { return _addedTagList; }
            set
            {
                _addedTagList = value;
                RaisePropertyChanged("AddedTagList");
            }
        }

        public ObservableCollection<Tag> AvailableTags
        {
            get { return _availableTags; }
            set
            {
                _availableTags = value;
                RaisePropertyChanged("AvailableTags");
            }
        }

        public int CurrentTagID
        {
            get { return _currentTagID; }
            // Setting the ID adds that tag at once through AddTag. An ID with no matching tag only
            // stores the value.
            set
            {
                _currentTagID = value;
                AddTag(value);
                RaisePropertyChanged("CurrentTagID");
            }
        }

        private void AddTag(int tagID)
        {
            var newTag = DataRepository.GetDatabasesContext().Tags.FirstOrDefault(x => x.TagID == tagID);

            if (newTag != null)
            {
                if (_myProject != null)
                    _myProject.Tags.Add(newTag);
                else if (_myRecord != null)
                    _myRecord.Tags.Add(newTag);
                else return;
                // Saves the new link before touching the display lists. If SaveChanges throws, the
                // lists still show the old state.
                DataRepository.GetDatabasesContext().SaveChanges();
                AddedTagList.Add(new TagDisplayData(newTag));
                // Removes the tag from the offered list so it is no longer shown as available.
                AvailableTags.Remove(newTag);
            }
        }

        #region OK Command

        public ICommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new RelayCommand(param => this.OK(param), param => this.CanOk(param))); }
        }

        /// <summary>
        /// Saves nothing because each change was saved when it was made. It only sends a message
        /// for the owner's view model to rebuild its tag string. A record whose RecordType is
        /// exactly "Email" (case-sensitive) gets the email message, and any other record gets the
        /// record message.
        /// </summary>
        private void OK(object param)
        {
            if (_myProject != null)
                MainMessenger.NotifyColleagues("Project ViewModel Update Tag String");
            else if (_myRecord != null)
                if (_myRecord.RecordType == "Email")
                    MainMessenger.NotifyColleagues("Email ViewModel Update Tag String");
                else
                    MainMessenger.NotifyColleagues("Record ViewModel Update Tag String");
        }

        private bool CanOk(object param)
        {
            return true;
        }

        #endregion

        #region CreateTagCommand

        public ICommand CreateTagCommand
        {
            get
            {
                return _createTagCommand ?? (_createTagCommand = new RelayCommand(param => this.CreateTag(param), param => this.CanCreateTag(param)));
            }
        }

        private void CreateTag(object param)
        {
            try
            {
                var dialog = new CreateTagDialog();
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // Goes on only when the dialog returns true and produced a tag, so cancelling
                // changes nothing. A new tag is never in AvailableTags, so only AddedTagList is
                // updated.
                if (dialog.ShowDialog() == true && dialog.NewTag != null)
                {
                    if (_myProject != null)
                        _myProject.Tags.Add(dialog.NewTag);
                    else if (_myRecord != null)
                        _myRecord.Tags.Add(dialog.NewTag);
                    else return;
                    DataRepository.GetDatabasesContext().SaveChanges();
                    AddedTagList.Add(new TagDisplayData(dialog.NewTag));
                }
            }
            catch (Exception ex)
            {
                // Any failure here, including one in SaveChanges, is shown to the user and logged
                // instead of propagating.
                MessageWindow.ShowMessage(TagDialogRes.CreateTagCaption, TagDialogRes.CreateTagFailMsg, MessageBoxButton.OK, MessageBoxImage.Error);
                Utilities.Global.Global.Logger.Error("Error logging", ex);
            }
        }

        private bool CanCreateTag(object param)
        {
            return true;
        }
        #endregion

        #region DeleteTagCommand
        public ICommand DeleteTagCommand
        {
            get { return _deleteTagCommand ?? (_deleteTagCommand = new RelayCommand(param => this.DeleteTag(param), param=> this.CanDeleteTag(param))); }
        }

        private void DeleteTag(object param)
        {
            // param must be a Tag. It is matched by TagID against AddedTagList, and a tag that is
            // not in that list is ignored.
            var removedTag =(Tag)param;
            var tag = AddedTagList.FirstOrDefault(x => x.MyTag.TagID == removedTag.TagID);
            if (tag != null)
            {
                if (_myProject != null)
                    _myProject.Tags.Remove(tag.MyTag);
                else if (_myRecord != null)
                    _myRecord.Tags.Remove(tag.MyTag);
                else return;
                DataRepository.GetDatabasesContext().SaveChanges();
                AddedTagList.Remove(tag);
                // Puts the tag back on the offered list, appended at the end rather than in name
                // order.
                AvailableTags.Add(tag.MyTag);
            }
        }


        private bool CanDeleteTag(object param)
        {
            return true;
        }
        #endregion

    }
}
