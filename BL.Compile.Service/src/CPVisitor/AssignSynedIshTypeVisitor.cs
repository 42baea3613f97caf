/*
 * Walks codeplug block types and flags each block as a syned record when its IshItemType appears
 * in the list given at construction. VisitBlockType hands the context back unchanged, so the walk
 * continues with the same context.
 */
using BL.Compile.Core.Ish;
using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;
using System.Collections.Generic;

namespace BL.Compile.Service.CPVisitor
{
    internal class AssignSynedIshTypeVisitor : CPAVisitor
    {
        private List<int> synedIshTypeList;
        private Codeplug codeplug;

        internal AssignSynedIshTypeVisitor(Codeplug codeplug, List<int> synedIshTypes)
        {
            this.synedIshTypeList = synedIshTypes;
            this.codeplug = codeplug;
        }

        public override object VisitBlockType(ICPBlockType blk, object context)
        {
            if (synedIshTypeList.Contains(blk.IshItemType))
            {
                blk.IsSynedRecord = true;
            }

            return context;
        }
    }
}
