/*
 * Builds a reverse dependency map while nodes are visited: DepRefList gets, for each node, the
 * nodes that depend on it. Every node handed to SameOperation is added under each entry of its
 * DependList. A record set also adds its later-reference links (referenced sets, fields and
 * records), pointing back to the set or to the referring records. Setting LaterReferOnly before
 * the visit keeps only those record-set links.
 */
namespace BL.Core.Interface
{
    using System;
    using System.Collections.Generic;
    using BL.Core;

    public class NodeDependsVisitor : SameOperationVisitor
    {
        /// <summary>
        /// The key is the node depended on and the value holds its dependents. A list is created on
        /// first use and keeps duplicates when a dependent is added twice.
        /// </summary>
        public IDictionary<INode, List<INode>> DepRefList = new Dictionary<INode, List<INode>>();

        public bool LaterReferOnly = false;

        protected override void SameOperation(INode node)
        {
            if (node is IRecSet)
            {
                RetrieveRecSetLatReferInformation(node as IRecSet);
            }
            if (LaterReferOnly)
                return;
            // The cast requires every visited node to implement INodeConstraint, and a null or
            // empty DependList adds nothing. Example: if B's DependList holds A, DepRefList[A]
            // gets B.
            if (((INodeConstraint)node).DependList == null || ((INodeConstraint)node).DependList.Count == 0)
                return;
            foreach (INode depNode in ((INodeConstraint)node).DependList)
            {
                if (!DepRefList.Keys.Contains(depNode))
                    DepRefList.Add(depNode, new List<INode>());

                DepRefList[depNode].Add(node);
            }
        }

        #region private

        private void RetrieveRecSetLatReferInformation(IRecSet set)
        {
            foreach (var item in ((set as IRecSetInternal).LatNodeDic).Keys)
            {
                if (item is IRecSet)
                {
                    if (!DepRefList.Keys.Contains(item))
                        DepRefList.Add((item as IRecSet), new List<INode>());
                    DepRefList[(item as IRecSet)].Add(set);
                }
                if (item is IField)
                {
                    IField f = (item as IField);
                    object value = f.GetFieldValue();
                    if (!DepRefList.Keys.Contains(f))
                        DepRefList.Add(f, new List<INode>());
                    DepRefList[f].Add(set);
                }
            }
            foreach(var key in (set as IRecSetInternal).LatRecordByOrderDic.Keys)
            {
                if ((set as IRecSetInternal).LatRecordByOrderDic[key].Count > 0)
                {
                    foreach (var item in (set as IRecSetInternal).LatRecordByOrderDic[key])
                    {
                        if (!DepRefList.Keys.Contains(item))
                            DepRefList.Add(item, new List<INode>());
                        DepRefList[item].Add(key as IRecord);
                    }
                }
            }
            // Each key names a record of this set, fetched with GetRecord. Names with no record
            // are skipped; otherwise each listed node is mapped to that record.
            foreach (string topSetName in (set as BLRecSet).latternRefRefRecord.Keys)
            {
                IRecord topRecord = set.GetRecord(topSetName);
                if (topRecord == null)
                    continue;
                HashSet<INode> refRef = (set as BLRecSet).latternRefRefRecord[topSetName];
                foreach (var item in refRef)
                {
                    if (!DepRefList.Keys.Contains(item))
                        DepRefList.Add(item, new List<INode>());
                    DepRefList[item].Add(topRecord);
                }
            }
        }

        #endregion
    }
}
