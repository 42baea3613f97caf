using BL.Core.Interface;
using System.Collections.Generic;

namespace BL.DBNodeOperation
{
    /// <summary>
    /// FindAllSubRecordVisitor
    /// </summary>
    class FindAllSubRecordVisitor : Visitor
    {
        Dictionary<string, IRecord> allSubRecords = new Dictionary<string, IRecord>();

        /// <summary>
        /// All sub records
        /// </summary>
        public Dictionary<string, IRecord> AllSubRecords
        {
            get
            {
                return this.allSubRecords;
            }
        }

        /// <summary>
        /// Visit record
        /// </summary>
        /// <param name="record">IRecord interface</param>
        public override void VisitRecord(IRecord record)
        {
            //Exclude not sub record
            if (record.CreateRel == CreateRelationship.NOT_SUB_REC)
            {
                return;
            }

            this.allSubRecords.Add(record.UUID, record);
        }
    }

}
