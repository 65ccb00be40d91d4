/*
 * Deletes only web records, handing "Web Page" and "Web Image" records to the base manager's
 * deletion.
 */
using CollectSearch.GUI.Common;
using DataLayer;
using Utilities.Global;
namespace CollectSearch.GUI.Managers
{
    class WebRecordManager : RecordManager
    {
        public override Record DeleteRecord(Record record)
        {
            if (record.RecordType != "Web Page" && record.RecordType != "Web Image")
            {
                // Records of any other type are not deleted, and callers get null.
                return null;
            }
            Record nextCurrentRecord = base.DeleteRecord(record);
            return nextCurrentRecord;
        }
    }
}
