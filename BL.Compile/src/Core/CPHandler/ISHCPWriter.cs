/*
 * Writes one codeplug record at a time as ISH items, picking a version-specific block handler from
 * the codeplug's layout standard and leaving the byte-level packing to it. A composite block
 * becomes one item, and its fields are packed relative to that item's data area offset. A list
 * block starts as a list header item holding as many entries as the header allows. Any further
 * entries go into a chain of listlet items in the listlet type's partition, each naming the next.
 * An IshItemContext carries the open item's offsets, cursors and entry counts between the header,
 * body, entry and tailer calls, so for each record those calls rely on being made in that
 * sequence.
 */
using System;
using System.Linq;
using BL.Compile.Core.Ish;
using BL.Compile.Interface;
using BL.Compile.Core.Utility;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Interface.DataContract;
using BL.Compile.Definitions;

namespace BL.Compile.Core.CPHandler
{
    class ISHCPWriter : CPHandlerBase, ICPWriter
    {
        /// <summary>
        /// Version-specific packer chosen in the constructor; IshItemHandler exposes it through
        /// IISHItemHandler and yields null if the handler does not implement that interface.
        /// </summary>
        IBlockHandler blockHandler;
        internal IISHItemHandler IshItemHandler => blockHandler as IISHItemHandler;

        public ISHCPWriter(PackUnpackContext context)
        {
            // ISH_DV_V1_0 maps to the V2 handler and ISH_DV_V2_0 to the V3 handler; any other
            // standard throws, so a constructed writer always has a handler.
            this.Standard = context.codeplug.CPLStd;
            this.Context = context;
            if (this.Standard == CPLayout_Standard.ISH_DV_V1_0)
            {
                blockHandler = new ISHV2BlockHandler(this.Context);
            }
            else if(this.Standard == CPLayout_Standard.ISH_DV_V2_0)
            {
                blockHandler = new ISHV3BlockHandler(this.Context);
            }
            else
            {
                throw new Exception("unsupported ish layout version.");
            }

        }

        public virtual ItemContext CreateItemContext()
        {
            return null;
        }
        public virtual void WriteCPHeader()
        {
        }

        public virtual void WriteCPTailer()
        {
        }

        /// <summary>
        /// Opens the first item for a record and leaves the context pointing at it. A composite
        /// layout starts one item and keeps its data area offset for field packing. A list layout
        /// splits the entries between header and listlets and writes the list header's fixed
        /// fields, leaving the header data area for WriteBlockBodyField.
        /// </summary>
        public virtual void WriteBlockHeader(ItemContext _itCtx, ICPRecord record)
        {
            IshItemContext itCtx = _itCtx as IshItemContext;

            IshType type = itCtx.ishType;
            var structureType = "";
            if (itCtx.blkLayout is CompositeLayout)
            {
                structureType = "Composite";
                CompositeLayout layout = itCtx.blkLayout as CompositeLayout;
                // Each ISH type writes into its own partition, so the reader/writer pair is
                // switched before anything is packed.
                itCtx.ioProvider = this.Context.GetPartitionReaderWriterPair(type);

                // The item header carries the data size before any data exists, so the size is
                // computed from the layout up front.
                itCtx.itemDataSize = this.IshItemHandler.CalculateCompositeItemDataSize(itCtx, layout);

                // The returned offset is where the composite data area begins, and every composite
                // field is packed relative to it.
                int typeId = itCtx.ishType.GetNextTypeId(record);
                itCtx.dataAreaOffset = this.IshItemHandler.BeginItemPack(itCtx, this.logHelper, typeId);

                this.logHelper.LogStartCompositeDataArea(itCtx.ioProvider.Logger, itCtx.ioProvider.Writer.BaseStream.Position);
            }
            else if (itCtx.blkLayout is ListLayout)
            {
                itCtx.IsCompositeBlock = false;
                structureType = "List";
                ListLayout layout = itCtx.blkLayout as ListLayout;
                ListHeaderType listHeaderType = layout.HeaderType;
                ListListletType listListletType = layout.ListletType;

                itCtx.ioProvider = this.Context.GetPartitionReaderWriterPair(listHeaderType);

                // The header takes as many entries as the handler allows (in the V2 handler, the
                // smaller of the entry count and HeaderCapacity), and the rest decide how many
                // listlets are needed; e.g. 10 entries with header capacity 4 leave 6 for
                // listlets.
                itCtx.totalEntryCount = record.CPListEntries.Count;
                itCtx.remainingEntryCount = itCtx.totalEntryCount;
                itCtx.headerRecordsCount = this.IshItemHandler.CalculateListHeaderRecordsCount(layout, itCtx.totalEntryCount);
                itCtx.listletsRequired = layout.CalculateListletsRequired(record.CPListEntries.Count - itCtx.headerRecordsCount);
                IshItemName firstListletname;
                // The header must name its first listlet before that listlet exists, so the id is
                // only peeked; with no overflow entries the name is IshItemName.Null.
                if (itCtx.totalEntryCount - itCtx.headerRecordsCount > 0)
                    firstListletname = new IshItemName(listListletType.Value, IshItemHelper.PeekNextTypeId(listListletType));
                else
                    firstListletname = IshItemName.Null;

                itCtx.itemDataSize = this.IshItemHandler.CalculateListItemDataSize(ItemStructureType.ListHeader, layout, itCtx.headerRecordsCount);

                // The header item's data size counts only the entries the header itself holds.
                int typeId = listHeaderType.GetNextTypeId(record);
                itCtx.elhStandardFieldsOffset = this.IshItemHandler.BeginItemPack(itCtx, this.logHelper, typeId);

                var calculateItemDataSize = itCtx.totalEntryCount;

                // Dynamic-size lists must carry a single byte-array field per entry, checked on
                // the first entry only; for them the count given to the list header is
                // GetDynamicListFullSize rather than the entry count.
                if (itCtx.blkLayout.IsDynamicSizeData())
                {
                    if (record.CPListEntries[0].CPFields.Count() != 1 || record.CPListEntries[0].CPFields[0].CPValue is ByteArrayValue == false)
                    {
                        throw new Pritatro.Common.CustomException.CommonException("dynamic data incorrect.");
                    }
                    calculateItemDataSize = record.CPListEntries.GetDynamicListFullSize();
                }
                this.IshItemHandler.PackExtListHeader(itCtx, this.logHelper, calculateItemDataSize, firstListletname);
            }


            // Logged after packing starts, so type ids have already been taken for this record.
            Loger.Debug("Packing " + structureType + " block: " + itCtx.blkLayout.Name + " - " + type.Value + " - " + record.Index);
        }

        /// <summary>
        /// Closes the item still open at the end of a record: the composite item after padding its
        /// data area, or for a list the header item or the last listlet opened by
        /// EndWriteListEntry.
        /// </summary>
        public virtual void WriteBlockTailer(ItemContext _itCtx, ICPRecord record)
        {
            IshItemContext itCtx = _itCtx as IshItemContext;

            if (itCtx.IsCompositeBlock == true)
            {
                CompositeLayout layout = itCtx.blkLayout as CompositeLayout;
                IshItemHelper.PadDataArea(itCtx.ioProvider, this.logHelper, layout.DataAreaLayout, itCtx.dataAreaOffset);

                this.logHelper.LogEndCompositeDataArea(itCtx.ioProvider.Logger);
                this.IshItemHandler.EndItemPack(itCtx, this.logHelper, this.Context.crcGenerator);
            }
            else
            {
                if (itCtx.headerRecordsCount > 0 || itCtx.listletsRequired > 0)
                {
                    this.logHelper.LogEndListEntriesDataArea(itCtx.ioProvider.Logger);
                }
                // With no listlets the header is still the open item, so its record count is used;
                // otherwise the open item is the last listlet. Example: 10 entries, header 4,
                // listlet capacity 3 close the final listlet with 3.
                var realCount = itCtx.headerRecordsCount;
                if(itCtx.listletsRequired>0){
                    realCount = itCtx.listletRecordsCount;
                }
                this.IshItemHandler.CloseListItem(itCtx, this.logHelper, realCount, this.Context.crcGenerator);

            }
        }

        /// <summary>
        /// Packs a field at a base offset that depends on where it lives: the composite data area,
        /// the list header data area or the current list entry. A field in any other area type is
        /// packed against base 0.
        /// </summary>
        public virtual void WriteBlockBodyField(ItemContext _itCtx, ICPField field)
        {
            IshItemContext itCtx = _itCtx as IshItemContext;
            FieldLayout fieldLayout = Utilities.GetFieldLayout(itCtx.blkLayout, field.FieldName);
            DataAreaLayout daLayout = fieldLayout.Parent;

            long hdaOffset_edaCursor = 0;
            if (itCtx.IsCompositeBlock == true)
            {
                hdaOffset_edaCursor = itCtx.dataAreaOffset;
            }
            else
            {
                if (daLayout.AreaType == DataAreaType.HeaderDataArea)
                {
                    hdaOffset_edaCursor = itCtx.hdaOffset;
                }
                else if (daLayout.AreaType == DataAreaType.ListEntryDataArea)
                {
                    hdaOffset_edaCursor = itCtx.entryOffsetCursor;
                }
            }
            // A null value is only logged, so the field's bytes are not written and the later
            // padding fills that space.
            if (field.CPValue != null)
            {
                fieldLayout.Pack(itCtx.ioProvider, this.logHelper, field.CPValue, hdaOffset_edaCursor);
            }
            else
            {
                Loger.Error("ERROR: file.CPValue == null - " + field.FieldName);
            }
        }

        /// <summary>
        /// With an empty header (headerRecordsCount 0), entry 0 cannot go into the header item. The
        /// header is therefore closed with no records, and a first listlet is opened for all
        /// remaining entries before the entry is logged.
        /// </summary>
        public virtual void BeginWriteListEntry(ItemContext _itCtx, ICPListEntry entry)
        {
            IshItemContext itCtx = _itCtx as IshItemContext;
            // not all of them wil be ListHeader. so if no header
            // should be carefule , if no entry,also should do a switch.
            if (entry.Index == 0 &&  itCtx.headerRecordsCount == 0)
            {
                CloseListHeaderAndSwitchToListLet(itCtx);
                this.WriteNewListletItem(itCtx.remainingEntryCount, itCtx, entry);
            }

            this.logHelper.LogStartListEntry(itCtx.ioProvider.Logger, itCtx.entryOffsetCursor);
        }

        /// <summary>
        /// Finishes an entry by padding it to the entry layout and advancing the cursor, then
        /// checks whether the open item is full. The last entry returns early, leaving its item for
        /// WriteBlockTailer to close.
        /// </summary>
        public virtual void EndWriteListEntry(ItemContext _itCtx, ICPListEntry entry)
        {
            IshItemContext itCtx = _itCtx as IshItemContext;
            ListLayout listLayout = itCtx.blkLayout as ListLayout;
            itCtx.entryOffsetCursor = IshItemHelper.PadDataArea(itCtx.ioProvider, this.logHelper, listLayout.ListEntryLayout, itCtx.entryOffsetCursor);

            itCtx.remainingEntryCount--;
            this.logHelper.LogEndListEntry(itCtx.ioProvider.Logger);
            var isListHeaderClosed = false;
            var isNormalListletWritting = false;
            // if last one, just return
            if (itCtx.remainingEntryCount == 0)
            {
                return;
            }

            // Entries written so far equal the header's share, so the header is closed and writes
            // move to the listlet partition; the listlet opened below then needs no other item
            // closed.
            if (itCtx.headerRecordsCount == (itCtx.totalEntryCount - itCtx.remainingEntryCount))
            {
                 CloseListHeaderAndSwitchToListLet(itCtx);
                 isListHeaderClosed = true;
            }
            else if (itCtx.headerRecordsCount > entry.Index)
            {
                // Still inside the header, so no listlet is closed below.
                isNormalListletWritting = true;
            }

            // Example with header 4, listlet capacity 3 and 10 entries: after index 3 the listlet
            // count is 0, so a first listlet is opened for 6 remaining. After index 6 the count is
            // 3, so that listlet closes with 3 records and a last one opens for the final 3.
            if (entry.Index + 1 >= itCtx.headerRecordsCount)
            {
                int entryInListletCount = (entry.Index + 1) - itCtx.headerRecordsCount;
                int listletCapacity = listLayout.ListletCapacity;
                if (itCtx.blkLayout.IsDynamicSizeData())
                {
                    // For dynamic data, ListletCapacity is divided by the entry's dynamic listlet
                    // size to get how many entries fit in one listlet.
                    listletCapacity = listletCapacity / entry.GetDynamicListletSize();
                }
	            if (entryInListletCount % listletCapacity == 0)
	            {
                    if (!isListHeaderClosed && !isNormalListletWritting)
                    {
                        this.logHelper.LogEndListEntriesDataArea(itCtx.ioProvider.Logger);
                        this.IshItemHandler.CloseListItem(itCtx, this.logHelper, itCtx.listletRecordsCount, this.Context.crcGenerator);
                    }
                    // A dynamic last listlet is sized from the entry that will go into it, so the
                    // following entry is passed rather than the one just finished.
                    if (itCtx.blkLayout.IsDynamicSizeData())
                    {
                        // hack to pass to next one 
                        this.WriteNewListletItem(itCtx.remainingEntryCount, itCtx, entry.Next() as ICPListEntry);
                    }
                    else
                    {
                        this.WriteNewListletItem(itCtx.remainingEntryCount, itCtx);
                    }
	            }
            }
        }

        /// <summary>
        /// Closes the header item with its record count and points later writes at the listlet
        /// type's partition, where the next listlet item begins.
        /// </summary>
        void CloseListHeaderAndSwitchToListLet(IshItemContext itCtx)
        {
            ListLayout listLayout = itCtx.blkLayout as ListLayout;
            this.IshItemHandler.CloseListItem(itCtx, this.logHelper, itCtx.headerRecordsCount, this.Context.crcGenerator);

            itCtx.ioProvider = this.Context.GetPartitionReaderWriterPair(listLayout.ListletType);
        }

        /// <summary>
        /// Opens a listlet item: it takes the next listlet type id and sizes the item to the
        /// remaining entries if it is the last, or to full capacity otherwise. It then writes the
        /// listlet header and sets the entry cursor to the start of the entry data area. Only the
        /// last listlet gets a null next name, which ends the chain.
        /// </summary>
        void WriteNewListletItem(int remainingEntryCount, IshItemContext itCtx, ICPListEntry toWriteEntry = null)
        {
            ListLayout layout = itCtx.blkLayout as ListLayout;
            int entryCount = remainingEntryCount;
            IshItemName nextListletName;
            int typeId = layout.ListletType.GetNextTypeId();
            Loger.Debug("\nPacking List Let Block: " + layout.ListletType.Value + " - " + typeId);

            if (IsLastListlet(entryCount, layout))
            {
                if (layout.IsDynamicSizeData())
                {
                    if (toWriteEntry == null)
                    {
                        throw new Exception("Internal Error!");
                    }
                    // Sizing a dynamic last listlet needs the entry about to be written, hence the
                    // throw when none is given.
                    itCtx.listletRecordsCount = toWriteEntry.GetDynamicListletSize();
                }
                else
                {
                    itCtx.listletRecordsCount = entryCount;
                }
                nextListletName = IshItemName.Null;
            }
            else
            {
                itCtx.listletRecordsCount = layout.ListletCapacity;
                nextListletName = new IshItemName(layout.ListletType.Value, IshItemHelper.PeekNextTypeId(layout.ListletType));
            }

            var itemDataSize = this.IshItemHandler.CalculateListItemDataSize(ItemStructureType.ListListlet, layout, itCtx.listletRecordsCount);
            var listletFieldBeginOffset = this.IshItemHandler.BeginListletItemPack(itCtx, this.logHelper, typeId, itemDataSize);
            itCtx.IsWritingListLet = true;
            this.IshItemHandler.PackExtListListletHeader(itCtx, this.logHelper, nextListletName);

            // The position check throws if PackExtListListletHeader did not end exactly 6 bytes
            // past the listlet's data start.
            itCtx.ledaOffset = listletFieldBeginOffset + 6; // ExtList_Listlet_Header size = 6
            if (itCtx.ioProvider.Writer.BaseStream.Position != itCtx.ledaOffset)
            {
                throw new System.IO.IOException();
            }
            this.logHelper.LogStartListEntriesDataArea(itCtx.ioProvider.Logger, itCtx.ledaOffset);
            itCtx.entryOffsetCursor = itCtx.ledaOffset;
        }

        /// <summary>
        /// Dynamic lists count as on the last listlet only when one entry remains; fixed lists do
        /// when the remainder fits in one listlet, e.g. 3 remaining with capacity 3 is last, 4 is
        /// not.
        /// </summary>
        bool IsLastListlet(int remainingEntryCount, ListLayout listLayout)
        {
            if (listLayout.IsDynamicSizeData())
            {
                return remainingEntryCount == 1;
            }
            else
            {
                return remainingEntryCount <= listLayout.ListletCapacity;
            }
        }
        public virtual void BeginWriteBlockBody(ItemContext itCtx, ICPRecord record)
        {
        }
        /// <summary>
        /// Runs after the header fields are written: pads the list header data area to its layout,
        /// and if the header holds entries, places the entry cursor right after that area.
        /// Composite blocks need nothing here.
        /// </summary>
        public virtual void EndWriteBlockBody(ItemContext _itCtx, ICPRecord record)
        {
            IshItemContext itCtx = _itCtx as IshItemContext;
            if (itCtx.IsCompositeBlock == false)
            {
                ListLayout blkLayout = itCtx.blkLayout as ListLayout;

                if (blkLayout.HeaderDataAreaLayout != null && blkLayout.HeaderDataAreaSize > 0)
                    IshItemHelper.PadDataArea(itCtx.ioProvider, this.logHelper, blkLayout.HeaderDataAreaLayout, itCtx.hdaOffset);

                this.logHelper.LogEndListHeaderDataArea(itCtx.ioProvider.Logger);

                if (itCtx.headerRecordsCount > 0)
                {
                    // Entry data follows the header data area directly; any other stream position
                    // means the header fields did not fill exactly HeaderDataAreaSize bytes, so it
                    // throws.
                    itCtx.ledaOffset = itCtx.hdaOffset + blkLayout.HeaderDataAreaSize;
                    if (itCtx.ioProvider.Writer.BaseStream.Position != itCtx.ledaOffset)
                    {
                        throw new System.IO.IOException();
                    }
                    itCtx.entryOffsetCursor = itCtx.ledaOffset;
                    this.logHelper.LogStartListEntriesDataArea(itCtx.ioProvider.Logger, itCtx.ledaOffset);
                }
            }
        }
    }
}
