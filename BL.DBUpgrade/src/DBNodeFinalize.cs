/*
 * Works out which records and reference fields a set-name edit removes, and adds the matching
 * delete updates and relationship changes to the save data. GetPreData must run first, on the set
 * as it stood before the edit. It walks the tree and caches every named record with its parent
 * record, plus each reference field that is missing from its set's current structure and whose
 * value passes IsUnqiueRecordIdentifier. ProcessSaveData later compares that cache with the
 * records still present in the save data's updates. It emits deletions for vanished records and
 * for orphaned reference links, then flags sync carriers for option data sync.
 */
using BL.Core.Interface;
using Pritatro.Common.Utilities;
using Pritatro.CommonCPS.Server.Accessor;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System.Collections.Generic;
using System.Linq;

namespace BL.DBUpgrade
{
    /// <summary>
    /// Only Can Handle Set Name Finalize when editing
    /// </summary>
    internal class DBNodeFinalize
    {
        /// <summary>
        /// Gives the current structure of each set, which is used to tell which fields of an old
        /// record no longer exist.
        /// </summary>
        private SetStructures setStructures;
        public DBNodeFinalize(SetStructures setStructures)
        {
            this.setStructures = setStructures;
        }

        /// <summary>
        /// Must be called on the pre-edit node before ProcessSaveData, because its result is what
        /// that method compares against. Every node is visited in pre-order, but only record nodes
        /// with a non-empty set name are cached, keyed by UUID.
        /// </summary>
        public DBUpgradePreFinalizeData GetPreData(DBNode set)
        {
            DBUpgradePreFinalizeData preData = new DBUpgradePreFinalizeData();
            DBNodeTreeNode root = new DBNodeTreeNode(set);
            root.FrontTraverse(node =>
            {
                if(!node.IsRecord) { return; }
                Record record = node.InnerNode as Record;
                if (record == null) { return; }
                string setName = node.SetName;
                if (string.IsNullOrEmpty(setName)) { return; }
                // Null when no record sits above this one, as for a record placed directly under
                // the top set.
                RecordSummary parentRecord = CreateParentRecordSummary(node);
                // Dictionary.Add throws if two records in the tree share a UUID.
                preData.AllRecords.Add(record.UUID, new RecordInfo { Name = setName, Record = record,ParentRecord = parentRecord});
                IEnumerable<DeletedReferenceField> deletedRefFields = GetDeletedReferFields(node.InnerNode as Record, node.SetName);
                preData.DeletedReferenceFields.AddRange(deletedRefFields);
            });
            return preData;
        }
        /// <summary>
        /// Walks up to the nearest record ancestor and summarizes it. Its record type is that
        /// ancestor's set name, which a record inherits from its enclosing RefSet.
        /// </summary>
        private RecordSummary CreateParentRecordSummary(DBNodeTreeNode node)
        {
            DBNodeTreeNode parentRecord = node.GetParentRecord();
            if (parentRecord == null) { return null; }
            string parentSetName = parentRecord.SetName;
            Record record = parentRecord.InnerNode as Record;
            return new RecordSummary
            {
                UUID = record.UUID,
                RecordType = parentSetName,
                Timestamp = record.Timestamp,
                Extention = record.Extention
            };
        }

        /// <summary>
        /// Returns an empty list when the set no longer exists in the structure. Otherwise a child
        /// is reported only when three things hold: its name is absent from the new record's
        /// children, it is a DBRefField, and its value passes IsUnqiueRecordIdentifier. For
        /// example, old children {A, R} against new children {A} report R when R's value is a
        /// record identifier.
        /// </summary>
        private IEnumerable<DeletedReferenceField> GetDeletedReferFields(Record oldRecord,string setName)
        {
            List<DeletedReferenceField> result = new List<DeletedReferenceField>();
            if (!this.setStructures.IsSetExist(setName)) { return result; }
            // Matching is by field name only, so a field that keeps its name is never reported
            // here.
            HashSet<string> newRecordDataNodeNames = new HashSet<string>(((Record)setStructures.GetNewRecord(setName)).ChildNodesList.Select(x => x.Name));
            // A record without a child list yields no deleted fields.
            if (oldRecord.ChildNodesList != null)
            {
                foreach(var child in oldRecord.ChildNodesList)
                {
                    if (!newRecordDataNodeNames.Contains(child.Name) && child is DBRefField && ((DBRefField)child).Value.IsUnqiueRecordIdentifier())
                    {
                        result.Add(new DeletedReferenceField
                        {
                            Field = child as DBRefField,
                            HostRecord = new RecordSummary
                            {
                                UUID = oldRecord.UUID,
                                RecordType = setName,
                                Timestamp = oldRecord.Timestamp,
                                Extention = oldRecord.Extention
                            }
                        });
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Deleted records are worked out before any DELETE update is appended. Appending them
        /// first would make those records appear among the surviving ones in GetAllLeftRecords.
        /// </summary>
        public void ProcessSaveData(BLEditSaveDataArg saveData, DBUpgradePreFinalizeData preData)
        {
            // Keyed by record UUID, so BuildDeletedRefFieldsRelationship can skip fields whose
            // host record is itself being deleted.
            var deletedRecords = GetDeletedRecords(saveData, preData);
            foreach (var item in deletedRecords.Values)
            {
                saveData.UpdatedRecords.Add(item.Key);
                saveData.RelationshipChanges.Add(item.Value);
            }
            List<RelationshipMap> deleteRelationShipList = BuildDeletedRefFieldsRelationship(preData, deletedRecords);
            saveData.RelationshipChanges.AddRange(deleteRelationShipList);
            // Runs last and touches only SyncRecords, so it does not depend on the steps above.
            ForceSyncData(saveData);
        }

        /// <summary>
        /// A cached record counts as deleted when its UUID is not among the records inside any
        /// update in the save data. For example, cached {u1, u2, u3} against updates holding u1 and
        /// u3 yields only u2.
        /// </summary>
        private Dictionary<string, KeyValuePair<DBUpdate, RelationshipMap>> GetDeletedRecords(BLEditSaveDataArg saveData, DBUpgradePreFinalizeData preData)
        {
            HashSet<string> allLeftRecords = GetAllLeftRecords(saveData);
            Dictionary<string, KeyValuePair<DBUpdate, RelationshipMap>> deletedRecords = new Dictionary<string, KeyValuePair<DBUpdate, RelationshipMap>>();
            foreach (var item in preData.AllRecords)
            {
                if (!allLeftRecords.Contains(item.Key))
                {
                    var deleteInfo = CreateDeleteUpdates(item.Value);
                    deletedRecords.Add(item.Key, deleteInfo);
                }
            }

            return deletedRecords;
        }

        /// <summary>
        /// Wraps the record in a RefSet named after its set, so the DELETE update carries the set
        /// name together with the record. The paired relationship removes the link from the cached
        /// parent record to this record, and that parent is null for a top-level record.
        /// </summary>
        private KeyValuePair<DBUpdate, RelationshipMap> CreateDeleteUpdates(RecordInfo recordInfo)
        {
            RefSet set = new RefSet
            {
                Name = recordInfo.Name,
                ChildNodesList = new List<DBNode>
                {
                    recordInfo.Record as DBNode
                }
            };
            DBUpdate dBUpdate = new DBUpdate
            {
                recordModifier = RecordModifier.DELETE,
                node = set,
                IsSetNameModified = false,
                ImpactedProductFamilyAndVersion = new Dictionary<ProductFamily, string>(),
            };
            dBUpdate.ImpactedProductFamilyAndVersion = new Dictionary<ProductFamily, string>();
            // The child summary holds only UUID and set name; the relationship itself is named
            // after the set.
            RelationshipMap relationshipMap = new RelationshipMap
            {
                Parent = recordInfo.ParentRecord,
                Child = new RecordSummary
                {
                    UUID = recordInfo.Record.UUID,
                    RecordType = recordInfo.Name
                },
                RelationshipChange = RelationshipModifier.DELETE,
                RelationshipName = recordInfo.Name,
                IsNeedCheckRelationShip = false
            };
            return new KeyValuePair<DBUpdate, RelationshipMap>(dBUpdate, relationshipMap);
        }

        /// <summary>
        /// Collects the UUID of every record inside every update's node, nested ones included. The
        /// cast cannot yield null, since GetAllRecords returns only nodes whose inner node is a
        /// Record.
        /// </summary>
        private HashSet<string> GetAllLeftRecords(BLEditSaveDataArg saveData)
        {
            HashSet<string> allLeftRecords = new HashSet<string>();
            foreach (DBUpdate dBUpdate in saveData.UpdatedRecords)
            {
                DBNodeTreeNode node = new DBNodeTreeNode(dBUpdate.node);
                node.GetAllRecords().ForEach(x =>
                {
                    allLeftRecords.Add((x.InnerNode as Record).UUID);
                });
            }
            return allLeftRecords;
        }

        /// <summary>
        /// For each cached deleted reference field whose host record survived, emits a DELETE
        /// relationship from that host to the record the field pointed at. The relationship is
        /// named after the field, and the child summary carries only the referenced UUID.
        /// </summary>
        private List<RelationshipMap> BuildDeletedRefFieldsRelationship(DBUpgradePreFinalizeData preData, Dictionary<string, KeyValuePair<DBUpdate, RelationshipMap>> deletedRecords)
        {
            List<RelationshipMap> deleteRelationShipList = new List<RelationshipMap>();
            foreach (var deleteField in preData.DeletedReferenceFields)
            {
                //deletedRecords contains host record, ignore, the below condition is not necessary, keep it , so that it won't need to look back when meeting bug.
                if (!deletedRecords.ContainsKey(deleteField.HostRecord.UUID))
                {
                    RelationshipMap relationship = new RelationshipMap();
                    relationship.RelationshipChange = RelationshipModifier.DELETE;
                    // parent is previous host
                    relationship.Parent = deleteField.HostRecord;
                    relationship.Child = new RecordSummary
                    {
                        UUID = deleteField.Field.Value
                    };
                    relationship.RelationshipName = deleteField.Field.Name;
                    deleteRelationShipList.Add(relationship);
                }
            }
            return deleteRelationShipList;
        }

        /// <summary>
        /// Sets the option-data sync flag on each sync record whose value is a
        /// SyncDataSourceRecordDataCarrier; other values are left as they are.
        /// </summary>
        private void ForceSyncData(BLEditSaveDataArg saveData)
        {
            foreach (var item in saveData.SyncRecords)
            {
                SyncDataSourceRecordDataCarrier syncRecord = item.Value as SyncDataSourceRecordDataCarrier;
                if (syncRecord != null)
                {
                    syncRecord.IsNeedSyncHOptionData = true;
                }
            }
        }
    }
}
