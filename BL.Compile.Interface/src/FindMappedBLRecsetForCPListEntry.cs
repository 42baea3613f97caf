/*
 * Delegate type that maps one ICPListEntry within an IBLDocument to a list of BLRecordDescriptor.
 */
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Compile.Interface
{
    public delegate List<BLRecordDescriptor> FindMappedBLRecsetForCPListEntry(ICPListEntry cpLstEntry, IBLDocument blDoc);

}
