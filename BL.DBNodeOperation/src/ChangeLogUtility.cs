/*
 * Turns a document change log into database save payloads: node entries to add, modify or delete,
 * and relationship maps for parent-child links, ordering and references. It also collects the top
 * records or ancestor summaries that the changes touch. GetSaveData is the main path:
 * GetModifyRecords builds the modify entries, GetRelationShipChanges gathers the added records,
 * the deleted subtrees and the relationship maps, and GetSaveData then turns the added and deleted
 * records into add and delete entries. Each entry carries a map from product family to version,
 * built from attribute OriginalVersions so that for each family the version BLVersion orders
 * lowest is kept. Records of virtual or radio-specific sets are skipped on every path, and the
 * class keeps no state between calls.
 */
using BL.Constructor.Attribute;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BL.DBNodeOperation
{
    /// <summary>
    /// ChangeLogUtility
    /// </summary>
    public class ChangeLogUtility
    {
        #region InternalImpactProductFamilyAndVersion

        /// <summary>
        /// Query the product family and version information that needs to be affected.
        /// </summary>
        private static Dictionary<ProductFamily, string> GetImpactProductFamilyAndVersion(string setName, PACType pac)
        {
            // Starts empty, so a set with no attribute definition yields an empty impact map
            // rather than null.
            Dictionary<ProductFamily, string> impactedProductFamilyAndVersion = new Dictionary<ProductFamily, string>();

            // The "Configs" set never consults the attribute service and always gets an empty map.
            if (setName != "Configs")
            {
                // If the set has no attribute definition, or the definition has no fields, the
                // loop is skipped and the map stays empty.
                FieldAttribute fieldAttribute = BLAttrService.Instance(pac).GetAttributeSet(setName);
                if (fieldAttribute != null && fieldAttribute.Fields != null)
                {
                    // Every OriginalVersion of every field in the set is merged, so added and
                    // deleted records are tagged with the whole set's impact and not with
                    // particular fields.
                    foreach (CPField field in fieldAttribute.Fields)
                    {
                        foreach (OriginalVersion originalVersion in field.OriginalVersions)
                        {
                            AddProductAndFamilyVersion(impactedProductFamilyAndVersion, originalVersion.ProductFamily, originalVersion.Version);
                        }
                    }
                }
            }

            return impactedProductFamilyAndVersion;
        }

        /// <summary>
        /// Query the product family and version information that needs to be affected.
        /// </summary>
        private static Dictionary<ProductFamily, string> GetImpactProductFamilyAndVersion(IField field, PACType pac)
        {
            // Unlike the set-level overload, this one reads a single field's attribute, looked up
            // by the name of its record set plus the field name.
            Dictionary<ProductFamily, string> impactedProductFamilyAndVersion = new Dictionary<ProductFamily, string>();
            CPField fieldAttribute = BLAttrService.Instance(pac).GetFieldAttribute(field.RecSet.Name, field.Name);
            // A field may list several OriginalVersions, including more than one for the same
            // family; AddProductAndFamilyVersion folds them together.
            foreach (OriginalVersion originalVersion in fieldAttribute.OriginalVersions)
            {
                AddProductAndFamilyVersion(impactedProductFamilyAndVersion, originalVersion.ProductFamily, originalVersion.Version);
            }

            return impactedProductFamilyAndVersion;
        }

        /// <summary>
        /// The Version field is assigned according to the product family extracted from the OriginalVersion field defined in the attribute xml
        /// </summary>
        private static void AddProductAndFamilyVersion(Dictionary<ProductFamily, string> dic, ProductFamily pf, string ver)
        {
            // The first version seen for a family is stored as it is.
            if (!dic.ContainsKey(pf))
            {
                dic.Add(pf, ver);
            }
            else
            {
                // On a repeat family the lower version wins. Example: if "3.0" is stored and "2.0"
                // arrives, and BLVersion orders "3.0" after "2.0", CompareTo is positive and the
                // entry becomes "2.0"; if "4.0" arrives instead, "3.0" stays.
                if (new BLVersion(dic[pf]).CompareTo(new BLVersion(ver)) > 0)
                {
                    dic[pf] = ver;
                }
            }
        }
        #endregion

        #region GetSaveData
        /// <summary>
        /// Transform DocChangedLog to the data object which update DB(Modify, delete, add, update relationship)
        /// </summary>
        public static KeyValuePair<List<DBUpdate>, List<RelationshipMap>> GetSaveData(DocChangedLog changedLog, PACType pac)
        {
            //get modified area (update node and update naming rule attribute))
            List<DBUpdate> recordChanges = GetModifyRecords(changedLog, pac);

            //get records about update node relationship
            Dictionary<string, List<INode>> newRecords;
            // GetRelationShipChanges fills all three outputs; they are empty, not null, when the
            // log shows no parent or order change, and then no add or delete entries are built.
            List<INode> deleteRecords;
            List<RelationshipMap> allRelationshipChanges;
            GetRelationShipChanges(changedLog, out newRecords, out deleteRecords, out allRelationshipChanges);

            // Modify entries are copied first, so the returned list is ordered as modify entries,
            // then adds, then deletes.
            List<DBUpdate> allRecordChanges = new List<DBUpdate>();
            foreach (var blItem in recordChanges)
            {
                allRecordChanges.Add(blItem);
            }

            //get new record changes
            foreach (KeyValuePair<string, List<INode>> changedDLType in newRecords)
            {
                // The lists hold INode; each entry is cast to IRecord, and only records are
                // expected here.
                foreach (IRecord changedRecord in changedDLType.Value)
                {
                    //Virtual set record or radio specific record can not be saved in DB
                    if ((changedRecord.Parent as IRecSet).IsVirtual == true || (changedRecord.Parent as IRecSet).IsRadioSpecific == true)
                    {
                        continue;
                    }

                    // Converts the record into a DBNode under the name of the set it belongs to.
                    RecordToDBNodeUtil util = new RecordToDBNodeUtil();
                    DBNode changedNode = util.Convert(changedRecord.Parent.Name, changedRecord);
                    // Added records are never flagged as set-name edits, and their impact map
                    // covers every field of their set.
                    DBUpdate record = new DBUpdate()
                    {
                        recordModifier = RecordModifier.add,
                        node = changedNode,
                        IsSetNameModified = false
                    };

                    //Caculate the product family and version information that needs to be affected
                    record.ImpactedProductFamilyAndVersion = GetImpactProductFamilyAndVersion(changedRecord.RecSet.Name, pac);

                    allRecordChanges.Add(record);
                }
            }

            //get deleted record changes
            foreach (IRecord deleteRecord in deleteRecords)
            {
                //Virtual set record or radio sepcific record can not be saved in DB
                var recSet = deleteRecord.Parent as IRecSet;
                // deleteRecords also holds descendants collected from deleted or unselected
                // subtrees, which were not filtered by set, so this check is what keeps virtual or
                // radio-specific descendants out of the delete entries.
                if (recSet.IsVirtual == true || recSet.IsRadioSpecific == true)
                {
                    continue;
                }

                RecordToDBNodeUtil util = new RecordToDBNodeUtil();
                DBNode changedNode = util.Convert(deleteRecord.Parent.Name, deleteRecord);
                DBUpdate record = new DBUpdate()
                {
                    recordModifier = RecordModifier.delete,
                    node = changedNode,
                    IsSetNameModified = false
                };

                //Caculate the product family and version information that needs to be affected
                record.ImpactedProductFamilyAndVersion = GetImpactProductFamilyAndVersion(deleteRecord.RecSet.Name, pac);

                allRecordChanges.Add(record);
            }
            // Key holds the node updates and Value holds the relationship maps, for the caller to
            // apply together.
            return new KeyValuePair<List<DBUpdate>, List<RelationshipMap>>(allRecordChanges, allRelationshipChanges);
        }

        /// <summary>
        /// Get configuration root node changes
        /// </summary>
        public static DBNode GetConfigurationRootNodeChanges(DocChangedLog changedLog)
        {
            // Returns null when no root "Configs" record of a CONFIG-mode document appears among
            // the value-changed or added records.
            RecordToDBNodeUtil util = new RecordToDBNodeUtil();
            DBNode dbNode = null;

            //If the value field of root record of the configuration document has modified, it should be assigned to the root node of the saved object.
            foreach (IRecord changedRecord in changedLog.ValueChangeRecords.Values)
            {
                // Matches only a record whose set is named "Configs" and sits directly under the
                // document root; the first match wins.
                if (changedRecord.Parent.Parent.IsTheRootNode() && changedRecord.Parent.Name == "Configs" && changedRecord.Document.DocMode == DocMode.CONFIG)
                {
                    dbNode = util.Convert(changedRecord.Parent.Name, changedRecord);
                    break;
                }
            }

            // Runs after the value-change loop, so a matching added record replaces the node found
            // there.
            foreach (IRecord changedRecord in changedLog.AddRecods.Values)
            {
                if (changedRecord.Parent.Parent.IsTheRootNode() && changedRecord.Parent.Name == "Configs" && changedRecord.Document.DocMode == DocMode.CONFIG)
                {
                    dbNode = util.Convert(changedRecord.Parent.Name, changedRecord);
                    break;
                }
            }
            return dbNode;
        }

        /// <summary>
        /// Adds the UUID of the record's top record once; records with no top record, or with an
        /// empty UUID, add nothing.
        /// </summary>
        private static void FindTopRecordUuid(IRecord record, List<string> impactedTopUuids)
        {
            IRecord topRecord = GetTopRecord(record);
            // An empty string marks "no top record" and is rejected by the next check.
            string uuid = topRecord != null ? topRecord.UUID : string.Empty;
            if (string.IsNullOrEmpty(uuid) || impactedTopUuids.Contains(uuid))
            {
                return;
            }

            // The list keeps first-seen order, since entries are only appended.
            impactedTopUuids.Add(uuid);
        }

        /// <summary>
        /// Walks up record, then set, then parent record, until it reaches a record whose set is of
        /// type DL.
        /// </summary>
        private static IRecord GetTopRecord(IRecord record)
        {
            // Stops with null at a missing parent, at a virtual record, or at a record in a
            // radio-specific set, so changes below such records name no top record.
            if (record == null || record.IsVirtual == true || (record.Parent as IRecSet).IsRadioSpecific == true)
            {
                return null;
            }

            // A record in a DL set counts as its own top record.
            if (record.RecSet.RecSetType == SetType.DL)
            {
                return record;
            }

            // Parent.Parent is the record that owns this record's set; above the top level the
            // cast yields null and the next call ends the walk.
            return GetTopRecord(record.Parent.Parent as IRecord);
        }

        /// <summary>
        /// Gathers the distinct top-record UUIDs touched by every kind of change in the log, in the
        /// order the collections are scanned.
        /// </summary>
        public static List<string> GetAllChangesImpactedTopUuids(DocChangedLog changedLog)
        {
            List<string> impactedTopUuids = new List<string>();
            foreach (IRecord record in changedLog.ValueChangeRecords.Values)
            {
                FindTopRecordUuid(record, impactedTopUuids);
            }

            foreach (IRecord record in changedLog.AddRecods.Values)
            {
                FindTopRecordUuid(record, impactedTopUuids);
            }

            foreach (IRecord record in changedLog.DelRecords.Values)
            {
                FindTopRecordUuid(record, impactedTopUuids);
            }

            foreach (IRecord record in changedLog.SelectRecords.Values)
            {
                FindTopRecordUuid(record, impactedTopUuids);
            }

            foreach (IRecord record in changedLog.UnSelectRecords.Values)
            {
                FindTopRecordUuid(record, impactedTopUuids);
            }

            foreach (IRecord record in changedLog.OrderChangedRecords.Values)
            {
                FindTopRecordUuid(record, impactedTopUuids);
            }

            // A changed reference is attributed to the record that owns the field.
            foreach (IRefField field in changedLog.ReferChangedFields)
            {
                FindTopRecordUuid(field.Parent as IRecord, impactedTopUuids);
            }

            return impactedTopUuids;
        }

        /// <summary>
        /// Builds one summary per distinct ancestor of the changed records, keyed by UUID, so an
        /// ancestor shared by several changes is summarized once.
        /// </summary>
        public static List<RecordSummary> GetAllAncestorRecordSummary(DocChangedLog changedLog)
        {
            Dictionary<string, RecordSummary> recordSummary = new Dictionary<string, RecordSummary>();
            foreach (IRecord record in changedLog.ValueChangeRecords.Values)
            {
                BuildAncestorRecordSummary(record, recordSummary);
            }

            foreach (IRecord record in changedLog.AddRecods.Values)
            {
                BuildAncestorRecordSummary(record, recordSummary);
            }

            foreach (IRecord record in changedLog.DelRecords.Values)
            {
                BuildAncestorRecordSummary(record, recordSummary);
            }

            foreach (IRecord record in changedLog.SelectRecords.Values)
            {
                BuildAncestorRecordSummary(record, recordSummary);
            }

            foreach (IRecord record in changedLog.UnSelectRecords.Values)
            {
                BuildAncestorRecordSummary(record, recordSummary);
            }

            foreach (IRecord record in changedLog.OrderChangedRecords.Values)
            {
                BuildAncestorRecordSummary(record, recordSummary);
            }

            foreach (IRefField field in changedLog.ReferChangedFields)
            {
                BuildAncestorRecordSummary(field.Parent as IRecord, recordSummary);
            }

            // The summaries come out in the dictionary's enumeration order, not grouped by kind of
            // change.
            return new List<RecordSummary>(recordSummary.Values);
        }

        /// <summary>
        /// Records in a DL set, and records whose set hangs directly under the root, add no
        /// summaries.
        /// </summary>
        private static void BuildAncestorRecordSummary(IRecord record, Dictionary<string, RecordSummary> recordSummary)
        {
            // Parent.Parent must be non-null here; for a record in a nested set it is the owning
            // record.
            if (record.RecSet.RecSetType == SetType.DL || record.Parent.Parent.IsTheRootNode())
            {
                return;
            }

            // The changed record itself is not in the list, only the records above it. Example: a
            // record in a nested set under a DL record P gives [P, P], and one nested two levels
            // deep under Q and then P gives [Q, P, P].
            List<IRecord> ancestorRecords = GetAncestorRecord(record);
            foreach (IRecord ancestor in ancestorRecords)
            {
                // Repeated ancestors, both within one list and across changes, are absorbed by
                // this UUID check.
                if (!recordSummary.ContainsKey(ancestor.UUID))
                {
                    RecordSummary summary = new RecordSummary()
                    {
                        RecordType = ancestor.Parent.Name,
                        UUID = ancestor.UUID,
                        Timestamp = ancestor.Timestamp
                    };
                    // Fills the summary's remaining common properties from the record.
                    RecordToDBNodeUtil.HandleCommonPropertyValue(ancestor, summary);
                    recordSummary.Add(summary.UUID, summary);
                }
            }
        }

        /// <summary>
        /// Returns the chain of owning records up to and including the first record in a DL set; a
        /// DL record on its own yields a list holding only itself.
        /// </summary>
        private static List<IRecord> GetAncestorRecord(IRecord record)
        {
            List<IRecord> records = new List<IRecord>();

            // A null, virtual or radio-specific record ends the chain with an empty list.
            if (record == null || record.IsVirtual == true || (record.Parent as IRecSet).IsRadioSpecific == true)
            {
                return records;
            }

            if (record.RecSet.RecSetType == SetType.DL)
            {
                records.Add(record);
                return records;
            }

            // The owning record is added before recursing, so it stays in the list even if the
            // recursion returns empty for it.
            records.Add(record.Parent.Parent as IRecord);
            records.AddRange(GetAncestorRecord(record.Parent.Parent as IRecord));
            return records;
        }

        /// <summary>
        /// Get changed(Add, modify, delete) records from document changed log.
        /// </summary>
        public static List<DBUpdate> GetModifyRecords(DocChangedLog changedLog, PACType pac)
        {
            //excluding not configurable inner set data
            List<DBUpdate> recordChanges = new List<DBUpdate>();
            // Each value-changed record becomes one modify entry, whether or not any of its fields
            // can be looked up.
            foreach (IRecord changedRecord in changedLog.ValueChangeRecords.Values)
            {
                //Virtual set record or radio sepcific record can not be saved in DB
                if ((changedRecord.Parent as IRecSet).IsVirtual == true || (changedRecord.Parent as IRecSet).IsRadioSpecific == true)
                {
                    continue;
                }

                RecordToDBNodeUtil util = new RecordToDBNodeUtil();
                DBNode changedNode = util.Convert(changedRecord.Parent.Name, changedRecord);
                bool isSetNameModified = false;
                Dictionary<ProductFamily, string> impactedProductFamilyAndVersion = new Dictionary<ProductFamily, string>();

                // Without child-change details for this record, the entry keeps an empty impact
                // map and a false set-name flag.
                if (changedLog.ValueChangedChilds != null && changedLog.ValueChangedChilds.ContainsKey(changedRecord.UUID))
                {
                    List<INode> changedChildNodes = changedLog.ValueChangedChilds[changedRecord.UUID];
                    // && binds tighter than ||: the flag is set when the only change is SetName or
                    // Comments, or when exactly those two changed. Example: [Comments] or
                    // [SetName, Comments] sets it, but [SetName, Price] goes to the else branch.
                    if (changedChildNodes.Count == 1 && changedChildNodes.Exists(t => t.Name == "SetName" ||
                        t.Name == "Comments")
                        || changedChildNodes.Count == 2 && changedChildNodes.Exists(t => t.Name == "SetName") &&
                        changedChildNodes.Exists(t => t.Name == "Comments"))
                    {
                        // In this case the impact map stays empty.
                        isSetNameModified = true;
                    }
                    else
                    {
                        // Builds the impact as the union over the changed fields, keeping the
                        // lowest version for each family.
                        foreach (INode node in changedChildNodes)
                        {
                            // Each changed child node is treated as an IField.
                            IField field = node as IField;
                            // SetName and Comments are skipped, so they never add product families
                            // even when other fields changed.
                            if (field.Name == "SetName" || field.Name == "Comments")
                            {
                                continue;
                            }

                            // Each field's own OriginalVersions are looked up and merged into the
                            // record's map. Example: field A gives {F1:"2.0"} and field B gives
                            // {F1:"1.0", F2:"3.0"}, which merge to {F1:"1.0", F2:"3.0"} if
                            // BLVersion orders "1.0" before "2.0".
                            Dictionary<ProductFamily, string> impactedProductFamilyAndVersionOneField = GetImpactProductFamilyAndVersion(field, pac);
                            foreach (KeyValuePair<ProductFamily, string> item in impactedProductFamilyAndVersionOneField)
                            {
                                AddProductAndFamilyVersion(impactedProductFamilyAndVersion, item.Key, item.Value);
                            }
                        }
                    }
                }

                // The entry uses the record's full converted node, not only the changed fields.
                DBUpdate record = new DBUpdate()
                {
                    node = changedNode,
                    recordModifier = RecordModifier.modify,
                    IsSetNameModified = isSetNameModified
                };

                record.ImpactedProductFamilyAndVersion = impactedProductFamilyAndVersion;
                recordChanges.Add(record);
            }
            return recordChanges;
        }

        /// <summary>
        /// Get loaded sub records from parent record
        /// </summary>
        /// <param name="record">Parent record</param>
        /// <returns>Dictionary type descendant records</returns>
        private static Dictionary<string, IRecord> GetAllLoadedSubRecords(IRecord record)
        {
            // The visitor walks the record and the sub records that Accept reaches, collecting
            // them by UUID.
            using (FindAllSubRecordVisitor findAllChildRecordVisitor = new FindAllSubRecordVisitor())
            {
                record.Accept(findAllChildRecordVisitor);
                // Records whose CreateRel is NOT_SUB_REC are left out; the caller removes the
                // visited record's own UUID when it only wants descendants.
                return findAllChildRecordVisitor.AllSubRecords;
            }
        }

        /// <summary>
        /// Get Nodes relationship changes(Add, modify, select, unselect, delete) from DocChangedLog
        /// </summary>
        public static void GetRelationShipChanges(DocChangedLog docChangedLog, out Dictionary<string, List<INode>> newDLRecords,
            out List<INode> deleteRecords, out List<RelationshipMap> relationshipChanges)
        {
            // The outputs are created before the early return, so callers always receive non-null
            // collections.
            newDLRecords = new Dictionary<string, List<INode>>();
            deleteRecords = new List<INode>();
            relationshipChanges = new List<RelationshipMap>();
            // With neither the parent relationship nor the order changed, nothing here is
            // collected, including added records, deleted records and reference changes.
            if (docChangedLog.IsParentRelationshipChanged == false && docChangedLog.IsOrderChanged == false)
            {
                return;
            }

            //New DL records
            foreach (IRecord newRecord in docChangedLog.AddRecods.Values)
            {
                //Virtual set record or radio sepcific record can not be saved in DB
                if ((newRecord.Parent as IRecSet).IsVirtual == true || (newRecord.Parent as IRecSet).IsRadioSpecific == true)
                {
                    continue;
                }

                // Added records are grouped by the name of their set; GetSaveData flattens these
                // groups again.
                if (newDLRecords.ContainsKey(newRecord.Parent.Name) == true)
                {
                    List<INode> records = newDLRecords[newRecord.Parent.Name];
                    records.Add(newRecord);
                    newDLRecords[newRecord.Parent.Name] = records;
                }
                else
                {
                    List<INode> records = new List<INode> { newRecord };
                    newDLRecords.Add(newRecord.Parent.Name, records);
                }
            }

            //Relationship records changes
            //Record changed 
            foreach (IRecord changedRecord in docChangedLog.DelRecords.Values)
            {
                //Virtual set record or radio sepcific record can not be saved in DB
                if ((changedRecord.Parent as IRecSet).IsVirtual == true || (changedRecord.Parent as IRecSet).IsRadioSpecific == true)
                {
                    continue;
                }

                // A deleted record takes its whole loaded subtree with it.
                Dictionary<string, IRecord> loadedSubRecs = GetAllLoadedSubRecords(changedRecord);
                deleteRecords.AddRange(loadedSubRecs.Values.ToList());

                // The record is added to deleteRecords before its own UUID is removed, so it is
                // deleted as a node but gets no relationship entry from this loop, while each
                // descendant gets a delete relationship to its own parent.
                loadedSubRecs.Remove(changedRecord.UUID);
                GenerateRelationshipChanges(loadedSubRecs, RelationshipModifier.delete, relationshipChanges, docChangedLog);
            }

            //Delete unshareable records
            DeleteNonShareableRecords(docChangedLog, deleteRecords, relationshipChanges);

            //Select records
            GenerateRelationshipChanges(docChangedLog.SelectRecords, RelationshipModifier.add, relationshipChanges, docChangedLog);

            //Unselect records
            GenerateRelationshipChanges(docChangedLog.UnSelectRecords, RelationshipModifier.delete, relationshipChanges, docChangedLog);

            //Order relationship changed
            GenerateRelationshipChanges(docChangedLog.OrderChangedRecords, RelationshipModifier.order, relationshipChanges, docChangedLog);

            // Runs after the delete, non-shareable, select, unselect and order steps, so reference
            // relationship maps come last in the list.
            foreach (IRefField refField in docChangedLog.ReferChangedFields)
            {
                BuildReferRelationshipChanges(relationshipChanges, refField);
            }
        }

        /// <summary>
        /// Unselecting a record that cannot be shared removes its loaded subtree as well as the
        /// link to it.
        /// </summary>
        private static void DeleteNonShareableRecords(DocChangedLog docChangedLog, List<INode> deleteRecords, List<RelationshipMap> relationshipChanges)
        {
            foreach (IRecord record in docChangedLog.UnSelectRecords.Values)
            {
                // Applies only to DL-set records that are not virtual, not radio-specific and not
                // in a shareable set, and whose top set is not of INNER nature.
                if (record.RecSet.RecSetType != SetType.DL || (record.RecSet.IsVirtual == true || record.RecSet.IsRadioSpecific == true) || record.RecSet.IsShareableSet == true
                    || ((record as INodeInternal).TopRecSet.RecSetNatureType == NatureType.INNER))
                {
                    continue;
                }

                // The unselected record is in this dictionary too; it is skipped for relationship
                // entries but still added to deleteRecords at the end.
                Dictionary<string, IRecord> loadedSubRecs = GetAllLoadedSubRecords(record);
                foreach (IRecord loadedSubRec in loadedSubRecs.Values)
                {
                    // REFERENCED-nature descendants get no delete relationship, since they are
                    // records pointed to from elsewhere, yet they still go to deleteRecords below.
                    if (loadedSubRec.UUID == record.UUID || loadedSubRec.RecSet.RecSetNatureType == NatureType.REFERENCED)
                    {
                        continue;
                    }

                    RecordSummary parent;
                    RecordSummary child;
                    // The parent summary is the descendant's own owning record, so each map
                    // removes one parent-child link inside the subtree.
                    ChangeLogUtility.BuildRecordSummary(loadedSubRec, out parent, out child);
                    RelationshipModifier relationShipModifier = RelationshipModifier.delete;

                    bool isNeedCheckRelationShip = false;
                    // Order takes the unselected record's RecNum rather than the descendant's, and
                    // no relationship check is asked for.
                    relationshipChanges.Add(new RelationshipMap() { Parent = parent, Child = child, RelationshipChange = relationShipModifier, RelationshipName = child.RecordType, Order = record.RecNum, IsNeedCheckRelationShip = isNeedCheckRelationShip });
                }

                // The whole loaded subtree, the unselected record included, is queued for node
                // deletion.
                deleteRecords.AddRange(loadedSubRecs.Values.ToList());
            }
        }

        /// <summary>
        /// Emits one reference map per changed reference field.
        /// </summary>
        private static void BuildReferRelationshipChanges(List<RelationshipMap> relationshipChanges, IRefField refField)
        {
            RecordSummary parent;
            RecordSummary child;
            ChangeLogUtility.BuildRecordSummary(refField, out parent, out child);
            RelationshipModifier relationShipModifier = RelationshipModifier.refer;
            // A global reference is marked as GlobalRefer instead of refer.
            if (refField.GlobalRefer == true)
            {
                relationShipModifier = RelationshipModifier.GlobalRefer;
            }

            // The field name serves as the relationship name, and Order is always 0 for
            // references.
            relationshipChanges.Add(new RelationshipMap() { Parent = parent, Child = child, RelationshipChange = relationShipModifier, RelationshipName = refField.Name, Order = 0, IsNeedCheckRelationShip = true });

        }

        /// <summary>
        /// Generate Add/Remove/Select/Unselect Relationship changes
        /// </summary>
        /// <param name="changedRecords"></param>
        /// <param name="relationshipModifier"></param>
        /// <param name="relationshipChanges"></param>
        /// <param name="docChangedLog"></param>
        private static void GenerateRelationshipChanges(Dictionary<string, IRecord> changedRecords, RelationshipModifier relationshipModifier,
            List<RelationshipMap> relationshipChanges, DocChangedLog docChangedLog)
        {
            // Emits one relationship map per record, with the record as child and its owning
            // record as parent.
            foreach (IRecord childRecord in changedRecords.Values)
            {
                //Virtual set record or radio specific record can not be saved in DB
                if ((childRecord.Parent as IRecSet).IsVirtual == true || (childRecord.Parent as IRecSet).IsRadioSpecific == true)
                {
                    continue;
                }

                RecordSummary parent;
                RecordSummary child;
                ChangeLogUtility.BuildRecordSummary(childRecord, out parent, out child);
                RelationshipModifier relationShipModifier = relationshipModifier;

                //Should export record map even it add and remove child in same time to keep the order.
                bool isNeedCheckRelationShip = true;
                // By default a relationship check is asked for; the cases below narrow it.
                switch (relationShipModifier)
                {
                    case RelationshipModifier.add:
                        // A record added in the same change log skips the check, because its link
                        // is new along with it.
                        isNeedCheckRelationShip = !docChangedLog.AddRecods.ContainsKey(childRecord.UUID);
                        break;
                    case RelationshipModifier.delete:
                        // continue here moves on to the next record, so REFERENCED-nature records
                        // never get a delete map from this method.
                        if (childRecord.RecSet.RecSetNatureType == NatureType.REFERENCED)
                        {
                            continue;
                        }
                        // A record that is itself deleted in the same log skips the check.
                        isNeedCheckRelationShip = !docChangedLog.DelRecords.ContainsKey(childRecord.UUID);
                        break;
                    case RelationshipModifier.order:
                        // Order maps never ask for a check; the map carries the record's current
                        // RecNum.
                        isNeedCheckRelationShip = false;
                        break;
                }
                // RelationshipName is the child's set name, and the parent summary may be null
                // when the record has no owning record.
                relationshipChanges.Add(new RelationshipMap() { Parent = parent, Child = child, RelationshipChange = relationShipModifier, RelationshipName = child.RecordType, Order = childRecord.RecNum, IsNeedCheckRelationShip = isNeedCheckRelationShip });
            }
        }

        /// <summary>
        /// Build refer record summary
        /// </summary>
        /// <param name="refField">IRefField interface</param>
        /// <param name="parent">RecordSummary</param>
        /// <param name="child">RecordSummary</param>
        public static void BuildRecordSummary(IRefField refField, out RecordSummary parent, out RecordSummary child)
        {
            // The owning record of the field becomes the parent; this summary has no Timestamp
            // set.
            IRecord parentRecord = refField.Parent as IRecord;
            parent = new RecordSummary()
            {
                RecordType = parentRecord.RecSet.Name,
                UUID = parentRecord.UUID
            };
            // Fills the parent summary's common properties; the child summary is never passed
            // through this call.
            RecordToDBNodeUtil.HandleCommonPropertyValue(parentRecord, parent);

            child = new RecordSummary();
            // The child is known only by the referenced value, taken as its UUID.
            child.UUID = refField.Value;
            // A value that is a unique record identifier takes the field's current referred set
            // type; any other value leaves the type as an empty string.
            if (refField.Value.IsUnqiueRecordIdentifier())
            {
                child.RecordType = refField.CurReferSetType;
            }
            else
            {
                child.RecordType = string.Empty;
            }
        }

        /// <summary>
        /// Build record summary
        /// </summary>
        /// <param name="childRecord">IRecord interface</param>
        /// <param name="parent">RecordSummary</param>
        /// <param name="child">RecordSummary</param>
        public static void BuildRecordSummary(IRecord childRecord, out RecordSummary parent, out RecordSummary child)
        {
            // Parent.Parent is the record that owns the child's set; it is not an IRecord for a
            // record whose set sits directly under the root.
            IRecord parentRecord = childRecord.Parent.Parent as IRecord;
            if (parentRecord == null)
            {
                // A null parent lets callers send maps for records that have no owning record.
                parent = null;
            }
            else
            {
                // The parent's type is the name of the set that holds the parent record, read
                // three levels up from the child.
                parent = new RecordSummary()
                {
                    RecordType = childRecord.Parent.Parent.Parent.Name,
                    UUID = parentRecord.UUID,
                    Timestamp = parentRecord.Timestamp
                };
                RecordToDBNodeUtil.HandleCommonPropertyValue(parentRecord, parent);
            }

            // The child's type is the name of its own set, matching the RelationshipName used by
            // the callers.
            child = new RecordSummary()
            {
                RecordType = childRecord.Parent.Name,
                UUID = childRecord.UUID,
                Timestamp = childRecord.Timestamp
            };
            RecordToDBNodeUtil.HandleCommonPropertyValue(childRecord, child);
        }
        #endregion
    }
}
