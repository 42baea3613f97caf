/*
 * Undoable deletion of records from one record set. The constructor copies the input and sorts it
 * by RecNum. Execute(true) deletes the records through DelRecordInternal and stores the records it
 * returns, and Execute(false) passes that stored array to RecoverDelRecords. GetModifyInfo reads
 * the stored array, so it needs Execute(true) to have run first.
 */
using System;
using BL.Core.Interface;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace BL.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    class DelRecordCommand : RecordCommand
    {
        BLRecSet recSet;
        BLRecord[] _InputDelListt;
        BLRecord[] _outDelLst;
        /// <summary>
        /// Orders records by ascending RecNum, so deletion receives them in record order whatever
        /// the caller's order; for example RecNum 7, 2, 5 becomes 2, 5, 7.
        /// </summary>
        class SortRecordByRecNum : IComparer<IRecord>
        {
            public int Compare(IRecord x, IRecord y)
            {
                if (x.RecNum == y.RecNum)
                    return 0;
                else if (x.RecNum > y.RecNum)
                    return 1;
                else
                    return -1;
            }
        }
        public DelRecordCommand(BLRecSet recSet, BLRecord[] delArray)
            : base(recSet)
        {
            this.recSet = recSet;
            // Copying first leaves the caller's array in its own order.
            _InputDelListt = new BLRecord[delArray.Length];
            delArray.CopyTo(_InputDelListt, 0);
            Array.Sort(_InputDelListt, new SortRecordByRecNum());
            ModifyInfoType = ModifyInfoType.DelRecords;
        }
        public override void Execute(bool flag)
        {
            if (flag)
            {
                _outDelLst = recSet.DelRecordInternal(_InputDelListt);
            }
            else
            {
                recSet.RecoverDelRecords(_outDelLst);
            }
        }

        
        public override EditCommandInfo GetModifyInfo(bool flag)
        {
            EditCommandInfo info = new EditCommandInfo();
            if (flag)
            {
                info.OperationDescription = "Delete " + _outDelLst.Length + "records ";
            }
            else
            {
                info.OperationDescription = "Add " + _outDelLst.Length + "records ";
            }

            info.TagRecords = _outDelLst;
            return info;
        }
    }
}
