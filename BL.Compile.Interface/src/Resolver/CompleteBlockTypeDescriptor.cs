/*
 * Callback type that receives a descriptor list, an IRecord and a record index.
 */
using System.Collections.Generic;

using BL.Core.Interface;

namespace BL.Compile.Interface.Resolver
{
    public delegate void CompleteBlockTypeDescriptor(
        List<CPRecordDescriptor> DescList,
        IRecord blRec,
        int recIndex);

}
