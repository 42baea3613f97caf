/*
 * Gathers every record reached by a visitor walk into AllRecords in visit order; the list is never
 * cleared, so reusing one instance accumulates records across walks.
 */
namespace BL.Operations
{
    using System.Collections.Generic;
    using BL.Core.Interface;
    public class ListAllRecordVisitor : Visitor
    {
        private List<IRecord> allRecords = new List<IRecord>();

        public List<IRecord> AllRecords
        {
            get { return this.allRecords; }
        }

        public override void VisitRecord(IRecord record)
        {
            this.allRecords.Add(record);
        }
    }
}
