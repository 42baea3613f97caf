/*
 * Visitor that assigns one document to every visited node. For a record set it also calls
 * BLRecSet's own SetDocument and sets the document on its DefRecord.
 */
using BL.Core.Interface;

namespace BL.Core
{
    class SetNodeDocumentVisitor : SameOperationVisitor
    {
        private IBLDocumentHelper _docBase;

        public SetNodeDocumentVisitor(IBLDocumentHelper docBase)
        {
            // A null docBase leaves _docBase null, so nodes are given a null document.
            if (docBase != null)
            {
                _docBase = docBase;
            }
        }

        protected override void SameOperation(INode node)
        {
            BLNode n = node as BLNode;
            n.SetDocument(_docBase);
            
            if (node is BLRecSet)
            {
                BLRecSet rs = node as BLRecSet;
                rs.SetDocument(_docBase);
                if (rs.DefRecord != null)
                {
                    (rs.DefRecord as BLRecord).SetDocument(_docBase);
                }                
            }

        }
    }
}
