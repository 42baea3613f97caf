namespace BL.Core.Visitors
{
    using BL.Core.Interface;
    using System.Collections.Generic;

    /// <summary>
    /// Provides a method for extracting all records from a spec. It will traverse 
    /// all nodes as long as they are records.
    /// </summary>
    public class ListAllRecordVisitor : Visitor
    {
        List<IRecord> allRecords = new List<IRecord>();

        public List<IRecord> AllRecords
        {
            get
            {
                return this.allRecords;
            }
        }

        public override void VisitRecord(IRecord record)
        {
            this.allRecords.Add(record);
        }
    }
}
