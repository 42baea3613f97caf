/*
 * Base of the undoable edit commands, each holding its target node. Subclasses override Execute,
 * where true applies or redoes the change and false undoes it, and GetModifyInfo, which describes
 * either direction. The KnownType list lets the data contract serializer restore the listed
 * subclasses through a Command reference.
 */
using System;
using BL.Core.Interface;
using System.Runtime.Serialization;

namespace BL.Core
{
    /// <summary>
    /// description Modify Command
    /// Support Undo Redo
    /// </summary>
    [Serializable]
    [KnownType(typeof(AddRecordCommand))]
    [KnownType(typeof(DelRecordCommand))]
    [KnownType(typeof(ValidCommand))]
    [KnownType(typeof(RecordCommand))]
    [KnownType(typeof(InsertRecordCommand))]
    [DataContract(IsReference = true)]
    public class Command
    {        
        protected BLNode targetObject;

        public ModifyInfoType ModifyInfoType{get;set;}

        private ulong cmdFlag;

        public ulong CmdFlag
        {
            get { return cmdFlag; }
            set { cmdFlag = value; }
        }
        private ulong operationFlag;

        public ulong OperationFlag
        {
            get { return operationFlag; }
            set { operationFlag = value; }
        }


        public Command(BLNode tar)
        {
            targetObject = tar;
        }

        /// <summary>
        /// The default does nothing, so a plain Command is a no-op in both directions.
        /// </summary>
        public virtual void Execute(bool flag)
        { return; }

        public virtual EditCommandInfo GetModifyInfo(bool flag)
        {
            return new EditCommandInfo();
        }

        internal BLNode TargetObject
        {
            get { return targetObject; }
        }

        internal virtual void Clear()
        {

        }

    }
}
