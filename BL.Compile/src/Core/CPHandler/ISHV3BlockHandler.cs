using System.IO;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Utility;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.CPHandler;
using BL.Compile.Interface;
using BL.Compile.Definitions;


namespace BL.Compile.Core.CPHandler
{
    /// <summary>
    /// ISH V3 CP block header/listlet header and trailer logic
    /// list listlet header holds the Next Listlet Name
    /// </summary>
    internal class ISHV3BlockHandler:ISHBlockHandlerBase
    {                     
        internal ISHV3BlockHandler(PackUnpackContext context)
            :base(context)
        { }
        
        #region Handler logic

        /// <summary>
        /// Begins item pack
        /// </summary>
        /// <param name = "itCtx">Item context</param>
        /// <param name = "logHelper">Log helper</param>
        /// <param name = "itemName">Item name</param>
        /// <param name = "type">Item type</param>
        /// <param name = "id">Item id</param>
        /// <param name = "itemDataSize">Item data size</param>
        /// <param name = "structureType">Item structure type</param>
        protected override long BeginItemPack_Internal(IshItemContext itCtx, LogHelper logHelper,
            string itemName, int type, int id, int itemDataSize, ItemStructureType structureType)
        {
            PartitionIOProvider provider = itCtx.ioProvider;

            itCtx.ishItemBeginPosition = provider.Writer.BaseStream.Position;

            logHelper.LogStartItem(provider.Logger, itemName, provider.Writer.BaseStream.Position,
                ((int)IshBlockHeaderDataSize.CompositeStandardFields + itemDataSize));
            logHelper.LogStartHeader(provider.Logger, provider.Writer.BaseStream.Position,
                ((int)IshBlockHeaderDataSize.CompositeStandardFields));

            logHelper.LogIntegerField(provider.Logger, "Type", provider.Writer.BaseStream.Position,
                (ushort)type);
            provider.Writer.Write((ushort)type);
            logHelper.LogIntegerField(provider.Logger, "Id", provider.Writer.BaseStream.Position,
                (ushort)id);
            provider.Writer.Write((ushort)id);
            logHelper.LogIntegerField(provider.Logger, "Size", provider.Writer.BaseStream.Position,
                (ushort)itemDataSize);
            provider.Writer.Write((ushort)itemDataSize);

            logHelper.LogEndHeader(provider.Logger);
            logHelper.LogStartItemData(provider.Logger, provider.Writer.BaseStream.Position,
                itemDataSize);

            if (itCtx.partition.ContainIshIndicator)
            {
                logHelper.LogIntegerField(provider.Logger, "Item Structure Indicator",
                    provider.Writer.BaseStream.Position, (byte)structureType);
                provider.Writer.Write((byte)structureType);
            }

            logHelper.LogStartStructure(provider.Logger, 
                IshItemHelper.GetItemStructureTypeDescription(structureType),
                provider.Writer.BaseStream.Position,
                itemDataSize - 1,                                
                IshItemHelper.GetItemStructureIndicatorName(structureType));

            return provider.Writer.BaseStream.Position;
        }

        /// <summary>
        /// Calculate composite item data size
        /// </summary>
        /// <param name = "layout">Layout</param>
        /// <returns>Composite item byte count</returns>
        public override int CalculateCompositeItemDataSize(IshItemContext itCtx, CompositeLayout layout)
        {
            int byteCount = 1;
            if (!itCtx.partition.ContainIshIndicator)
            {
                byteCount = 0;
            }

            if (this.Context.validateChecksum)
            {
                return byteCount + layout.DataAreaLayout.Size + ((int)IshBlockTailerDataSize.Standard);
            }
            else
            {
                return byteCount + layout.DataAreaLayout.Size;
            }
        }

        /// <summary>
        /// Calculate ListItem Data Size
        /// LH: ISH Standard Fields: 6 bytes of type, id and size; ISH Header : 18 bytes of LEDS,LC, LCount, LLC, HC, LCount and next listlet name type/id fields
        ///                             2 bytes of HDA Size
        /// </summary>
        /// <param name = "layout">Layout</param>
        /// <param name = "listEntries">List entries</param>
        /// <returns>List item byte count</returns>
        public override int CalculateListItemDataSize(ItemStructureType structureType, ListLayout layout, int listEntries)
        {
            int byteCount = 1;

            if (this.ValidateChecksum)//2 bytes for CRC
            {
                byteCount += (int)IshBlockTailerDataSize.Standard;
            }

            if (structureType == ItemStructureType.ListHeader)
            {
                byteCount += (int)IshBlockHeaderDataSize.ListHeader + layout.HeaderDataAreaSize;
            }
            else
            {
                byteCount += (int)IshBlockHeaderDataSize.ListListlet;
            }

            return byteCount + (layout.ListEntrySize * listEntries);
        }

        /// <summary>
        /// Limits the header records count to the header capacity
        /// </summary>
        /// <param name="listLayout">List layout</param>
        /// <param name="count">Records count</param>
        /// <returns>Header records count</returns>
        public override int CalculateListHeaderRecordsCount(ListLayout listLayout, int count)
        {
            if (count > listLayout.HeaderCapacity)
            {
                return listLayout.HeaderCapacity;
            }

            return count;
        }

        /// <summary>
        /// Begin extended list item
        /// </summary>
        /// <param name = "listCount">List count</param>
        /// <param name = "firstListletName">First listlet name</param>
        public override long PackExtListHeader(IshItemContext itCtx, LogHelper logHelper,
            int listCount, IshItemName firstListletName)
        {
            PartitionIOProvider provider = itCtx.ioProvider;
             
            int typeValue = itCtx.ishType.Value;
            string itemName = itCtx.ishType.Name;
            int itemDataSize = itCtx.itemDataSize;//from NewIshItem constructor
            int headerRecordsCount = itCtx.headerRecordsCount;
            
            //move to Header field,skip row 1(1bytes Struct indicator) from Standard(7
            //bytes for type,id,size and buffer) listlet in CC 
            //"start cc format" design doc  
            provider.Writer.BaseStream.Position = itCtx.ishItemBeginPosition + 7; 

            ListLayout hlLayout = itCtx.blkLayout as ListLayout;
            int itemHdaSize = hlLayout.HeaderDataAreaSize;                        

            logHelper.LogStartHeader(provider.Logger, provider.Writer.BaseStream.Position,
                (int)IshBlockHeaderDataSize.ListHeader);
            logHelper.LogIntegerField(provider.Logger, "List Entry Size",
                provider.Writer.BaseStream.Position, (ushort)hlLayout.ListEntrySize);
            provider.Writer.Write((ushort)hlLayout.ListEntrySize);
            logHelper.LogIntegerField(provider.Logger, "List Capacity", provider.Writer.BaseStream.Position,
                (ushort)hlLayout.ListCapacity);
            provider.Writer.Write((ushort)hlLayout.ListCapacity);
            logHelper.LogIntegerField(provider.Logger, "List Count", provider.Writer.BaseStream.Position,
                (ushort)listCount);
            provider.Writer.Write((ushort)listCount);
            logHelper.LogIntegerField(provider.Logger, "Listlet Capacity",
                provider.Writer.BaseStream.Position, (ushort)hlLayout.ListletCapacity);
            provider.Writer.Write((ushort)hlLayout.ListletCapacity);
            logHelper.LogIntegerField(provider.Logger, "Header Capacity",
                provider.Writer.BaseStream.Position, (ushort)hlLayout.HeaderCapacity);
            provider.Writer.Write((ushort)hlLayout.HeaderCapacity);
            logHelper.LogIntegerField(provider.Logger, "Header Count",
                provider.Writer.BaseStream.Position, (ushort)headerRecordsCount);
            provider.Writer.Write((ushort)headerRecordsCount);

            IshItemHelper.PackIshItemName(provider, logHelper, firstListletName.Type,
                firstListletName.Id, "First Listlet Name");

            logHelper.LogIntegerField(provider.Logger, "Header Data Area Size",
                provider.Writer.BaseStream.Position, (ushort)itemHdaSize);
            provider.Writer.Write((ushort)itemHdaSize);


            logHelper.LogEndHeader(provider.Logger);
            itCtx.hdaOffset = itCtx.elhStandardFieldsOffset + (int)IshBlockHeaderDataSize.ListHeader;
                //first Listlet standard fields position on header area

            logHelper.LogStartListHeaderDataArea(itCtx.ioProvider.Logger, itCtx.hdaOffset);
            return provider.Writer.BaseStream.Position;
        }        

        /// <summary>
        /// Ends item pack
        /// </summary>
        /// <param name = "itCtx">Item context</param>
        /// <param name = "logHelper">Log helper</param>
        /// <param name = "crcGenerator">CRC generator</param>
        public override void EndItemPack(IshItemContext itCtx, LogHelper logHelper, Crc16Generator crcGenerator)
        {
            PartitionIOProvider provider = itCtx.ioProvider;
            long begPos = itCtx.ishItemBeginPosition;
            logHelper.LogEndStructure(provider.Logger);

            int itemByteCount = (int)(provider.Writer.BaseStream.Position -
                (begPos + (int)IshBlockHeaderDataSize.CompositeStandardFields));

            provider.Writer.BaseStream.Position = begPos + (int)IshBlockHeaderDataSize.CompositeStandardFields;

            ushort crc = (ushort)crcGenerator.Compute(
                (ByteBufferStream)provider.Writer.BaseStream, itemByteCount);
            if (this.Context.validateChecksum)
            {
                logHelper.LogIntegerField(provider.Logger, "CRC", provider.Writer.BaseStream.Position, crc);
                provider.Writer.Write(crc);
            }


            logHelper.LogEndItemData(provider.Logger);
            logHelper.LogEndItem(provider.Logger);

            //save for later return
            long srcPos = provider.Writer.BaseStream.Position;
            //move to cc fields for updating actual item size
            long ccSizeFieldPos = begPos + 4;
            provider.Writer.BaseStream.Position = ccSizeFieldPos;
            int expectedItemSize = provider.Reader.ReadUInt16();

            // rollback CRC bytecount
            if(this.Context.validateChecksum)
            {
                itemByteCount += (int)IshBlockTailerDataSize.Standard;
            }

            if ((itCtx.IsWritingListLet == false) && (!IshItemHelper.IsDynamicSizeData(itCtx.blkLayout)) &&
                (itemByteCount != expectedItemSize))
            {
                throw new System.Exception();
            }          

            provider.Writer.BaseStream.Position = ccSizeFieldPos;
            provider.Writer.Write((ushort)itemByteCount);

            provider.Writer.BaseStream.Position = srcPos; //back to normal
            provider.Writer.BaseStream.SetLength(provider.Writer.BaseStream.Position);
        }

        /// <summary>
        /// Complete adding extended list item
        /// </summary>
        public override void CloseListItem(IshItemContext itCtx, LogHelper logHelper,
            long entryCount, Crc16Generator crcGenerator)
        {
            PartitionIOProvider provider = itCtx.ioProvider;
            ListLayout itemLayout = itCtx.blkLayout as ListLayout;
            long itemDataAreaBegPos = itCtx.ledaOffset;
            long begPos = itCtx.ishItemBeginPosition;

            if (entryCount > 0)
            {
                // only check when non-empty list
                if ((!IshItemHelper.IsDynamicSizeData(itCtx.blkLayout)) &&
                    ((provider.Writer.BaseStream.Position - itemDataAreaBegPos) !=
                    ((itemLayout.ListEntrySize) * entryCount)))
                {
                    throw new IOException();
                }
            }

            EndItemPack(itCtx, logHelper, crcGenerator);
        }

        #endregion

        /// <summary>
        /// Packs extended list listlet header
        /// </summary>
        public override long PackExtListListletHeader(IshItemContext itCtx, LogHelper logHelper, 
            IshItemName nextListletName)
        {
            PartitionIOProvider provider = itCtx.ioProvider;
            int listletCount = itCtx.listletRecordsCount;

            //move to Header field,skip row 1(1bytes Struct indicator) from Standard(7
            //bytes for type,id,size and buffer) listlet in CC 
            //"start cc format" design doc    
            provider.Writer.BaseStream.Position = itCtx.ishItemBeginPosition + 7;

            logHelper.LogStartHeader(provider.Logger, provider.Writer.BaseStream.Position,
                (int)IshBlockHeaderDataSize.ListListlet);
                        
            logHelper.LogIntegerField(provider.Logger, "Listlet Count", provider.Writer.BaseStream.Position,
                (ushort)listletCount);
            provider.Writer.Write((ushort)listletCount);

            logHelper.LogItemReferenceField(provider.Logger, "Next Listlet Name",
                provider.Writer.BaseStream.Position, (ushort)nextListletName.Type , (ushort)nextListletName.Id);

            IshItemHelper.PackIshItemName(provider, logHelper, nextListletName, "Next Listlet Name");
            
           
            logHelper.LogEndHeader(provider.Logger);

            return provider.Writer.BaseStream.Position;
        }
    }
}
