/*
 * Records, while visiting, the UUID of a record for each recset name; a later record of the same
 * set overwrites the earlier one, so one UUID per set remains.
 */
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Operations.Utility
{
    public class FindLoadedRecordsVisitor : Visitor
    {
        //{recordSetName:Records uuid}
        private Dictionary<string, string> loadedRecords = new Dictionary<string, string>();
        public Dictionary<string, string> LoadedRecords
        {
            get
            {
                return loadedRecords;
            }
        }

        public override void VisitRecord(IRecord record)
        {
            loadedRecords[record.RecSet.Name] = record.UUID;
        }


    }
    
}
