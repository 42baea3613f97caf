/*
 * Visitor that leaves every visited record set with exactly one record.
 */
using System.Diagnostics;
using System.Linq;
using BL.Compile.Definitions;
using BL.Core.Interface;
using BL.Compile.Metadata;
using BL.Compile.Interface;
using System;

namespace BL.Compile.Service.Visitors
{
    class CreateDefaultRecordVisitor : Visitor
    {
        public override void VisitRecSetHeader(IRecSet set)
        {
            // When there is more than one record, all are deleted rather than trimmed, so no
            // existing record data is kept. Example: three records become none, and one new record
            // is then added below.
            if (set.Count() > 1)
            {
                Trace.WriteLine("structure config exceed 1 record. " + set.FullName);

                // delete the records;
                set.DelAllRecords();
            }

            if (set.Count() == 0)
            {
                // An empty set gets one record appended, without child sets.
                set.AppendRecordWoChildSet();
                Trace.WriteLine("Add one Record : " + set.Last().FullName);
            }
        }
    }
}
