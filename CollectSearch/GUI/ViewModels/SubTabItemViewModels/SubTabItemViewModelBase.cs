/*
 * Gives sub-tab view models a shared check of whether a record broadcast on the project messenger
 * belongs to them. Each instance subscribes to "Sub Tab Load Record" when it is built, and
 * LoadRecordContent sets IsValid from the record's tab ID. Subclasses run the base check first and
 * may narrow it further.
 */
using System;
using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using DataLayer;

namespace CollectSearch.GUI.ViewModels.SubTabItemViewModels
{
    class SubTabItemViewModelBase: ViewModelBase
    {
        /// <summary>
        /// Stays -1 unless a tab ID is passed in or assigned. A record passes only when its
        /// Tab.TabID equals this value.
        /// </summary>
        private int _parentTabId = -1;
        private SubTabItemType _myDocumentType;
        protected bool IsValid;
        public SubTabItemViewModelBase ():this(-1)
        {}

        public SubTabItemViewModelBase(int parentTabId)
        {
            ParentTabId = parentTabId;
            ProjectBasedMessenger.Register<DataLayer.Record>("Sub Tab Load Record", LoadRecordContent);
        }

        protected virtual void LoadRecordContent(DataLayer.Record newRecord)
        {
            if (newRecord.Tab.TabID != ParentTabId)
            {
                IsValid = false;
                return;
            }
            IsValid = true;
        }

        public int ParentTabId
        {
            get { return _parentTabId; }
            set { _parentTabId = value; }
        }

        public SubTabItemType MyDocumentType
        {
            get { return _myDocumentType; }
            set { _myDocumentType = value; }
        }
    }

    class CitationViewModel : SubTabItemViewModelBase
    {
        /// <summary>
        /// Uses the parameterless base constructor, so ParentTabId is -1 until it is set.
        /// </summary>
        public CitationViewModel()
        {
            MyDocumentType = SubTabItemType.NOTE;
        }

        protected override void LoadRecordContent(DataLayer.Record newRecord)
        {
            base.LoadRecordContent(newRecord);
            if (!IsValid)
            {
                return;
            }
            // Keeps IsValid only for records whose type equals the NOTE document type's string
            // value, compared without regard to case.
            if (newRecord.RecordType.ToLower() != StringEnum.stringValueOf(DocumentType.NOTE).ToLower())
            {
                IsValid = false;
            }
        }
    }

    class FilePageViewModel : SubTabItemViewModelBase
    {
        public FilePageViewModel()
        {
            MyDocumentType = SubTabItemType.DOC;
        }

    }
    class MediaViewModel: SubTabItemViewModelBase
    {
        /// <summary>
        /// Sets no MyDocumentType, so it keeps the enum's default value.
        /// </summary>
        public MediaViewModel()
        {
            
        }
    }
}
