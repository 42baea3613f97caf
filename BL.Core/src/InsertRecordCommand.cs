/*
 * Undoable insertion of one record at a position in a record set. Execute(true) calls
 * InsertRecordInternal and keeps the record array it returns, and Execute(false) deletes that
 * array, so undo removes whatever the insert reported. GetModifyInfo tags that same array, which
 * is null until the first Execute(true).
 */
using System;

using System.Xml.Serialization;

using BL.Core.Interface;
using System.Runtime.Serialization;

namespace BL.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    class InsertRecordCommand : Command
    {
        BLRecSet recSet;
        /// <summary>
        /// Passed unchanged to InsertRecordInternal and shown in the redo description.
        /// </summary>
        int location;
        BLRecord newRecord;
        BLRecord[] _outRecordLst;

        public InsertRecordCommand(BLRecSet recSet, int location,BLRecord record)
            : base(recSet)
        {
            this.recSet = recSet;
            this.location = location;
            base.ModifyInfoType = ModifyInfoType.AddRecords;
            newRecord = record;
        }
        public override void Execute(bool flag)
        {
            if (flag)
            {

                _outRecordLst = recSet.InsertRecordInternal(location, newRecord);
            }
            else
            {
                recSet.DelRecordInternal(_outRecordLst);
            }
        }
        public override EditCommandInfo GetModifyInfo(bool flag)
        {
            EditCommandInfo info = new EditCommandInfo();
            if (flag)
            {
                info.OperationDescription = "Insert Record at "+ location;
            }
            else
            {
                info.OperationDescription = "Delete " + 1 + "records ";
            }

            info.TagRecords = _outRecordLst;

            return info;
        }
    }
}
