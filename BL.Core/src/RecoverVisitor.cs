/*
 * Visitor that clears IsDeleted on every visited node, undeleting a whole subtree, and leaves
 * nodes that are not deleted untouched.
 */
using BL.Core.Interface;

namespace BL.Core
{
    class RecoverVisitor : SameOperationVisitor
    {
        protected override void SameOperation(INode node)
        {
            Recover(node);
        }

        private static void Recover(INode node)
        {
            BLNode dn = node as BLNode;

            if (dn.IsDeleted)
                dn.IsDeleted = false;
        }
    }
}
