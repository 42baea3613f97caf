/*
 * Validates each node passed to SameOperation through that node's constraint manager, either
 * immediately or deferred. It also reinitializes the key-field manager of each record set when its
 * header is visited.
 */
namespace BL.Core
{
    using BL.Core.Interface;

    internal class ValidateVisitor : SameOperationVisitor
    {
        bool validImmediate = true;

        public ValidateVisitor(bool validImmediate)
        {
            this.validImmediate = validImmediate;
        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            //update keyFieldsMgr
            (set as BLRecSet).SetKeyFieldsMgr.ReInitializeSetKeyManagerIfHas(set as BLRecSet);
        }

        protected override void SameOperation(INode node)
        {
            Validate(node);
        }

        /// <summary>
        /// Nodes without a constraint manager are skipped; validImmediate chooses
        /// ValidCheckImmediate over WillValidCheck, and both get null as their second argument.
        /// </summary>
        private void Validate(INode node)
        {
            BLNode refNode = node as BLNode;
            if (refNode.ConManager != null)
            {
                if (this.validImmediate)
                    refNode.ConManager.ValidCheckImmediate(refNode, null);
                else
                    refNode.ConManager.WillValidCheck(refNode, null);
            }
        }
    }
}
