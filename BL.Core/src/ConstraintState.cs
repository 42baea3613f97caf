/*
 * State classes for a ConstraintManager's validation; each one holds the manager and works on its
 * queue and its current node pair. ConEnableState queues validations or runs them at once, drains
 * the queue in CheckConstraints, and on Suspend replaces itself with a ConSuspendState.
 * ConDisableState only passes the manager to AbstractConState and overrides nothing.
 */
using System;
using Pritatro.Common.CustomException;
using BL.Utility;

namespace BL.Core
{
    [Serializable]
    public class ConDisableState : AbstractConState
    {
        public ConDisableState(ConstraintManager cm)
            : base(cm)
        {
        }
    }

    [Serializable]
    public class ConEnableState : AbstractConState
    {
        public ConEnableState(ConstraintManager cm)
            : base(cm)
        {
        }

        public override void Suspend()
        {
            cm.SetState(new ConSuspendState(cm));
        }

        public override void WillValidCheck(BLNode node, BLNode tigger)
        {
            cm.Enqueue(node, tigger);
        }

        public override void ValidCheckImmediate(BLNode node, BLNode tigger)
        {
            cm.curValidNodePair = new System.Collections.Generic.KeyValuePair<BLNode, BLNode>(node, tigger);
            this.CheckCurrentNode();
        }

        public override bool IsPendingChecking()
        {
            if (cm.IsConsEmpty() == false)
                return true;
            return false;
        }

        /// <summary>
        /// Pairs are taken one at a time and the queue is tested again after each check, so pairs
        /// enqueued during a validation are handled in the same call. The queue's capacity is
        /// trimmed once at the end, and only if at least one pair was processed.
        /// </summary>
        public override void CheckConstraints()
        {
            bool needTrimExcessCapacity = false;

            while (cm.IsConsEmpty() == false)
            {
                needTrimExcessCapacity = true;
                while (cm.IsConsEmpty() == false)
                {
                    cm.curValidNodePair = cm.Dequeue();
                    CheckCurrentNode();
                }
            }
            if (needTrimExcessCapacity)
            {
                cm.TrimExcessCapacity();
            }
        }

        /// <summary>
        /// A null node throws before the try block, so the current pair is not reset in that case.
        /// Exceptions from ValidCheck are logged as BC2014 and rethrown only in test mode;
        /// EndValidate and the reset to NullValidNodePair run either way.
        /// </summary>
        private void CheckCurrentNode()
        {
            BLNode curNode = cm.curValidNodePair.Key;
            if (curNode == null)
            {
                throw new CommonException(CommonErrorCode.FDSRemoveBLError, "Document error");
            }
            try
            {
                cm.BeginValidate(curNode);
                curNode.ValidCheck();
            }
            catch (Exception e)
            {
                LogManager.GetLogger("Core_Logger").Error(e, "BC2014, Validate error for {0}", curNode.FullPath);
                if (curNode.Document.IsTestMode)
                {
                    throw;
                }
            }
            finally
            {
                cm.EndValidate();
                cm.curValidNodePair = ConstraintManager.NullValidNodePair;
            }
        }
    }
}
