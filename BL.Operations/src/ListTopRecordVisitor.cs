/*
 * Gathers, during a visitor walk, only the records whose owning record set has the Top set type,
 * keeping visit order in TopRecords and skipping all other records.
 */
namespace BL.Operations
{
    using System.Collections.Generic;
    using BL.Core.Interface;
    public class ListTopRecordVisitor : Visitor
    {
        private List<IRecord> topRecords = new List<IRecord>();

        public List<IRecord> TopRecords
        {
            get { return this.topRecords; }
        }

        public override void VisitRecord(IRecord record)
        {
            if (record.RecSet.RecSetType == SetType.Top)
            {
                this.topRecords.Add(record);
            }
        }
    }
}
