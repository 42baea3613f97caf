/*
 * Gathers helpers for BL document operations: a factory for the operations object, per-record
 * option and PCI lists from the MVO provider and handlers, a field search, and operations that
 * replace a top set's records from a DBNode. The option helpers evaluate the minimum options of
 * top records and store them on the matching sync records. They mark a record for sync when its
 * options or selection changed. The record-assignment operations check capacity in CanExecute, and
 * in Execute they delete the listed records before adding the DBNode's children.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BL.Compile.Interface;
using BL.Core.Interface;
using BL.Constructor.Interface;
using BL.Configurations;
using BL.DBNodeOperation;
using BL.RFHooks;
using BL.PackageProcessor;
using BL.RadioDataTranporter;
using ServerModel = Pritatro.CommonCPS.Server.EntityModel;
using CommonDBConstants = Pritatro.CommonCPS.Server.CommonDBConstants;
using CommonError = Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using System.Collections;
using BL.Operations.Utility;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.RadioSyncAlgorithm;
using BL.Resource;
using BL.Constructor.Service;
using BL.RadioDataHandler.Interface;

namespace BL.Operations
{
    public class OperationFactory
    {
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static IOperations Instance
        {
            // Each read builds a new Operations object, so callers share no state through
            // Instance.
            get { return new Operations(); }
        }
    }

    internal class OptionListCaculateUtility
    {
        public static void FillHoptionDataIntoRecords<T>(CommonDBConstants.PACType curPac,
                                                         Dictionary<Guid, T> syncRecords,
                                                         DocChangedLog changedLog) where T : ServerModel.GenericModel.DBNodeDataModels.SyncDataSourceOfRecord
        {
            Dictionary<IRecord, ServerModel.OptionsCollection> recordOptions = MVOProvider.SingleInstance.EvalutationMinimumOptionPerRecord(curPac, changedLog);
            foreach (KeyValuePair<IRecord, ServerModel.OptionsCollection> recordOption in recordOptions)
            {
                // The record UUID must be Guid text. Records absent from syncRecords are skipped
                // unchanged.
                Guid recordGuid = new Guid(recordOption.Key.UUID);
                T syncRecord = default(T);
                if (syncRecords.ContainsKey(recordGuid))
                {
                    syncRecord = syncRecords[recordGuid];
                }
                else
                {
                    continue;
                }
                 
                syncRecord.HOptionData = recordOption.Value;
                using (FillHOptionReferChildVisitor visitor = new FillHOptionReferChildVisitor(syncRecord, changedLog))
                {
                    recordOption.Key.Accept(visitor);
                } 
                // A missing original option set is treated as empty, so every current option
                // counts as added.
                if (recordOption.Key.OrignalMinimumOption == null)
                {
                    recordOption.Key.OrignalMinimumOption = new ServerModel.OptionsCollection();
                }
                // Example: original {A, B} and current {B, C} give added C and removed A, so the
                // record is flagged. A record in UnSelectRecords is flagged even when the sets are
                // equal. Only SyncDataSourceRecordDataCarrier items carry the flag.
                var addOptions = recordOption.Value.OptionsList.Where(option => !recordOption.Key.OrignalMinimumOption.ContainOption(option));
                var removedOptions = recordOption.Key.OrignalMinimumOption.OptionsList.Where(option => !recordOption.Value.ContainOption(option));
                if (changedLog.UnSelectRecords.ContainsKey(recordOption.Key.UUID)
                    || addOptions.Count() != 0 || removedOptions.Count() != 0)
                {
                    if (syncRecord is ServerModel.GenericModel.DBNodeDataModels.SyncDataSourceRecordDataCarrier)
                    {
                        (syncRecord as ServerModel.GenericModel.DBNodeDataModels.SyncDataSourceRecordDataCarrier).IsNeedSyncHOptionData = true;
                    }
                }
            }
        }

        internal static void FillHoptionDataIntoRecords<T>(CommonDBConstants.PACType curPac,
                                                        Dictionary<Guid, T> syncRecords,
                                                        IBLDocument doc) where T : ServerModel.GenericModel.DBNodeDataModels.SyncDataSourceOfRecord
        {
            // This overload works from every top record of the current configuration instead of
            // the change log, and it sets no sync flag.
            IList<IRecord> topRecords = GetTopRecordsOfConfiguration(doc);

            Dictionary<IRecord, ServerModel.OptionsCollection> recordOptions = MVOProvider.SingleInstance.EvalutationMinimumOptionPerRecord(curPac, topRecords);
            foreach (KeyValuePair<IRecord, ServerModel.OptionsCollection> recordOption in recordOptions)
            {
                // Matching compares text: the Guid key's ToString (lowercase, with hyphens) must
                // equal the record's UUID string exactly.
                T syncRecord = syncRecords.FirstOrDefault(kv => kv.Key.ToString() == recordOption.Key.UUID).Value;
                syncRecord.HOptionData = recordOption.Value;
                using (FillHOptionReferChildVisitor_TopRecord visitor = new FillHOptionReferChildVisitor_TopRecord(syncRecord))
                {
                    recordOption.Key.Accept(visitor);
                }
                if (recordOption.Key.OrignalMinimumOption == null)
                {
                    recordOption.Key.OrignalMinimumOption = new ServerModel.OptionsCollection();
                }
            }
        }

        private static IList<IRecord> GetTopRecordsOfConfiguration(IBLDocument doc)
        {
            IList<IRecord> result = new List<IRecord>();
            var set = doc.CurConfiguration;
            foreach (INode item in set.Children)
            {
                var configSet = item as IRecSet;
                // Only record-set children count, and the VirtualRadioOptions and
                // VirtualRadioModel sets are left out. Every record of the remaining sets is
                // returned.
                if (configSet == null || configSet.Name == "VirtualRadioOptions" || configSet.Name == "VirtualRadioModel")
                {
                    continue;
                }
                foreach (IRecord record in configSet)
                {
                    result.Add(record);
                }
            }
            return result;
        }

        public static List<IRecord> GetTopRecordFromChangeLog(DocChangedLog changedLog)
        {
            // Collects the top records of all five change kinds in this order, each once, in order
            // of first appearance. Records under the Configs set contribute nothing.
            var topReocrdsRes = new List<IRecord>();
            AddTopRecords(changedLog.AddRecods, topReocrdsRes);
            AddTopRecords(changedLog.UnSelectRecords, topReocrdsRes);
            AddTopRecords(changedLog.SelectRecords, topReocrdsRes);
            AddTopRecords(changedLog.ValueChangeRecords, topReocrdsRes);
            AddTopRecords(changedLog.DelRecords, topReocrdsRes);
            return topReocrdsRes;
        }

        private static void AddTopRecords(Dictionary<string, IRecord> changedRecords, List<IRecord> topReocrdsRes)
        {
            foreach (var record in changedRecords.Values)
            {
                var topRecord = FindTopRecord(record);
                if (topRecord == null)
                {
                    continue;
                }
                if (!topReocrdsRes.Contains(topRecord))
                {
                    topReocrdsRes.Add(topRecord);
                }
            }
        }

        /// <summary>
        /// Climbs from a record to the parent record of its set (Parent.Parent) until it reaches a
        /// record of a TopSet, which it returns. Reaching the Configs set returns null. A record in
        /// a child set of a top record is resolved in one step. The chain is assumed to reach one
        /// of those two sets.
        /// </summary>
        private static IRecord FindTopRecord(IRecord record)
        {
            if (record.RecSet.Name == "Configs")
            {
                return null;
            }
            if (record.RecSet.RecSetType == BL.Core.Interface.SetType.TopSet)
            {
                return record;
            }
            return FindTopRecord(record.Parent.Parent as IRecord);
        }
    }

    internal class PCIListCaculateUtility
    {
        public static ServerModel.HOption[] GetUsedPCIs(CommonDBConstants.PACType curPac, IBLDocument doc)
        {
            // Both PCI lists come from the MVO handler that the factory gives for the PAC.
            return MVOHandlerFactory.Instance(curPac).GetUsedPCIs(doc);
        }

        public static ServerModel.HOption[] GetVisiblePCIs(CommonDBConstants.PACType curPac, IBLDocument doc)
        {
            return MVOHandlerFactory.Instance(curPac).GetVisiblePCIs(doc);
        }
    }
    
    class OpFindFields : AbsBLOperations
    {
        private IList<INode> foundNodes = null;
        public OpFindFields(IBLDocument doc, string findStr)
        {
            _findString = findStr;
            _doc = doc;
        }

        public IList<INode> FoundNodes
        {
            get { return foundNodes; }
            set { foundNodes = value; }
        }

        private string _findString;
        private IBLDocument _doc;
        public override void Execute()
        {
            // An empty search string does nothing: FoundNodes keeps its previous value and no
            // completion event is raised.
            if (String.IsNullOrEmpty(_findString))
            {
                return;
            }

            // The search covers the whole document from Root. Results are copied into a new list,
            // so FoundNodes does not depend on the visitor's list. The completion event is raised
            // before the visitor is disposed.
            using (BLFindFieldVisitor visitor = new BLFindFieldVisitor(_findString, true))
            {
                _doc.Root.Accept(visitor);
                foundNodes = new List<INode>(visitor.LstFindingFields);
                OnOperationCompleted(visitor.LstFindingFields);
            }
        }
        public override bool CanExecute()
        {
            return base.CanExecute();
        }
    }

    public abstract class OpAssignRecordsFromDBNode : AbsBLOperations
    {
        protected IRecSet _destRecSet;
        protected List<string> _delLstUUID;
        protected ServerModel.DBNode _addedDBNode;
        protected IList<IRecord> newTopRecord = new List<IRecord>();
        public OpAssignRecordsFromDBNode(IRecSet recSet, ServerModel.DBNode addedDBNode, List<string> dellstUUID)
        {
            _destRecSet = recSet;
            _addedDBNode = addedDBNode;
            _delLstUUID = dellstUUID;
        }

        public IList<IRecord> NewTopRecord
        {
            get { return newTopRecord; }
        }
        public override bool CanExecute()
        {
            // Assigning is allowed only to a set that exists, is not radio-specific and is a
            // TopSet.
            if (_destRecSet == null)
            {
                return false;
            }

            if (_destRecSet.IsRadioSpecific)
            {
                return false;
            }

            if (_destRecSet.RecSetType != BL.Core.Interface.SetType.TopSet)
            {
                return false;
            }

            // Capacity is checked on the count after the change. Example: TotalNum 10 with 3 child
            // nodes added and 2 UUIDs deleted gives 11, which fails for MaxNum 10. Each listed
            // UUID counts as one removal.
            int recordsTotalNum = _destRecSet.TotalNum;
            if (_addedDBNode != null)
            {
                recordsTotalNum = recordsTotalNum + _addedDBNode.ChildNodesList.Count;
            }
            if (_delLstUUID != null)
            {
                recordsTotalNum = recordsTotalNum - _delLstUUID.Count;
            }
            if (_destRecSet.MaxNum < recordsTotalNum)
            {
                return false;
            }

            return true;
        }
    }

    public class OpAssignRecordsFromServerDBNode : OpAssignRecordsFromDBNode
    {
        public OpAssignRecordsFromServerDBNode(IRecSet recSet, ServerModel.DBNode addedDBNode, List<string> dellstUUID)
            : base(recSet, addedDBNode, dellstUUID)
        {
        }

        public override void Execute()
        {
            // Deleting before adding frees room first, matching the count made in CanExecute.
            // Execute does not call CanExecute itself.
            if (_delLstUUID != null && _delLstUUID.Count > 0)
            {
                _destRecSet.DelRecords(_delLstUUID);
            }

            if ((_addedDBNode != null) && _addedDBNode.ChildNodesList.Count > 0)
            {
                DocumentUpdateUtility updateUtility = new DocumentUpdateUtility();
                // NewTopRecord holds the records returned here. It stays the empty initial list
                // when nothing is added.
                newTopRecord = updateUtility.UpdateBLRecsetByAddDBNodes(_destRecSet, _addedDBNode, false);
            }
        }
    }

    public class OpAssignRecordsFromNewDBNode : OpAssignRecordsFromDBNode
    {
        public OpAssignRecordsFromNewDBNode(IRecSet recSet, ServerModel.DBNode addedDBNode, List<string> dellstUUID)
            : base(recSet, addedDBNode, dellstUUID)
        {
        }
        public override void Execute()
        {
            if (_delLstUUID != null && _delLstUUID.Count > 0)
            {
                _destRecSet.DelRecords(_delLstUUID);
            }

            if ((_addedDBNode != null) && _addedDBNode.ChildNodesList.Count > 0)
            {
                DocumentUpdateUtility updateUtility = new DocumentUpdateUtility();
                // Differs from the server variant only by passing true instead of false to
                // UpdateBLRecsetByAddDBNodes.
                newTopRecord = updateUtility.UpdateBLRecsetByAddDBNodes(_destRecSet, _addedDBNode, true);
            }
        }
    }
}
