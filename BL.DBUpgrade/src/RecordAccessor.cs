/*
 * Wraps one record of a DBNode tree so resolvers can read and change it during an upgrade. Create
 * walks a tree and makes one accessor per record node, and the ResolverConext registers them all
 * by UUID. Every lookup of a parent, child or referred record goes back through that context, so
 * the same accessor instance is always returned for a record. Each change ORs an UpdateType flag
 * into ResolveUpdateType. Reference field changes are also logged per field name. After the
 * resolvers run, CheckOrderChange compares each record's position with the one taken at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Globalization;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.CustomException;
using BL.DBUpgrade.MetaData;
using BL.RFHooks;
using BL.Core.Interface;

namespace BL.DBUpgrade
{
    internal partial class RecordAccessor : IRecordAccessor
    {
        private DBNodeTreeNode hostTreeNode;
        private Record record;
        private ResolverConext context;
        /// <summary>
        /// Holds one entry per reference field name, created the first time that field is written
        /// through UpdateRefFieldValue.
        /// </summary>
        Dictionary<string, DBResolverReferChange> referChangesLog = new Dictionary<string, DBResolverReferChange>();
        /// <summary>
        /// The parent record as it was when this accessor was built. It stays null for records that
        /// had no parent record at that time.
        /// </summary>
        internal RecordSummary OriginParentSummary { get; private set; }

        internal UpdateType ResolveUpdateType { get; private set; }
        /// <summary>
        /// Flags are combined with a bitwise OR and never cleared. A record that is modified and
        /// then moved ends up with both Modify and Order.
        /// </summary>
        internal void SetUpdate(UpdateType updateType)
        {
            this.ResolveUpdateType = this.ResolveUpdateType | updateType;
        }

        private RecordAccessor(DBNodeTreeNode node, UpdateType updateType, ResolverConext context)
        {
            hostTreeNode = node;
            record = node.InnerNode as Record;
            this.context = context;
            this.ResolveUpdateType = updateType;
            if (hostTreeNode.Parent != null)
            {
                // The position among all child nodes of the tree parent, recorded now so
                // CheckOrderChange can later detect a move.
                this.Index = hostTreeNode.Parent.Childs.IndexOf(hostTreeNode);
            }
            else
            {
                this.Index = 0;
            }

            // Runs before any resolver changes the tree, so the summary holds the load-time
            // parent.
            InitOriginParentSummary();
        }

        private void InitOriginParentSummary()
        {
            var hostParent = hostTreeNode.GetParentRecord();
            if (hostParent == null)
            {
                return;
            }

            // The parent's set name comes from the tree node, while UUID, timestamp and extension
            // come from its record.
            var hostRecord = hostParent.InnerNode as Record;
            this.OriginParentSummary = new RecordSummary { UUID = hostRecord.UUID, RecordType = hostParent.SetName, Timestamp = hostRecord.Timestamp, Extention = hostRecord.Extention };
        }

        internal static KeyValuePair<RecordAccessor, List<RecordAccessor>> Create(DBNodeTreeNode treeNode, UpdateType updateType, ResolverConext context)
        {
            RecordAccessor root = null;
            List<RecordAccessor> allRecords = new List<RecordAccessor>();
            // Every record node in the subtree gets an accessor. The root is the first record that
            // FrontTraverse visits, and it stays null if the subtree holds no record.
            treeNode.FrontTraverse(node =>
                {
                    if (node.IsRecord)
                    {
                        var recordAccessor = new RecordAccessor(node, updateType, context);
                        allRecords.Add(recordAccessor);
                        if (root == null)
                        {
                            root = recordAccessor;
                        }
                    }
                });
            return new KeyValuePair<RecordAccessor, List<RecordAccessor>>(root, allRecords);
        }
        #region IRecordAccessor Members

        public string UUID
        {
            get
            {
                return record.UUID;
            }
        }
        public int Index { get; private set; }
        public int NewIndex { get; private set; }
        public string Name
        {
            get
            {
                return hostTreeNode.SetName;
            }
        }

        public RecordAccessor Parent
        {
            get
            {
                var parentNode = hostTreeNode.GetParentRecord();
                if (parentNode != null)
                {
                    // Goes through the context so the registered accessor is returned. The result
                    // is null if the parent's UUID is not registered there.
                    return context.FindRecordByUUID(parentNode.GetRecordUUID()) as RecordAccessor;
                }

                return null;
            }
        }

        public List<string> GetFieldNamesList()
        {
            List<string> results = new List<string>();
            foreach (var node in hostTreeNode.Childs)
            {
                if (node.InnerNode is Field)
                {
                    results.Add(node.InnerNode.Name);
                }
            }

            return results;
        }

        public List<string> GetRefSetsList()
        {
            List<string> results = new List<string>();
            foreach (var node in hostTreeNode.Childs)
            {
                if (node.InnerNode is RefSet)
                {
                    results.Add(node.InnerNode.Name);
                }
            }

            return results;
        }

        /// <summary>
        /// Returns false when no child has that name, and also when the name belongs to a RefSet
        /// rather than a Field.
        /// </summary>
        public bool IsFieldExist(string fieldId)
        {
            return FindNode(fieldId) is Field;
        }

        public bool IsRecSetExist(string setName)
        {
            return FindNode(setName) is RefSet;
        }

        public Type GetNodeType(string fieldId)
        {
            var node = FindNode(fieldId);
            if (node == null)
            {
                // Unlike IsFieldExist, a missing name throws here instead of giving false.
                throw new CommonException(CommonErrorCode.RecordFieldNotExist);
            }

            return node.GetType();
        }

        public string GetFieldValue(string fieldId)
        {
            return FindField<DBField>(fieldId).Value;
        }

        public bool GetFieldUseMvoDefault(string fieldId)
        {
            return FindField<DBField>(fieldId).UseMVODefault;
        }

        public int GetFieldIntValue(string fieldId)
        {
            // Parsed with the invariant culture, so a value such as "1,000" fails instead of
            // depending on the server's locale.
            return int.Parse(GetFieldValue(fieldId), CultureInfo.InvariantCulture);
        }

        public bool GetFieldBoolValue(string fieldId)
        {
            // bool.Parse accepts "True" or "false" in any letter case, with surrounding white
            // space, and throws on anything else.
            return bool.Parse(GetFieldValue(fieldId));
        }

        public bool TryGetFieldBoolValue(string fieldId, out bool result)
        {
            return bool.TryParse(GetFieldValue(fieldId), out result);
        }

        public decimal GetFieldDecimalValue(string fieldId)
        {
            return decimal.Parse(GetFieldValue(fieldId), CultureInfo.InvariantCulture);
        }

        public void UpdateFieldValue(string fieldId, bool value)
        {
            UpdateFieldValue(fieldId, value.ToString(CultureInfo.InvariantCulture));
        }

        public void UpdateFieldValue(string fieldId, int value)
        {
            UpdateFieldValue(fieldId, value.ToString(CultureInfo.InvariantCulture));
        }

        public void UpdateFieldValue(string fieldId, decimal value)
        {
            UpdateFieldValue(fieldId, value.ToString(CultureInfo.InvariantCulture));
        }

        public void UpdateFieldValue(string fieldId, string value)
        {
            UpdateFieldValueInternal<DBField>(fieldId, value);
        }

        private void UpdateFieldValueInternal<T>(string fieldId, string value) where T : Field, new()
        {
            bool isCreated;
            var node = FindOrCreateNode<T>(fieldId, out isCreated);
            UpdateFieldValue(node, value, isCreated);
        }

        /// <summary>
        /// Modify is flagged only for a new field or a changed value. Writing back the same value
        /// leaves the record unflagged, so it is not counted as updated.
        /// </summary>
        private void UpdateFieldValue(Field field, string value, bool isCreated)
        {
            if (isCreated || field.Value != value)
            {
                field.Value = value;
                SetUpdate(UpdateType.Modify);
            }
        }

        public void UpdateField(string fieldId, string value, bool useMvoDefault)
        {
            UpdateFieldInternal<DBField>(fieldId, value, useMvoDefault);
        }

        private void UpdateFieldInternal<T>(string fieldId, string value, bool useMvoDefault) where T : Field, new()
        {
            bool isCreated;
            var node = FindOrCreateNode<T>(fieldId, out isCreated);
            UpdateField(node, value, useMvoDefault, isCreated);
        }

        private void UpdateField(Field field, string value, bool useMvoDefault, bool isCreated)
        {
            // The MVO-default flag counts as a change on its own, even when the value is the same.
            if (isCreated || field.Value != value || field.UseMVODefault != useMvoDefault)
            {
                field.Value = value;
                field.UseMVODefault = useMvoDefault;
                SetUpdate(UpdateType.Modify);
            }
        }

        public IRecordAccessor GetFieldReferRecord(string fieldId)
        {
            var refField = FindField<DBRefField>(fieldId);
            var uuid = refField.Value;
            // A value that is not a record identifier, such as plain text, gives null. So does an
            // identifier whose record was never loaded into the context.
            if (!uuid.IsUnqiueRecordIdentifier())
            {
                return null;
            }

            return context.FindRecordByUUID(uuid);
        }

        public void UpdateFieldValue(string fieldId, ReferRecordInfo value)
        {
            // With a refer, the field stores the UUID plus the referred set name; without one, it
            // stores the Prepend text with a null set name.
            if (value.HasRefer)
            {
                UpdateRefFieldValue(fieldId, value.UUID, value.ReferSetName);
            }
            else
            {
                UpdateRefFieldValue(fieldId, value.Prepend, null);
            }
        }

        public ReferRecordInfo GetFieldReferValue(string fieldId)
        {
            var refField = FindField<DBRefField>(fieldId);
            var value = refField.Value;
            ReferRecordInfo result = new ReferRecordInfo();
            if (value.IsUnqiueRecordIdentifier())
            {
                result.ReferSetName = refField.ReferSetName;
                result.UUID = value;
            }
            else
            {
                result.Prepend = value;
            }

            return result;
        }

        private void UpdateRefFieldValue(string fieldId, string value, string refSetName)
        {
            bool isCreated;
            var refField = FindOrCreateNode<DBRefField>(fieldId, out isCreated);
            // The log entry is fetched or created before the new value is written, so a first-time
            // entry is made while the field still holds its prior value.
            GetReferChangeLog(refField).ReferSetName = refSetName;
            UpdateFieldValue(refField, value, isCreated);
        }

        private DBResolverReferChange GetReferChangeLog(DBRefField field)
        {
            if (this.referChangesLog.ContainsKey(field.Name))
            {
                return this.referChangesLog[field.Name];
            }

            var result = new DBResolverReferChange(this, field);
            this.referChangesLog.Add(field.Name, result);
            return result;
        }

        internal List<DBResolverReferChange> GetReferChanges()
        {
            // Only entries whose HasRelationshipChange is true are returned; fields that were
            // written but did not change their relationship are left out.
            return this.referChangesLog.Where(x => x.Value.HasRelationshipChange()).Select(y => y.Value).ToList();
        }

        public List<IRecordAccessor> GetEmbeddedSets(string setName)
        {
            var subNodes = hostTreeNode.GetEmbeddedSets(setName);
            List<IRecordAccessor> records = new List<IRecordAccessor>();
            foreach (var subNode in subNodes)
            {
                // A child whose UUID is not registered in the context adds a null entry to the
                // list.
                var accessor = context.FindRecordByUUID(subNode.GetRecordUUID());
                records.Add(accessor);
            }

            return records;
        }

        public IRecordAccessor CreateNewChildRecord(string setName)
        {
            // The context returns the new record already flagged Create, and AddChildRecord then
            // adds Add.
            var newRecord = context.CreateNewRecord(setName);
            AddChildRecord(newRecord);
            (newRecord as RecordAccessor).InitOriginParentSummary();
            return newRecord;
        }

        public void AddChildRecord(IRecordAccessor childRecord)
        {
            bool isCreated;
            // Makes sure a RefSet named after the child's set exists. It throws CanNotChangeType
            // if that name is already used by a node of another type.
            var node = FindOrCreateNode<RefSet>(childRecord.Name, out isCreated);
            var refSetNode = hostTreeNode.FindRefSetByName(childRecord.Name);
            refSetNode.AddChildRecord((childRecord as RecordAccessor).hostTreeNode);
            (childRecord as RecordAccessor).SetUpdate(UpdateType.Add);
        }

        public void InsertChildRecord(IRecordAccessor childRecord, int index)
        {
            bool isCreated;
            var node = FindOrCreateNode<RefSet>(childRecord.Name, out isCreated);
            var refSetNode = hostTreeNode.FindRefSetByName(childRecord.Name);
            // No update flag is set here. A changed position is only picked up later as Order by
            // CheckOrderChange.
            refSetNode.InsertChildRecord((childRecord as RecordAccessor).hostTreeNode, index);
        }

        public void SortChildRecords(string setName, Comparison<IRecordAccessor> comparison)
        {
            // The tree compares nodes, so each node is mapped to its registered accessor before
            // the resolver's comparison is called.
            hostTreeNode.SortEmbeddedSet(setName, (x, y) =>
                {
                    var recordX = context.FindRecordByUUID(x.GetRecordUUID());
                    var recordY = context.FindRecordByUUID(y.GetRecordUUID());

                    return comparison(recordX, recordY);
                });
        }

        public void RemoveChildRecord(IRecordAccessor childRecord)
        {
            // Throws RemoveRecordFail when this record has no child of that set and UUID. The
            // child is flagged Remove, as opposed to Delete.
            if (!hostTreeNode.RemoveChildRecord(childRecord.Name, childRecord.UUID))
            {
                throw new CommonException(CommonErrorCode.RemoveRecordFail);
            }

            (childRecord as RecordAccessor).SetUpdate(UpdateType.Remove);
        }

        public void RemoveTopFromConfig()
        {
            // Only a record that had no parent when loaded can be removed as a top record. An
            // embedded record throws InvalidTargetCfgID.
            if (OriginParentSummary != null)
            {
                throw new CommonException(CommonErrorCode.InvalidTargetCfgID);
            }

            SetUpdate(UpdateType.Remove);
        }

        public void AddTopInConfig()
        {
            hostTreeNode.ResetParent();
            SetUpdate(UpdateType.Add);
        }

        public void Delete()
        {
            // A record with no current parent is only flagged Delete. Otherwise it is first
            // detached and throws RemoveRecordFail if that fails.
            var parentRecord = Parent;
            if (parentRecord != null)
            {
                if (!parentRecord.hostTreeNode.RemoveChildRecord(Name, UUID))
                {
                    throw new CommonException(CommonErrorCode.RemoveRecordFail);
                }
            }

            SetUpdate(UpdateType.Delete);
        }
        #endregion

        internal void CheckOrderChange()
        {
            if (this.hostTreeNode.Parent != null)
            {
                this.NewIndex = this.hostTreeNode.Parent.Childs.IndexOf(hostTreeNode);
                if (NewIndex != Index)
                {
                    this.SetUpdate(UpdateType.Order);
                }
            }
            else
            {
                // A record with no tree parent, such as a root at index 0, counts as never moved.
                NewIndex = Index;
            }
        }

        internal DBNode CreateSelfDBNode()
        {
            // Wraps only this record under a node named after its set.
            var dbNode = new DBNode { Name = this.Name };
            dbNode.AddChild(this.record);
            return dbNode;
        }

        internal RecordSummary CreateParentRecordSummary()
        {
            // Uses the current parent. If a resolver moved the record, this can differ from
            // OriginParentSummary, which keeps the load-time parent.
            var parent = this.Parent;
            if (parent == null)
            {
                return null;
            }
            return parent.CreateRecordSummary();
        }

        internal RecordSummary CreateRecordSummary()
        {
            return new RecordSummary
            {
                UUID = this.UUID,
                RecordType = this.Name,
                Timestamp = this.record.Timestamp,
                Extention = this.record.Extention
            };
        }

        private DBNode FindNode(string nodeName)
        {
            var node = hostTreeNode.FindChildByName(nodeName);
            return node == null ? null : node.InnerNode;
        }

        private T FindOrCreateNode<T>(string fieldId, out bool isCreated) where T : DBNode, new()
        {
            var node = FindNode(fieldId);
            if (node == null)
            {
                isCreated = true;
                // A missing name creates a new child of type T. An existing node of another type
                // throws CanNotChangeType; for example, writing a field value under a name held by
                // a RefSet throws.
                return hostTreeNode.CreateChild<T>(fieldId);
            }

            T result = node as T;
            if (result == null)
            {
                throw new CommonException(CommonErrorCode.CanNotChangeType);
            }

            isCreated = false;
            return result;
        }
    }
}
