/*
 * Undoable change of one typed field value. The constructor captures the value to write plus the
 * field's current value and undo additional information. Execute(true) writes the new value and
 * Execute(false) restores the old one with its saved information. Information for the new state is
 * captured on the first undo and reapplied on every later redo.
 */
using System;
using System.Collections;

using System.Xml.Serialization;

using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.BusinessContracts.Constraints;

using System.Runtime.Serialization;

namespace BL.Core
{
    /// <summary>
    /// description Modify Command
    /// Support Undo Redo
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType("GetTypes")]
    public class ModifyCommand<T> : Command where T : IComparable<T>
    {
        /// <summary>
        /// Named by the KnownType attribute so the data contract serializer can resolve this closed
        /// generic type.
        /// </summary>
        static Type[] GetTypes()
        {
            Type[] types = new Type[] { typeof(ModifyCommand<T>) };

            return types;
        }
        public ModifyCommand(BLField<T> field, T newValue)
            : base(field)
        {
            this.newValue = newValue;

            // The old value and information are read here, so the command must be built before the
            // field changes.
            oldValue = field.InternalValue;
            oldInfo = field.GetUndoAdditionalInfor();
            ModifyInfoType = ModifyInfoType.ValueChange;            
        }

        T newValue;
        T oldValue;
        ArrayList oldInfo;
        ArrayList newInfo;

        
        public override void Execute(bool flag)
        {
            if (flag)
            {
                (TargetObject as BLField<T>).InternalValue= newValue;


                // For a reference field whose new value is a unique record identifier, set while a
                // passive or active value setter is being checked, the reference set type is
                // pinned when exactly one original available set type exists.
                if (targetObject is IRefField &&
                       newValue != null && ((newValue.ToString()).IsUnqiueRecordIdentifier())
                   )
                {
                    BLRefField refF = targetObject as BLRefField;
                    if (refF.ConManager.LastConsMethodInfo != null) //null for companion activeValue set without fl table 
                    {
                        if ((refF.ConManager.LastConsMethodInfoCheckProperty == "PassiveValueSetter") ||
                              (refF.ConManager.LastConsMethodInfoCheckProperty == "ActiveValueSetter")
                            )
                        {
                            if (refF.AvaiRefSetTypeLstOriginal != null)
                            {
                                if (refF.AvaiRefSetTypeLstOriginal.Count == 1)
                                {
                                    refF.CurReferSetType = refF.AvaiRefSetTypeLstOriginal[0];
                                }

                            }
                        }
                    }
                }

                // newInfo is null until the first undo, so the first execution writes only the
                // value.
                if (newInfo != null)
                {
                    (TargetObject as BLField<T>).RestoreUndoAdditionalInfor(newInfo);
                }
            }
            else
            {
                // Captured once, before the old state is restored, so redo can reapply the state
                // that existed after the first execution.
                if (newInfo == null)
                {
                    newInfo = (TargetObject as BLField<T>).GetUndoAdditionalInfor();
                }
                (TargetObject as BLField<T>).InternalValue = oldValue;
                (TargetObject as BLField<T>).RestoreUndoAdditionalInfor(oldInfo);
            }
        }

        public override EditCommandInfo GetModifyInfo(bool flag)
        {
            EditCommandInfo info = new EditCommandInfo();
            string oldValueStr=string.Empty;
            string newValueStr=string.Empty;
            if (oldValue != null)
            {
                oldValueStr = oldValue.ToString();
            }
            if (newValue != null)
            {
                newValueStr = newValue.ToString();
            }
            if (flag)
            {                
                info.OperationDescription = "Modify  from \"" + oldValueStr + "\" to \"" + newValueStr +"\"";
            }
            else
            {                
                info.OperationDescription = "Modify  from \"" + newValueStr + "\" to \"" + oldValueStr + "\"";
            }

            info.TagRecord = this.targetObject.Parent as IRecord;
            info.TagNode = this.targetObject;
            info.OldValue = oldValueStr;
            info.NewValue = newValueStr;
            info.OldInfo = oldInfo;
            info.NewInfo = newInfo;

            return info;
        }


        internal ModifyCommand<T> GetReverseCommand()
        {

            // The constructor reads oldValue and oldInfo from the field at call time, then
            // oldValue is swapped to this command's new value and newInfo to this command's old
            // info. For old 5, new 7 and info I0, the reverse writes 5 with I0, and its undo
            // writes 7 with the information present when it was built.
            ModifyCommand<T> s = new ModifyCommand<T>(TargetObject as BLField<T>, oldValue);

            s.oldValue = newValue;
            s.newInfo = oldInfo;

            return s;
        }
    }
}
