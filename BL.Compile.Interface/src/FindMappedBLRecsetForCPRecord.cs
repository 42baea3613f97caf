/*
 * Delegate type that maps one ICPRecord within an IBLDocument to a list of BLRecordDescriptor.
 */
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Compile.Interface
{
    public delegate List<BLRecordDescriptor> FindMappedBLRecsetForCPRecord(ICPRecord cpRec, IBLDocument blDoc);

}
