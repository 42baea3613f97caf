/*
 * Declares the CP handler contracts. ICPHandler carries the shared pack/unpack context, logging,
 * checksum and byte-order settings. ICPReader adds the reading steps for CP and block headers,
 * body fields and tailers. IISHItemHandler covers packing ISH items and lists and computing their
 * sizes and counts.
 */
using BL.Compile.Interface;
using BL.Compile.Core.Utility;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Layouts;

namespace BL.Compile.Core.CPHandler
{
    interface ICPHandler
    {
        PackUnpackContext Context { get; set; }
        LogHelper logHelper { get; set; }
        CPLayout_Standard Standard { get; }
        bool ValidateChecksum { get; set; }
        bool IsBigEndian { get; set; }
    }
    interface ICPReader : ICPHandler
    {
        void ReadCPHeader();
        void ReadBlockHeader();
        void BeginReadBlockBody();
        void ReadBlockBodyField();
        void EndReadBlockBody();
        void ReadBlockTailer();
        void ReadCPTailer();
    }

    /// <summary>
    /// In ISHV3BlockHandler, the methods here that return long return the writer's stream position
    /// once the header has been written.
    /// </summary>
    interface IISHItemHandler
    {
        long BeginItemPack(IshItemContext itCtx, LogHelper logHelper, int itemIndex);
        long BeginListletItemPack(IshItemContext itCtx, LogHelper logHelper, int itemIndex, int itemDataSize);
        int CalculateCompositeItemDataSize(IshItemContext itCtx, CompositeLayout layout);
        int CalculateListItemDataSize(ItemStructureType structureType, ListLayout layout, int listEntries);
        /// <summary>
        /// In ISHV3BlockHandler this caps the count at the layout's HeaderCapacity. For example,
        /// count 10 with capacity 4 gives 4, and count 3 gives 3.
        /// </summary>
        int CalculateListHeaderRecordsCount(ListLayout listLayout, int count);
        
        long PackExtListHeader(IshItemContext itCtx, LogHelper logHelper, int listCount, 
            IshItemName firstListletName);
        long PackExtListListletHeader(IshItemContext itCtx, LogHelper logHelper, IshItemName nextListletName);
        /// <summary>
        /// In ISHV3BlockHandler this writes the CRC when checksum validation is on, back-patches
        /// the item's size field and trims the stream to the current position.
        /// </summary>
        void EndItemPack(IshItemContext itCtx, LogHelper logHelper, Crc16Generator crcGenerator);
        void CloseListItem(IshItemContext itCtx, LogHelper logHelper, long entryCount, Crc16Generator crcGenerator);

        int CalculateISHItemNameByEntryIndex(ListLayout listLayout, int index);
        int CalculateListletsRequired(ListLayout listLayout, int TotalListLetNum);
    }
}
