/*
 * Visitor that returns every visited node to its initial status through Reset2InitStatus.
 */
using BL.Core.Interface;

namespace BL.Core
{
    class ResetToBeginLoadVisitor : SameOperationVisitor
    {
       

        protected override void SameOperation(INode node)
        {
            (node as BLNode).Reset2InitStatus();
        }
    }
}
