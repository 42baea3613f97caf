/*
 * Packs ISH items in the form the writer uses for the ISH_DV_V1_0 standard: a 6-byte item header
 * of three 16-bit values (type, id, data size), then the item data, then an optional 2-byte CRC.
 * It supplies the sizes the writer must declare before any data exists, and the list header and
 * listlet header fields written right after the item header. It also supplies the closing step
 * that appends the CRC, checks the declared size against what was written and trims the stream.
 * Both list item kinds close through CloseListItem, which checks the entry area length before
 * ending the item.
 */
using System;
using BL.Compile.Interface;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.Utility;

namespace BL.Compile.Core.CPHandler
{

    class ISHV2BlockHandler : ISHBlockHandlerBase
    {


        internal ISHV2BlockHandler(PackUnpackContext context):
            base(context)
        {
        }

        /// <summary>
        /// Records the item start, which later header writes and EndItemPack seek back to, then
        /// writes type, id and size as ushorts, so values above 65535 are truncated. Returns the
        /// position of the first data byte, 6 bytes past the start.
        /// </summary>
        protected override long BeginItemPack_Internal(IshItemContext itCtx, LogHelper logHelper, string itemName, int type, int id, int itemDataSize, ItemStructureType structureType)
        {

            PartitionIOProvider provider = itCtx.ioProvider;
            itCtx.ishItemBeginPosition = provider.Writer.BaseStream.Position;

            logHelper.LogStartItem(provider.Logger,itemName, provider.Writer.BaseStream.Position, 6 + itemDataSize);

            logHelper.LogStartHeader(provider.Logger, provider.Writer.BaseStream.Position, 6);
            logHelper.LogIntegerField(provider.Logger, "Type", provider.Writer.BaseStream.Position, (ushort)type);
            provider.Writer.Write((ushort)type);

            logHelper.LogIntegerField(provider.Logger, "Id", provider.Writer.BaseStream.Position, (ushort)id);
            provider.Writer.Write((ushort)id);

            logHelper.LogIntegerField(provider.Logger, "Size", provider.Writer.BaseStream.Position, (ushort)itemDataSize);
            provider.Writer.Write((ushort)itemDataSize);
            logHelper.LogEndHeader(provider.Logger);

            logHelper.LogStartItemData(provider.Logger, provider.Writer.BaseStream.Position, itemDataSize);
            logHelper.LogStartStructure(provider.Logger, IshItemHelper.GetItemStructureTypeDescription(structureType), provider.Writer.BaseStream.Position, itemDataSize - 1, IshItemHelper.GetItemStructureIndicatorName(structureType));

            return provider.Writer.BaseStream.Position;
        }


        public override int CalculateCompositeItemDataSize(IshItemContext itCtx, CompositeLayout layout)
        {
            int itemDataSize = 1; // Composite Item has one uint8_t field in header section

            itemDataSize = 0;

            // The result is the data area size, plus 2 for the CRC when checksums are validated;
            // e.g. a 40-byte data area gives 42, or 40 without CRC.
            if (this.Context.validateChecksum == true)
            {
                return itemDataSize + layout.DataAreaLayout.Size + 2; // CRC 
            }
            else
            {
                return itemDataSize + layout.DataAreaLayout.Size;
            }
        }

        /// <summary>
        /// Header items add 12 bytes of list header plus the header data area, and listlets add 6
        /// bytes of listlet header. Each adds ListEntrySize per entry, plus 2 when the CRC is on.
        /// Example: header area 8, entry size 16 and 4 entries with CRC give 12+8+64+2 = 86; a
        /// 3-entry listlet gives 6+48+2 = 56.
        /// </summary>
        public override int CalculateListItemDataSize(ItemStructureType structureType, ListLayout layout, int listEntries)
        {
            int itemDataSize = 0;

            if (structureType == ItemStructureType.ListHeader)
            {
                itemDataSize += 12 + layout.HeaderDataAreaSize;
            }
            else
            {
                itemDataSize += 6;
            }

            itemDataSize += layout.ListEntrySize * listEntries;

            if (this.Context.validateChecksum == true)
            {
                itemDataSize += 2; // CRC
            }

            return itemDataSize;
        }

        /// <summary>
        /// The header holds at most HeaderCapacity entries: with capacity 4, 10 entries give 4, 2
        /// entries give 2 and an empty list gives 0.
        /// </summary>
        public override int CalculateListHeaderRecordsCount(ListLayout listLayout, int count)
        {
            if (count > listLayout.HeaderCapacity)
                return listLayout.HeaderCapacity;
            else
                return count;
        }

        /// <summary>
        /// Writes the list header after the 6-byte item header: category 1, entry size, list
        /// capacity and listlet capacity as ushorts, then the first listlet name. The header data
        /// area is taken to start 12 bytes past elhStandardFieldsOffset, the offset BeginItemPack
        /// returned to the writer.
        /// </summary>
        public override long PackExtListHeader(IshItemContext itCtx, LogHelper logHelper, int listCount, IshItemName firstListletName)
        {
            PartitionIOProvider provider = itCtx.ioProvider;
            string itemName = itCtx.ishType.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string itemTypeDescription = itCtx.ishType.Name;
            int itemDataSize = itCtx.itemDataSize;
            int headerListCount = itCtx.headerRecordsCount;
            int firstListletType = firstListletName.Type;
            int firstListletId = firstListletName.Id;

            ListLayout fileListLayout = itCtx.blkLayout as ListLayout;
            int headerDataAreaSize = fileListLayout.HeaderDataAreaSize;

            // Seeks back over whatever followed the item header so the list header lands right
            // after it.
            provider.Writer.BaseStream.Position = itCtx.ishItemBeginPosition + 6;

            // Ext_List_Header
            logHelper.LogStartHeader(provider.Logger, provider.Writer.BaseStream.Position, 12);
            logHelper.LogIntegerField(provider.Logger, "List Category", provider.Writer.BaseStream.Position, (ushort)1);
            provider.Writer.Write((ushort)1);
            logHelper.LogIntegerField(provider.Logger, "List Entry Date Size", provider.Writer.BaseStream.Position, (ushort)fileListLayout.ListEntrySize);
            provider.Writer.Write((ushort)fileListLayout.ListEntrySize);
            logHelper.LogIntegerField(provider.Logger, "List Capacity", provider.Writer.BaseStream.Position, (ushort)fileListLayout.ListCapacity);
            provider.Writer.Write((ushort)fileListLayout.ListCapacity);
            logHelper.LogIntegerField(provider.Logger, "Listlet Capacity", provider.Writer.BaseStream.Position, (ushort)fileListLayout.ListletCapacity);
            provider.Writer.Write((ushort)fileListLayout.ListletCapacity);
            // if there is just one listlet, the first listlet is a total list		    
            IshItemHelper.PackIshItemName(provider, logHelper, firstListletType, firstListletId, "First Listlet Name");

            logHelper.LogEndHeader(provider.Logger);
            itCtx.hdaOffset = itCtx.elhStandardFieldsOffset + 12;

            logHelper.LogStartListHeaderDataArea(itCtx.ioProvider.Logger, itCtx.hdaOffset);

            return provider.Writer.BaseStream.Position;
        }


        // Used when jobs are complete.
        // 1. calculate the reall length and update
        public override void EndItemPack(IshItemContext itCtx, LogHelper logHelper, Crc16Generator crcGenerator)
        {
            // Ends any item. The data length is everything written after the 6-byte header, and
            // the CRC-16 is computed over that many bytes starting at the item data. When
            // validation is on, the CRC is written wherever the stream stands after Compute.
            PartitionIOProvider provider = itCtx.ioProvider;
            // actual item head position
            long position = itCtx.ishItemBeginPosition;

            logHelper.LogEndStructure(provider.Logger);

            // close list length will be changed.
            // get the real length
            int closeListLength = (int)(provider.Writer.BaseStream.Position - (position + 6));
            // update length data in writter
            provider.Writer.BaseStream.Position = position + 6;
            // validate data filed crc
            ushort compueCrcValue = (ushort)crcGenerator.Compute((ByteBufferStream)provider.Writer.BaseStream, closeListLength);

            if (this.Context.validateChecksum)
            {
                logHelper.LogIntegerField(provider.Logger, "CRC", provider.Writer.BaseStream.Position, compueCrcValue);
                provider.Writer.Write(compueCrcValue);
            }
            logHelper.LogEndItemData(provider.Logger);
            logHelper.LogEndItem(provider.Logger);

            long currentPos = provider.Writer.BaseStream.Position;

            // validate again
            long offset = position + 4;
            // Reads back the Size field at offset 4 through the Reader, which relies on it sharing
            // the Writer's stream. The size declared when the item began must equal the real
            // length, including the CRC, or it throws.
            provider.Writer.BaseStream.Position = offset;
            int expectedDataSize = provider.Reader.ReadUInt16();

            if (this.Context.validateChecksum)
            {
                closeListLength += 2;
            }

            if (closeListLength != expectedDataSize)
            {
                throw new Exception("dataSize != expectedDataSize");
            }
            // update actual length
            provider.Writer.BaseStream.Position = offset;
            provider.Writer.Write((ushort)closeListLength);

            // Returns to the item's end and cuts the stream there, dropping any bytes left beyond
            // it.
            provider.Writer.BaseStream.Position = currentPos;


            // End: remove any left over data
            provider.Writer.BaseStream.SetLength(provider.Writer.BaseStream.Position);            
        }




        /// <summary>
        /// Before closing, the bytes from the entry data area start must equal ListEntrySize times
        /// entryCount, e.g. 48 for 3 entries of 16 bytes; with zero entries the check is skipped.
        /// </summary>
        public override void CloseListItem(IshItemContext itCtx, LogHelper logHelper, long entryCount, Crc16Generator crcGenerator)
        {
            PartitionIOProvider provider = itCtx.ioProvider;
            ListLayout fileListLayout = itCtx.blkLayout as ListLayout;
            long ledaOffset = itCtx.ledaOffset;// Object_List_Entry_Data_Area_full_offset
            long itemStartingPosition = itCtx.ishItemBeginPosition;//Item_Starting_Position

            if (entryCount > 0 && provider.Writer.BaseStream.Position - ledaOffset != fileListLayout.ListEntrySize * entryCount)
            {
                throw new System.IO.IOException();
            }

            this.EndItemPack(itCtx, logHelper, crcGenerator);
        }


        /// <summary>
        /// Writes the listlet header after the item header: the next listlet name, then the
        /// listlet's record count as a ushort. It returns the position after them, which the writer
        /// expects to be 6 bytes past the item data start.
        /// </summary>
        public override long PackExtListListletHeader(IshItemContext itCtx, LogHelper logHelper, IshItemName nextListletName)
        {

            PartitionIOProvider provider = itCtx.ioProvider;
            int listletCount = itCtx.listletRecordsCount;
            provider.Writer.BaseStream.Position = itCtx.ishItemBeginPosition + 6;

            logHelper.LogStartHeader(provider.Logger, provider.Writer.BaseStream.Position, 12);
            logHelper.LogItemReferenceField(provider.Logger, "Next Listlet Name", provider.Writer.BaseStream.Position, (ushort)nextListletName.Type, (ushort)nextListletName.Id);
            IshItemHelper.PackIshItemName(provider, logHelper, nextListletName, "Next Listlet Name");
            logHelper.LogIntegerField(provider.Logger, "Listlet Count", provider.Writer.BaseStream.Position, (ushort)listletCount);
            provider.Writer.Write((ushort)listletCount);

            logHelper.LogEndHeader(provider.Logger);

            return provider.Writer.BaseStream.Position;
        }
    }
}
