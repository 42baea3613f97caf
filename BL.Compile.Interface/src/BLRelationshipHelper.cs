/*
 * Callback types receiving a CP record, or a CP list entry, together with a list of BL records.
 */
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Compile.Interface
{
    public delegate void BLRelationshipSetupForCPRecord(ICPRecord cpRecord, List<IRecord> blRecords);

    public delegate void BLRelationshipSetupForCPListEntry(ICPListEntry cpListEntry, List<IRecord> blRecords);

}
