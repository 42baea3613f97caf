using BL.Core.CoreProvider;
using BL.Core.Interface;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;

namespace BL.DBUpgrade
{
    /// <summary>
    /// Simple utility class that bundles a DB record and its BL record together
    /// </summary>
    internal class RecordPair
    {
        public RecordPair(Record dbRecord, IRecord blRecord)
        {
            DBRecord = dbRecord;
            BLRecord = blRecord;
        }

        public Record DBRecord { get; private set; }

        public IRecord BLRecord { get; private set; }
    }
    
}
