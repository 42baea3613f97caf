namespace BL.Compile.Core.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using BL.Compile.Core.Ish;
    using BL.Compile.Core.Ish.Layouts;
    using BL.Compile.Definitions;
    using BL.Compile.Interface;
    using BL.Compile.Interface.DataContract;

    internal static class IshItemHelper
    {
        internal static ItemStructureType GetItemStructureType(IshType ishType)
        {
            ItemStructureType result;
            if (ishType is CompositeType)
            {
                result = ItemStructureType.Composite;
            }
            else if (ishType is ListHeaderType)
            {
                result = ItemStructureType.ListHeader;
            }
            else if (ishType is ListListletType)
            {
                result = ItemStructureType.ListListlet;
            }
            else
            {
                throw new InvalidCastException();
            }
            return result;
        }

        internal static int CalculateItemSize(CompositeLayout layout)
        {
            return 6 + CalculateItemDataSize(layout);
        }

        internal static int CalculateItemDataSize(CompositeLayout layout)
        {
            return 1 + layout.DataAreaLayout.Size + 2;
        }

        internal static string GetItemStructureTypeDescription(ItemStructureType structureType)
        {
            return Enum.GetName(typeof (ItemStructureType), structureType);
        }

        internal static string GetItemStructureIndicatorName(ItemStructureType structureType)
        {
            string result;

            switch (structureType)
            {
                case ItemStructureType.Composite:
                    result = "Composite";
                    break;
                case ItemStructureType.ListHeader:
                    result = "Extensible List Header";
                    break;
                case ItemStructureType.ListListlet:
                    result = "Extensible List Listlet";
                    break;
                default:
                    throw new NotSupportedException();
            }
            return result;
        }
        
        internal static long PadDataArea(PartitionIOProvider ioProvider, LogHelper logHelper, DataAreaLayout dataAreaLayout, long dataAreaOffset)
        {
            // Padding the data area.
            int padBytes = dataAreaLayout.GetPadBytesCount();
            if (!IsDynamicSizeData(dataAreaLayout))
            {
                ioProvider.Writer.BaseStream.Position = dataAreaOffset + dataAreaLayout.Size - padBytes;
            }
            // For dynamic listlet size (User define data), just jump pad
            else
            {
                padBytes = 0;
            }
            // If length not enough, will append padding zero.
            if (ioProvider.Writer.BaseStream.Position > ioProvider.Writer.BaseStream.Length)
            {
                int appendPadBytes = (int)(ioProvider.Writer.BaseStream.Position - ioProvider.Writer.BaseStream.Length);
                padBytes += appendPadBytes;
                ioProvider.Writer.BaseStream.Position = ioProvider.Writer.BaseStream.Position - appendPadBytes; // pad from the last postion;
                Loger.Debug("Padding " + appendPadBytes + " bytes due to BL fields missing at the tail.");
            }

            if (padBytes > 0)
            {
                logHelper.LogPaddingField(ioProvider.Logger, ioProvider.Writer.BaseStream.Position, padBytes, (byte) 0);
            }

            for (int i = 0; i < padBytes; i++)
            {
                ioProvider.Writer.Write((byte) 0);
            }

            return ioProvider.Writer.BaseStream.Position;
        }
        
        internal static void PackIshItemName(PartitionIOProvider ioProvider, LogHelper logHelper, IshItemName name, string fieldName)
        {
            logHelper.LogItemReferenceField(ioProvider.Logger, fieldName, ioProvider.Writer.BaseStream.Position, 
                                                 (ushort) name.Type, (ushort) name.Id);
            ioProvider.Writer.Write((UInt16) name.Type);
            ioProvider.Writer.Write((UInt16) name.Id);
        }

        internal static void PackIshItemName(PartitionIOProvider ioProvider, LogHelper logHelper, int type, int id, string fieldName)
        {
            logHelper.LogItemReferenceField(ioProvider.Logger, fieldName, ioProvider.Writer.BaseStream.Position,
                                                 (ushort) type, (ushort) id);
            ioProvider.Writer.Write((UInt16) type);
            ioProvider.Writer.Write((UInt16) id);
        }
                
        internal static int CalculateHeaderRecordsCount(ListLayout listLayout, int count)
        {
            if (count > listLayout.HeaderCapacity)
            {
                return listLayout.HeaderCapacity;
            }
            // if count <= listlayout.HeaderCapacity
            return count;
        }

        internal static int CalculateListletsRequired(this ListLayout listLayout, int count)
        {
            if (0 == listLayout.ListletCapacity)
            {
                if (count > 0)
                {
                    string message =
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Cannot pack items to listlet type {0} ({1}): specified capacity exceeded",
                            listLayout.ListletType.Value,
                            listLayout.ListletType.Name);
                    throw new InvalidOperationException(message);
                }

                return 0;
            }

            int remainder;
            int listlets = Math.DivRem(count, listLayout.ListletCapacity, out remainder);
            if (remainder > 0)
            {
                listlets++;
            }

            return listlets;
        }

        internal static Partition GetIshTypePartition(IshType ishtype)
        {
            return ishtype.Partition;
        }

        private static IshTypeIdTracker GetTypeIdTracker(IshType ishType)
        {
            return GetIshTypePartition(ishType).IdTracker;
        }

        internal static int PeekNextTypeId(IshType ishType)
        {
            IshTypeIdTracker tracker = GetTypeIdTracker(ishType);
            
            if (tracker.Contains(ishType))
            {
                return tracker.PeekNextId(ishType);
            }
            
            tracker.Add(ishType, 0);
            return 0;
        }

        /// <summary>
        /// Get next current Id. Only used for composite item. Others item used
        ///  for internal referrence (not in Ish2.0 document.
        /// </summary>
        /// <param name="ishType"></param>
        /// <returns></returns>
        internal static int GetNextTypeId(this IshType ishType, ICPRecord cpRec)
        {
            //When ccd file is decompiled, is not always the same from original ccd file. issue
            //CPRecord doesn't contain Ishname so all ishitems are substituted with new ones from position 0. 
            //Therefore some database ids are twisted during correction.
            //Solution: add ishname, here refresh this name in decompile stage.
            if (cpRec.IshItem == null)
            {
                cpRec.IshItem = new IshItemName(ishType.Value, GetNextTypeId(ishType));
            }
            return cpRec.IshItem.Id;
        }

        internal static int GetNextTypeId(this IshType ishType)
        {
            IshTypeIdTracker tracker = GetTypeIdTracker(ishType);
            
            if (!tracker.Contains(ishType))
            {
                tracker.Add(ishType, 0);
            }
            return tracker.GetNextId(ishType);
        }

        internal static int GetIshTypeStartID(IshType ishType)
        {
            IshTypeIdTracker tracker = GetTypeIdTracker(ishType);

            if (!tracker.Contains(ishType))
            {
                tracker.Add(ishType, 0);
            }
            return tracker.GetStartId(ishType);
        }

        #region dynamic size listlet
        /// <summary>
        /// Gets a value indicating whether the listlet is dynamic size.
        /// </summary>
        /// <param name="dataAreaLayout">The data area layout.</param>
        /// <returns></returns>
        public static bool IsDynamicSizeData(this DataAreaLayout dataAreaLayout)
        {
            // decide whether it is user define data 
                // consider there is only one field in the listlet
                // the field is a bytearray and its size is 0, (indicate it is dynamic)

            ListLayout listLayout = dataAreaLayout.Parent as ListLayout;
            if (listLayout != null)
            {
                if (dataAreaLayout.FieldLayouts.Count == 1 &&
                    dataAreaLayout.FieldLayouts[0] is ByteArrayFieldLayout &&
                    dataAreaLayout.FieldLayouts[0].Size == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether blk is dynamic size list.
        /// </summary>
        /// <param name="blkLayout">The blk layout.</param>
        /// <returns>
        /// 	<c>true</c> if blk dynamic is size list; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDynamicSizeData(this StructureLayout blkLayout)
        {
            BL.Compile.Core.Ish.Layouts.ListLayout listLayout =
              blkLayout as BL.Compile.Core.Ish.Layouts.ListLayout;
            if (listLayout != null)
            {
                return IsDynamicSizeData(listLayout.ListEntryLayout);
            }

            return false;
        }

        /// <summary>
        /// Gets the size of the listlet. The senario is dynamic size listlet.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <returns></returns>
        public static int GetDynamicListletSize(this ICPListEntry entry)
        {
            // get the using field offset.
            return (int)(entry.CPFields[0].CPValue as ByteArrayValue).Data.Length;
        }

        /// <summary>
        /// Gets the size of the dynamic list.
        /// </summary>
        /// <param name="entries">The entries.</param>
        /// <returns></returns>
        public static int GetDynamicListFullSize(this List<ICPListEntry> entries)
        {
            long size = 0;
            entries.ForEach(s => size += (s.CPFields[0].CPValue as ByteArrayValue).Data.Length);
            return (int)size;
        }
        #endregion
    }
}
