/*
 * Delegate type that maps to CPRecordDescriptor lists; despite its name, cpRec is an IRecord and
 * blDoc is an ICPDocument.
 */
using System.Collections.Generic;
using BL.Core.Interface;


namespace BL.Compile.Interface
{
    public delegate List<CPRecordDescriptor> FindMappedCPStructureForBLRecord(IRecord cpRec, ICPDocument blDoc);

}
