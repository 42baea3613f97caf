/*
 * Wraps a DBNode hierarchy in a parallel tree that records each node's parent and the set name it
 * belongs to. Upgrade code uses it to navigate upward, traverse, and edit sets and records. The
 * public constructor builds the whole wrapper tree recursively from each node's child list. Edit
 * methods change both Childs and the underlying ChildNodesList, so the two lists stay in the same
 * order. SetName is computed once at construction and is not recalculated when a node is given a
 * new parent.
 */
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BL.DBUpgrade
{
    public class DBNodeTreeNode
    {
        public DBNodeTreeNode(DBNode node) : this(node, null) { }
        /// <summary>
        /// Parent is set before CalculateSetName because a non-set node takes its set name from its
        /// parent. Children are wrapped afterwards, so each child sees this node's finished set
        /// name.
        /// </summary>
        private DBNodeTreeNode(DBNode node,DBNodeTreeNode parent)
        {
            InnerNode = node;
            Parent = parent;
            CalculateSetName();
            Childs = new List<DBNodeTreeNode>();
            if(node.ChildNodesList != null)
            {
                node.ChildNodesList.ForEach(x=>
                {
                    Childs.Add(new DBNodeTreeNode(x,this));
                });
            }
        }

        public DBNodeTreeNode Parent { get; private set; }
        /// <summary>
        /// Data record info
        /// so set --> record --> fields
        /// if the current record is a record,Parent = Set ,Childs = Fields
        /// </summary>
        public List<DBNodeTreeNode> Childs { get; private set; }
        public DBNode InnerNode { get; private set; }
        public string SetName { get; private set; }

        /// <summary>
        /// A RefSet names itself, a non-set root uses its own name, and any other node inherits its
        /// parent's set name. For example, RefSet "S" holding a record holding a field gives "S" to
        /// all three.
        /// </summary>
        private void CalculateSetName()
        {
            if(this.InnerNode is RefSet)
            {
                this.SetName = this.InnerNode.Name;
            }
            else
            {
                this.SetName = this.Parent == null ? this.InnerNode.Name : this.Parent.SetName;
            }
        }

        /// <summary>
        /// Creates a T named fieldId, adds it through the node's AddChild, and wraps it with this
        /// node as parent; the new wrapper starts with no children.
        /// </summary>
        public T CreateChild<T>(string fieldId) where T : DBNode ,new()
        {
            T child = new T();
            child.Name = fieldId;
            InnerNode.AddChild(child);
            Childs.Add(new DBNodeTreeNode(child,this));
            return child;
        }

        /// <summary>
        /// Appends an existing wrapper under this node; its SetName keeps the value computed when
        /// it was built.
        /// </summary>
        public void AddChildRecord(DBNodeTreeNode treeNode)
        {
            InnerNode.AddChild(treeNode.InnerNode);
            treeNode.Parent = this;
            Childs.Add(treeNode);
        }

        /// <summary>
        /// Insert Calllist to proper index
        /// </summary>
        /// <param name="treeNode">Calllist</param>
        /// <param name="index">index must not be greater than childs count</param>
        public void InsertChildRecord(DBNodeTreeNode treeNode,int index)
        {
            // An index equal to Count appends at the end; any larger index fails the upgrade with
            // UPGRADE_FAIL.
            if(index > this.Childs.Count)
            {
                throw new CommonException(CommonErrorCode.UPGRADE_FAIL);
            }
            // At index 0 the node is first added through AddChild, then moved to the front of
            // ChildNodesList; other indexes insert directly.
            if(index == 0)
            {
                InnerNode.AddChild(treeNode.InnerNode);
                InnerNode.ChildNodesList.Remove(treeNode.InnerNode);
                InnerNode.ChildNodesList.Insert(0, treeNode.InnerNode);
            }
            else
            {
                InnerNode.ChildNodesList.Insert(index, treeNode.InnerNode);
            }
            treeNode.Parent = this;
            Childs.Insert(index, treeNode);
        }

        /// <summary>
        /// Removes the child from both lists; a child that is not present leaves both lists
        /// unchanged.
        /// </summary>
        public void RemoveChild(DBNodeTreeNode child)
        {
            Childs.Remove(child);
            InnerNode.ChildNodesList.Remove(child.InnerNode);
        }

        /// <summary>
        /// Returns the first direct child whose set name equals name, or null. Records and fields
        /// inherit their set's name, so a match that is not a RefSet means the name is taken by
        /// something other than a set, which raises EDIT_SET_NAME_RESERVED.
        /// </summary>
        public DBNodeTreeNode FindRefSetByName(string name)
        {
            var match = Childs.FirstOrDefault(x => x.SetName == name);
            if (match != null && !(match.InnerNode is RefSet))
            {
                throw new CommonException(CommonErrorCode.EDIT_SET_NAME_RESERVED);
            }
            return match;
        }
        /// <summary>
        /// Returns the record children of the named set, or an empty list when no such set exists.
        /// </summary>
        internal List<DBNodeTreeNode> GetEmbeddedSets(string setName)
        {
            DBNodeTreeNode refSet = FindRefSetByName(setName);
            return refSet == null? new List<DBNodeTreeNode>(): refSet.Childs.Where(x => x.IsRecord).ToList();
        }
        /// <summary>
        /// Sorts the wrappers and then rebuilds the node's child list from them, keeping both in
        /// the same order. List.Sort is not stable, so equal elements may change places.
        /// </summary>
        public void SortEmbeddedSet(string setName,Comparison<DBNodeTreeNode> comparison)
        {
            DBNodeTreeNode set = FindRefSetByName(setName);
            if(set != null)
            {
                set.Childs.Sort(comparison);
                if(set.InnerNode.ChildNodesList != null)
                {
                    set.InnerNode.ChildNodesList.Clear();
                    set.InnerNode.ChildNodesList.AddRange(set.Childs.Select(x => x.InnerNode));
                }
            }
        }
        /// <summary>
        /// Returns false when the set or a record with that UUID is missing; only the first
        /// matching record is removed.
        /// </summary>
        public bool RemoveChildRecord(string setName,string childUuid)
        {
            DBNodeTreeNode setNode = FindRefSetByName(setName);
            if(setNode == null)
            {
                return false;
            }
            DBNodeTreeNode match = setNode.Childs.FirstOrDefault(x => 
            {
                return x.IsRecord && (x.InnerNode as Record).UUID == childUuid;
            });
            if(match == null)
            {
                return false;
            }
            setNode.RemoveChild(match);
            return true;
        }
                
        public void ResetParent()
        {
            Parent = null;
        }

        public DBNodeTreeNode FindChildByName(string name)
        {
            return Childs.FirstOrDefault(x => x.InnerNode.Name == name);
        }

        /// <summary>
        /// Pre-order, depth first: the action sees each node before its children, and children in
        /// list order.
        /// </summary>
        public void FrontTraverse(DBNodeTreeNodeAction action)
        {
            action.Invoke(this);
            foreach(DBNodeTreeNode child in Childs)
            {
                child.FrontTraverse(action);
            }
        }
        /// <summary>
        /// Post-order: every child is visited before its parent.
        /// </summary>
        public void BackTraverse(DBNodeTreeNodeAction action)
        {
            foreach (DBNodeTreeNode child in Childs)
            {
                child.BackTraverse(action);
            }
            action.Invoke(this);
        }

        /// <summary>
        /// Starts from the parent, so a record never returns itself; returns null when no ancestor
        /// is a record.
        /// </summary>
        internal DBNodeTreeNode GetParentRecord()
        {
            for(DBNodeTreeNode current = this.Parent; current != null; current = current.Parent)
            {
                if (current.IsRecord) { return current; }
            }
            return null;
        }

        /// <summary>
        /// A record returns its own UUID; any other node returns its nearest ancestor record's
        /// UUID, or null when there is none.
        /// </summary>
        internal string GetRecordUUID()
        {
            if (IsRecord)
            {
                return (this.InnerNode as Record).UUID;
            }
            DBNodeTreeNode record = GetParentRecord();
            return record == null ? null : (record.InnerNode as Record).UUID;
        }

        /// <summary>
        /// Includes this node when it is a record, plus nested records at any depth, in pre-order.
        /// </summary>
        internal List<DBNodeTreeNode> GetAllRecords()
        {
            List<DBNodeTreeNode> allRecords = new List<DBNodeTreeNode>();
            this.FrontTraverse(node =>
            {
                if (node.IsRecord)
                {
                    allRecords.Add(node);
                }
            });
            return allRecords;
        }

        internal bool IsRecord
        {
            get
            {
                return this.InnerNode is Record;
            }
        }
    }
}
