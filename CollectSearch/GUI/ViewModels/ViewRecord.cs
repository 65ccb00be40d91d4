/*
 * Copies a data-layer Record's fields into plain properties for display and keeps the source
 * record. Edits stay in the copy until UpdateRecordValues writes Rating, RecordName and Publishers
 * back. No other field is written back.
 */
using System;
using DataLayer;

namespace CollectSearch.GUI.ViewModels
{
    public class ViewRecord
    {
        public ViewRecord(Record record)
        {
            MyRecord = record;
            // A null rating becomes 0, so UpdateRecordValues then writes 0 rather than null back
            // to the record.
            if (record.Rating == null)
            {
                Rating = 0;    
            }
            else
            {
                Rating = record.Rating;
            }
            
            // Throws if record.Tab has not been loaded.
            TabName = record.Tab.TabName;
            RecordType = record.RecordType;
            RecordName = record.RecordName;

            Publishers = record.Publishers;

            CaptureDate = record.CaptureDate;
            HasNote = true;
        }

        public string TabName { get; set; }
        public byte? Rating { get; set; }
        public string RecordType { get; set; }
        public string RecordName { get; set; }
        public string Publishers { get; set; }
        public DateTime CaptureDate { get; set; }
        public bool HasNote { get; set; }
        public Record MyRecord { get; set; }

        public void UpdateRecordValues()
        {
            MyRecord.Rating = Rating;
            MyRecord.RecordName = RecordName;
            MyRecord.Publishers = Publishers;
        }
    }
}
