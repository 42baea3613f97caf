/*
 * Undoable command that switches a field's UseMVODefault flag. The previous value is read when the
 * command is built, Execute(true) applies the new value and Execute(false) restores the old one,
 * both through IFieldHelper.SetMVODefaultInternal.
 */
using System;
using System.Globalization;

using BL.Core.Interface;
using System.Runtime.Serialization;

namespace BL.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    internal class UseMVODefaultCommand : Command
    {
        private bool oldValue;
        private bool newValue;

        public UseMVODefaultCommand(BLNode field, bool newValue)
            : base(field)
        {
            this.newValue = newValue;
            // Captured at construction, so undo restores the value the field had when the command
            // was created, even if it changed before Execute.
            this.oldValue = (field as IField).UseMVODefault;
            this.ModifyInfoType = ModifyInfoType.ValueChange;
        }

        public override void Execute(bool flag)
        {
            if (flag)
            {
                (targetObject as IFieldHelper).SetMVODefaultInternal(newValue);
                return;
            }
            (targetObject as IFieldHelper).SetMVODefaultInternal(oldValue);
        }

        public override EditCommandInfo GetModifyInfo(bool flag)
        {
            EditCommandInfo info = new EditCommandInfo();
            if (flag)
            {
                info.OperationDescription = string.Format(CultureInfo.InvariantCulture, "MVO Default:{0}", newValue);
            }
            else
            {
                info.OperationDescription = string.Format(CultureInfo.InvariantCulture,"MVO Default :{0}", oldValue);
            }
            info.TagNode = targetObject;
            // The as cast leaves TagRecord null when the field's parent is not a record.
            info.TagRecord = targetObject.Parent as IRecord;
            return info;
        }
    }
}
