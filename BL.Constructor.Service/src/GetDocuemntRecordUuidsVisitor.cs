/*
 * Gathers the UUID of each visited record that is not virtual, in visit order; read RecordsUuids
 * after Accept.
 */
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Constructor.Service
{
    public class GetDocuemntRecordUuidsVisitor : Visitor
    {
        List<string> recordsUuids = new List<string>();


        public List<string> RecordsUuids
        {
            get { return recordsUuids; }
        }

        public override void VisitRecord(IRecord record)
        {
            if (!record.IsVirtual)
            {
                recordsUuids.Add(record.UUID);
            }
        }
    }
}
