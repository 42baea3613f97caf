/*
 * Carries the working state for one Ish item: its type, partition, block layout and partition I/O
 * provider, plus the offsets and the entry, header and listlet counters that the code handling the
 * item updates as it goes.
 */
namespace BL.Compile.Core
{
	using BL.Compile.Core.Ish;
    using BL.Compile.Core.Ish.Layouts;
    using BL.Compile.Core.Utility;
    using BL.Compile.Interface.DataContract;

    internal class IshItemContext : ItemContext
    {
        internal IshType ishType;
        internal Partition partition;
        internal long ishItemBeginPosition;
        internal PartitionIOProvider ioProvider;
        internal StructureLayout blkLayout;
        internal long dataAreaOffset;
        internal long hdaOffset;
        internal int headerRecordsCount;
        internal long ledaOffset;
        internal long elhStandardFieldsOffset;
        internal long entryOffsetCursor;
        internal int listletsRequired;
        internal int listletRecordsCount;
        internal int remainingEntryCount;
        internal int totalEntryCount;
        internal int itemDataSize;
        internal bool IsWritingListLet = false;
        internal bool IsCompositeBlock = true;

        /// <summary>
        /// Partition and block layout are derived from the type once here; offsets and counters
        /// start at zero, IsWritingListLet at false and IsCompositeBlock at true.
        /// </summary>
        internal IshItemContext(IshType ishType)
        {
            this.ishType = ishType;
            this.partition = IshItemHelper.GetIshTypePartition(ishType);
            this.blkLayout = Utilities.GetIshTypeLayout(ishType);
        }
    }
}
