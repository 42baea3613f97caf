/*
 * Visitor that calls AppendRecordsWiChildSet with each visited set's MinNum.
 */
using BL.Core.Interface;

namespace BL.Core
{
    class CreateInnerDefaultRecordsVisitor : Visitor
    {
        public override void VisitRecSet(IRecSet set)
        {
            set.AppendRecordsWiChildSet(set.MinNum);
        }
    }
}
