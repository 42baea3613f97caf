/*
 * Visitor that saves each record's current RecNum into _LoadRecNum, the baseline
 * RecordOrderChangeVisitor compares against.
 */
using BL.Core.Interface  ;

namespace BL.Core
{
    class RecordOrderBackUpVisitor : Visitor
    {
        public override void VisitRecord(IRecord set)
        {
           var recordImpl=set as BLRecord;
           recordImpl._LoadRecNum = set.RecNum;
         
        }
    }
}
