/*
 * Delegate type that takes two descriptor lists, a record and an index, plus a
 * CompleteBlockTypeDescriptor callback that accepts a list, record and index.
 */
using System.Collections.Generic;

using BL.Core.Interface;

namespace BL.Compile.Interface.Resolver
{
    public delegate void AddBlockTypeList(
        List<CPRecordDescriptor> cpRecDescList,
        List<CPRecordDescriptor> DescList,
        IRecord blRec,
        int index,
        CompleteBlockTypeDescriptor callback);
}
