/*
 * Holds the application's shared messengers and the fixed strings used as message keys on them.
 * Every member is static, so all code in the process sees the same instances and values. The keys
 * are compile-time constants, so callers copy their text into their own compiled code, and a
 * messenger pairs senders with listeners by that text, not by the constant's name; each key must
 * therefore stay distinct from the others sent on the same messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmFoundation.Wpf;
using CollectSearch.GUI.Common;

namespace CollectSearch.GUI.Common
{
    public class Messengers
    {
        /// <summary>
        /// main messenger
        /// </summary>
        public static Messenger MainMessenger = new Messenger();

        /// <summary>
        /// Null until some code assigns it; a call through it before then throws a
        /// NullReferenceException.
        /// </summary>
        public static Messenger ProjectBasedMessenger = null;

        /// <summary>
        /// A shared record ID that starts at -1; as a plain static field it raises no change
        /// notification, so readers simply get whatever value was last written.
        /// </summary>
        public static int SummaryNavigateRecordId = -1;

        /// <summary>
        /// A separate messenger from MainMessenger, so a key sent on one reaches only listeners
        /// registered on that same instance, even when the text matches.
        /// </summary>
        public static Messenger ToolbarMessenger = new Messenger();

        #region Message names

        //ToolBars
        public const string FLOAT_BAR_OPTION_SET = "Floating Bar User option changed";
        /// <summary>
        /// Because matching is by text, the wording of each value is the real key; editing a
        /// string, even just its spelling, changes which listeners receive it.
        /// </summary>
        public const string FLOAT_BAR_ENABLE = "Floating Bar Enable";

        public const string FLOAT_BAR_SAVE_TYPE = "Floating Bar Save Type";

        // Clear Tabs
        public const string CLEAR_MAIN_TABS = "Remove all the app tabs from Content Tab Control";

        // Clear Project Info Tab
        public const string CLEAR_PROJECT_TAB = "Clear out Project info Tab";

        // Clear Record Info Tab
        public const string CLEAR_RECORD_TAB = "Clear out Record info Tab";

        // Navigation Messages
        public const string NAV_MGR_PROJECT_TAB_SWITCHED = "Nav Mgr Project Tab Switched";
        public const string NAV_MGR_CONTENT_TAB_SWITCHED = "Nav Mgr Content Tab Switched";
        /// <summary>
        /// The four load-step keys are distinct strings that differ only by their final digit;
        /// nothing in this class orders them, so any sequence of steps comes from the code that
        /// sends them.
        /// </summary>
        public const string NAV_MGR_LOAD_PROJECT_STEP_1 = "Nav Mgr load project step 1";
        public const string NAV_MGR_LOAD_PROJECT_STEP_2 = "Nav Mgr load project step 2";
        public const string NAV_MGR_LOAD_PROJECT_STEP_3 = "Nav Mgr load project step 3";
        public const string NAV_MGR_LOAD_PROJECT_STEP_4 = "Nav Mgr load project step 4";
        public const string NAV_MGR_OPEN_RECORD = "Nav Mgr Selected Record Changed";
        public const string NAV_MGR_DELETE_RECORD = "Nav Mgr Delete Record Completed";
        public const string NAV_MGR_UPDATE_RECORD_REQUEST = "Nav Mgr Update Record Request";
        public const string NAV_MGR_ADD_TAB_REQUEST = "Nav Mgr Add New Tab Request";
        public const string NAV_MGR_DELETE_TAB_REQUEST = "Nav Mgr Delete Tab Request";

        /// <summary>
        /// The reload keys for the whole tree view and for its category, tag, date and recent nodes
        /// are separate strings, so a listener for one does not receive the others.
        /// </summary>
        public const string NAV_MGR_RELOAD_TREEVIEW = "Nav Mgr Reload treeview Request";
        public const string NAV_MGR_RELOAD_CATEGORY_TREEITEM = "Nav Mgr Reload Category Tree Node Request";
        public const string NAV_MGR_RELOAD_TAG_TREEITEM = "Nav Mgr Reload Tag Tree Node Request";
        public const string NAV_MGR_RELOAD_DATE_TREEITEM = "Nav Mgr Reload Date Tree Node Request";
        public const string NAV_MGR_RELOAD_RECENT_TREEITEM = "Nav Mgr Reload Recent Tree Node Request";

        //Project View Model
        public const string NAV_MGR_PROJECT_MESSENGER_READY = "Project is create, its messenger is ready";

        // Main Window Messages
        public const string MAIN_VIEW_LOAD_PROJECT_TABS = "Main View Load Tabs of the Project";
        /// <summary>
        /// MAIN_VIEW_PROJ_TAB_SWITCH and NAV_MGR_PROJECT_TAB_SWITCHED have different text and
        /// therefore reach different listeners.
        /// </summary>
        public const string MAIN_VIEW_PROJ_TAB_SWITCH = "Main View Project Tab Switch";
        public const string MAIN_VIEW_CONT_TAB_SWITCH = "Main View Content Tab Switch";
        public const string MAIN_VIEW_UPLOAD_CREATE = "Main View Switch Home Page";
        public const string MAIN_VIEW_EDIT_UPLOAD_ONLINE_COLLECTION = "Display and Edit Upload Create Collection View";
        public const string MAIN_VIEW_NAVIGATE_ONLINE_HOME_PAGE = "Display Online Home Page";
        public const string MAIN_VIEW_SWITCH_ONLINE_TAB = "Swtich to Online Tab";
        public const string MAIN_VIEW_NAVIGATE_ONLINE_PERSONAL_PAGE = "Display Online Personal Page";
        public const string MAIN_VIEW_STATUSBAR_MSG_CHANGED = "MainWindowView Statusbar Message Changed";
        public const string MAIN_VIEW_SWITCH_HOME_TAB = "Switch to Home Tab";
        public const string HOME_VIEW_LOG_OFF = "Home Tab Logoff from web site";
        public const string MAIN_TOOLBAR_LOGIN_STATUS_CHANGED = "Online login status changed";
        


        // Record Tab
        public const string RECORD_VIEW_MODEL_SELECT_RECORD_CHANGED = "Proj Tab Selected Record Changed";
        public const string RECORD_VIEW_MODEL_RELOAD_PROJECT_TABS = "Record Tab Reload Project Tabs";
        /// <summary>
        /// The record, email and project tag-update keys are three separate strings; sending one
        /// does not reach listeners of the others.
        /// </summary>
        public const string RECORD_VIEW_UPDATE_TAGS = "Record ViewModel Update Tag String";
        public const string RECORD_VIEW_RESET_THUMBNAIL = "Record ViewModel Reset Thumbnail";
        // Mail Module
        public const string EMAIL_VIEW_UPDATE_TAGS = "Email ViewModel Update Tag String";

        /// <summary>
        /// content tab to tab item view messages
        /// </summary>
        public const string CONT_TAB_SELECT_RECORD_CHANGED = "Cont Tab Selected Record Changed";
        /// <summary>
        /// The two new-record keys differ only by the trailing "after delete", yet they match as
        /// wholly separate messages.
        /// </summary>
        public const string CONT_TAB_SELECT_NEW_RECORD = "Cont Tab Selected New Record";
        public const string CONT_TAB_SELECT_NEW_RECORD_AFTER_DELETE = "Cont Tab Selected New Record after delete";

        /// <summary>
        /// Tab Item View Model
        /// </summary>
        public const string TABITEM_VIEW_MODEL_LOAD_SUB_TAB_ITEMS = "TabItem Load Sub TabItems";

        /// <summary>
        /// Project View Messages
        /// </summary>
        /// 
        public const string PROJ_VIEW_MODEL_LOAD_NEW_PROJECT = "Project ViewModel Load New Project";
        public const string PROJ_VIEW_UPDATE_TAGS = "Project ViewModel Update Tag String";
        /// <summary>
        /// These two keys differ only by the trailing 2 and are separate messages; the same holds
        /// for SECTION_TAB_SWITCH_TABITEM and SECTION_TAB_SWITCH_TABITEM2 below.
        /// </summary>
        public const string PROJ_VIEW_UPDATE_REMOTE_PROJ_STATUS = "ProjectView UpdateRemoteProjectStatus";
        public const string PROJ_VIEW_UPDATE_REMOTE_PROJ_STATUS2 = "ProjectView UpdateRemoteProjectStatus2";

        /// <summary>
        /// Project Tab Control W TabItem View Messages
        /// </summary>
        /// 
        public const string TABITEM_VIEW_LOAD_SUB_TABS = "TabItem View Load Sub Tabs of the Tab";
        public const string TABITEM_VIEW_REMOVE_SUB_TAB = "TabItem View Remove SubTab";
        public const string TABITEM_VIEW_ADD_NEW_SUB_TAB = "TabItem View Add New SubTab";
        public const string TABITEM_NOTE_EXPAND = "TabItem Note Pad Expand";
        public const string TABITEM_ADD_TAB_NOTE = "TabItem Add Tab Note";
        public const string TABITEM_OPEN_RECORD_NOTE = "TabItem Open Record Note";
        public const string TABITEM_LISTVIEW_PANEL_EXPAND = "TabItem ListView Panel Expand";
        public const string TABITEM_LISTVIEW_PANEL_COLLAPSE = "TabItem ListView Panel Collapse";

        //
        // Sub Tab
        //
        public const string SUB_TAB_LOAD_RECORD = "Sub Tab Load Record";
        public const string SUB_TAB_LOAD_SUMMARY = "Sub Tab Summary Page ReLoad Request";

        //
        //Messages for general use
        //
        public const string ALL_DATABASE_CHANGED = "Database has been updated";
        /// <summary>
        /// Though grouped for general use, these are ordinary keys like the rest; they reach only
        /// listeners registered for this exact text on the messenger used to send them.
        /// </summary>
        public const string ALL_RECORD_CHANGED = "A Record has been updated";
        public const string ALL_TAB_CHANGED = "A Tab has been updated";
        public const string ALL_PROJECT_CHANGED = "A Project has been updated";

        public const string NAV_MGR_RELOAD_SUMMARY = "Nav Mgr reload the summary after update";
        public const string SUMMARY_GENERATE_RELOAD = "Summary page re-generate and reload";
        public const string PROJECT_DELETE_MSG_BOX = "ProjectNodeViewModel Delete Project Confirmation Raised";

        // Project view
        public const string PROJECT_SWITCH_TREEVIEW = "ProjectView Control Switch to Treeview";
        public const string PROJECT_SWITCH_PROJVIEW = "ProjectView Control Switch to ProjectView";

        //
        //Tool bar
        //
        public const string CAPTURE_OPERATION = "Capture Operation";

        #endregion // Message names
        /// <summary>
        /// Constants from here on sit outside the Message names region but are the same kind of
        /// string key; the region markers only fold code in the editor.
        /// </summary>
        public const string NAV_MGR_SAVE_COMPLETED = "Save Completed";
        public const string PROJ_TAB_SWITCH_TABITEM = "Request Project Tab Control to Select TabItem";
        public const string TAB_ITEM_RELOAD_LIST = "Tab item Reload Record List";
        public const string TAB_ITEM_LOAD_NOTE_RECORD = "Tab item Selected New Note Record";
        public const string TAB_ITEM_LOAD_LINK_RECORD = "Tab item Selected New Link Record";
        public const string TAB_ITEM_LOAD_VIDEO_LINK_RECORD = "Tab item Selected New Video Link Record";
        public const string TAB_ITEM_LOAD_LINK_LIST = "Tab item Refresh Link List";
        public const string TAB_ITEM_LOAD_IMAGE_RECORD = "Tab item Selected New Picture Record";
        /// <summary>
        /// Code matching on text must use the wording shown here, which for this constant and
        /// TAB_ITEM_LOAD_FILE_RECORD does not follow the constant's name.
        /// </summary>
        public const string TAB_ITEM_LOAD_DOCUMENT_RECORD = "Tab item Selected New Web Record";
        public const string TAB_ITEM_LOAD_MEDIA_RECORD = "Tab item Selected New Media Record";
        public const string TAB_ITEM_LOAD_FILE_RECORD = "Tab item Selected New Document Record";
        public const string TAB_ITEM_LOAD_TEXT_RECORD = "Tab item Selected New Text Record";
        public const string TAB_ITEM_LOAD_EMAIL_RECORD = "Tab item Selected New Email Record";
        public const string TAB_CONTROL_CLOSE_ITEM = "Tab item Close";
        public const string TAB_CONTROL_ADD_TAB = "Add New Tab";
        public const string PROJ_SUM_LOAD_RECORD_ID = "Summary Navigating make Tab Switch for New Record with ID";
        public const string PROJ_SUM_TABITEM_PRELOAD_RECORD = "Pre Summary Navigating make Tab item Selected New Record";
        public const string PROJ_SUM_TABITEM_LOAD_RECORD = "Summary Navigating make Tab item Selected New Record";
        public const string PROJ_TAB_LOAD_REC_INFO = "Project Tab Control Record TabItem to Load Record Info";

        public const string SECTION_TAB_SWITCH_TABITEM = "Request Section Tab Control to Select TabItem";
        public const string SECTION_TAB_SWITCH_TABITEM2 = "Notify Selected TabItem of Tab Control Swtich";
        public const string SECTION_TAB_SWITCH_SUMMERY = "Notify ContentTab to switch Summary Page";

        public const string SUB_TAB_LOAD_TABVIEW = "Request Load Sub View";


        public const string SUB_TAB_ITEM_LOAD_RECORD = "Request Sub TabItem to load the record";
        public const string SUB_TAB_ITEM_LOAD_NEXT = "Request Sub TabItem to load next record";
        public const string SUB_TAB_ITEM_LOAD_PREV = "Request Sub TabItem to load previous record";

        // Link Page
        public const string LINK_PAGE_SELECT_RECORD = "Link Page Select Link which Request TabItem List Select";

        // Project View
        public const string PROJECT_VIEW_CREATED_CATEGORY = "A new category has been created on project view";

        /// <summary>
        /// The four save-as keys are separate, so a listener for the web page key is not triggered
        /// by a document, email or note save request.
        /// </summary>
        public const string SAVE_WEBPAGE_AS = "Request for Save Web Page as";
        public const string SAVE_DOCUMENT_AS = "Request for Save document or file as";
        public const string SAVE_EMAIL_AS = "Request for Save email as";
        public const string SAVE_NOTEPAD_AS = "Request for Save Note Pad as";

        /// <summary>
        /// A new key added here needs text not already used by another constant, or both would
        /// reach the same listeners.
        /// </summary>
        public const string PROJECT_MGR_DOWNLOAD_CREATE = "Project is downloaded";
    }
}
