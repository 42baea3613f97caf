/*
 * Holds every record of one DBUpgradeSet during resolving, indexed by UUID. The constructor wraps
 * the master set and each record of the related sets, and RecordAccessor.Create registers every
 * record found in them. Resolvers find, create and link records through this map. Afterwards
 * GetUpdatedRecords, GetAllReferChanges and RefreshRecordsOrder read the flags and logs the
 * accessors have gathered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.CustomException;
using BL.Core.Interface;

namespace BL.DBUpgrade
{
    internal class ResolverConext : IResolverConext
    {
        private SetStructures setStructures;
        private DBUpgradeSet upgradeSet;
        private RecordAccessor master;
        /// <summary>
        /// Keys are record UUIDs. A UUID that appears twice across the master and related sets
        /// makes Dictionary.Add throw while the context is being built.
        /// </summary>
        private Dictionary<string, RecordAccessor> recordsMap = new Dictionary<string, RecordAccessor>();
        /// <summary>
        /// Must be assigned before CreateNewRecord is called, since that method checks every
        /// requested set name against it.
        /// </summary>
        internal List<string> NewSetsCanCreate { get; set; }

        internal ResolverConext(DBUpgradeSet set, SetStructures setStructures)
        {
            upgradeSet = set;
            this.setStructures = setStructures;
            // The master accessor is the first record in the master set's tree. Records of related
            // sets are registered but not kept separately.
            this.master = BuildRecordAccessors(new DBNodeTreeNode(set.MasterSet), UpdateType.None);
            foreach (var relatedSet in set.RelatedSets)
            {
                foreach (var setRecord in relatedSet.RelatedSets)
                {
                    BuildRecordAccessors(new DBNodeTreeNode(setRecord), UpdateType.None);
                }
            }
        }

        internal IRecordAccessor CreateNewRecord(string setName)
        {
            if (!NewSetsCanCreate.Contains(setName))
            {
                // A set name that is not listed in NewSetsCanCreate throws CreateRecordFail.
                throw new CommonException(CommonErrorCode.CreateRecordFail);
            }

            // The new record is built from the default structure of its set and flagged Create,
            // but it is not attached to any parent here.
            var node = new DBNodeTreeNode(setStructures.CreateDefaultSet(setName));
            return this.BuildRecordAccessors(node, UpdateType.Create);
        }

        public IRecordAccessor Master
        {
            get { return master; }
        }

        public BLVersion ToVersion
        {
            get
            {
                return this.upgradeSet.ToVersion;
            }
        }

        private RecordAccessor BuildRecordAccessors(DBNodeTreeNode treeNode, UpdateType updateType)
        {
            var allNodes = RecordAccessor.Create(treeNode, updateType, this);
            allNodes.Value.ForEach(x => recordsMap.Add(x.UUID, x));
            return allNodes.Key;
        }

        public IRecordAccessor FindRecordByUUID(string uuid)
        {
            if (recordsMap.ContainsKey(uuid))
            {
                return recordsMap[uuid];
            }

            return null;
        }

        public List<IRecordAccessor> FindRecordByName(string name)
        {
            // Scans every registered record by set name, so the cost grows with the size of the
            // whole upgrade set.
            return recordsMap.Where(x => x.Value.Name == name).Select(y => y.Value).ToList<IRecordAccessor>();
        }

        public IRecordAccessor CreateTopRecord(string name)
        {
            IRecordAccessor newRecord = this.CreateNewRecord(name);
            (newRecord as RecordAccessor).SetUpdate(UpdateType.Add);
            return newRecord;
        }

        public List<IRecordAccessor> FindRecordReferToUUID(string hostSetName, string hostFieldName, IRecordAccessor referToRecord)
        {
            List<IRecordAccessor> results = new List<IRecordAccessor>();
            foreach (var record in this.FindRecordByName(hostSetName))
            {
                var referTo = record.GetFieldReferRecord(hostFieldName);
                // Matches by UUID, so a record counts only when its field points to the same
                // registered record as referToRecord.
                if (referTo != null && referTo.UUID == referToRecord.UUID)
                {
                    results.Add(record);
                }
            }

            return results;
        }

        internal List<RecordAccessor> GetUpdatedRecords()
        {
            // Any flag counts, including Order. A record with only None is left out.
            return this.recordsMap.Where(x => x.Value.ResolveUpdateType != UpdateType.None).Select(y => y.Value).ToList();
        }

        internal List<DBResolverReferChange> GetAllReferChanges()
        {
            var allReferChange = new List<DBResolverReferChange>();
            foreach (var recordAccessor in this.recordsMap.Values)
            {
                allReferChange.AddRange(recordAccessor.GetReferChanges());
            }

            return allReferChange;
        }

        internal void RefreshRecordsOrder()
        {
            // Must run after all resolvers and before the updated records are collected; until
            // then no record can carry the Order flag.
            foreach (var accessor in this.recordsMap.Values)
            {
                accessor.CheckOrderChange();
            }
        }
    }
}
