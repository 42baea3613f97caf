using Pritatro.CommonCPS.Server.EntityModel;
using System.Collections.Generic;

namespace BL.DBUpgrade
{
    internal class DeletedReferenceField
    {
        public DBRefField Field { get; set; }
        public RecordSummary HostRecord { get; set; }
    }

    /// <summary>
    /// each row of records data in local scan area
    /// </summary>
    internal class RecordInfo
    {
        /// <summary>
        /// Indicate setName : ScnChannel :PTT_900_00S_Ch01
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Actual record object info: record extentions,timestamp and so.
        /// </summary>
        public Record Record { get; set; }
        /// <summary>
        /// indicate scan area host of this row of data,it would have downstream record if any
        /// </summary>
        public RecordSummary ParentRecord { get; set; }
    }
    public class DBUpgradePreFinalizeData
    {
        /// <summary>
        /// cache those deleted reference fields, the reason is that reference field will be deleted after finalize
        /// however, during finalize those field's relationship are required to keep being preserved in database.
        /// the caching data will be used as performance data for relationship dealing.
        /// </summary>
        internal DBUpgradePreFinalizeData()
        {
            DeletedReferenceFields = new List<DeletedReferenceField>();
            AllRecords = new Dictionary<string, RecordInfo>();
        }
        internal List<DeletedReferenceField> DeletedReferenceFields { get; set; }
        /// <summary>
        /// cache those fileds in order to build delete update in scan list all data
        /// </summary>
        internal Dictionary<string, RecordInfo> AllRecords { get; set; }
    }
}
