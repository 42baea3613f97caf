/*
 * Visitor that sets every visited record not already marked Loading back to Loading, writing the
 * BLRecord field directly.
 */
using BL.Core.Interface;

namespace BL.Core
{
    class ClearRecordRelationshipChangeVisitor : Visitor
    {
        public override void VisitRecord(IRecord record)
        {
            if (record.CreateRel!=CreateRelationship.Loading)
            {
                (record as BLRecord)._createRelationship=CreateRelationship.Loading;
            }
        }
    }
}
