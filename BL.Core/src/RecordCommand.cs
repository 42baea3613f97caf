/*
 * Undoable record commands: an abstract base that takes the target node, and a move command that
 * shifts a run of records within a record set. Execute(true) applies the move, and Execute(false)
 * reverses it by moving the same run back from its new start. ModifyInfoType classifies the change
 * a command records.
 */
namespace BL.Core
{
    using System;
    using System.Runtime.Serialization;
    using BL.Core.Interface;

    #region BL.Core

    [Serializable]
    internal abstract class RecordCommand : Command
    {
        public RecordCommand(BLNode tar)
            : base(tar)
        {

        }
    }

    [Serializable]
    [DataContract(IsReference = true)]
    class MoveRecordCommand : RecordCommand
    {
        BLRecSet recSet;

        int startRecNum;

        int num;

        int offset;

        public MoveRecordCommand(BLRecSet recSet, int index, int count,int offset)
            : base(recSet)
        {
            this.recSet = recSet;
            this.startRecNum = index;
            this.num = count;
            this.offset = offset;
            ModifyInfoType = ModifyInfoType.OrderChange;
        }

        /// <summary>
        /// Undo example: moving 2 records from index 3 by offset 4 lands them at 7, and undo moves
        /// 2 records from 3 + 4 = 7 by -4, back to 3.
        /// </summary>
        public override void Execute(bool flag)
        {
            if (flag)
            {
                recSet.MoveRecordInternal(startRecNum, num, offset);
            }
            else
            {
                recSet.MoveRecordInternal(startRecNum + offset, num, -offset);
            }
        }

        public override EditCommandInfo GetModifyInfo(bool flag)
        {
            EditCommandInfo info;
            info = new EditCommandInfo();
            if (flag)
            {
                info.OperationDescription = "Move record " + this.startRecNum + " with Offset " + offset;
            }
            else
            {
                info.OperationDescription = "Move record " + this.startRecNum + " with Offset " + (-offset);
            }
            return info;
        }
    }

    public enum ModifyInfoType
    {
        None,
        ValueChange,
        AddRecords,
        DelRecords,
        OrderChange
    }

    #endregion
}
