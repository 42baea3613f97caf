/*
 * Collects, in visit order, each visited record whose recset is of Configuration type; the list is
 * never cleared and is exposed directly.
 */
using System.Collections.Generic;
using BL.Constructor.Interface;
using BL.Core.Interface;

namespace BL.Constructor.Service
{
    public class FindAllTopRecordsVisitor : Visitor
    {
         
        private List<IRecord> allTopRecords = new List<IRecord>() ;
        public List<IRecord> AllTopRecords
        {
            get
            {
                return allTopRecords; 
            }
        }
          
        public override void VisitRecord(IRecord record)
        {
            if (record.RecSet.RecSetType == SetType.Configuration)
            {
                this.allTopRecords.Add(record);
            }
        }
    }
}
