/*
 * Visitors used while updating references, over business-layer documents or server DBNode trees.
 * They collect referred dynamic child UUIDs for a sync record, gather reference fields, append
 * records to empty sets, and list embedded set names. Others extract records by UUID into a copied
 * set, collect visited records, map reference values to their referred set names, and find records
 * by UUID. Each visitor keeps its results in its own fields, exposed through properties that the
 * caller reads after the traversal.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BL.Core.Interface;
using BL.Constructor.Interface;
using BL.Configurations;
using BL.RFHooks;
using BL.PackageProcessor;
using ServerModel = Pritatro.CommonCPS.Server.EntityModel;
using CommonDBConstants = Pritatro.CommonCPS.Server.CommonDBConstants;
using CommonError = Pritatro.Common.CustomException;
using BL.Resource;

namespace BL.Operations
{
    internal class FillHOptionReferChildVisitor_TopRecord : Visitor
    {
        /// <summary>
        /// Receives the UUID of every referred record whose set has a dynamic nature.
        /// </summary>
        private ServerModel.GenericModel.DBNodeDataModels.SyncDataSourceOfRecord syncTopRecored;

        public FillHOptionReferChildVisitor_TopRecord(ServerModel.GenericModel.DBNodeDataModels.SyncDataSourceOfRecord syncTopRecored)
            : base()
        {
            this.syncTopRecored = syncTopRecored;
        }

        public override void VisitField(IField a)
        {
            IRefField refField = a as IRefField;
            if (refField == null)
            {
                return;
            }

            IRecord selRecord = refField.SelRecord;
            if (selRecord == null)
            {
                return;
            }

            // Only references into Dynamic or DynamicAndIsStaticReferenced sets are collected, and
            // duplicates are not filtered.
            if (NeedAddHOptionRefer(selRecord.RecSet))
            {
                syncTopRecored.HoptionReferChildUuids.Add(new Guid(selRecord.UUID));
            }

            // Falls back to the base visitor's field handling after collecting.
            base.VisitField(a);
        }

        private bool NeedAddHOptionRefer(IRecSet recset)
        {
            return recset.RecSetNatureType == CommonDBConstants.NatureType.Dynamic
                    || recset.RecSetNatureType == CommonDBConstants.NatureType.DynamicAndIsStaticReferenced;
        }
    }

    internal class FindBLReferField : Visitor
    {
        private List<IRefField> _lstFindingFields = new List<IRefField>();
        public List<IRefField> ReferFields
        {
            get { return _lstFindingFields; }
        }

        public override void VisitField(IField field)
        {
            // Adds every reference field visited, including duplicates if the same field is
            // visited more than once.
            if (field is IRefField)
            {
                _lstFindingFields.Add(field as IRefField);
            }
        }

    }

    class DeepAddOneRecord : Visitor
    {
        public override void VisitRecSetHeader(IRecSet set)
        {
            // Only empty sets get a record appended.
            if (set.TotalNum > 0)
            {
                return;
            }
            // The set's product family must share at least one flag bit with the document's
            // product line.
            if ((set.Document.ProductLine & set.ResideProductFamily) == CommonDBConstants.RootProductFamily.None)
            {
                return;
            }
            set.AppendRecordWiChildSetForSpecial();
        }
    }


    internal class FillHOptionReferChildVisitor : Visitor
    {
        private ServerModel.GenericModel.DBNodeDataModels.SyncDataSourceOfRecord syncTopRecored;
        private List<INode> currentRecordChangedField;
        private IList<IRecord> addRecords;

        public FillHOptionReferChildVisitor(ServerModel.GenericModel.DBNodeDataModels.SyncDataSourceOfRecord syncTopRecored, DocChangedLog changedLog)
            : base()
        {
            this.syncTopRecored = syncTopRecored;
            // When no entry has this record's UUID as key, FirstOrDefault yields a default pair
            // whose Value is null, which IsRefChanged checks for.
            this.currentRecordChangedField = changedLog.ValueChangedChilds.FirstOrDefault(kv => kv.Key == syncTopRecored.Uuid.ToString()).Value;
            this.addRecords = changedLog.AddRecods.Values.ToList();
        }

        public override void VisitField(IField a)
        {
            IRefField refField = a as IRefField;
            if (refField == null)
            {
                return;
            }

            IRecord selRecord = refField.SelRecord;
            if (selRecord == null)
            {
                return;
            }

            if (NeedAddHOptionRefer(selRecord.RecSet))
            {
                syncTopRecored.HoptionReferChildUuids.Add(new Guid(selRecord.UUID));
                // Besides collecting the UUID, the sync record is flagged when this reference was
                // edited or belongs to an added record.
                UpdateIsNeedSyncHOptionForTopSync(refField);
            }

            base.VisitField(a);
        }

        private bool NeedAddHOptionRefer(IRecSet recset)
        {
            return recset.RecSetNatureType == CommonDBConstants.NatureType.Dynamic
                    || recset.RecSetNatureType == CommonDBConstants.NatureType.DynamicAndIsStaticReferenced;
        }

        private void UpdateIsNeedSyncHOptionForTopSync(IRefField referField)
        {
            // Only the data-carrier subtype has the flag, so other sync records are left
            // unchanged.
            var syncRecord = syncTopRecored as ServerModel.GenericModel.DBNodeDataModels.SyncDataSourceRecordDataCarrier;
            if (syncRecord == null)
            {
                return;
            }
            if (!IsRefChanged(referField))
            {
                return;
            }
            syncRecord.IsNeedSyncHOptionData = true;
            return;
        }

        private bool IsRefChanged(IRefField referField)
        {
            IRecord curRecord = referField.Parent as IRecord;
            // A reference counts as changed if its name is among the changed fields logged for the
            // top record, or if its owning record is one of the added records.
            return (currentRecordChangedField != null && currentRecordChangedField.Any(x => x.Name == referField.Name))
                || (addRecords != null && addRecords.Any(x => x.UUID == curRecord.UUID));
        }
    }


    public class FindEmbeddedSetInDBNodeVisitor : DBNodeVisitor
    {
        private List<string> embeddedSets = new List<string>();
        public List<string> EmbeddedSets
        {
            get { return embeddedSets; }
        }

        public override object VisitRecSet(ServerModel.DBNode node, object context)
        {
            // Both kinds of set node contribute their names, in visit order, and repeated names
            // are kept.
            embeddedSets.Add(node.Name);
            return null;
        }

        public override object VisitSRecSet(ServerModel.DBNode node, object context)
        {
            embeddedSets.Add(node.Name);
            return null;
        }
    }

    public class LoadSetsByRecordUuidsVisitor : DBNodeVisitor
    {
        public IList<string> uuids;
        public ServerModel.DBNode resDBNode;
        public ServerModel.DBNode ResultSet
        {
            get { return resDBNode; }
        }
        public LoadSetsByRecordUuidsVisitor(IList<string> uuids)
        {
            this.uuids = uuids;
        }

        public override object VisitSRecSet(ServerModel.DBNode node, object context)
        {
            // Returns the set node itself; VisitRecord reads its context argument as the enclosing
            // set node.
            return node;
        }

        public override object VisitRecSet(ServerModel.DBNode node, object context)
        {
            return node;
        }

        public override object VisitRecord(ServerModel.DBNode node, object context)
        {
            ServerModel.Record record = node as ServerModel.Record;
            ServerModel.DBNode refSet = context as ServerModel.DBNode;

            if (record != null && refSet != null)
            {
                // uuids is an IList, so Contains is a linear scan.
                if (uuids.Contains(record.UUID))
                {
                    // The first match creates a child-less copy of its set, and every later match
                    // must come from a set of the same name, otherwise ErrorNamePathExisted is
                    // thrown.
                    if (resDBNode == null)
                    {
                        resDBNode = this.CloneFrom(refSet);
                    }
                    else if (resDBNode.Name != refSet.Name)
                    {
                        throw new CommonError.CommonException(CommonError.CommonErrorCode.ErrorNamePathExisted);
                    }
                    // The matched record object itself is added under the result set.
                    resDBNode.AddChild(record);
                }
                return record;
            }
            return null;
        }

        private ServerModel.DBNode CloneFrom(ServerModel.DBNode refSet)
        {
            // Copies only the set's metadata, not its children.
            return new ServerModel.DBNode()
            {
                Name = refSet.Name,
                IsVisible = refSet.IsVisible,
                Nature = refSet.Nature,
                Shareable = refSet.Shareable,
                ProductFamily = refSet.ProductFamily,
                OriginalVersion = refSet.OriginalVersion,
            };
        }
    }

    public class FindInnerRecordsVisitor : Visitor
    {
        private List<IRecord> _records = new List<IRecord>();
        public List<IRecord> Records
        {
            get { return _records; }
        }
        public override void VisitRecord(IRecord record)
        {
            // Adds every record visited, with no filtering.
            _records.Add(record);
        }
    }

    internal class FindReferFieldFormDBNodeVisitor : DBNodeVisitor
    {
        private Dictionary<Guid, string> refFieldValueReferTypeDic = new Dictionary<Guid, string>();

        public Dictionary<Guid, string> RefFieldValueReferTypeDic
        {
            get { return refFieldValueReferTypeDic; }
        }

        public override object VisitField(ServerModel.DBNode node, object context)
        {
            if (node is ServerModel.DBRefField)
            {
                ServerModel.DBRefField refField = node as ServerModel.DBRefField;
                // The value must be a non-empty record identifier and the set name non-empty. When
                // the same value appears twice, the first set name is kept.
                if (!string.IsNullOrEmpty(refField.Value)
                   && !string.IsNullOrEmpty(refField.ReferSetName)
                   && refField.Value.IsUnqiueRecordIdentifier()
                   && !refFieldValueReferTypeDic.ContainsKey(new Guid(refField.Value)))
                {
                    refFieldValueReferTypeDic.Add(new Guid(refField.Value), refField.ReferSetName);
                }
            }
            return null;
        }
    }

    public class FindRecordsVisitor : Visitor
    {
        private HashSet<string> _recordUuids;

        private Dictionary<string, IRecord> _records = new Dictionary<string, IRecord>();
        public Dictionary<string, IRecord> Records
        {
            get { return _records; }
        }

        public FindRecordsVisitor(List<string> recordUuids)
        {
            // The HashSet removes duplicate UUIDs and makes lookups constant time.
            _recordUuids = new HashSet<string>(recordUuids);
        }

        public override void VisitRecord(IRecord record)
        {
            if (_recordUuids.Contains(record.UUID))
            {
                // Add throws if a matching record is visited twice.
                _records.Add(record.UUID, record);
            }
        }

    }

}
