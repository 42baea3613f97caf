/*
 * Visitor that gathers every visited record whose CreateRel is not Loading, the same test
 * ClearRecordRelationshipChangeVisitor uses. The list keeps growing across visits of one instance.
 */
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Core
{
    class FindRecordRelationshipChangeVisitor : Visitor
    {
        
        private IList<IRecord> _lstAddRecords = new List<IRecord>();
        public IList<IRecord> LstAddRecords
        {
            get
            {
                return _lstAddRecords;
            }
        }
        public override void VisitRecord(IRecord record)
        {
            if (record.CreateRel!=CreateRelationship.Loading)
            {
                _lstAddRecords.Add(record);
            }
        }
    }
}
