/*
 * Undoable command that adds a batch of records to a record set. Execute(true) hands the stored
 * records, reset actions and ignored-field list to AddRecordInternal. Execute(false) removes them
 * through DelRecordInternal and keeps the array it returns, so a later redo re-adds exactly what
 * the undo removed.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

using BL.Core.Interface;
using System.Runtime.Serialization;

namespace BL.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    class AddRecordCommand : RecordCommand
    {
        BLRecSet recSet;
        int num;
        BLRecord[] records;
        AppendResetOperation _resetActions;
        IList<string> _ignoreResetFieldList;
        public AddRecordCommand(BLRecSet recSet, BLRecord[] newRecords, AppendResetOperation resetActions,IList<string> ignoreFieldList)
            : base(recSet)
        {
            this.recSet = recSet;
            records = newRecords;
            // The count is fixed at construction, so descriptions keep the original number even
            // after an undo replaces the records array.
            num = newRecords.Length;
            ModifyInfoType = ModifyInfoType.AddRecords;
            _resetActions = resetActions;
            _ignoreResetFieldList = ignoreFieldList;
        }
        public override void Execute(bool flag)
        {
            if (flag)
            {

                recSet.AddRecordInternal(records, _resetActions,_ignoreResetFieldList);
            }
            else
            {
                records = recSet.DelRecordInternal(records);
            }
        }
        public override EditCommandInfo GetModifyInfo(bool flag)
        {
            EditCommandInfo info = new EditCommandInfo();
            if (flag)
            {
                info.OperationDescription = "Add " + num + "records ";
            }
            else
            {
                info.OperationDescription = "Delete " + num + "records ";
            }

            info.SetType = recSet.Name;

            info.TagRecords = records;

            return info;
        }
    }
}
