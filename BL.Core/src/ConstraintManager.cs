using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using System.Xml.Serialization;
using BL.Core.Properties;
using BLL;
using BLL.LchCheckExtension;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Collections.Concurrent;
using BL.Core.Interface;

namespace BL.Core
{
    [AttributeUsage(AttributeTargets.Property)]
    sealed class ConstraintAttribute : Attribute
    {
        public ConstraintAttribute(string conTarget)
        {
            ConTarget = conTarget;
        }

        public string ConTarget
        {
            get;
            set;
        }
    }

    [DataContract(IsReference = true)]
    [Serializable]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass",
                     Justification = "Refactoring")]
    public class ConstraintManager
    {
        internal ValidationMode ConsValidationMode;
        internal ConsMethodInfo LastConsMethodInfo
        {
            get { return lastConsManager.LastConsMethodInfo; }           
        }

        internal bool FlagConsLogicAccessMVODefaultFields
        {
            get { return lastConsManager.FlagForAccessMVODefaultField; }
            set { lastConsManager.FlagForAccessMVODefaultField = value; }
        }


        private IConsChecking _consChecking;

        public IConsChecking ConsChecking
        {
            get { if (_consChecking == null) { _consChecking = new ConsChecking(); } return _consChecking; }

        }

        internal BLNode checkNode
        {
            get
            {
                return lastConsManager.LastCheckNode;
            }
        }

        internal string LastConsMethodInfoCheckProperty
        {
            get
            {
                return lastConsManager.LastConsMethodInfoCheckProperty;
            }
        }

        /// <summary>
        /// Last cons's info.
        /// </summary>
        [DataMember]
        internal LastConsManager lastConsManager = new LastConsManager();

        [DataMember]
        AbstractConState state;

        bool isChecking;

        public KeyValuePair<NodeEventDelegate, INode> curValidHandler;

        public NormalNodeQueue normalNodeQueue
        {
            get
            {
                if (_normalNodeQueue == null)
                {
                    _normalNodeQueue = new NormalNodeQueue();
                }
                return _normalNodeQueue;
            }
        }
        NormalNodeQueue _normalNodeQueue;

        internal static readonly KeyValuePair<BLNode, BLNode> NullValidNodePair
            = new KeyValuePair<BLNode, BLNode>(null, null);

        public KeyValuePair<BLNode, BLNode> curValidNodePair = NullValidNodePair;

        /// <summary>
        /// Number to disable dependency registration.
        /// </summary>
        private int disableDepReg = 0;

        public ConstraintManager()
        {
            state = new ConDisableState(this);
        }

        /// <summary>
        /// Adds one node into the queue to wait for checking.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="tigger"></param>
        public void WillValidCheck(BLNode node, BLNode tigger)
        {
            if (ShouldValidCheck(node, tigger))
                state.WillValidCheck(node, tigger);
        }


        /// <summary>
        /// Checks the node immediately.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="tigger"></param>
        public void ValidCheckImmediate(BLNode node, BLNode tigger)
        {
            if (isChecking)
            {
                isChecking = false;
                throw new CommonException(BL.Core.Interface.CPSErrorMessageProvider.InvalidImmediateCheck, "ValidCheckImmediate");
            }
            try
            {
                isChecking = true;
                state.ValidCheckImmediate(node, tigger);
            }
            finally
            {
                isChecking = false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the cons is running or not.
        /// </summary>
        public bool IsConstraintRunning
        {
            get { return CurrentObj != null; }
        }

        public INode CurTriggerNode
        {
            get
            {
                if (IsConstraintRunning)
                    return curValidNodePair.Value;
                return null;
            }
        }


        /// <summary>
        ///  Gets a value indicating whether the running cons checks the node that triggered it.
        /// </summary>
        public bool IsSelfValidating
        {
            get { return (IsConstraintRunning && curValidNodePair.Key == curValidNodePair.Value); }
        }

        /// <summary>
        /// Get value to indicate if ANY cons is running, p.s. it may be child fields  cons or  grand child's cons
        /// </summary>
        public BLNode CurrentObj
        {
            get { return curValidNodePair.Key; }
        }

        /// <summary>
        /// Disable the cons.
        /// </summary>
        public void Disable()
        {
            state.Disable();
        }

        /// <summary>
        /// Enable the cons.
        /// </summary>
        public void Enable()
        {
            state.Enable();
        }

        /// <summary>
        /// Suspend cons.
        /// </summary>
        public void Suspend()
        {
            state.Suspend();
        }

        /// <summary>
        /// Check if it is in ConSuspendState.
        /// </summary>
        public bool IsSuspended
        {
            get
            {
                return state is ConSuspendState;
            }
        }

        public void Resume()
        {
            state.Resume();
        }








        /// <summary>
        /// Is there any cons in the queue left behind?
        /// </summary>
        /// <returns></returns>
        public bool IsPendingChecking()
        {
            return state.IsPendingChecking();
        }

        /// <summary>
        /// Do cons.
        /// </summary>
        public void CheckConstraints()
        {

            if (isChecking == false)
            {
                isChecking = true;
                try
                {
                    state.CheckConstraints();
                }
                finally
                {
                    isChecking = false;
                }
            }
        }

        public bool IsDisableDepReg
        {
            get
            {
                if (disableDepReg > 0)
                {
                    return true;
                }
                if (this.LastConsMethodInfoCheckProperty == "ActiveValueSetter" && LastConsMethodInfo.TriggerNames != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Disable to register the dependency when passive cons try to read field it doesn't have reference to.
        /// </summary>
        public void DisableDepReg()
        {
            if (IsConstraintRunning || IsValidHandlerRunning)
            {
                disableDepReg++;
            }
        }

        /// <summary>
        /// Enable the dependencey registration, when the cons exit, it will be reset.
        /// </summary>
        public void EnableDepReg()
        {
            if (IsConstraintRunning || IsValidHandlerRunning)
            {
                disableDepReg--;
            }
        }

        internal void TrimExcessCapacity()
        {
            normalNodeQueue.TrimExcessCapacity();
        }

      
        /// <summary>
        /// True when the valid handler is in execution.
        /// </summary>
        bool IsValidHandlerRunning
        {
            get { return curValidHandler.Key != null; }
        }

        void ResetDisableDepReg()
        {
            disableDepReg = 0;
        }

        internal void Enqueue(BLNode node,BLNode tigger)
        {
            normalNodeQueue.Enqueue(node,tigger);
        }

        internal KeyValuePair<BLNode, BLNode> Dequeue()
        {
            return normalNodeQueue.Dequeue();
        }


        internal void BeginValidate(BLNode currentObj)
        {

        }

        internal void EndValidate()
        {
            if (IsDisableDepReg)
            {
                this.ResetDisableDepReg();
            }
        }

        #region AC5 cons code

        internal bool IsConsEmpty()
        {
            return normalNodeQueue.IsEmpty();
        }

        internal void Clear()
        {
            normalNodeQueue.Clear();
        }

        bool ShouldValidCheck(BLNode node, BLNode tigger)
        {
            if (IsConstraintRunning == false && IsSuspended == false)
                return true;
            return normalNodeQueue.IsCheckingOrInQueue(node, tigger, curValidNodePair);
        }

        internal void SetState(AbstractConState state)
        {
            this.state = state;
        }



        #endregion

    }
}
