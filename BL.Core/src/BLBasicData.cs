/*
 * Holds the business-layer node support code: serializable setting holders for reference and
 * string fields, and the constraint state base class that switches a ConstraintManager between
 * enabled and disabled states. It also has a two-lane queue of (node, trigger) validation pairs, a
 * key-field manager that rebuilds and checks key data for record sets, path string helpers, and a
 * family of Visitor subclasses. The visitors are driven by node.Accept or AcceptFromLeaf2Top over
 * the recset/record/field tree. Each keeps what it finds in its own fields or in a list the caller
 * passes in, and the caller reads that state after the walk. Some visitors, such as the add and
 * delete visitors, also need a FinalRunRecSetChanged call once the walk has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.Common.CustomException;
using Pritatro.Common.Tracing;

using CommonServer;
using Common;
using System.Runtime.Serialization;
using BL.Core.Interface;
using BL.Utility;
using BL.Utility.ExceptionCode;
using System.Collections;

namespace BL.Core
{
    /// <summary>
    /// Serializable settings for a reference field; the available set-type list starts as an empty
    /// list, the master field path starts as null and the reset target starts as an empty string.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class BLReferFieldConstData
    {
        [DataMember]
        public bool _GlobalRefer = false;

        [DataMember]
        public IList<string> _AvaiRefSetTypeList = new List<string>();

        [DataMember]
        public IList<string> _masterFieldPath = null;

        [DataMember]
        public string _resetReferenceTo = string.Empty;
    }

    /// <summary>
    /// Abstract constraint state.
    /// </summary>
    [Serializable]
    [KnownType(typeof(ConDisableState))]
    [KnownType(typeof(ConEnableState))]
    [KnownType(typeof(ConSuspendState))]
    public abstract class AbstractConState 
    {
        /// <summary>
        /// Constraint manage
        /// </summary>
        protected ConstraintManager cm;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cm">Constraint manage.</param>
        public AbstractConState(ConstraintManager cm)
        {
            // Every state object keeps the manager it was created for, so a state transition can
            // install its successor on that same manager.
            this.cm = cm;
        }

        /// <summary>
        /// Disable constraint.
        /// </summary>
        public virtual void Disable()
        {
            // Installs a new disabled state on the manager and then clears the manager; each call
            // allocates a fresh state object bound to the same manager.
            cm.SetState(new ConDisableState(cm));
            cm.Clear();
        }
        
        /// <summary>
        /// Enable constraint.
        /// </summary>
        public virtual void Enable()
        {
            // Unlike Disable, enabling only swaps the state and leaves the manager's contents
            // untouched.
            cm.SetState(new ConEnableState(cm));
        }
        
        /// <summary>
        /// Suspen constraint.
        /// </summary>
        public virtual void Suspend()
        {
            //no statements
        }
        
        /// <summary>
        /// Resume constraint.
        /// </summary>
        public virtual void Resume()
        {
            //no statements
        }
        
        /// <summary>
        /// Will Valid check.
        /// </summary>
        /// <param name="node">Node</param>
        /// <param name="tigger">Trigger</param>
        public virtual void WillValidCheck(BLNode node, BLNode tigger)
        {
            //no statements
        }

        /// <summary>
        /// Validate check Immediate
        /// </summary>
        /// <param name="node">Node</param>
        /// <param name="tigger">Trigger</param>
        public virtual void ValidCheckImmediate(BLNode node, BLNode tigger)
        {
            //no statements
        }
        
        /// <summary>
        /// Check constraints.
        /// </summary>
        public virtual void CheckConstraints()
        {
            //no statements
        }
        
        /// <summary>
        /// Is Pending checking.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsPendingChecking()
        {
            // The base state reports that no checks are pending; a subclass overrides this to
            // report its own queue.
            return false;
        }
    }

    /// <summary>
    /// Constraint checking queue.
    /// </summary>
    [Serializable]
    public class NormalNodeQueue
    {
        /// <summary>
        /// Pairs of (node to validate, node that triggered it) where the two differ; this lane is
        /// drained only after the self-validation lane is empty.
        /// </summary>
        LinkedList<KeyValuePair<BLNode, BLNode>> triggerValidList = new LinkedList<KeyValuePair<BLNode, BLNode>>();
        /// <summary>
        /// Pairs where the node is its own trigger; Dequeue always serves these first.
        /// </summary>
        LinkedList<KeyValuePair<BLNode, BLNode>> selfVlidList = new LinkedList<KeyValuePair<BLNode, BLNode>>();
        /// <summary>
        /// Maps each queued node to the triggers it is queued with, one entry per enqueued pair,
        /// with duplicates kept; IsEmpty and IsCheckingOrInQueue read only this index, not the two
        /// lists.
        /// </summary>
        Dictionary<BLNode, List<BLNode>> queueIdx = new Dictionary<BLNode, List<BLNode>>();

        /// <summary>
        /// Enqueue
        /// </summary>
        /// <param name="node">Node</param>
        /// <param name="tigger">Trigger</param>
        public void Enqueue(BLNode node, BLNode tigger)
        {
            // A pair whose node equals its trigger goes to the self lane, and any other pair goes
            // to the trigger lane.
            if (IsSelfValidating(node, tigger))
            {
                // Record sets jump to the front of their lane, so they are validated before other
                // nodes there. For example, enqueuing field F and then recset R in the trigger
                // lane gives the order R, F.
                if (node is BLRecSet)
                {
                    selfVlidList.AddFirst(new KeyValuePair<BLNode, BLNode>(node, tigger));
                }
                else
                {
                    selfVlidList.AddLast(new KeyValuePair<BLNode, BLNode>(node, tigger));
                }
            }
            else
            {
                if (node is BLRecSet)
                {
                    triggerValidList.AddFirst(new KeyValuePair<BLNode, BLNode>(node, tigger));
                }
                else
                {
                    triggerValidList.AddLast(new KeyValuePair<BLNode, BLNode>(node, tigger));
                }
            }

            // Keeps the index in step with the lists; enqueuing the same (node, trigger) twice
            // stores the trigger twice.
            if (!queueIdx.ContainsKey(node))
            {
                queueIdx.Add(node, new List<BLNode>());
            }

            queueIdx[node].Add(tigger);
        }

        /// <summary>
        /// Dequeue
        /// </summary>
        /// <returns></returns>
        public KeyValuePair<BLNode, BLNode> Dequeue()
        {
            KeyValuePair<BLNode, BLNode> ret;
            // The self lane is served first; when both lanes are empty, First is null and the next
            // lines throw, so callers must check IsEmpty before calling.
            if (selfVlidList.First != null)
            {
                ret = selfVlidList.First.Value;
                selfVlidList.RemoveFirst();
            }
            else
            {
                ret = triggerValidList.First.Value;
                triggerValidList.RemoveFirst();
            }

            // Index cleanup: the node's key is dropped when this was its last trigger; otherwise
            // one matching trigger entry is removed. For example, N queued with triggers A and B
            // leaves [B] after (N, A) is dequeued.
            List<BLNode> trgList = queueIdx[ret.Key];
            if (trgList.Count == 1)
            {
                queueIdx.Remove(ret.Key);
            }
            else
            {
                trgList.Remove(ret.Value);
            }

            return ret;
        }

        /// <summary>
        /// Is empty
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // Emptiness is judged by the index, which Enqueue, Dequeue and Clear keep in step with
            // the two lists.
            return queueIdx.Count == 0;
        }

        /// <summary>
        /// Clear
        /// </summary>
        public void Clear()
        {
            // Empties both lanes and the index together, so the three collections stay consistent.
            selfVlidList.Clear();
            triggerValidList.Clear();
            queueIdx.Clear();
        }
        
        /// <summary>
        /// Trim exess capacity.
        /// </summary>
        public void TrimExcessCapacity() 
        {
            // Replaces the index with a new empty dictionary, which releases its grown capacity;
            // the two lane lists are not touched here.
            queueIdx = new Dictionary<BLNode, List<BLNode>>();
        }

        /// <summary>
        /// Returns false when the pair need not be queued and true otherwise. False means the node
        /// is being validated now with the same kind of validation (self or triggered), or the node
        /// is already queued and the queued entries cover this trigger.
        /// </summary>
        public bool IsCheckingOrInQueue(BLNode node, BLNode tigger, KeyValuePair<BLNode, BLNode> curValidNodePair)
        {
            var curValidNode = curValidNodePair.Key;

            var newPair = new KeyValuePair<BLNode, BLNode>(node, tigger);

            // For example, when the current pair is (N, N) and the new pair is (N, N), both are
            // self-validation, so the result is false. A new pair (N, T) differs in kind and goes
            // on to the queue lookup.
            if (node == curValidNode && !IsDifferentValidating(newPair, curValidNodePair))
            {
                return false;
            }
            else if (queueIdx.ContainsKey(node))
            {
                var trgList = queueIdx[node];
                // A trigger-sensitive node needs one queue entry per distinct trigger, so only an
                // entry with this exact trigger counts as already queued.
                if (node.TriggerSensitive)
                {
                    if (queueIdx.ContainsKey(node))
                    {
                        if (trgList.Any(item => item == tigger))
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // A node that is not trigger-sensitive counts as queued as soon as any entry
                    // exists for it, whatever its trigger.
                    return false;
                }
            }

            // The node is neither being checked in the same way nor queued, so it should be
            // enqueued.
            return true;
        }

        /// <summary>
        /// 判断两个节点对的验证功能是否不同（节点自身验证或级联验证）
        /// </summary>
        /// <param name="existPair"> 已经存在的节点对 </param>
        /// <param name="newPair"> 待检查的节点对 </param>
        /// <returns> 如果验证功能不同，则返回 true , 验证功能相同，则返回 false </returns>
        static bool IsDifferentValidating(KeyValuePair<BLNode, BLNode> existPair, KeyValuePair<BLNode, BLNode> newPair)
        {
            // Two pairs differ only when exactly one of them is a self-validation pair; the nodes
            // themselves are not compared here.
            var existItemIsSelfValid = IsSelfValidating(existPair.Key, existPair.Value);
            var newItemIsSelfValid = IsSelfValidating(newPair.Key, newPair.Value);

            return existItemIsSelfValid != newItemIsSelfValid;
        }

        static bool IsSelfValidating(BLNode node, BLNode tigger)
        {
            // A pair is self-validating when node and trigger compare equal with ==.
            return node == tigger;
        }
    }

    /// <summary>
    /// For recordset.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class KeyFieldSetManager
    {
        /// <summary>
        /// Stays null until the first AddKey; ShallCheck treats a null collection and an empty one
        /// alike.
        /// </summary>
        [DataMember]
        IList<KeyFieldData> keyFieldCollection;
        /// <summary>
        /// Throws when the document is still in Construct mode and returns early when no keys are
        /// registered. A trigger other than the recset itself leads to work only if its name is one
        /// of the key field names; a null trigger or the recset itself always leads to a full
        /// rebuild and check.
        /// </summary>
        public void ValidateRecSetShallCheckKeyFields(BLRecSet recSet, INode triggerNode)
        {
            if (recSet.DocOperationMode == OperationMode.Construct)
                throw new CommonException(CommonErrorCode.CALLING_SEQUENCE_ERROR, "calling sequence error.");

            if (!this.ShallCheck)
                return;

            if (triggerNode != null && triggerNode != recSet)
            {
                if (!this.AllKeyFields.Contains(triggerNode.Name))
                    return;
            }
            // Key data is rebuilt before the checks run, so the validation sees the record set's
            // current values.
            this.ReInitializeSetKeyManagerIfHas(recSet);
            this.ValidateCheckForAllKeyFieldsOfSetIfHas(recSet);
        }
        
        public void ReInitializeSetKeyManagerIfHas(BLRecSet recSet)
        {
            if (!this.ShallCheck)
                return;

            // This rebuild is skipped when no keys are registered; ConstructKeyCollection itself
            // has no such guard.
            this.ConstructKeyCollection(recSet);
        }

        public bool ShallCheck
        {
            get
            {
                // True only when at least one key field has been added.
                return keyFieldCollection != null && keyFieldCollection.Count > 0;
            }
        }

        /// <summary>
        /// Picks the key-data kind from the set. A non-virtual set, or a virtual set whose record
        /// set allows at most one record, gets the single-set kind. Any other virtual set gets the
        /// multiple-set kind when limited is true and the virtual-set kind when it is false.
        /// </summary>
        public void AddKey(IRecSet set, string name, bool limited)
        {
            if(keyFieldCollection == null)
                keyFieldCollection = new List<KeyFieldData>();

            KeyFieldData keyData = null;
            
            if(set.RecSetType != SetType.VIRTUAL)
            {
                keyData = new KeyFieldDataSingleSet(name);
            }
            else if(((INode)set).RecSet.MaxNumOriginal == 1)             
            {
                keyData = new KeyFieldDataSingleSet(name);
            }
            else if(limited)
            {
                keyData = new KeyFieldDataMultipleSet(name);
            }
            else
            {
                keyData = new KeyFieldDataVirtualSet(name);
            }
            
            // Names are not checked for duplicates; adding the same name twice leaves two entries,
            // and the lookups below then throw InvalidOperationException from SingleOrDefault.
            keyFieldCollection.Add(keyData);
        }

        /// <summary>
        /// Returns the duplicate values that the named key field reports for curSet, or null when
        /// that name is not registered.
        /// </summary>
        public IList<object> RetrieveDupData(string name, IRecSet curSet)
        {
            KeyFieldData keyField = keyFieldCollection.SingleOrDefault(item => item.KeyFieldName == name);
                        
            if (keyField != null)
            {
                return keyField.GetDupValueList(curSet);
            }

            return null;
        }

        public HashSet<object> RetrieveDistData(string name, IRecSet curSet)
        {
            // Returns null when no key field was ever added, before any lookup by name.
            if (keyFieldCollection == null)
                return null;
            KeyFieldData keyField = keyFieldCollection.SingleOrDefault(item => item.KeyFieldName == name);

            if (keyField != null)
            {
                return keyField.GetDistValueList(curSet);
            }

            return null;
        }
        
        public IList<string> AllKeyFields
        {
            get
            {
                // Builds a new list on each call, with the names in the order they were added.
                var allKeyFields = keyFieldCollection.Select(item => item.KeyFieldName).ToList();
                return allKeyFields;
            }
        }
        //add for Recordset initialized  
        private void ConstructKeyCollection(IRecSet recSet)
        {
            // Constraint checking is turned off while key data is rebuilt, so the rebuild does not
            // trigger checks, and the finally block turns it back on even when a rebuild throws.
            // The code requires recSet to be a BLRecSet.
            try
            {
                (recSet as BLRecSet).ConManager.ConsChecking.DisableConsChecking();
                foreach (var item in keyFieldCollection)
                {
                    item.ConstructKeyData(recSet as BLRecSet);
                }
            }
            finally
            {
                (recSet as BLRecSet).ConManager.ConsChecking.EnableConsChecking();
            }
        }

        /// <summary>
        /// Asks each registered key field, in insertion order, to validate the record set.
        /// </summary>
        private void ValidateCheckForAllKeyFieldsOfSetIfHas(BLRecSet recSet)
        {
            if (!this.ShallCheck)
                return;

            foreach (var item in keyFieldCollection)
            {
                item.WillValidateCheck(recSet);
            }
        }
    }

    /// <summary>
    /// Serializable pair made of a referenced record's UUID and that record's set type; the
    /// parameterless constructor leaves both null.
    /// </summary>
    [DataContract(IsReference = true)]
    public class ReferFieldValueData
    {
        public ReferFieldValueData()
        {
        }

        public ReferFieldValueData(string refUUID, string refSetType)
        {
            this.ReferRecordUUID = refUUID;
            this.ReferSetType = refSetType;
        }

        [DataMember]
        public string ReferRecordUUID { get; set; }

        [DataMember]
        public string ReferSetType { get; set; }
    }

    /// <summary>
    /// Serializable settings for a string field; the regular expression starts as null and the
    /// maximum length starts at int.MaxValue, so no practical length limit applies until it is set.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class BLStringFieldConstData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BLStringFieldConstData()
        {
        }

        [DataMember]
        public string _regExp;

        [DataMember]
        public SubTypeOfStrField _subType { get; set; }

        [DataMember]
        public int _maxLength = int.MaxValue;
    }

    /// <summary>
    /// Multiplies the MaxNumOriginal of every visited record set, starting at 1. A weak-type pool
    /// marks the result as not computable, but multiplication still continues. For example, sets
    /// with maxima 3 and 4 give 12.
    /// </summary>
    class PossbileMaxPoolNumVisitor : Visitor
    {
        private int _result = 1; //initial value is we already in current Recordset.
        private bool calcuateSucess = true;

        public bool CalcuateSucess
        {
            get { return calcuateSucess; }
        }

        public int Result
        {
            get { return _result; }
        }

        public override void VisitRecSet(IRecSet set)
        {
            if (set.IsWeakTypePool)
            {
                calcuateSucess = false;
            }
            _result *= set.MaxNumOriginal;
        }
    }

    public static class PropertyUtility
    {
        public static IRecSet GetTopRecSet(INode node)
        {
            // Each helper builds one visitor, walks it from the node up through its ancestors,
            // reads its result and then disposes it.
            using (TopSetPropertyVisitor visitor = new TopSetPropertyVisitor())
            {
                node.AcceptFromLeaf2Top(visitor);
                return visitor.Result;
            }
        }

        public static IRecord GetTopRecord(INode node)
        {
            using (TopRecordPropertyVisitor visitor = new TopRecordPropertyVisitor())
            {
                node.AcceptFromLeaf2Top(visitor);
                return visitor.Result;
            }
        }

        public static bool GetTieredOutPropertyFromRecSet(INode node)
        {
            using (TieredOutPropertyVisitor visitor = new TieredOutPropertyVisitor())
            {
                node.AcceptFromLeaf2Top(visitor);
                return visitor.Result;
            }
        }

        public static bool GetPackPBAPropertyFromRecSet(INode node)
        {
            using (PackPBAUsedPropertyVisitor visitor = new PackPBAUsedPropertyVisitor())
            {
                node.AcceptFromLeaf2Top(visitor);
                return visitor.Result;
            }
        }

        public static bool GetStaticPackPBAPropertyFromRecSet(INode node)
        {
            using (StaticPackPBAUsedPropertyVisitor visitor = new StaticPackPBAUsedPropertyVisitor())
            {
                node.AcceptFromLeaf2Top(visitor);
                return visitor.Result;
            }
        }
    }

    /// <summary>
    /// The flag starts false and can only become true: it is set by any visited non-fixed record
    /// set or any visited record whose TieredOut is true.
    /// </summary>
    class TieredOutPropertyVisitor : Visitor
    {
        private bool _tieredOut = false;
        public bool Result
        {
            get { return _tieredOut; }
        }

        public override void VisitRecSet(IRecSet set)
        {
            // Fixed record sets are ignored even when they are tiered out; records are checked
            // whatever kind of set holds them.
            if (set.RecSetType == SetType.FIXED)
                return;

            if (set.TieredOut == true)
            {
                _tieredOut = true;
                return;
            }
        }

        public override void VisitRecord(IRecord set)
        {
            if (set.TieredOut == true)
            {
                _tieredOut = true;
                return;
            }
        }
    }

    class TopRecordPropertyVisitor : Visitor
    {
        private IRecord _result = null;
        public IRecord Result
        {
            get { return _result; }
        }

        /// <summary>
        /// Keeps overwriting the result with each record whose parent set is not virtual, so the
        /// last qualifying record the walk reaches is returned, or null if there is none.
        /// </summary>
        public override void VisitRecord(IRecord set)
        {
            if (set != null && set.Parent != null && (set.Parent as IRecSet).RecSetType != SetType.VIRTUAL)
            {
                _result = set;
            }
        }
    }

    class TopSetPropertyVisitor : Visitor
    {
        private IRecSet _result = null;
        public IRecSet Result
        {
            get { return _result; }
        }

        /// <summary>
        /// Keeps the last non-virtual record set the walk reaches, so virtual sets are skipped. For
        /// example, on a walk that visits fixed C, then virtual B, then fixed A, the result is A.
        /// </summary>
        public override void VisitRecSet(IRecSet set)
        {
            if (set != null && set.RecSetType != SetType.VIRTUAL)
            {
                _result = set;
            }
        }
    }

    /// <summary>
    /// 提供BL中关于路径的Utilities
    /// </summary>
    public static class PathUtil
    {
        //特殊的文件名字
        public const string UnknownDocumentName = "Unknown";

        //对Recordset有特殊意义
        public const string RecordAliasField = "SetName";

        /// <summary>
        /// 判断一个路径是是否是绝对路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsAbsPath(string path)
        {
            // The path is trimmed and its first character is tested, so leading spaces are
            // allowed. An empty or all-space string throws IndexOutOfRangeException.
            path = path.Trim();
            if (path[0] != '/')
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断一个路径是否是相对路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsRelativePath(string path)
        {
            // Any path that starts with '.' after trimming counts, so "./a", "../a" and ".a" all
            // return true; an empty string throws in the same way as IsAbsPath.
            path = path.Trim();
            if (path[0] != '.')
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 消除路径中的衫头
        /// </summary>
        /// <param name="pathWithCursor"></param>
        /// <returns></returns>
        public static string RemovePathCursor(string pathWithCursor)
        {
            // Drops every bracketed segment together with its brackets. For example,
            // "/A[2]/B[0]/C" becomes "/A/B/C", and an unclosed '[' drops the rest of the string.
            if (string.IsNullOrEmpty(pathWithCursor))
            {
                return string.Empty;
            }
            string temp = string.Empty;
            bool startFlag = false;
            for (int i = 0; i < pathWithCursor.Length; i++)
            {
                if (pathWithCursor[i] == '[')
                {
                    startFlag = true;
                }
                else if (pathWithCursor[i] == ']')
                {
                    startFlag = false;
                }
                else if (!startFlag)
                {
                    temp += pathWithCursor[i].ToString();
                }
            }
            return temp;
        }

        /// <summary>
        /// 得到路径中的最后一个field名
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetFieldName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            // Empty segments are removed, so "/A/B/" gives "B"; a path made only of slashes leaves
            // no segments and indexing it throws IndexOutOfRangeException.
            string[] paths = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string finalName = paths[paths.Length - 1];

            return finalName;
        }

        /// <summary>
        /// Filten ranges
        /// </summary>
        /// <param name="rangeSection">range section</param>
        /// <returns>Extra result</returns>
        private static List<double[]> FilterRange(double[][] rangeSection)
        {
            // Sorts the ranges by start and merges them in place. An inverted range at i is
            // removed, a next range contained in the current one is removed, a disjoint next range
            // advances i, and an overlapping next range extends the current end and is then
            // removed.
            List<double[]> extraRange = new List<double[]>();
            extraRange.AddRange(rangeSection);

            // Sort the range
            extraRange.Sort(delegate(double[] rangeX, double[] rangeY)
            {
                return rangeX[0].CompareTo(rangeY[0]);
            });

            // For example, [5,8], [1,3], [2,6] sorts to [1,3], [2,6], [5,8]; merging gives [1,6],
            // [5,8] and then [1,8]. The inner arrays are the caller's own, so their ends are
            // overwritten.
            int i = 0;
            while (i < extraRange.Count - 1)
            {
                // Need filt
                if (extraRange[i][0] > extraRange[i][1])
                {
                    extraRange.RemoveAt(i);
                }
                else if (extraRange[i][1] >= extraRange[i + 1][1])
                {
                    extraRange.RemoveAt(i + 1);
                }
                else if (extraRange[i][1] < extraRange[i + 1][0])
                {
                    i++;
                }
                else
                {
                    // Update range
                    extraRange[i][1] = extraRange[i + 1][1];

                    // Remove range
                    extraRange.RemoveAt(i + 1);
                }
            }
            return extraRange;
        }

        /// <summary>
        /// Scans from startPosition to the first ']' and returns the text after the last '[' seen
        /// before it; for example, GetIndex(0, "A[3]/B[4]") returns "3". Without a ']', Substring
        /// gets a negative length and throws.
        /// </summary>
        private static string GetIndex(int startPosition, string path)
        {
            int rightPosition = -1;
            int leftPosition = -1;
            for (int i = startPosition; i < path.Length; i++)
            {
                if (path[i] == '[')
                {
                    leftPosition = i;
                }
                if (path[i] == ']')
                {
                    rightPosition = i;
                    break;
                }
            }
            return path.Substring(leftPosition + 1, rightPosition - leftPosition - 1);
        }

        /// <summary>
        /// Both bounds are inclusive and parsed with the invariant culture, so ("5", "1", "5") is
        /// true; non-numeric text throws FormatException.
        /// </summary>
        private static bool IsIndexInRange(string index, string indexMin, string indexMax)
        {
            // varible index should always be less than or equal with indexMax
            // And index should always be greater than or equal with indexMin
            return int.Parse(index, System.Globalization.CultureInfo.InvariantCulture) <= int.Parse(indexMax, System.Globalization.CultureInfo.InvariantCulture)
                   && int.Parse(index, System.Globalization.CultureInfo.InvariantCulture) >= int.Parse(indexMin, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    class FieldPathMapVisitor : Visitor
    {
        /// <summary>
        /// Maps each field name to the full names of all visited fields with that name, in visit
        /// order, with duplicates kept.
        /// </summary>
        Dictionary<string, List<string>> fieldPathMap = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> FieldPathMap
        {
            get
            {
                return fieldPathMap;
            }
        }

        public override void VisitField(IField field)
        {
            if (!this.FieldPathMap.Keys.Contains(field.Name))
            {
                this.FieldPathMap[field.Name] = new List<string>();
            }
            this.FieldPathMap[field.Name].Add(field.FullName);
        }
    }

    /// <summary>
    /// Appends to the caller's list every reference field whose currently selected record is
    /// unavailable; it relies on every IRefField being a BLRefField.
    /// </summary>
    internal class FindReferRecordIfUnavailableVisitor: Visitor
    {
        List<IRefField> foundRefFields;
        public FindReferRecordIfUnavailableVisitor(List<IRefField> refFields)
        {
            this.foundRefFields = refFields;
        }
        public override void VisitField(IField field)
        {
            if (!(field is IRefField))
            {
                return;
            }
            BLRefField refField = field as BLRefField;
            if (refField.isCurValueSelRecodUnAvailable)
            {
                foundRefFields.Add(field as IRefField);
            }
        }
    }

    /// <summary>
    /// For add operation AcceptFromLeaf2Top.
    /// </summary>
    class AddOperationInnerDataVisitor : SameOperationVisitor
    {
        /// <summary>
        /// Collects BLRecSet nodes from documents in edit mode during the walk; the InnerAdd
        /// notifications fire only when FinalRunRecSetChanged is called afterwards.
        /// </summary>
        IList<IRecSet> addRecSetList = new List<IRecSet>();
        internal void FinalRunRecSetChanged()
        {
            // Each collected set is told about the inner add with a null node and false as the
            // last argument.
            if (addRecSetList.Any())
            {
                foreach (IRecSet recset in addRecSetList)
                {
                    (recset as BLRecSet).OnRecSetChanged(null, RecSetOperationAction.InnerAdd, false);
                }
            }
        }
        
        #region SameOperationVisitor Members

        protected override void SameOperation(INode node)
        {
            this.SetAdded(node);
        }

        #endregion

        private void SetAdded(INode node)
        {
            if (node is BLRecSet)
            {
                if (node.Document.IsEditMode)
                    addRecSetList.Add(node as IRecSet);
            }
        }
    }

    class DeleteOperationInnerDataVisitor : SameOperationVisitor
    {
        IList<IRecSet> delRecSetList = new List<IRecSet>();

        internal void FinalRunRecSetChanged()
        {
            // The notifications are deferred until after the walk, and this method returns
            // immediately when no record set was collected.
            if (!delRecSetList.Any())
                return;

            IList<string> unLoadSetNameList = new List<string>();

            foreach (IRecSet recSet in delRecSetList)
            {
                // Virtual sets are notified with true and their names are collected without
                // repeats; all other sets are notified with false.
                if (recSet.RecSetType == SetType.VIRTUAL)
                {
                    (recSet as BLRecSet).OnRecSetChanged(null, RecSetOperationAction.Del, true);
                    if (!unLoadSetNameList.Any(t => t == recSet.Name))
                        unLoadSetNameList.Add(recSet.Name);
                }
                else
                    (recSet as BLRecSet).OnRecSetChanged(null, RecSetOperationAction.Del, false);

            }

            //传送节点删除集合列表
            if (unLoadSetNameList.Any())
            {
                // All collected virtual-set names are passed in one call that uses the document
                // helper of the first collected set.
                IBLDocumentHelper docHelper = delRecSetList[0].DocumentInternal as IBLDocumentHelper;
                BLRecSet.TriggerSetUnloadSensitiveNode(unLoadSetNameList, SetType.VIRTUAL, docHelper);
            }
        }

        #region SameOperationVisitor Members

        protected override void SameOperation(INode node)
        {
            this.SetDeleted(node);
        }

        #endregion

        private void SetDeleted(INode node)
        {
            // Every visited node is marked deleted, not only record sets and reference fields.
            BLNode blNode = node as BLNode;

            if (!blNode.IsDeleted)
            {
                blNode.IsDeleted = true;
            }

            // Record sets are kept for the deferred notification only when their document is in
            // edit mode.
            if (node is BLRecSet)
            {
                if (node.Document.IsEditMode)
                    delRecSetList.Add(node as IRecSet);
            }
            else if ((node is BLRefField))
            {
                // A deleted reference field that has a selected record tells that record's set,
                // passing the field's internal value.
                var refField = node as BLRefField;
                if (refField.selRecord != null)
                    (refField.selRecord.RecSet as  BLRecSet).TriggerRefRecordSenstiveField(node, refField.InternalValue);
            }
        }
    }

    /// <summary>
    /// when records of LOADEAGER set is deleted, all of the set should be eligible.
    /// </summary>
    class GetAvaiableSetNameVisitor : Visitor
    {
        /// <summary>
        /// Adds to the caller's list the name of each visited set that holds at least one record,
        /// skipping names already present.
        /// </summary>
        IList<string> _lstSetNames;

        internal GetAvaiableSetNameVisitor(IList<string> setNameList)
        {
            _lstSetNames = setNameList;
        }

        public override void VisitRecSet(IRecSet set)
        {
            if (set.TotalNum == 0)
                return;

            if (!_lstSetNames.Contains(set.Name))
                _lstSetNames.Add(set.Name);
        }
    }

    /// <summary>
    /// For get all set type data recursively.
    /// e.g. com this component all pcb type set which has in panel.pcb
    /// </summary>
    class GetUniqueSetTypeInnerSetDataVisitor : Visitor
    {
        IList<IRecSet> _lstRecSet;
        internal GetUniqueSetTypeInnerSetDataVisitor(IList<IRecSet> recSetList)
        {
            _lstRecSet = recSetList;
        }

        public override void VisitRecSet(IRecSet set)
        {
            // Keeps only the first set seen for each name, comparing by name against the caller's
            // list.
            if (!_lstRecSet.Any(Item => Item.Name == set.Name))
            {
                _lstRecSet.Add(set);
            }
        }
    }

    class AddNodeIntoStructVisitor : Visitor
    {
        string setTypeName;
        BLNode defaultNode;
        internal AddNodeIntoStructVisitor(string setName, BLNode newNode)
        {
            setTypeName = setName;
            defaultNode = newNode;
        }

        /// <summary>
        /// Acts only on the header of the set whose name matches, and adds the node to every record
        /// of that set.
        /// </summary>
        public override void VisitRecSetHeader(IRecSet set)
        {
            if (setTypeName == set.Name)
            {
                //从树根向下遍历
                //recset->record->....->nnode
                //nnode->record->....->recset
                AddNodeToStructureAndRecords_Internal(set, defaultNode);
            }
        }

        #region Public Func
        /// <summary>
        /// Each record gets its own clone of the default node, so no two records share a child, and
        /// the default node itself is never attached. With zero records nothing is added, but a
        /// record-set default node is still registered through UpdateDicSet.
        /// </summary>
        internal static void AddNodeToStructureAndRecords_Internal(IRecSet recset, INode defaultNode)
        {
            foreach (BLRecord record in recset as IEnumerable<IRecord>)
            {
                BLNode temp = (defaultNode as BLNode).Clone() as BLNode;
                //AddChild()函数也是先把recset加到record中，然后再缺省节点结构中创建相应的节点
                //那一班情况，0个record,0个defaultNode添加到recordset中
                //遍历record后defaultNode又被clone 数次   
                record.AddChild(temp);
            }

            //增加集合type集合列表
            if (defaultNode is IRecSet)
            {
                (recset as BLRecSet).DocumentHelper.UpdateDicSet(defaultNode as IRecSet);
            }
        }
        #endregion
    }

    class RemoveNodeFromStructVisitor : Visitor
    {
        string setTypeName;
        string defaultNodeName;
        internal RemoveNodeFromStructVisitor(string setTypeName, string defaultNodeName)
        {
            this.setTypeName = setTypeName;
            this.defaultNodeName = defaultNodeName;
        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            if (set.Name == setTypeName)
            {
                RemoveNodeFromStructureAndRecords_Internal(set, defaultNodeName);
            }
        }

        #region Public Func
        /// <summary>
        /// Every removed node is taken out of its record's ChildrenMap first. Each one is then
        /// walked by its own delete visitor, which marks its subtree deleted and notifies
        /// referenced sets.
        /// </summary>
        internal static void RemoveNodeFromStructureAndRecords_Internal(IRecSet recset, string nodeName)
        {
            //如果不用临时数组保存删除的节点，可能会触发数组的重新排序 动作
            //从而造成删除节点的时候删除错误节点
            IList<INode> LstRemovedNode = new List<INode>();

            foreach (BLRecord record in recset as IEnumerable<IRecord>)
            {
                INode removedNode = record.GetNode(nodeName);
                LstRemovedNode.Add(removedNode);
                record.ChildrenMap.Remove(nodeName);
            }

            foreach (INode nodeRemoved in LstRemovedNode)
            {
                using (DeleteOperationInnerDataVisitor visitor = new DeleteOperationInnerDataVisitor())
                {
                    nodeRemoved.Accept(visitor);
                }
            }
        }
        #endregion
    }

    class DeepRecordCloneVisitor : Visitor
    {
        private BLRecord _sourceCloneNode;
        private BLRecord _destCloneNode;
        internal BLRecord DestRecord
        {
            get { return _destCloneNode; }
        }

        internal DeepRecordCloneVisitor(BLRecord cloneNode)
        {
            this._sourceCloneNode = cloneNode;
            // The record copy gets a new sequential UUID and a NONE relationship, and the source
            // path is kept as the root for mapping nested sets.
            BLRecord node = cloneNode.Clone() as BLRecord;
            //_createRelationship = CreateRelationship.RECSETCHANGED在复制一笔Record的case下，需要number恢复为0
            node.UUID = Pritatro.CommonCPS.Server.EntityModel.UuidOP.NewSqeuentialGuid().ToString();
            node._createRelationship = CreateRelationship.NONE;
            this._destCloneNode = node;
            relativeRootPath = _sourceCloneNode.FullRelPath;
        }

        string relativeRootPath = string.Empty;

        public override void VisitRecSet(IRecSet sourceRecSet)
        {
            // Empty source sets are skipped, so no lookup into the clone happens for them.
            if (sourceRecSet.TotalNum == 0)
                return;
            string sourcePath = ((INode)sourceRecSet).FullRelPath;

            // The source path is made relative by replacing the root path with "."; for example,
            // root "/D/A[0]" and set "/D/A[0]/B" give "./B". A missing counterpart in the clone
            // throws NoTopSet.
            string relPath = sourcePath.Replace(relativeRootPath, ".");
            BLRecSet destCloneRecSet = _destCloneNode.GetNode(relPath) as BLRecSet;
            if (destCloneRecSet == null)
            {
                throw new CommonException(CommonErrorCode.NoTopSet, "Document Error");
            }
            for (int i = 0; i < sourceRecSet.TotalNum; i++)
            {
                // Each source record is cloned with a new UUID and appended. RecNum is taken from
                // the count before the add, so an empty destination set numbers two copied records
                // 0 and 1.
                BLRecord destRecord = (sourceRecSet[i] as BLRecord).Clone() as BLRecord;
                destRecord.UUID = Pritatro.CommonCPS.Server.EntityModel.UuidOP.NewSqeuentialGuid().ToString();
                destRecord._createRelationship = CreateRelationship.NONE;
                destRecord.RecNum = destCloneRecSet.recArray.Count;
                destRecord.Parent = destCloneRecSet;
                destCloneRecSet.recArray.Add(destRecord);
            }
        }
    }

    class FindRecsetVisitor : Visitor
    {
        private string _recsetName;

        private IRecSet foundRecset;

        public IRecSet FoundRecset
        {
            get { return foundRecset; }
        }

        public FindRecsetVisitor(string recsetName)
        {
            _recsetName = recsetName;
        }

        /// <summary>
        /// A later matching header overwrites an earlier one, so the last match is returned, or
        /// null if none matches.
        /// </summary>
        public override void VisitRecSetHeader(IRecSet set)
        {
            if (set.Name == _recsetName)
            {
                foundRecset = set;
            }
        }
    }

    internal class FindBLNodeVisitor : Visitor
    {
        private string _nodeName;

        private INode foundNode;

        public INode FoundNode
        {
            get { return foundNode; }
        }

        public FindBLNodeVisitor(string nodeName)
        {
            _nodeName = nodeName;
        }

        /// <summary>
        /// Both set headers and fields are matched by name, and whichever match the walk reaches
        /// last is returned.
        /// </summary>
        public override void VisitRecSetHeader(IRecSet set)
        {
            if (set.Name == _nodeName)
            {
                foundNode = set;
            }
        }

        public override void VisitField(IField field)
        {
            if (field.Name == _nodeName)
            {
                foundNode = field;
            }
        }
    }

    /// <summary>
    /// 刷新满足以下条件的Refer
    /// 1.Refer的可参照setType列表中有被删除的Set
    /// 2.Refer中当前维护数据在其中被删除
    /// </summary>
    class UnloadReferVisitor : Visitor
    {
        private IList<string> changedSetNameList;

        internal UnloadReferVisitor(IList<string> setNameList)
        {
            changedSetNameList = setNameList;
        }

        /// <summary>
        /// Refreshes a reference field when one of its original available set types is in the
        /// changed list and its selected record was unloaded before; it relies on every IRefField
        /// being a BLRefField.
        /// </summary>
        public override void VisitField(IField field)
        {
            if (field is IRefField)
            {
                BLRefField refField = field as BLRefField;
                if (refField.AvaiRefSetTypeLstOriginal.Any(item => changedSetNameList.Contains(item)) 
                    && refField.IsCurValueSelRecordUnloadBefore)
                {
                    refField.OnRecsetChanged();
                }
            }
        }
    }
}
