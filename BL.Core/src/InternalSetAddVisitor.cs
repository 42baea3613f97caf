/*
 * Fills record sets with their default records: for each set visited it appends DefaultNum copies
 * of the set's template record, each with cleared values, a new sequential UUID and the set as its
 * parent.
 */
namespace BL.Core
{
    using BL.Core.Interface;
    using Pritatro.CommonCPS.Server.EntityModel;

    class InternalSetAddVisitor : Visitor
    {
        public override void VisitRecSet(IRecSet set)
        {
            BLRecSet blRecSet = set as BLRecSet;
            int defaultNum = blRecSet.DefaultNum;
            for (int i = 0; i < defaultNum; i++)
            {
                BLRecord record = (set as BLRecSet).defRecord.Clone() as BLRecord;
                RecSetOperation.ClearValueOfNewRecord(record);
                record.UUID = UuidOP.NewSqeuentialGuid().ToString();
                record._createRelationship = CreateRelationship.RecordSet;
                record.RecNum = blRecSet.TotalNum;
                record.Parent = blRecSet;
                blRecSet.recArray.Add(record);

                // internal call set add, it shouldn't list all default.
                using (Visitor visitor = new InternalSetAddVisitor())
                {
                    // Visiting the new record with a fresh visitor gives record sets reached from
                    // it their own default records in turn.
                    record.Accept(visitor);
                }
            }
        }
    }
}
