/*
 * Snapshots the comparable properties of document nodes so that a later pass can detect changes.
 * BackUpVisitor runs through the SameOperationVisitor base and, for each node it reaches, stores a
 * NodeBackupItem keyed by the node's FullName in a DocumentBackUpResult. FindChangeVisitor later
 * looks nodes up in that result by FullName, and the result can also be enumerated over its items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.Common.CustomException;
using BL.Core.Interface;
using System.Runtime.Serialization;

namespace BL.Core.Service
{
    // 文档的备份数据
    [DataContract(IsReference = true)]
    public class DocumentBackUpResult : IEnumerable<NodeBackupItem>
    {
        /// <summary>
        /// Keyed by node FullName. AddBackUpItem, ContainsKey and GetNodeBackUpItem all go through
        /// this dictionary.
        /// </summary>
        [DataMember]
        private IDictionary<string, NodeBackupItem> backUpItemCollections = new Dictionary<string, NodeBackupItem>();

        public void AddBackUpItem(string key, NodeBackupItem item)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so two nodes sharing a
            // FullName cannot both be backed up into one result.
            backUpItemCollections.Add(key, item);
        }
        public void Clear()
        {
            backUpItemCollections.Clear();
        }

        public bool ContainsKey(INode node)
        {
            // An empty or null collection answers false before any lookup is tried.
            if ((backUpItemCollections == null) || (backUpItemCollections.Count == 0))
            {
                return false;
            }
            else if (backUpItemCollections.Keys.Contains(node.FullName))
            {
                return true;
            }
            return false;
        }

        public NodeBackupItem GetNodeBackUpItem(INode node)
        {
            // The indexer throws KeyNotFoundException for a node that was never backed up, so
            // callers test ContainsKey first, as FindChangeVisitor does.
            return backUpItemCollections[node.FullName];
        }

        public IEnumerator<NodeBackupItem> GetEnumerator()
        {
            return backUpItemCollections.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    [DataContract(IsReference = true)]
    public class NodeBackupItem
    {
        [DataMember]
        public string NodeFullName;

        // 保存该节点可比较属性信息
        [DataMember]
        public IDictionary<string, Object> NodeProps;

        public NodeBackupItem(string fullName, IDictionary<string, Object> props)
        {
            NodeFullName = fullName;
            NodeProps = props;
        }
    }

    // 备份本文档内所有节点
    // preceder 会生成这个数据作为参考
    internal class BackUpVisitor : SameOperationVisitor
    {
        private DocumentBackUpResult backResult = null;

        public BackUpVisitor(DocumentBackUpResult backUpResult) : base()
        {
            this.backResult = backUpResult;
        }

        /// <summary>
        /// The visited node must implement INodePath, or the cast throws InvalidCastException and
        /// the backup stops.
        /// </summary>
        protected override void SameOperation(INode node)
        {
            // node 应该同时是 INodePath 类型的
            var props = ((INodePath)node).ComparablePropertyInfo();
            backResult.AddBackUpItem(node.FullName, new NodeBackupItem(node.FullName, props));
        }
    }
}
