/*
 * Undoable command that sorts a record set with a supplied comparer. Execute(true) saves the
 * current order, computes the sorted order and applies it; Execute(false) reapplies the saved
 * order, so it needs a prior Execute(true).
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Serialization;
using BL.Core.Interface;

namespace BL.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    internal class SortRecordCommand : RecordCommand
    {
        private BLRecSet recSet;
        private IList<IRecord> _preSortResult;
        private IList<IRecord> _postSortResult;
        private IComparer<IRecord> _comparer;

        public SortRecordCommand(BLRecSet recSet,IComparer<IRecord> comparer)
            : base(recSet)
        {
            this.recSet = recSet;
            this._comparer = comparer;
            this.ModifyInfoType = ModifyInfoType.OrderChange;
        }

        /// <summary>
        /// A repeated Execute(true) saves and sorts again from the current order instead of reusing
        /// earlier results.
        /// </summary>
        public override void Execute(bool flag)
        {
            if (flag)
            {
                _preSortResult = recSet.GetPreSortResult();
                _postSortResult = recSet.GetSortResult(_comparer);
                recSet.SortByResult(_postSortResult);
            }
            else
            {
                recSet.SortByResult(_preSortResult);
            }
        }

        /// <summary>
        /// Only the description text differs between the two directions.
        /// </summary>
        public override EditCommandInfo GetModifyInfo(bool flag)
        {
            EditCommandInfo commandInfo = new EditCommandInfo();
            if (flag)
            {
                commandInfo.OperationDescription = "Sort record by external comparer"; 
            }
            else
            {
                commandInfo.OperationDescription = "Sort record back";
            }
            return commandInfo;
        }
    }
}
