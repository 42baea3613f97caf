/*
 * Undoable change of a node's validity flag and its error message. Execute(true) applies the new
 * flag and error, and Execute(false) restores the old ones, writing error and flag in reverse
 * order so undo mirrors redo. The description reports the flag being moved to, and ModifyInfoType
 * is None.
 */
using System;
using BL.Core.Interface;
using System.Globalization;
using System.Runtime.Serialization;

namespace BL.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    class ValidCommand : Command
    {
        bool oldValue;
        bool newValue;
        /// <summary>
        /// Both messages are NonSerialized, so binary serialization drops them and a restored
        /// command writes null errors.
        /// </summary>
        [NonSerialized]
        private CPSMessage _oldInvalidError;
        [NonSerialized]
        private CPSMessage _newInvalidError;
        public ValidCommand(BLNode node, bool oldValue, bool newValue, CPSMessage oldInvalidError, CPSMessage newInvalidError)
            : base(node)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
            _oldInvalidError = oldInvalidError;
            _newInvalidError = newInvalidError;
            base.ModifyInfoType = ModifyInfoType.None;
        }
        public override void Execute(bool flag)
        {
            if (flag)
            {
                this.targetObject.Valid = this.newValue;
                this.targetObject.InvalidError = _newInvalidError;
            }
            else
            {
                this.targetObject.InvalidError = _oldInvalidError;
                this.targetObject.Valid = this.oldValue;
            }
        }


        public override EditCommandInfo GetModifyInfo(bool flag)
        {
            EditCommandInfo info = new EditCommandInfo();
            if (flag)
            {
                info.OperationDescription = string.Format(CultureInfo.InvariantCulture, "Validate:{0}", this.newValue);
            }
            else
            {
                info.OperationDescription = string.Format(CultureInfo.InvariantCulture, "Validate:{0}", this.oldValue);
            }

            // The parent record is tagged only when the target's parent is an IRecord; otherwise
            // the tag is null.
            info.TagRecord = this.targetObject.Parent as IRecord;


            return info;
        }
    }
}
