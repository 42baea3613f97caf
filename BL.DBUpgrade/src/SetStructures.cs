/*
 * Builds and caches template records for the sets of a PACType from the constructor's default
 * structures, and uses them to bring existing DB node trees up to the latest structure.
 * SetStructures finds a set's top set through the loader's full path table; the first request for
 * any set builds that whole top set, and a visitor caches a record pair for every record set it
 * meets in that tree. One lock guards the cache. DBNodeInit walks a tree and, for each record of a
 * known set, appends the child nodes that a fresh clone has but the record lacks by name, skipping
 * RefSet children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BL.Core.Interface;
using BL.Constructor.Service;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Constructor.Interface;
using BL.DBNodeOperation;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.DBUpgrade
{
    class SetStructures
    {
        private PACType pacType;
        private IBLLoader loader;
        /// <summary>
        /// Maps each set name to a '/'-separated path whose first segment is its top set.
        /// </summary>
        private IDictionary<string, string> setFullPath;

        /// <summary>
        /// Holds top sets and nested sets alike, keyed by set name.
        /// </summary>
        Dictionary<string, RecordPair> structuresCache = new Dictionary<string, RecordPair>();

        object sync = new object();

        public SetStructures(PACType pacType)
        {
            this.pacType = pacType;
            this.loader = BLLoaderFactory.Instance(pacType);
            this.setFullPath = loader.GetSetFullPath();

        }

        public bool IsSetExist(string setName)
        {
            return setFullPath.ContainsKey(setName);
        }

        public bool IsTopSet(string setName)
        {
            // IsSetExist is checked first because GetTopSetName indexes setFullPath and would fail
            // for an unknown name.
            return IsSetExist(setName) && GetTopSetName(setName) == setName;
        }

        public Record GetNewRecord(string setName)
        {
            // A name missing from setFullPath fails inside LazyCreateSet, at the lookup in
            // GetTopSetName.
            LazyCreateSet(setName);

            lock (sync)
            {
                // Returns the record held in the cache instead of converting a new one as
                // GetCloneNewRecord does.
                return structuresCache[setName].DBRecord;
            }
        }

        /// <summary>
        /// because all element was create by link, so set can be reuse.
        /// </summary>
        /// <param name="setName"></param>
        /// <returns></returns>
        public Record GetCloneNewRecord(string setName)
        {

            LazyCreateSet(setName);

            RecordPair pair;
            lock (sync)
            {
                pair = structuresCache[setName];
            }

            // The conversion runs outside the lock on every call and builds fresh nodes, whose
            // first child is the record.
            return new RecordToDBNodeUtil().Convert(setName, pair.BLRecord)
                                      .ChildNodesList[0] as Record;
        }

        public DBNode CreateDefaultSet(string setName)
        {
            // The node is a RefSet whatever the set; a set not in setFullPath gets an empty
            // Record.
            DBNode setNode = new RefSet() as DBNode;
            setNode.Name = setName;

            Record record = null;
            if (IsSetExist(setName))
            {
                record = GetCloneNewRecord(setName);
            }
            else
            {
                record = new Record();
            }

  
            // A new GUID is set on every call, so two default sets never share a record UUID.
            record.UUID = Guid.NewGuid().ToString();
            setNode.AddChild(record);

            return setNode;
        }

        /// <summary>
        /// load struncuter of set from constructor
        /// </summary>
        /// <param name="setName"></param>
        private void LazyCreateSet(string setName)
        {
            lock (sync)
            {
                // The check and the build run under one lock, so two threads cannot build the same
                // set at once.
                if (!structuresCache.ContainsKey(setName))
                {
                    DeepCreateDefStructureOfSet(setName);
                }
            }
        }

        /// <summary>
        /// when this function called, the set name always founded.
        /// </summary>
        /// <param name="setName"></param>
        private void DeepCreateDefStructureOfSet(string setName)
        {
            string topSetName = GetTopSetName(setName);

            // Building the top set caches every record set in its tree, which is how nested set
            // names end up in the cache.
            if (!structuresCache.ContainsKey(topSetName))
            {
                CreateTopDefStructureOfSet(topSetName);
            }
      
        }

        private string GetTopSetName(string setName)
        {
            string subPaths = setFullPath[setName];
            if (setName == subPaths)
            {
                return setName;
            }

            // For example, the path "Top/Child" gives "Top"; a top set maps to itself and returns
            // early.
            return subPaths.Split('/')[0];
        }

        /// <summary>
        /// create struncucture from constructor
        /// </summary>
        /// <param name="setName">setname must be a top set</param>
        private void CreateTopDefStructureOfSet(string setName)
        {
            IBLDocument bLDocument = loader.CreateDefStructureOfSet(setName, null);

            // The visitor only adds keys that are not cached yet, and the using block disposes it
            // once the walk ends.
            using (var visitor = new DeepAddStructureInCacheVisitor(structuresCache))
            {
                bLDocument.Root.Accept(visitor);
            }
        }
    }

    class DeepAddStructureInCacheVisitor : Visitor
    {
        Dictionary<string, RecordPair> structuresCache;
        RecordToDBNodeUtil util = new RecordToDBNodeUtil();

        public DeepAddStructureInCacheVisitor(Dictionary<string, RecordPair> structuresCache)
        {
            this.structuresCache = structuresCache;
        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            if (!structuresCache.ContainsKey(set.Name))
            {
                IRecord record;
                // An empty record set gets one appended record so that there is a template to
                // convert; otherwise its first record is used.
                if (set.TotalNum == 0)
                {
                    record = set.AppendRecordWiChildSet();
                }
                else
                {
                    record = set[0];
                }

                // Pairs the converted DB record with the BL record it came from, which
                // GetCloneNewRecord converts again later.
                RecordPair pair = new RecordPair(
                    util.Convert(set.Name,record).ChildNodesList[0] as Record
                    ,record 
                 );

                structuresCache.Add(set.Name, pair);
            }

            // The base call goes on into the set's children, so nested sets are cached in the same
            // pass.
            base.VisitRecSetHeader(set);
        }

    }

    class DBNodeInit
    {
        SetStructures setStructures;

        public DBNodeInit(SetStructures setStructures)
        {
            this.setStructures = setStructures;
        }

        public DBNode ToLatestStructure(DBNode node)
        {
            DBNodeTreeNode tree = new DBNodeTreeNode(node);
            // Runs InitRecord on the nodes in front (pre-order) traversal order.
            tree.FrontTraverse(InitRecord);

            return tree.InnerNode;
        }

        private void InitRecord(DBNodeTreeNode node)
        {
            Record current = node.InnerNode as Record;

            if (current == null)
            {
                return;
            }

            string setName = node.SetName;

            // Records with no set name are left unchanged.
            if (string.IsNullOrEmpty(setName))
            {
                return;
            }

            if (setStructures.IsSetExist(setName))
            {
                Record record = setStructures.GetCloneNewRecord(setName);

                MergeNewNodesTo(current, record);
            }
        }

        private void MergeNewNodesTo(Record oldRecord,Record newRecord)
        {
            // Children are matched by name only, so existing children are kept as they are even if
            // their structure differs.
            HashSet<string> names = new HashSet<string>(
                   oldRecord.ChildNodesList.Select(x => x.Name)
                );

            foreach (DBNode child in newRecord.ChildNodesList)
            {
                // RefSet children are skipped, so nested sets are never added by the merge.
                if (child is RefSet)
                    continue;

                if (!names.Contains(child.Name))
                {
                    // The clone is new on every call, so the added nodes are not shared with the
                    // cache or with other records.
                    oldRecord.ChildNodesList.Add(child);
                }
            }
        }
    }
}
