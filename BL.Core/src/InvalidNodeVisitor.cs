/*
 * Visitor that adds every visited node whose UIValid is false to a caller-owned HashSet, where a
 * node seen twice is stored once.
 */
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Core
{
    internal class InvalidNodeVisitor : SameOperationVisitor
    {
        HashSet<INode> invalidNodes;


        internal InvalidNodeVisitor(HashSet<INode> inputInvalidNodes)
        {
            invalidNodes = inputInvalidNodes;
        }

        protected override void SameOperation(INode node)
        {

            if (node.UIValid)
            {
                return;
            }
            invalidNodes.Add(node);
        }

    }
}
