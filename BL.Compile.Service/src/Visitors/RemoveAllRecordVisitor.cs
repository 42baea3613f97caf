/*
 * Visitor that empties every visited record set by calling DelRecords from index 0 with the
 * current record count; sets that are already empty are skipped.
 */
using System.Linq;
using BL.Compile.Definitions;
using BL.Core.Interface;
using BL.Compile.Metadata;
using BL.Compile.Interface;
using System;

namespace BL.Compile.Service.Visitors
{
    class RemoveAllRecordVisitor : Visitor
    {
        public override void VisitRecSetHeader(IRecSet set)
        {
            if (set.Count() > 0)
            {
                set.DelRecords(0, set.Count());
            }
        }
    }
}
