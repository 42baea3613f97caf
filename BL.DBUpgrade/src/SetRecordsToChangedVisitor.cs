using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Core.CoreProvider;

namespace BL.DBUpgrade
{
    /// <summary>
    /// Visitor that crawls the document and marks records that are "Added" or "Recreated"
    /// </summary>
    class SetRecordsToChangedVisitor : Visitor
    {
        /// <summary>
        /// Change log that collects the marked records
        /// </summary>
        private DocChangedLog changeLog;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="changeLog">Change log the marked records are added to</param>
        public SetRecordsToChangedVisitor(DocChangedLog changeLog)
        {
            this.changeLog = changeLog;
        }

        /// <summary>
        /// visit a record AND it's datasets
        /// </summary>
        /// <param name="set">Record to check</param>
        public override void VisitRecord(IRecord set)
        {
            if (set.CreateRel == CreateRelationship.Added || set.CreateRel == CreateRelationship.Recreated)
            {
                changeLog.ValueChangeRecords.Add((set).UUID, (set));
            }

            base.VisitRecord(set); //visit default bitsets
        }
    }
}
