/*
 * Builds the CP element tree from partitioned Ish items, with each built record and list entry
 * bound back to the IshItem it came from. For each partition in the PartitionCollection passed as
 * context, composite items become records, and list headers and listlets become records with list
 * entries. Field values come from each item's unpacked data and are matched to CP fields by layout
 * name; any field left unassigned is then marked NotExist. ListletItemMap records which entry
 * indexes each Ish item produced under each record, keyed by the record's full name. A
 * dynamic-size list gathers its data into the first entry's byte field instead of making one entry
 * per listlet.
 */
using BL.Compile.Core.CPElements;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Ish.Fields;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Definitions;
using BL.Compile.Definitions.Interface;
using BL.Compile.Interface;
using BL.Compile.Interface.CPElements;
using BL.Compile.Interface.CPValue;
using BL.Compile.Interface.CPVisitor;
using BL.Compile.Core.Definitions;
using BL.Compile.Core.Utility;
using BL.Core.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace BL.Compile.Core.CPVisitor
{
    /* A visitor used to construct the CP elements and establish the
     * version map to IshItem, it won't invoke the resolvers to find the
     * corresponding content defined in baseline.
     */
    class ConstructCPDocumentVisitor : CPAVisitor
    {
        /// <summary>
        /// Maps a record's full name to each source Ish item name and the list entry indexes built
        /// from it; it is filled by AddListItem and has the same shape as the map
        /// CreateBLRecordVisitor takes.
        /// </summary>
        internal Dictionary<string, Dictionary<IshItemName, List<int>>> ListletItemMap = new Dictionary<string, Dictionary<IshItemName, List<int>>>();

        internal ConstructCPDocumentVisitor(){ }

        public override object VisitField(ICPField field, object context)
        {
            // A field still unset gets a default only if it is a reference field, which gets
            // IshItemName(0); any other field stays null and is just logged.
            if (field.CPValue == null)
            {
                if (field is ICPRefField)
                {
                    field.CPValue = new IshItemName(0);
                }

                Loger.Debug("Assign CP field " + (field as ICPElement).FullName + " to default <" + field.CPValue + ">");
            }

            return context;
        }

        public override object VisitDocument(ICPDocument cPDocument, object context)
        {
            // The context must be a PartitionCollection, since a null from the cast would make the
            // foreach throw; the same context object is returned unchanged.
            foreach (Core.Ish.Partition p in (context as PartitionCollection))
            {
                if (p.Items.Composites != null)
                {
                    foreach (CompositeItem composite in p.Items.Composites)
                    {
                        // Block types are looked up by the composite's layout name, and a
                        // composite with no matching block type is logged and skipped.
                        ICPBlockType blkType = cPDocument[composite.Layout.Name];
                        if (blkType == null)
                        {
                            Loger.Debug("something$#(*)#$#)$ with " + composite.Layout.Name);
                            continue;
                        }
                        Loger.Debug("composite: " + composite.Layout.Name);
                        ICPRecord cpRecord = AppendCPRecord(blkType, composite);

                        // Each unpacked field is assigned to the CP field with the same layout
                        // name, and InitNewCPFields then marks every field the data did not
                        // supply.
                        foreach (Core.Ish.Fields.Field field in composite.DataArea.UnpackedData)
                        {
                            (cpRecord[field.Layout.Name] as ICPField_Internal).AssignValue(GetIshFieldValue(field));
                        }

                        InitNewCPFields(cpRecord);
                    }
                }

                // construct list 
                if (p.Items.ListItems != null)
                {
                    foreach (ListItemCollection listItemCollection in p.Items.ListItems)
                    {
                        // These values carry over from a header node to the listlet nodes after it
                        // in the same collection, so listlets rely on a header coming before them.
                        ListLayout listLayout = null;
                        bool hasDynamicListEntry = false;
                        ICPRecord headrBlkType = null;

                        foreach (IListNode node in listItemCollection)
                        {
                            if (node is ListHeaderItem)
                            {
                                ListHeaderItem headerItem = node as ListHeaderItem;

                                listLayout = BL.Compile.Core.Utility.Utilities.GetIshTypeLayout(headerItem.IshType) as BL.Compile.Core.Ish.Layouts.ListLayout;
                                if (listLayout != null)
                                {
                                    // Stays false when the header's Ish type has no ListLayout, so
                                    // its listlets always take the per-entry path.
                                    hasDynamicListEntry = IshItemHelper.IsDynamicSizeData(listLayout.ListEntryLayout);
                                }

                                string headDictKey = headerItem.Layout.Name;

                                ICPBlockType blkType = cPDocument[headDictKey];
                                if (blkType == null)
                                {
                                    Loger.Debug("something$#(*)#$#)$ with " + headDictKey);
                                    // Unlike the composite case, break abandons all remaining
                                    // nodes of this list collection, including its listlets.
                                    break;
                                }
                                headrBlkType = AppendCPRecord(blkType, headerItem);

                                Loger.Debug("Add List Record " + headrBlkType.FullName);

                                if (headerItem.HeaderDataArea != null)
                                {
                                    foreach (Core.Ish.Fields.Field headerField in headerItem.HeaderDataArea.UnpackedData)
                                    {
                                        (blkType.Last()[headerField.Layout.Name] as ICPField_Internal).AssignValue(GetIshFieldValue(headerField));
                                    }

                                    Loger.Debug("list header: " + headDictKey + " {" + headerItem.Count + "} ");
                                    InitNewCPFields(headrBlkType);
                                }

                                // The header's own entries are added whether or not it has a
                                // header data area; a Count of 0 adds none.
                                AppendListEntry(headrBlkType, headerItem.Count, headerItem.HeaderListEntries, node);
                            }
                            else if (node is ListListletItem)
                            {
                                ListListletItem listBody = node as ListListletItem;
                                string listBodyKey = listBody.Layout.Name;
                                Loger.Debug("list lets: " + listBodyKey + " {" + listBody.Count + "} ");

                                // For a dynamic-size list whose header already made at least one
                                // entry, a listlet's bytes are appended to that entry instead of
                                // creating new entries.
                                if (hasDynamicListEntry && (headrBlkType.CPListEntries.Count() > 0))
                                {
                                    AppendListEntryWithDynamicSizeData(headrBlkType, listBody.Count, listBody.DataArea, node);
                                }
                                else
                                {
                                    AppendListEntry(headrBlkType, listBody.Count, listBody.DataArea, node);
                                }
                            }
                            else
                            {
                                throw new Exception("error list item type");
                            }

                        }
                    }
                }
            }

            return context;
        }

        private ICPRecord AppendCPRecord(ICPBlockType blkType, IshItem item)
        {
            ICPRecord record = blkType.AppendOneDefaultRecord();
            (record as ICPFieldContainer).IshItem = item;
            return record;
        }

        private void AppendListEntry(ICPRecord cpRec, int entryCount, DataArea dataArea, IListNode listNode)
        {
            // Returning on zero also keeps the division below from dividing by zero.
            if (entryCount == 0)
            {
                return;
            }

            // Fields are split evenly by integer division and read in order: 6 fields over 3
            // entries gives 2 each, so entry 0 reads fields 0–1 and entry 1 reads fields 2–3; with
            // 7 fields the last one is never read.
            var fieldCount = dataArea.UnpackedData.Count() / entryCount;

            int idx = 0;
            for (int i = 0; i < entryCount; i++)
            {
                var entry = cpRec.AppendOneDefaultListEntry();
                (entry as ICPFieldContainer).IshItem = listNode as IshItem;
                for (int j = 0; j < fieldCount; j++)
                {
                    var fld = dataArea.UnpackedData[idx++];
                    (entry[fld.Layout.Name] as ICPField_Internal).AssignValue(GetIshFieldValue(fld));
                }

                InitNewCPFields(entry);

                // The entry index is recorded under the listlet or header it came from, which
                // ListletItemMap consumers use to trace entries back to Ish items.
                AddListItem(cpRec, listNode, entry.Index);

            }
        }

        private void AppendListEntryWithDynamicSizeData(ICPRecord cpRec, int entryCount, DataArea dataArea, IListNode listNode)
        {
            if (entryCount == 0)
            {
                return;
            }

            // Only the first unpacked field is read, and its bytes are appended to the first
            // entry's first field, so the whole dynamic list accumulates in one ByteArrayValue;
            // ConvertComplexFieldVisitor splits such data by listlet capacity.
            var entry = cpRec.CPListEntries[0];
            var listedetailFld = dataArea.UnpackedData[0];
            ByteArrayValue newIshFldData = GetIshFieldValue(listedetailFld) as ByteArrayValue;
            (entry.CPFields[0].CPValue as ByteArrayValue).AppendData(newIshFldData);
        }

        private void AddListItem(ICPRecord cpRec, IListNode listNode, int entryIdx)
        {
            if (!(listNode is IshItem))
            {
                throw new Exception("error list item type");
            }

            var ishItem = listNode as IshItem;

            string key = ConstructListEntryKey(cpRec, ishItem);
            // The nested dictionaries are created on first use for each record name and item name.
            if (!ListletItemMap.Keys.Contains(cpRec.FullName))
            {
                ListletItemMap[cpRec.FullName] = new Dictionary<IshItemName, List<int>>();
            }

            if (!ListletItemMap[cpRec.FullName].Keys.Contains(ishItem.Name))
            {
                ListletItemMap[cpRec.FullName][ishItem.Name] = new List<int>();
            }

            // An index repeated for the same record and Ish item is treated as corrupt input and
            // throws.
            if (ListletItemMap[cpRec.FullName][ishItem.Name].Contains(entryIdx))
            {
                throw new Exception("dup entry index");
            }

            ListletItemMap[cpRec.FullName][ishItem.Name].Add(entryIdx);
        }

        private void InitNewCPFields(ICPFieldContainer fldContainer)
        {
            foreach (var fld in fldContainer.CPFields)
            {
                // IsInited separates fields set by AssignValue during construction from the rest,
                // which get CPValue.NotExist and are logged as present only in the baseline.
                if (!(fld as ICPField_Internal).IsInited)
                {
                    (fld as ICPField_Internal).AssignValue(CPValue.NotExist);

                    Loger.Debug("[Not exist in pba but in baseline]: " + fld.FieldName);
                }
            }
        }

        private string ConstructListEntryKey(ICPRecord cpRec, IshItem ishItem)
        {
            return cpRec.FullName + ishItem.Name;
        }

        private object GetIshFieldValue(Core.Ish.Fields.Field field)
        {
            // Every Ish field is expected to implement IFieldValue; if one does not, the cast
            // yields null and reading FieldValue throws.
            return (field as IFieldValue).FieldValue;
        }

    }

}
