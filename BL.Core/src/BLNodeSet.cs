/*
 * Keeps a node's named children in one dictionary and points each added child's Parent back at
 * this set. Public adding works only while the document helper is in construct mode, and
 * record-set children are then registered with the helper. Typed views, lookups, visitor
 * traversal, deep cloning and recursive disposal all run over that map, which Dispose empties and
 * sets to null.
 */
using System;
using BL.Core.Interface;
using System.Collections.Generic;
using BL.Utility;
using Pritatro.Common.CustomException;
using System.Runtime.Serialization;
using System.Globalization;

namespace BL.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class BLNodeSet : BLNode, INodeSet
    {
        /// <summary>
        /// The private AddChild inserts under each child's Name. After Dispose(true) this is null,
        /// and only FieldsCollection, SetsCollection and Dispose test for that.
        /// </summary>
        [DataMember]
        private volatile IDictionary<string, BLNode> childrenMap = new Dictionary<string, BLNode>();

        internal IDictionary<string, BLNode> ChildrenMap
        {
            get
            {
                return this.childrenMap;
            }
            set
            {
                this.childrenMap = value;
            }
        }

        /// <summary>
        /// Read by IsTheRootNode and AcceptFromLeaf2Top; only a set with this flag ends an upward
        /// traversal without throwing.
        /// </summary>
        [DataMember]
        internal bool _IsRootNode = false;

        public BLNodeSet(string name)
            : base(name)
        {
        }

        public override bool IsTheRootNode()
        {
            if (this._IsRootNode == true)
            {
                return true;
            }
            return false;

        }

        public override INode[] Children
        {
            get
            {
                // Snapshot in dictionary enumeration order, which need not match insertion order;
                // editing the array leaves the map unchanged.
                INode[] ret = new INode[this.childrenMap.Count];
                int index = 0;
                foreach (string name in this.childrenMap.Keys)
                {
                    ret[index] = this.childrenMap[name];
                    index++;
                }
                return ret;
            }
        }

        public override INode GetChild(string name)
        {
            if (this.childrenMap.ContainsKey(name))
                return this.childrenMap[name];
            return null;
        }

        public override bool IsExistingChild(string name)
        {
            return this.childrenMap.ContainsKey(name);
        }

        /// <summary>
        /// The mode check runs first and registration last, so a failed insert, such as a duplicate
        /// name, throws before UpdateDicSet is reached.
        /// </summary>
        public override void AddChild(INode child)
        {
            if (!this.DocumentHelper.IsInConstruct)
                 throw new CommonException(CommonErrorCode.ModIfLockByConInDifferMode, "you could not add child if not in construct mode to recSet");
            this.AddChild(child as BLNode);

            if (child is IRecSet)
                DocumentHelper.UpdateDicSet(child as IRecSet);
        }

        /// <summary>
        /// Builds a new dictionary on every read, keeping only IField children under their original
        /// keys; empty when the map is null.
        /// </summary>
        public IDictionary<string, IField> FieldsCollection
        {
            get
            {
                IDictionary<string, IField> ret = new Dictionary<string, IField>();
                if (this.ChildrenMap == null)
                    return ret;
                IEnumerator<KeyValuePair<string, BLNode>> itr = this.ChildrenMap.GetEnumerator();
                while (itr.MoveNext())
                    if (itr.Current.Value is IField)
                        ret.Add(itr.Current.Key, itr.Current.Value as IField);
                return ret;
            }
        }

        public IDictionary<string, ISet> SetsCollection
        {
            get
            {
                IDictionary<string, ISet> ret = new Dictionary<string, ISet>();
                if (this.ChildrenMap == null)
                    return ret;
                IEnumerator<KeyValuePair<string, BLNode>> itr = this.ChildrenMap.GetEnumerator();
                while (itr.MoveNext())
                    if (itr.Current.Value is ISet)
                        ret.Add(itr.Current.Key, itr.Current.Value as ISet);
                return ret;
            }
        }

        /// <summary>
        /// VisitRootNodeHeader fires before any child and VisitRootNode after all of them,
        /// bracketing every child subtree.
        /// </summary>
        public override void Accept(Visitor v)
        {
            v.VisitRootNodeHeader(this);
            foreach (BLNode child in childrenMap.Values)
                child.Accept(v);
            v.VisitRootNode(this);
        }

        public override void AcceptFromLeaf2Top(Visitor v)
        {
            if (this._IsRootNode == true)
            {
                return;
            }
            throw new CommonException(CommonErrorCode.AcceptPathNotCorrect, "enter unknown path");
        }


        /// <summary>
        /// Null both for a missing key and for a child that is not an IField.
        /// </summary>
        public IField this[string key]
        {
            get
            {
                BLNode node;
                this.childrenMap.TryGetValue(key, out node);
                return node as IField;
            }
        }

        [Constraint("ActiveValueSetter")]
        public ConsMethodInfo ConActiveValueSetter
        {
            get
            {
                return RetrieveSingleConsMethodInfo("ActiveValueSetter");
            }
        }

        /// <summary>
        /// The copy gets its own dictionary before children are added, so it never shares the
        /// source map; each cloned child goes through the private AddChild, which re-points its
        /// Parent and skips the mode check.
        /// </summary>
        public override object Clone()
        {
            BLNodeSet newSet = base.Clone() as BLNodeSet;
            newSet.childrenMap = new Dictionary<string, BLNode>();
            foreach (BLNode node in this.ChildrenMap.Values)
            {
                newSet.AddChild(node.Clone() as BLNode);
            }
            return newSet;
        }

        public override bool UIValid
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// VisitRecord fires only when this set is itself a record; children are walked without
        /// Accept's header and footer callbacks.
        /// </summary>
        public override void AcceptStructureOnly(Visitor v)
        {
            if (this is IRecord)
                v.VisitRecord(this as IRecord);
            foreach (BLNode node in this.ChildrenMap.Values)
                node.AcceptStructureOnly(v);
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate or null name before Parent is set, leaving the
        /// child unattached; the name is logged and the error rethrown as AddChildFail.
        /// </summary>
        private void AddChild(BLNode part)
        {
            try
            {
                this.childrenMap.Add(part.Name, part);
                part.Parent = this;
            }
            catch (Exception ex)
            {
                BL.Utility.LogManager.GetLogger("Exception_Logger").Error(
                    string.Format(CultureInfo.InvariantCulture, "AddChild Failed. Part.Name: '{0}'.", part.Name));
                throw new CommonException(CommonErrorCode.AddChildFail, ex);
            }
        }

        protected override BLNode GoToNextNodeByName(string name)
        {
            BLNode nextNode = null;
            if (this.childrenMap.ContainsKey(name))
            {
                nextNode = this.childrenMap[name];
            }
            return nextNode;
        }

        /// <summary>
        /// Children are disposed before the map is cleared and dropped, then base disposal runs; a
        /// repeat call skips the loop because the map is null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.childrenMap != null)
            {
                foreach (BLNode child in this.childrenMap.Values)
                {
                    child.Dispose();
                }
                this.childrenMap.Clear();
                this.childrenMap = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 清空所有孩子节点
        /// </summary>
        public void Clean()
        {
            // Removes entries only: children are neither disposed nor detached, and no
            // construct-mode check applies.
            this.childrenMap.Clear();
        }
    }
}
