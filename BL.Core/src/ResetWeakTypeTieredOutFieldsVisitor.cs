/*
 * Visitor that resets each weak-type tiered-out field whose document is currently in use.
 */
using BL.Core.Interface;

namespace BL.Core
{
    class ResetWeakTypeTieredOutFieldsVisitor : Visitor
    {
        
        public override void VisitField(IField a)
        {

            if (a.IsWeakTypeTieredOut && (a as BLNode).IsCurDocumentUsed)
            {
                a.Reset();
            }
        }
    }
}
