using BL.Compile.Interface;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.Ish.Loggers;
using CommonDBConstants = Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using BL.Compile.Core.Ish;
using BL.Compile.Core.CPHandler;
using BL.Compile.Core.Converters;
using BL.Core.Interface;
using BL.Compile.Core.DiffLib;

namespace BL.Compile.Core.Utility
{
    public static class Utilities
    {
        public static ushort ReadUInt16FromStream(this ByteBufferStream stream)
        {
            byte[] buffer = new byte[2];
            if (stream.Read(buffer, 0, 2) != 2)
            {
                throw new IOException("End of stream reached");
            }
            Array.Reverse(buffer, 0, 2);
            return BitConverter.ToUInt16(buffer, 0);
        }

        /// <summary>
        /// param setName is the set name in <see cref="BL.Compile.Metadata.MetaDataConstants"/> 
        /// or <see cref="PdfS1000DConstants"/>. <see cref="BL.Compile.Core.Converters.CPUnpacker.blfGrpSet"/>
        /// </summary>
        public static string GetFieldCombination(string setName, string fieldName)
        {
            return setName + "." + fieldName;
        }

        /// <summary>
        /// param setName is the set name in <see cref="BL.Compile.Metadata.MetaDataConstants"/> 
        /// or <see cref="PdfS1000DConstants"/>. <see cref="BL.Compile.Core.Converters.CPUnpacker.blfGrpSet"/>
        /// </summary>
        public static string GetSetNameFromCombinedName(string combinedName)
        {
            return combinedName.Split('.')[0];
        }

        public static void CopyBLField2CPField(BL.Core.Interface.IField blF, ICPField cpF)
        {
            cpF.CPValue = blF.CPValue;
            cpF.BLField = blF;
            cpF.BLPath = blF.FullName;
        }

        /// <summary>
        /// Get IshItemName from CPRecord and calculate ISH item ID if it's relative for tracking reference Id.
        /// </summary>
        public static IshItemName GetIshItemNameByRecord(ICPRecord rec)
        {
            StructureLayout layout = rec.Layout as StructureLayout;
            int instID = 0;

            bool isSynedRecord = (rec.Parent as ICPBlockType).IsSynedRecord;
            if (isSynedRecord)
            {
                /// Unfortunately, we have to rely on the index to match ID.
                instID = rec.Index;
            }
            else
            {
                instID = IshItemHelper.GetNextTypeId(layout.IshTypes[0]);                
            }
            return new IshItemName(layout.IshTypes[0].Value, instID);
        }

        /// <summary>
        /// Get IshItemName and track item reference(Listlet) map in <param name="blRec"></param>.
        /// When pack, we can't get the correct ID for records, so we have to calculate instead.
        /// </summary>
        internal static void TrackIshItemBLRecsetMap(ICPFieldContainer cpItem, IRecord blRec, Dictionary<string, Dictionary<IshItemName, List<int>>> ListletItemMap, ReferenceTracker tracker, IISHItemHandler ishitemHandler = null, bool isUnpacking = true)
        {
            IshItemName itemName = IshItemName.Null;

            // Get ISHItem Name.
            if (cpItem is ICPRecord)
            {
                /// Judge whether the ishitem of cprecord is created via cp file or by program.
                if (isUnpacking)
                {
                    itemName = new IshItemName(cpItem.IshItem.Type, cpItem.IshItem.Id);
                }
                else // packing
                {
                    if ((cpItem as ICPRecord).IshItem == null)
                    {
                        (cpItem as ICPRecord).IshItem = GetIshItemNameByRecord(cpItem as ICPRecord);
                    }
                    itemName = (IshItemName)(cpItem as ICPRecord).IshItem;
                }
            }
            else if (cpItem is ICPListEntry)
            {
                if (isUnpacking)
                {
                    itemName = new IshItemName(cpItem.IshItem.Type, cpItem.IshItem.Id);
                }
                else
                {
                    ///Listlet item name is related with list structure therefore
                    ///here needs to use ishitemhandler to to do the calcuation.
                    if (ishitemHandler == null)
                    {
                        ICPRecord topRec = (cpItem as ICPListEntry).Parent as ICPRecord;
                        itemName = new IshItemName((topRec.Layout as ListLayout).HeaderType.Value, topRec.Index);
                    }
                    else
                    {
                        itemName = GetIshItemNameForListLetByCalculation(cpItem as ICPListEntry, ishitemHandler);
                    }
                }
            }
            else
            {
                throw new System.Exception("internal error!");
            }

            // Track it.
            if (itemName != IshItemName.Null)
            {
                tracker.AddReferenceMap(itemName, blRec);
            }
            else
            {
                throw new System.Exception("null == itemName");
            }
        }

        /// <summary>
        /// Get ISHItem Name for Listlet item.
        /// </summary>
        internal static IshItemName GetItemNameForListletMap(Dictionary<string, Dictionary<IshItemName, List<int>>> ListletItemMap, ICPListEntry listEntry)
        {
            ICPRecord topRec = listEntry.Parent as ICPRecord;
            if (ListletItemMap.Keys.Contains(topRec.FullName))
            {
                foreach (KeyValuePair<IshItemName, List<int>> entry in ListletItemMap[topRec.FullName])
                {
                    if (entry.Value.Contains(listEntry.Index))
                    {
                        return entry.Key;
                    }
                }
            }
            return IshItemName.Null;
        }

        /// <summary>
        /// Get ISHIten Name for ListEntry for pack. Since we can't get the name from
        /// ListEntry(no such fields to save) and we don't want to change the whole
        /// listletItemMap structure, we have to calculate it here.
        /// </summary>
        internal static IshItemName GetIshItemNameForListLetByCalculation(ICPListEntry cpListEntry, IISHItemHandler ishitemHandler)
        {
            ICPRecord topRec = cpListEntry.Parent as ICPRecord;
            ListLayout listLay = topRec.Layout as ListLayout;

            int id = 0;
            int ListletType = ishitemHandler.CalculateISHItemNameByEntryIndex(listLay, cpListEntry.Index);
            if (ListletType == listLay.HeaderType.Value)
            {
                if (topRec.IshItem == null)
                {
                    topRec.IshItem = Utilities.GetIshItemNameByRecord(topRec);
                }
                id = topRec.IshItem.Id;
                return new IshItemName(ListletType, id);
            }

            // Segment item Id is tricky here. We have to find the previous number of 
            // segment, leaving the last Listlet segment for original Listlet.
            // To calucate the type, we have to iterate all records and calulate listlets.
            foreach (ICPRecord rec in topRec.Parent as ICPBlockType)
            {
                if (rec == topRec)
                {
                    id += ishitemHandler.CalculateListletsRequired(listLay, cpListEntry.Index + 1);
                    break;
                }
                else
                {
                    id += ishitemHandler.CalculateListletsRequired(listLay, rec.CPListEntries.Count());
                }
            }
            id--;
            if (id < 0)
            {
                throw new Exception("Internal error.");
            }
            return new IshItemName(ListletType, id + IshItemHelper.GetIshTypeStartID(listLay.IshTypes[0]));
        }

        /// <summary>
        /// Create CPRecord if it doesn't exist.
        /// </summary>
        public static ICPField CreateCPRecordAndGetCPField(FieldHostParam hostParam, BL.Core.Interface.IField	blField)
        {
            var recCount = (blField.Parent.Parent as BL.Core.Interface.IRecSet).Count();
            var fieldParentIdx = (blField.Parent as BL.Core.Interface.IRecord).RecNum;
            var topNodeIdx = -1;
            if (null != hostParam.Block && hostParam.IsListEntry)
            {
                topNodeIdx = (blField.Parent.Parent.Parent as BL.Core.Interface.IRecord).RecNum;
            }

            return CreateCPRecordAndGetCPField(hostParam, recCount, fieldParentIdx, topNodeIdx, blField.Name);
        }

        /// <summary>
        /// Create CPRecord with relocated BL Record if it doesn't exist.
        /// </summary>
        public static ICPField CreateCPRecordAndGetRelocatedCPField(FieldHostParam hostParam, IRecord refRec, BL.Core.Interface.IField blField)
        {
            var recCount = (refRec.Parent as BL.Core.Interface.IRecSet).Count();
            var fieldParentIdx = refRec.RecNum;
            var topNodeIdx = -1;
            if (null != hostParam.Block && hostParam.IsListEntry)
            {
                topNodeIdx = (refRec.Parent.Parent as BL.Core.Interface.IRecord).RecNum;
            }
            return CreateCPRecordAndGetCPField(hostParam, recCount, fieldParentIdx, topNodeIdx, blField.Name);
        }

        private static ICPField CreateCPRecordAndGetCPField(FieldHostParam hostParam, int recCount, int fieldParentIdx, int topNodeIdx, string fieldName)
        {
            var recIdx = recCount;
            var idx = fieldParentIdx;

            if (null != hostParam.Block)
            {
                if (hostParam.IsListEntry)
                {
                    var topNodeCount = topNodeIdx - hostParam.Block.Count() + 1;
                    hostParam.Block.AppendDefaultRecords(topNodeCount);
                    recCount = recIdx - hostParam.Block.CPRecords[topNodeIdx].CPListEntries.Count();
                    hostParam.Block.CPRecords[topNodeIdx].AppendDefaultListEntries(recCount);
                    return hostParam.Block.CPRecords[topNodeIdx].CPListEntries[idx][fieldName];
                }
                else
                {
                    var recordCount = recIdx - hostParam.Block.Count();
                    hostParam.Block.AppendDefaultRecords(recordCount);
                    return hostParam.Block.CPRecords[idx][fieldName];
                }
            }
            return null;

        }

        //Return Layout of ishType
        public static StructureLayout GetIshTypeLayout(IshType ishType)
        {
            return ishType.Partition.Layouts.Find(ishType);
        }

        public static CompositeLayout GetIshTypeLayout(CompositeType ishType)
        {
            return ishType.Partition.Layouts.Find(ishType);
        }

        public static ListLayout GetIshTypeLayout(ListHeaderType ishType)
        {
            return ishType.Partition.Layouts.Find(ishType);
        }

        public static Partition GetIshTypePartition(IshType ishtype)
        {
            return ishtype.Partition;
        }

        //Return the field layout of certain field
        public static FieldLayout GetFieldLayout(StructureLayout blkLayout, string fieldName)
        {
            FieldLayout fieldLayout = null;
            if (blkLayout is CompositeLayout)
            {
                fieldLayout = (blkLayout as CompositeLayout).DataAreaLayout.FieldLayouts.Find(s => s.Name == fieldName);
            }
            else // ListLayout
            {
                ListLayout layout = blkLayout as ListLayout;
                fieldLayout = layout.ListEntryLayout.FieldLayouts.Find(s => s.Name == fieldName);
                if (null == fieldLayout && null != layout.HeaderDataAreaLayout)
                {
                    fieldLayout = layout.HeaderDataAreaLayout.FieldLayouts.Find(s => s.Name == fieldName);
                }
            }
            return fieldLayout;
        }

        //Return ishType according to the field Layout of CPField
        public static IshType GetIshTypeFromFieldLayout(FieldLayout fieldLayout)
        {
            return fieldLayout.Parent.Parent.IshTypes[0];
        }

        //Return ishType by its name
        public static IshType GetIshTypeFromName(Codeplug codeplug, string blkName)
        {
            IshType ishType;
            foreach (Partition p in codeplug.Partitions)
            {
                ishType = p.Find(blkName);
                if (null != ishType)
                {
                    return ishType;
                }
            }
            return null;
        }

        //Return ishType by its id
        public static IshType GetIshTypeFromType(Codeplug codeplug, int type)
        {
            StructureLayout st;
            foreach (Partition p in codeplug.Partitions)
            {
                st = p.Layouts.Find(type);
                if (null != st)
                {
                    return st.IshTypes[0];
                }
            }
            return null;
        }
    }
}
