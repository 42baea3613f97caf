/*
 * BLRecSet is a node in a document tree that holds a set of records. A template default record
 * defines the set's structure, and recArray holds the live records in order, each with a RecNum
 * equal to its list index. In edit mode, adds, deletes, inserts, moves and sorts either record an
 * undoable command when MarkForUndo is set or apply the matching Internal method directly. Adds
 * and deletes run under the document lock, and adds are also checked against limits through
 * RecSetOperation. After a change, OnRecSetChanged queues revalidation using dependency tables
 * that were filled while constraints read the set. Count rules come from MinNum/MaxNum, pool
 * sizes, shared top-set totals and embedded weak-type pools.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.FairyTale;
using BL.Core.Interface;
using Pritatro.Common.CustomException;
using BL.Utility;
using System.Runtime.Serialization;
using System.Globalization;

namespace BL.Core
{
    /// <summary>
    /// IsReference makes DataContractSerializer write each object once and refer back to it
    /// afterwards, so cycles between linked nodes can be serialized.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    /// <summary>
    /// Business view for RecordSetView.
    /// </summary>
    public class BLRecSet : BLNode, IRecSetInternal
    {
        /// <summary>
        /// Read by MaxNum: a top (Constructor) set in Set document mode reports this fixed maximum
        /// instead of its stored or constrained value.
        /// </summary>
        private const int TopSetMaxNumUponSetMode = 5000;
        /// <summary>
        /// MaxNum only logs a BC2041 error when the effective maximum exceeds this threshold; the
        /// value is still returned unchanged.
        /// </summary>
        private const int MaxNumThreshold = 20000;

        #region Properties

        /// <summary>
        /// Template record with RecNum -1 that carries the set's structure. AddChild and
        /// AddNodeToStructureAndRecords put nodes here, IsNodeInStructure looks names up here, and
        /// AcceptStructureOnly visits only this record. It is never part of recArray.
        /// </summary>
        [DataMember]
        internal BLRecord defRecord;

        /// <summary>
        /// Holds the persisted settings behind the properties further down (min/max, pool size, set
        /// type, flags). Those properties are thin wrappers, so setting one writes straight into
        /// this object.
        /// </summary>
        [DataMember]
        public BLRecSet_ConstData blRecSetInternal = new BLRecSet_ConstData();

        /// <summary>
        /// Live records in display order. After each change the code keeps recArray[i].RecNum equal
        /// to i by calling UpdateRecNum or SetRecNumByIdxNum. GetChild, this[int] and
        /// GoToNextNodeByName index into it directly.
        /// </summary>
        [DataMember]
        internal List<BLRecord> recArray = new List<BLRecord>();
        /// <summary>
        /// Optional proxy node created by AddProxyFieldIntoStructure. It is queued for validation
        /// on loading, on edit and in each OnRecSetChanged, and it is cloned and disposed together
        /// with the set.
        /// </summary>
        [DataMember]
        internal BLProxyNode proxyField;

        #endregion Properties

        #region Construction
        /// <summary>
        /// RecNum given to the template record. GoToNextNodeByName maps the name "-1" back to
        /// defRecord, while GetChild rejects that name because '-' is not a digit.
        /// </summary>
        internal const int DEFAULT_RECNUM = -1;
        /// <summary>
        /// Stores the original min/max in blRecSetInternal, where MinNumOriginal and MaxNumOriginal
        /// read them back unconstrained. Also creates the template record and parents it to this
        /// set.
        /// </summary>
        public BLRecSet(string name, int minRec, int maxRec)
            : base(name)
        {
            blRecSetInternal.minNum = minRec;
            blRecSetInternal.maxNum = maxRec;
            defRecord = new BLRecord(DEFAULT_RECNUM);
            defRecord.Parent = this;
        }
        #endregion

        #region elemement-wise setting

        //for refer node to setup latnode dictionary
        IDictionary<IRefField, Object> _refFieldDic;
        /// <summary>
        /// mangae ref fields which refer to the current set the latternRefRefRecord at first.
        /// </summary>
        internal IDictionary<IRefField, Object> refFieldDic
        {
            // Created on first access, so the getter never returns null. Keys are reference fields
            // that point at this set; the stored values are always null (see AttachRefField).
            get
            {
                if (_refFieldDic == null)
                {
                    _refFieldDic = new Dictionary<IRefField, Object>();
                }

                return _refFieldDic;
            }
        }

        //For depended set/record to recordset.
        IDictionary<INode, Object> _latNodeDic;
        //For deleted/added records of  the topset to the refrecords.
        IDictionary<string, HashSet<INode>> _latternRefRefRecord;

        /// <summary>
        /// Maps a record UUID to the nodes that must revalidate when a reference to that record is
        /// attached or detached. AddRefRecordSensitiveField fills it and
        /// TriggerRefRecordSenstiveField reads it.
        /// </summary>
        internal IDictionary<string, HashSet<INode>> latternRefRefRecord
        {
            get
            {
                if (_latternRefRefRecord == null)
                {
                    _latternRefRefRecord = new Dictionary<string, HashSet<INode>>();
                }
                return _latternRefRefRecord;
            }
        }

        //for record order change
        IDictionary<IRecord, HashSet<INode>> _latRecordByOrderDic;
        /// <summary>
        /// For each record, holds the nodes whose constraints fetched that record through
        /// this[int]. TriggerNodeDependOnRecord queues those nodes when the record is deleted or
        /// reordered, then empties the node set while keeping the key.
        /// </summary>
        public IDictionary<IRecord, HashSet<INode>> LatRecordByOrderDic
        {
            get
            {
                if (_latRecordByOrderDic == null)
                {
                    _latRecordByOrderDic = new Dictionary<IRecord, HashSet<INode>>();
                }

                return _latRecordByOrderDic;
            }
        }

        /// <summary>
        /// Nodes (sets, records, fields) whose constraints read this whole set. For a field, the
        /// value is its internal value at registration, or null for value setters.
        /// TriggerNodesDependOnRecSet compares that value with the current one.
        /// </summary>
        public IDictionary<INode, Object> LatNodeDic
        {
            get
            {
                if (_latNodeDic == null)
                {
                    _latNodeDic = new Dictionary<INode, Object>();
                }

                return _latNodeDic;
            }
        }

        //records whose order changed during edit
        private List<IRecord> orderChangedRecords;

        /// <summary>
        /// Linear search by UUID. SingleOrDefault returns null when no record matches and throws if
        /// two records share the UUID.
        /// </summary>
        internal IRecord FindRecordByUuid(string uuid)
        {
            return recArray.SingleOrDefault(x => x.UUID == uuid);
        }
        #endregion

        #region Interface property & method
        /// <summary>
        /// Get all record of recs
        /// </summary>
        internal IList<IRecord> Records
        {
            get
            {
                // Builds a new list on every call. Callers such as DelAllRecords can therefore
                // delete while holding this copy without disturbing recArray.
                List<IRecord> list = new List<IRecord>();
                list.AddRange(recArray);
                return list;
            }
        }

        /// <summary>
        /// Get default record
        /// </summary>
        public IRecord DefRecord
        {
            get
            {
                // Exposes the template record. It is not in recArray and is not counted by
                // TotalNum.
                return defRecord;
            }
        }

        /// <summary>
        /// Get total number
        /// </summary>
        public int TotalNum
        {
            get
            {
                // Raw record count. Unlike enumeration or this[int], reading it registers no
                // constraint dependency. UITotalNum can differ for fixed-type tables.
                return recArray.Count;
            }
        }

        /// <summary>
        /// Return first record of recs
        /// </summary>
        public IRecord FirstRecordInternal
        {
            get
            {
                // Returns null for an empty set instead of throwing.
                if (recArray.Count > 0)
                {
                    return recArray[0];
                }

                return null;
            }
        }
        #endregion

        #region Override from BLNode

        /// <summary>
        /// clone recset
        /// </summary>
        /// <returns>cloned recset</returns>
        public override object Clone()
        {
            // base.Clone produces the copy; the following steps replace the pieces that must not
            // stay shared with the source set.
            BLRecSet clonedRec = (BLRecSet)base.Clone();

            // The proxy is cloned and pointed at the new set. Without this, both sets would use
            // one proxy whose AssociateSet is the source.
            if (proxyField != null)
            {
                clonedRec.proxyField = this.proxyField.Clone() as BLProxyNode;
                clonedRec.proxyField.AssociateSet = clonedRec;
            }
            
            // A fresh list is built so the clone does not share recArray with the source.
            clonedRec.recArray = new List<BLRecord>();
            foreach (BLRecord rec in this.recArray)
            {
                BLRecord childRec = (BLRecord)rec.Clone();
                // Each copied record gets a new sequential UUID and the Copied relationship. UUID
                // lookups therefore never match source records, and CreateRel reports Copied for
                // them.
                childRec.UUID = UuidOP.NewSqeuentialGuid().ToString();
                childRec._createRelationship = CreateRelationship.Copied;
                clonedRec.recArray.Add(childRec);
                // Parent is set to the clone, so each record belongs to the new set rather than
                // the source.
                childRec.Parent = clonedRec;
            }

            // Sorting by RecNum makes the list order follow the copied records' RecNum values.
            clonedRec.SortRecordsByRecNum();
            // The three dependency tables are dropped. Their lazy getters later create empty ones,
            // so the clone starts with none of the source's registrations.
            clonedRec._latNodeDic = null;
            clonedRec._latRecordByOrderDic = null;
            clonedRec._refFieldDic = null;

            return clonedRec;
        }

        /// <summary>
        /// add child node only when construct mode
        /// </summary>
        /// <param name="child">added child</param>
        public override void AddChild(INode child)
        {
            // Structure may only change in construct mode. The child goes into the template
            // record, not into existing records; AddNodeToStructureAndRecords updates both.
            if (!DocumentHelper.IsInConstruct)
            {
                throw new CommonException(CommonErrorCode.InvalidModeOperation, "you could not add child if not in construct mode to recSet");
            }

            child.Parent = this;
            ((BLNode)defRecord).AddChild(child);

            // Nested record sets are also registered through DocumentHelper.UpdateDicSet.
            if (child is IRecSet)
            {
                DocumentHelper.UpdateDicSet(child as IRecSet);
            }

            //key field management.
            if (child is IField)
            {
                IField keyField = child as IField;

                // A key field must be a string, integer or reference field; any other key field
                // throws InvalidParameters.
                if (keyField.IsKeyField)
                {
                    if (!(keyField is IStrField) && !(keyField is IIntegerField) && !(keyField is IRefField))
                    {
                        throw new CommonException(CommonErrorCode.InvalidParameters, "not supported is key field is not string field");
                    }

                    // A limited key field is accepted only in an embedded set, or when
                    // RecSet.MaxNumOriginal is at least 2. For example, MaxNumOriginal 1 in a
                    // non-embedded set throws.
                    if (keyField.IsLimitedKeyField
                        && this.RecSetType != SetType.EmbedwithRecord
                        && this.RecSet.MaxNumOriginal < 2
                        )
                    {
                        throw new CommonException(CommonErrorCode.InvalidParameters, "Limited key fields shall only for multiple top set -> embedded set");
                    }

                    // The key is registered, with its limited flag, in the key manager looked up
                    // by this set's name.
                    SetKeyFieldsMgr.AddKey(this, child.Name, keyField.IsLimitedKeyField);
                }
            }
        }

        /// <summary>
        /// Accept a visitor.
        /// </summary>
        /// <param name="v"> visitor.</param>
        public override void Accept(Visitor v)
        {
            // Visit order is header, every record (each recursing into its own children), then
            // VisitRecSet. A visitor therefore sees the set both before and after its records.
            v.VisitRecSetHeader(this);

            foreach (BLRecord rec in this.recArray)
            {
                rec.Accept(v);
            }

            v.VisitRecSet(this);
        }

        /// <summary>
        /// Get all children constraint mark Children cann't be access.
        /// </summary>
        public override INode[] Children
        {
            get
            {
                // The access is passed to checkIfAccessFromConsMethod along with the running
                // constraint method before the copy is built. The returned array is a snapshot of
                // recArray.
                ConManager.ConsChecking.checkIfAccessFromConsMethod(this, ConManager.checkNode, ConManager.LastConsMethodInfo, "Children");
                INode[] children = new INode[this.recArray.Count];
                for (int i = 0; i < children.Length; i++)
                {
                    children[i] = this.recArray[i];
                }

                return children;
            }
        }

        /// <summary>
        /// Returns the reset with specified name.
        /// </summary>
        public override INode GetChild(string name)
        {
            // The name is read as a zero-based index, and only all-digit names qualify. "-1" and
            // "abc" return null, as do indexes at or beyond TotalNum. For example, "2" with three
            // records returns the third.
            if (!IsDigital(name))
            {
                return null;
            }

            int num = Convert.ToInt32(name, CultureInfo.InvariantCulture);
            if (num >= 0 && num < recArray.Count)
            {
                return recArray[num];
            }

            return null;
        }

        public override bool IsExistingChild(string name)
        {
            // Unlike GetChild, which takes an index, this treats the name as a record UUID.
            IRecord foundRec = recArray.SingleOrDefault(rec => rec.UUID == name);

            if (foundRec != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public IRecord GetRecord(string uuid)
        {
            // Same UUID lookup as FindRecordByUuid, exposed publicly. DelRecords and GetRecordList
            // use it to map UUIDs to records.
            return this.recArray.SingleOrDefault(record => record.UUID == uuid);
        }

        /// <summary>
        /// Returns the element with specified path.
        /// </summary>
        public IField this[int num, string subPath]
        {
            get
            {
                // Tries the record's direct child first, then GetField for paths the indexer
                // cannot resolve. A direct child that is not a field becomes null through the as
                // cast.
                if (num >= 0 && num < recArray.Count)
                {
                    INode node = recArray[num][subPath];
                    if (node != null)
                    {
                        return node as IField;
                    }
                    else
                    {
                        return recArray[num].GetField(subPath);
                    }
                }
                else
                {
                    // Out-of-range indexes are logged as BC3000 with the current stack trace and
                    // return null instead of throwing.
                    System.Diagnostics.StackTrace ste = new System.Diagnostics.StackTrace(true);
                    LogManager.GetLogger("Core_Logger").Error(string.Format(CultureInfo.InvariantCulture, "BC3000, record number is overflow when access field -{0}", ste.ToString()));
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the reset with specified name.
        /// </summary>
        public IRecord this[int num]
        {
            get
            {
                IRecord record = null;
                // Unlike GetChild, a record found here also registers the running constraint's
                // dependency on that record's position. Later reordering or deleting the record
                // then revalidates that constraint.
                if (num >= 0 && num < recArray.Count)
                {
                    record = recArray[num];
                }
                if (record != null)
                {
                    CheckAndAddDependencyForRecordOrderChange(record);
                }
                return record;
            }
        }

        /// <summary>
        /// Returns the element with specified path.
        /// </summary>
        public IList<IField> this[string subPath]
        {
            get
            {
                System.Collections.Generic.IList<IField> fieldList = new System.Collections.Generic.List<IField>();
                // Yields one entry per record, in order. A plain name goes through the record
                // indexer; a path containing '/' goes through GetField. Entries are null where a
                // record has no such field.
                if (!subPath.Contains('/'.ToString()))
                {
                    foreach (BLRecord rec in recArray)
                    {
                        INode node = rec[subPath];
                        fieldList.Add(node as IField);
                    }
                }
                else
                {
                    foreach (BLRecord rec in recArray)
                    {
                        fieldList.Add(rec.GetField(subPath));
                    }
                }

                return fieldList;
            }
        }

        /// <summary>
        /// Add record total number will be check.
        /// </summary>
        public override IDictionary<String, Object> ComparablePropertyInfo()
        {
            // Adds the record count, so comparing two sets also shows a difference when their
            // sizes differ.
            IDictionary<String, Object> propDic = base.ComparablePropertyInfo();
            propDic.Add("TotalNum", this.Count());
            return propDic;
        }

        public override void AcceptStructureOnly(Visitor v)
        {
            // Only the template record is visited, so structure walks work even when the set has
            // no records.
            v.VisitRecSetHeader(this);
            defRecord.AcceptStructureOnly(v);
            v.VisitRecSet(this);
        }

        public override void AcceptFromLeaf2Top(Visitor v)
        {
            // Walks upward: this set first, then, for embedded sets only, the owning record, which
            // continues toward the top.
            v.VisitRecSet(this);
            if (this.RecSetType == SetType.EmbedwithRecord)
            {
                (this.Parent as BLRecord).AcceptFromLeaf2Top(v);
            }
        }

        internal override void Reset2InitStatus()
        {
            // Only refFieldDic and LatNodeDic are cleared here. The record-order table and the
            // record-UUID table keep their entries.
            base.Reset2InitStatus();

            if (_refFieldDic != null)
            {
                _refFieldDic.Clear();
            }

            if (_latNodeDic != null)
            {
                _latNodeDic.Clear();
            }
        }

        public override bool Visible
        {
            get
            {
                // AlwaysInVisible overrides the base visibility. The setter writes only the base
                // field, so a true AlwaysInVisible still wins when the property is read.
                if (AlwaysInVisible)
                {
                    return false;
                }

                return base.Visible;
            }
            set
            {
                _blNodeInternal._Visible = value;
            }
        }

        public override bool ValidateConsExternal(INode self)
        {
            // The proxy field is queued first (only in SetupDependency mode, see
            // ValidateProxyFieldUponLoading), then base validation runs.
            ValidateProxyFieldUponLoading();
            return base.ValidateConsExternal(self);
        }

        protected override void Dispose(bool disposing)
        {
            // Records, proxy and template are disposed and released only for Dispose(true). The
            // base class is disposed in both cases.
            if (disposing)
            {
                foreach (BLRecord rec in recArray)
                {
                    rec.Dispose();
                }
                recArray.Clear();

                if (proxyField != null)
                {
                    proxyField.Dispose();
                    proxyField = null;
                }

                if (defRecord != null)
                {
                    defRecord.Dispose();
                    defRecord = null;
                }
            }

            base.Dispose(disposing);
        }

        protected override BLNode GoToNextNodeByName(string name)
        {
            int num;
            // Path navigation accepts any integer, so "-1" reaches the template record. Other
            // out-of-range numbers and non-numbers return null.
            if (int.TryParse(name, out num))
            {
                if (num >= recArray.Count || num < 0)
                {
                    if (num == DEFAULT_RECNUM)
                    {
                        return defRecord;
                    }

                    return null;
                }

                return recArray[num];
            }

            return null;
        }
        #endregion Override from BLNode

        #region Constraints
        /// <summary>
        /// Constraints for &#34;MinNum&#34;
        /// </summary>
        [Constraint("MinNum")]
        public ConsMethodInfo ConMinNumConstraint
        {
            // Each constraint property looks up the methods registered under its name. The same
            // name string is passed later to the CallConstraint calls that run them.
            get
            {
                return this.RetrieveSingleConsMethodInfo("MinNum");
            }
        }

        /// <summary>
        /// Constraints for property &#34;MaxNum&#34;
        /// </summary>
        [Constraint("MaxNum")]
        public ConsMethodInfo ConMaxNumConstraint
        {
            get
            {
                // MaxNum uses the per-data-context lookup, as do the NewTopSet and NewFixup
                // constraints. MinNum and ActiveValueSetter use the single lookup.
                return this.RetrieveSingleConsMethodFromMultiplePerDataContext("MaxNum");
            }
        }

        /// <summary>
        /// Constraints for &#34;MoveUp&#34;
        /// </summary>
        [Constraint("MoveUp")]
        public IList<ConsMethodInfo> ConMoveUpConstraint
        {
            get
            {
                // MoveUp, MoveDown and the precheck properties return lists. Callers treat a null
                // list and an empty list alike, as no constraint.
                return this.RetrieveMulitpleConsMethodInfo("MoveUp");
            }
        }

        /// <summary>
        /// Constraints for &#34;MoveDown&#34;
        /// </summary>
        [Constraint("MoveDown")]
        public IList<ConsMethodInfo> ConMoveDownConstraint
        {
            get
            {
                return this.RetrieveMulitpleConsMethodInfo("MoveDown");
            }
        }

        [Constraint("ActiveValueSetter")]
        public ConsMethodInfo ConActiveValueSetter
        {
            get
            {
                return this.RetrieveSingleConsMethodInfo("ActiveValueSetter");
            }
        }
        /// <summary>
        /// Constraints for &#34;AddPrecheckByType&#34;
        /// </summary>
        [Constraint("AddPrecheckByType")]
        public IList<ConsMethodInfo> ConAddPrecheckByType
        {
            get
            {
                return this.RetrieveMulitpleConsMethodInfo("AddPrecheckByType");
            }
        }

        /// <summary>
        /// Constraints for &#34;AddPrecheck&#34;
        /// </summary>
        [Constraint("AddPrecheck")]
        public IList<ConsMethodInfo> ConAddPrecheck
        {
            get
            {
                return this.RetrieveMulitpleConsMethodInfo("AddPrecheck");
            }
        }

        /// <summary>
        /// Constraints for &#34;DelPrecheck&#34;
        /// </summary>
        [Constraint("DelPrecheck")]
        public IList<ConsMethodInfo> ConDelPrecheck
        {
            get
            {
                return this.RetrieveMulitpleConsMethodInfo("DelPrecheck");
            }
        }

        /// <summary>
        /// Constraints for &#34;DelMulPrecheck&#34;
        /// </summary>
        [Constraint("DelMulPrecheck")]
        public IList<ConsMethodInfo> ConDelPreCheckOfMul
        {
            get
            {
                return this.RetrieveMulitpleConsMethodInfo("DelMulPrecheck");
            }
        }

        /// <summary>
        /// Constraints for &#34;NewTopSetExtesion&#34;
        /// </summary>
        [Constraint("NewTopSetExtesion")]
        public ConsMethodInfo ConNewTopSetExtension
        {
            get
            {
                return this.RetrieveSingleConsMethodFromMultiplePerDataContext("NewTopSetExtesion");
            }
        }

        /// <summary>
        /// Constraints for &#34;NewFixupTopRecordExtension&#34;
        /// </summary>
        [Constraint("NewFixupTopRecordExtension")]
        public ConsMethodInfo ConNewFixup_TopRecordExtension
        {
            get
            {
                return this.RetrieveSingleConsMethodFromMultiplePerDataContext("NewFixupTopRecordExtension");
            }
        }

        /// <summary>
        /// Constraints for &#34;NewFixupTopSetExtension&#34;
        /// </summary>
        [Constraint("NewFixupTopSetExtension")]
        public ConsMethodInfo ConNewFixup_TopSetExtension
        {
            get
            {
                return this.RetrieveSingleConsMethodFromMultiplePerDataContext("NewFixupTopSetExtension");
            }
        }

        #endregion Constraints

        #region Constraint extensions

        /// <summary>
        /// Check if the specified number of records can be appended.
        /// </summary>
        public bool CanAppendRecords(int num)
        {
            // Radio-specific sets never accept appends. Otherwise RecSetOperation checks the
            // requested count, and only if that passes do the AddPrecheck constraints decide.
            if (IsRadioSpecific)
            {
                return false;
            }

            MagResult result = this.RecSetOperation.CheckIfAllowToAdd(this, num);

            if (result.Success)
            {
                bool canAdd = CanAppendRecordsExtension();
                return canAdd;
            }

            return result.Success;
        }

        /// <summary>
        /// Get the visible types of the weak type field, optionally only those which can be added.
        /// </summary>
        public KeyValuePair<string, IList<string>> GetAvailableWeakTypes(bool bNeedPrecheck)
        {
            // Only weak-type sets name a type field; an empty name means the set is not one and
            // throws NotLogicalCons.
            if (string.IsNullOrEmpty(WeakTypeFieldName))
            {
                throw new CommonException(CommonErrorCode.NotLogicalCons, " not weak type recset");
            }

            // The type field is read from the template record and must be a list field, otherwise
            // it throws. Its ValueChoiceMap lists the possible types.
            IListField typeField = defRecord.GetField(WeakTypeFieldName) as IListField;
            if (typeField == null)
            {
                throw new CommonException(CommonErrorCode.NotLogicalCons, " type field could not found");
            }

            // Only visible choices are offered. For example, A (visible), B (hidden) and C
            // (visible) give A and C.
            IEnumerable<string> typeNames = typeField.ValueChoiceMap.Where(x => x.Value.Visibility).Select(x => x.Value.Name);

            if (bNeedPrecheck)
            {
                // The filter is lazy and runs during ToList. It calls CanAppendRecordWithInput
                // once per visible type, passing that type as the value of the weak-type field.
                typeNames = typeNames.Where(x => CanAppendRecordWithInput(new KeyValuePair<string, object>(WeakTypeFieldName, x)));
            }

            return new KeyValuePair<string, IList<string>>(WeakTypeFieldName, typeNames.ToList());
        }

        public bool CanAppendRecordWithInput(KeyValuePair<string, object> typeFieldValue)
        {
            // First checks that one more record fits. Then the AddPrecheckByType constraints may
            // turn canAdd false through the ref parameter. Unlike CanAppendRecords, radio-specific
            // sets are not rejected here.
            MagResult result = this.RecSetOperation.CheckIfAllowToAdd(this, 1);

            if (result.Success)
            {
                bool canAdd = true;

                if (this.ConAddPrecheckByType != null && this.ConAddPrecheckByType.Count > 0)
                {
                    this.CallConstraintSetPerAndRelationship<KeyValuePair<string, object>>(this.ConAddPrecheckByType, "AddPrecheckByType", ref canAdd, typeFieldValue);
                }

                return canAdd;
            }

            return false;
        }

        public bool SetNewTopRecordDataExtension(IRecord record)
        {
            // CheckIfAllowRunNewTopRecordCons throws for records whose CreateRel is not Copied, so
            // this constraint runs only for copied records. AddRecordInternal calls it for exactly
            // those.
            if (CheckIfAllowRunNewTopRecordCons(record))
            {
                object result = null;
                // The return value reports whether the constraint was called; the constraint's own
                // result is discarded.
                bool called = this.CallConstraint<object>(this.ConNewTopSetExtension, "NewTopSetExtesion", ref result, new object[] { record });
                return called;
            }

            return false;
        }

        public bool SetNewFixup_TopRecordExtension(IRecord record)
        {
            // Same Copied-only guard as SetNewTopRecordDataExtension, but calls the
            // NewFixupTopRecordExtension constraint instead.
            if (CheckIfAllowRunNewTopRecordCons(record))
            {
                object result = null;
                bool called = this.CallConstraint<object>(this.ConNewFixup_TopRecordExtension, "NewFixupTopRecordExtension", ref result, new object[] { record });
                return called;
            }

            return false;
        }

        public bool SetNewFixup_TopSetExtension()
        {
            // Throws unless this is a top (Constructor) set. The constraint is called without
            // arguments.
            CheckIfAllowRunNewTopSetCons();

            object result = null;
            bool called = this.CallConstraint<object>(this.ConNewFixup_TopSetExtension, "NewFixupTopSetExtension", ref result);
            return called;
        }

        private bool CanAppendRecordsExtension()
        {
            // In Set document mode, non-embedded sets skip the AddPrecheck constraints and always
            // allow appending.
            if (this.Document.DocMode == DocMode.Set && this.RecSetType != SetType.EmbedwithRecord)
            {
                return true;
            }

            bool canAdd = true;

            if (this.ConAddPrecheck != null && this.ConAddPrecheck.Count > 0)
            {
                // canAdd starts true, and any constraint in the set may turn it false.
                CallConstraintSetPerAndRelationship(this.ConAddPrecheck, "AddPrecheck", ref canAdd);
            }

            return canAdd;
        }

        private bool CheckIfAllowRunNewTopRecordCons(IRecord record)
        {
            // Non-copied records are rejected by this exception, not by a false return.
            if (record.CreateRel != CreateRelationship.Copied)
            {
                throw new CommonException(CommonErrorCode.InvalidConsCall, "only for new adding record");
            }

            return true;
        }

        private void CheckIfAllowRunNewTopSetCons()
        {
            if (RecSetType != SetType.Constructor)
            {
                throw new CommonException(CommonErrorCode.InvalidConsCall, "top set only, not for other set");
            }
        }

        #endregion Constraint extensions

        #region construct and initialized properties
        /// <summary>
        /// vlaid check.
        /// </summary>
        /// <param name="self"></param>
        public override bool ValidateConsInternal(INode self)
        {
            // Rules in order. Set-mode non-embedded sets always pass. An empty set is then judged
            // by its type. Every other case goes to ValidateCountOfRecords.
            BLRecSet recSet = self as BLRecSet;
            bool isValid = true;

            if (recSet.Document.DocMode == DocMode.Set && recSet.RecSetType != SetType.EmbedwithRecord)
            {
                isValid = true;
                return isValid;
            }

            // An empty embedded set is valid unless the configuration is WiMVO, in which case it
            // falls through to the count checks. An empty non-embedded set that is mandatory gets
            // MandatorySetEmpty. One that is shareable passes; otherwise only the minimum is
            // checked.
            if (recSet.TotalNum == 0)
            {
                if (recSet.RecSetType == SetType.EmbedwithRecord)
                {
                    if (!recSet.DocumentInternal.IsCurConfiguationWiMVO)
                    {
                        return true;
                    }
                }
                else
                {
                    if (IsMandatory)
                    {
                        SetInvalidErrorForSetInternal(CPSErrorCodes.MandatorySetEmpty, false, null);
                        isValid = false;
                        return isValid;
                    }

                    if (IsShareableSet)
                    {
                        return true;
                    }

                    return ValidateMinNum(this);
                }
            }

            isValid = ValidateCountOfRecords(recSet);
            if (!isValid)
            {
                return false;
            }

            return true;
        }

        #region ID:/BLCore/Main/BLRecSet.cs.CHK_REC_MAX_POOL_NUM


        //check pool set is not null
        private static void CheckRecSetMaxPoolNum(BLRecSet recSet)
        {
            // The pool must hold at least maxNum records. For example, maxNum 10 with maxPoolNum 8
            // throws, while 10 and 10 pass.
            if (recSet.blRecSetInternal.maxPoolNum < recSet.blRecSetInternal.maxNum)
            {
                throw new CommonException(CommonErrorCode.NotLogicalCons,
                    string.Format(CultureInfo.InvariantCulture, " [ElementChecking] {0} max pool number is not correct", recSet.Name)); 

            }
        }
        #endregion

        public int MaxPoolNum
        {
            get
            {
                // Embedded sets return the stored pool size directly. Other sets first check it
                // against maxNum, so reading MaxPoolNum can throw.
                if (RecSetType == SetType.EmbedwithRecord)
                {                   
                    return this.blRecSetInternal.maxPoolNum;
                }
                else
                {
                    BLRecSet.CheckRecSetMaxPoolNum(this);

                    return this.blRecSetInternal.maxPoolNum;
                }
            }
            set
            {
                this.blRecSetInternal.maxPoolNum = value;
            }
        }

        /// <summary>
        /// MaxPoolNum should case by original setting, not cons change.
        /// </summary>
        public int PossbileMaxPoolNum
        {
            get
            {
                // For embedded sets, a visitor walks from this set to the top and may compute a
                // tighter bound, and the smaller value wins. For example, stored 50 and computed
                // 30 return 30. If the visitor does not succeed, the stored value is returned.
                if (RecSetType == SetType.EmbedwithRecord)
                {
                    using (PossbileMaxPoolNumVisitor visitor = new PossbileMaxPoolNumVisitor())
                    {
                        this.AcceptFromLeaf2Top(visitor);

                        if (visitor.CalcuateSucess)
                        {
                            int maxNumInCurrentEmbLevel = visitor.Result;

                            if (maxNumInCurrentEmbLevel < this.blRecSetInternal.maxPoolNum)
                            {
                                return maxNumInCurrentEmbLevel;
                            }
                        }
                    }
                }
                //by defult
                return this.blRecSetInternal.maxPoolNum;
            }
        }

        public int CurrentPoolNum
        {
            get
            {
                // Embedded sets ask the document for the current pool count (the out maximum is
                // ignored). Shared top sets sum every set that shares the count. All other sets
                // return their own TotalNum.
                if (RecSetType == SetType.EmbedwithRecord)
                {
                    int maxNumInCurrentEmbLevel = -1;
                    return DocumentInternal.GetCurrentEmSetPoolNumber(this, out maxNumInCurrentEmbLevel);

                }
                else
                {
                    if (this.IsSharedMaxTopSet)
                    {
                        return this.GetTotalNumOfSharedSet();
                    }
                    else
                    {
                        return this.TotalNum;
                    }
                }
            }
        }

       
        #region ID:/BLCore/Main/BLRecSet.cs.CHK_REC_NEW_NUM_THRES
        /// <summary>
        /// Get available records number.
        /// If based on user care, '0' represent no record add; else '-1' represent add number is unlimited!
        /// </summary>
        /// <returns>Available records size.</returns>
        public int GetNewNumThres()
        {
            //sanity check
            if (defRecord == null || defRecord.Children == null || defRecord.Children.Length == 0)
            {
                throw new CommonException(CommonErrorCode.Unknown, "no default records, document error");
            }

            //top recset upon set mode.
            if (RecSetType == SetType.Constructor && Document.DocMode == DocMode.Set)
            {
                throw new CommonException(CommonErrorCode.Unknown, "Shall not check top recset upon set mode.");
            }

            // Returns how many records may still be added, where 0 means none. Throws when the
            // template record has no children, and for top sets in Set mode, whose MaxNum is the
            // fixed 5000.
            return this.GetNewNumThresOfSet();
        }

        /// <summary>
        ///  CurrEntireSetRecNum - BLRecSet
        /// </summary>
        /// <returns></returns>
        internal int GetTotalNumOfSharedSet()
        {
            // Throws unless this is a shared top set that has no MaxNum constraint and is listed
            // in its own share list.
            if (!IsSharedMaxTopSet)
            {
                throw new CommonException(CommonErrorCode.Unknown, "not shared top set");
            }

            if (ConMaxNumConstraint != null)
            {
                throw new CommonException(CommonErrorCode.Unknown, "RecSet with shared set and max number cons");
            }

            if(!this.ShareRecNumSetLst.Contains(Name))
            {
                throw new CommonException(CommonErrorCode.Unknown, "Data error");
            }

            int totalNum = 0;

            // Sums record counts over the share list. This set's TotalNum is used for its own
            // name, and peers not found at top level add nothing. For example, list [A, B] with A
            // (this) holding 3 and B holding 4 gives 7.
            foreach (string setName in ShareRecNumSetLst)
            {
                if (setName == Name)
                {
                    totalNum += TotalNum;
                }
                else
                {
                    IRecSet peerSet = GetRecSetOfTopLevel(setName);
                    if (null != peerSet)
                    {
                        totalNum += peerSet.TotalNum;
                    }
                }
            }

            return totalNum;
        }

        /// <summary>
        /// CurrSEM_POOL_NUM
        /// </summary>
        /// <returns></returns>
        public int GetTotalNumOfEmWeakTypeSetOfOneRecord()
        {
            // Valid only for embedded weak-type pools. The count comes from the owning record,
            // across its embedded weak-type sets.
            if (!IsEmbeddedWeakTypePool)
            {
                throw new CommonException(CommonErrorCode.Unknown, "not wembedded weak type set, calling sequence error");
            }

            BLRecord belongRecord = Parent as BLRecord;

            int totalNum = belongRecord.GetTotalNumOfEmWeakTypeSet();

            return totalNum;
        }

        /// <summary>
        /// CurrMAX_SEM_POOL_NUM - BLRecSet
        /// </summary>
        /// <returns></returns>
        public int GetEmMaxNumOfEmWeakTypeSet()
        {
            if (!IsEmbeddedWeakTypePool)
            {
                throw new CommonException(CommonErrorCode.Unknown, "not wembedded weak type set, calling sequence error");
            }

            // The shared maximum is the largest MaxNumOriginal among record sets under the owning
            // record. For example, sibling sets with 4 and 6 give 6; no sets give 0.
            BLRecord belongRecord = Parent as BLRecord;

            int emMax = 0;

            //Check emset
            foreach (INode n in belongRecord.Children)
            {

                if (n is IRecSet)
                {
                    emMax = Math.Max(emMax, (n as IRecSet).MaxNumOriginal);
                }

                //UUT do not has children nodes.
            }

            return emMax;
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.CHK_REC_NEW_NUM_THRES

        /// <summary>
        /// Get new record number threshold of set.
        ///   0   - can't add, 
        ///   >0  - can add but limited in newNumThres
        /// </summary>
        /// <returns>Available records number.</returns>
        #region ID:/BLCore/Main/BLRecSet.cs.CHK_REC_NEW_NUM_THRES_IMP

        internal int GetNewNumThresOfSet()
        {


            // MaxNum includes any constraint result, so it can differ from MaxNumOriginal and can
            // run a constraint.
            int maxNum = this.MaxNum;

            int currRecSetNum = 0;

            currRecSetNum = this.TotalNum;

            // Room left under MaxNum, never negative. For example, MaxNum 10 with 7 records gives
            // 3; 12 records give 0, and 0 returns at once.
            int newRecordNumUpperBoundBaseOnMaxNum = Math.Max(0, maxNum - currRecSetNum);

            if (newRecordNumUpperBoundBaseOnMaxNum == 0)
            {
                return 0;
            }
            //MAX_SEM_POOL_NUM Checking for WeakTypePool
            if (RecSetType == SetType.EmbedwithRecord && IsEmbeddedWeakTypePool)
            {
                // Embedded weak-type pools are also limited by the room left in the owning
                // record's pool. For example, max 6 and total 5 leave 1, so a MaxNum room of 3
                // shrinks to min(3, 1) = 1.
                int emMaxNum = GetEmMaxNumOfEmWeakTypeSet();
                int emTotalNum = GetTotalNumOfEmWeakTypeSetOfOneRecord();
                int newEMWeakTypPoolNumUpperBound = Math.Max(0, emMaxNum - emTotalNum);

                if (newEMWeakTypPoolNumUpperBound == 0)
                {
                    return 0;
                }

                newRecordNumUpperBoundBaseOnMaxNum = Math.Min(newRecordNumUpperBoundBaseOnMaxNum, newEMWeakTypPoolNumUpperBound);
            }


            //POOL_SIZE Checking
            int maxPoolNum = this.MaxPoolNum;
            // MaxPoolNum can throw for non-embedded sets whose pool is smaller than maxNum (see
            // CheckRecSetMaxPoolNum).
            int currPoolNum = this.CurrentPoolNum;

            // Room left in the pool. For example, MaxPoolNum 20 with current count 18 gives 2.
            int newRecordNumUpperBoundBaseOnPoolNum = Math.Max(0, this.MaxPoolNum - currPoolNum);

            // No pool room returns 0. Otherwise the result is the smaller of the two bounds; for
            // example, pool room 2 and MaxNum room 3 give 2.
            if (newRecordNumUpperBoundBaseOnPoolNum == 0)
            {
                return 0;
            }
            //NUM_THRESHOLD Fixup Shall be larger than maxnum or poolnum
            return Math.Min(newRecordNumUpperBoundBaseOnPoolNum, newRecordNumUpperBoundBaseOnMaxNum);

        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.CHK_REC_NEW_NUM_THRES_IMP

        /// <summary>
        /// check automatically fixed up or not when pack up document
        /// </summary>
        /// <returns></returns>
        #region AuotFixupRecsetWhenPacking

        internal static bool IsAutoFixupRecsetWhenPacking(IRecSet recset)
        {
            //the same situation with IgnoreMinValdiation
            return recset.IgnoreMinNumValidation;
        } 
        #endregion

        #region ID:/BLCore/Main/BLRecSet.cs.CHK_REC_VALID_LOGIC
        /// <summary>
        /// IsAutoFixupRecsetWhenPacking returns IgnoreMinNumValidation, so that flag skips the max
        /// checks here as well. Fixed-type tables are checked for the minimum only.
        /// </summary>
        private bool ValidateCountOfRecords(IRecSet recSet)
        {
            // Skip invisible recordset checking
            if (BLRecSet.IsAutoFixupRecsetWhenPacking(recSet))
            {
                return true;
            }

            bool bRecsetValid = ValidateMinNum(recSet);
            if (!bRecsetValid)
            {
                return false;
            }

            if (recSet.IsPerFixedTypeTable)
            {
                return true;
            }

            bRecsetValid = ValidateMaxNum(recSet);
            return bRecsetValid;
        }

        private bool ValidateMinNum(IRecSet recSet)
        {
            // The minimum is not checked when ignored, or when the set is tiered out, either
            // directly or through the property helper.
            if (recSet.IgnoreMinNumValidation)
            {
                return true;
            }

            if (((INode)recSet).TieredOut)
            {
                return true;
            }

            if (PropertyUtility.GetTieredOutPropertyFromRecSet(recSet))
            {
                return true;
            }

            // MinNum is the constrained value. Below it, a WiMVO configuration passes when the
            // node's original version is newer than the document's original configuration version
            // (CompareVersion > 0). Otherwise InvalidMinNum is set with the count and the minimum,
            // such as "1" and "2".
            if (recSet.TotalNum < recSet.MinNum)
            {
                if (((IBLDocument)((INode)recSet).DocumentInternal).IsCurConfiguationWiMVO &&
                    GlobalUtility.CompareVersion(((INode)recSet).OriginalVersion, ((INode)recSet).Document.OriginalConfigurationVersion) > 0)
                {
                    return true;
                }
                else
                {
                    SetInvalidErrorForSetInternal(CPSErrorCodes.InvalidMinNum, true, new string[] { recSet.TotalNum.ToString(CultureInfo.InvariantCulture), recSet.MinNum.ToString(CultureInfo.InvariantCulture) });
                    return false;
                }
            }
            return true;
        }

        private bool ValidateMaxNum(IRecSet recSet)
        {
            bool bRecsetValid = true;
            // First check: a record count above MaxNum fails with set name, count and maximum, and
            // skips the remaining checks.
            if (recSet.TotalNum > recSet.MaxNum)
            {
                bRecsetValid = false;
                SetInvalidErrorForSetInternal(CPSErrorCodes.InvalidMaxNum, false, new string[] { recSet.Name, recSet.TotalNum.ToString(CultureInfo.InvariantCulture), recSet.MaxNum.ToString(CultureInfo.InvariantCulture) });
                return bRecsetValid;
            }

            // Second check: in an embedded weak-type pool, the owning record's total across its
            // weak-type sets must not exceed the largest sibling maximum.
            if (this.IsEmbeddedWeakTypePool)
            {
                //CheckTotalNumEmSetOfOneRecordNoMoreThanMaxEmNum
                int emMaxNum = GetEmMaxNumOfEmWeakTypeSet();
                int emTotalNum = GetTotalNumOfEmWeakTypeSetOfOneRecord();
                if (emTotalNum > emMaxNum)
                {
                    SetInvalidErrorForSetInternal(CPSErrorCodes.InvalidwEMMaxNum, false, new string[] { emTotalNum.ToString(CultureInfo.InvariantCulture), emMaxNum.ToString(CultureInfo.InvariantCulture) });
                    return false;
                }
            }

            //EmRecurringSet_Invalid_Exceed_MaxNum
            //need needRecursionCheck == false
            if (recSet.RecSetType != SetType.EmbedwithRecord && this.IsSharedMaxTopSet)
            {
                // Third check: for shared top sets, the combined count of all sharing sets must
                // not exceed this set's MaxNum. For example, 7 records across the sets against
                // MaxNum 6 fails with BeyondSharedMax.
                int totalNumOfSharedSet = this.GetTotalNumOfSharedSet();
                if (totalNumOfSharedSet > recSet.MaxNum)
                {
                    //Added this check for nested peer set.
                    SetInvalidErrorForSetInternal(CPSErrorCodes.BeyondSharedMax, false, new string[] { totalNumOfSharedSet.ToString(CultureInfo.InvariantCulture), recSet.MaxNum.ToString(CultureInfo.InvariantCulture) });
                    return false;
                }
            }

            return bRecsetValid;
        }

        private bool ValidateMaxPoolNum(IRecSet recSet)
        {
            // QA passtestcase,workaround
            if (IsAutoFixupRecsetWhenPacking(recSet))
            {
                return true;
            }

            // Only UIValid calls this method. A pool size of 0 is treated as unlimited and passes.
            if (this.MaxPoolNum == 0)
            {
                return true;
            }

            //SEMSET_POOL_SIZE_INVALID
            if (recSet.RecSetType == SetType.EmbedwithRecord)
            {
                int maxNumInCurrentEmbLevel = -1;

                // For embedded sets, the pool count spans embedded instances. Exceeding MaxPoolNum
                // is reported only when the owning top record's RecNum is at or beyond the out
                // maximum, so top records before that position are not flagged.
                int currPoolNum = DocumentInternal.GetCurrentEmSetPoolNumber(this, out maxNumInCurrentEmbLevel);
                if (currPoolNum > recSet.MaxPoolNum)
                {
                    int currTopRecNum = this.TopRecord.RecNum;
                    if (currTopRecNum >= maxNumInCurrentEmbLevel)
                    {
                        SetInvalidErrorForSetInternal(CPSErrorCodes.SEMSetPoolSizeInvalid, false, new string[] { currPoolNum.ToString(CultureInfo.InvariantCulture), recSet.MaxPoolNum.ToString(CultureInfo.InvariantCulture) });
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// check specified node exists or not
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        #region ID:/BLCore/Main/BLRecSet.cs.IS_NODE_EXIST

        public Boolean IsNodeInStructure(String nodeName)
        {
            // Checks names in the template record, so it answers for the structure even when the
            // set holds no records.
            BLRecord defRecord = this.defRecord;
            return defRecord.ChildrenMap.Keys.Contains(nodeName);
        }

        #endregion ID:/BLCore/Main/BLRecSet.cs.IS_NODE_EXIST

        /// <summary>
        /// Get spefied fields selteceable sets.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        #region ID:/BLCore/Main/BLRecSet.cs.GET_SETTYPELIST
        /// <summary>
        /// Get spefied fields selteceable sets
        /// </summary>
        /// <param name="fieldName">Specified field</param>
        /// <returns>Avaliable reference setname list.</returns>
        public IList<String> GetConstAvaiRefSetTypeLstOfRefField(String fieldName)
        {
            IList<String> setNameLst = new List<String>();

            // Returns an empty list when the field is not in the structure. Otherwise it copies
            // the field's original list of available reference set types.
            if (IsNodeInStructure(fieldName))
            {
                IRefField refField = defRecord[fieldName] as IRefField;

                foreach (string refSetType in refField.AvaiRefSetTypeLstOriginal)
                {
                    setNameLst.Add(refSetType);
                }
            }

            return setNameLst;
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.GET_SETTYPELIST

        #region ID:/BLCore/Main/BLRecSet.cs.RECSET_KEY_FIELDS_PROP
        public KeyFieldSetManager SetKeyFieldsMgr
        {
            get
            {
                // Looked up by set name on every access, so all sets with the same name share one
                // key manager.
                return DocumentHelper.DocKeyManager.GetKeyManagerOfSet(this.Name);
            }
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.RECSET_KEY_FIELDS_PROP

        #region ID:/BLCore/Main/BLRecSet.cs.RECSET_KEY_FIELDS_DUP

        public IList<object> GetDupValueList(string keyFieldName, IRecSet curSet)
        {
            // Duplicate key values for curSet come from the manager shared under this set's name.
            return SetKeyFieldsMgr.RetrieveDupData(keyFieldName, curSet);
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.RECSET_KEY_FIELDS_DUP

        #region ID:/BLCore/Main/BLRecSet.cs.RECSET_KEY_FIELDS_DIST
        public HashSet<object> GetDistValueList(string keyFieldName, IRecSet curSet)
        {
            HashSet<Object> vlst = SetKeyFieldsMgr.RetrieveDistData(keyFieldName, curSet);
            // When the manager has no data and the document is in edit mode, a fallback list is
            // built. This applies only to string fields that are not key fields but are flagged
            // IsValueKeyFieldDefault. Other cases return the manager result, which may be null.
            if(vlst == null && Document.IsEditMode)
            {
                IField eField = ((curSet as BLRecSet).defRecord as BLRecord).GetField(keyFieldName);
                if (eField == null)
                {
                    return vlst;
                }
                if (eField is IStrField && !eField.IsKeyField && eField.IsValueKeyFieldDefault)
                {
                    // Distinct string values of that field across curSet's records. Enumerating a
                    // BLRecSet here registers a set dependency through GetEnumerator.
                    vlst = new HashSet<Object>(((IEnumerable<IRecord>)curSet).Select(record => ((record as INodeSet)[keyFieldName] as IStrField).Value).Distinct());
                }
            }
            return vlst;
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.RECSET_KEY_FIELDS_DIST

        #region ID:/BLCore/Main/BLRecSet.cs.RECSET_KEY_FIELDS_IS_INCLUDE_RECSET
        public bool IsContainsRecset(string recsetName)
        {
            using (FindRecsetVisitor visitor = new FindRecsetVisitor(recsetName))
            {
                // Structure-only walk through the template records, so nested sets are found even
                // when no data records exist.
                this.AcceptStructureOnly(visitor);
                return visitor.FoundRecset != null;
            }   
        }
        #endregion 

        #region ID:/BLCore/Main/BLRecSet.cs.DEL_MORE_RECORD
        /// <summary>
        /// Delete one or more RecordView in list by uuid
        /// </summary>
        /// <param name="uuidList"></param>
        /// <returns></returns>
        private IList<IRecord> GetRecordList(IList<String> uuidList)
        {
            IList<IRecord> list = new List<IRecord>();

            // All-or-nothing: one unknown UUID makes the whole result null, which CanDelRecords
            // reports as NotSupportedOperation. An empty input gives an empty list.
            foreach (string uuid in uuidList)
            {
                IRecord record = this.GetRecord(uuid);
                if (record == null)
                {
                    return null;
                }

                list.Add(record);
            }

            return list;
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.DEL_MORE_RECORD

        #region ID:/BLCore/Main/BLRecSet.cs.SET_UTILITIES
        private static bool IsDigital(string str)
        {
            // Null or empty is not a number. Every character must pass char.IsDigit, so signs and
            // spaces fail.
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }

            bool isDigital = true;

            foreach (char c in str)
            {
                if (!char.IsDigit(c))
                {
                    isDigital = false;
                }
            }
            return isDigital;
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.SET_UTILITIES       

        #region ID:/BLCore/Main/BLRecSet.cs.AddDefRecord
        public bool IsNodeAlreadyObserved(INode latNode)
        {
            // True only for a field that is already in LatNodeDic and whose current internal value
            // equals the value stored at registration. Non-fields are never reported as observed.
            if (!(latNode is IField))
            {
                return false;
            }

            IField latField = latNode as IField;
            if (LatNodeDic.Keys.Contains(latField))
            {
                object curVale = (latField as IFieldHelper).GetFieldInternalValue();
                if (curVale.Equals(LatNodeDic[latField]))
                {
                    //dd-node in validating list
                    return true;
                }
            }

            return false;
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.AddDefRecord

        #region Method - Use for RecSetOperation

        #region ID:/BLCore/Main/BLRecSet.cs.RECORD_OPERATION

        #region ID:/BLCore/Main/BLRecSet.cs.APPEND_ONE_RECORD_WO_CHILDSET_DEF
        /// <summary>
        /// Append default records for the current document mode.
        /// If no child record set, the default data of child record sets will not be added.
        /// </summary>
        public void AppendRecordsWoChildSet(int num)
        {
            // Only construct mode appends here. Edit and SetupDependency throw, and any other mode
            // does nothing.
            if (DocOperationMode == OperationMode.Edit)
            {
                throw new CommonException(CommonErrorCode.NotSupportedOperation, "Add record in edit mode without embedded set");
            }
            else if (DocOperationMode == OperationMode.Construct)
            {
                AppendRecordsForConstruct(num);
            }
            else if (this.DocOperationMode == OperationMode.SetupDependency)
            {
                throw new CommonException(CommonErrorCode.NotSupportedOperation, "Add record in set up dependency mode without embedded set");
            }
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.APPEND_ONE_RECORD_WO_CHILDSET_DEF

        #region ID:/BLCore/Main/BLRecSet.cs.APPEND_ONE_RECORD_WI_CHILDSET_DEF
        /// <summary>
        /// Append default records for the current document mode.
        /// If the current document mode is set up or edit, it will add the child record sets' default data.
        /// If the current document mode is for construction, it will not add the child record sets' default data.
        /// </summary>
        public void AppendRecordsWiChildSet(int num)
        {
            // Edit and SetupDependency append full default records with limit checks. Construct
            // mode builds deep records without checks or undo.
            if (DocOperationMode == OperationMode.Edit)
            {
                AppendDefRecords(num);
            }
            else if (DocOperationMode == OperationMode.Construct)
            {
                AppendDeepRecordForConstruct(num);
            }
            else if (this.DocOperationMode == OperationMode.SetupDependency)
            {
                AppendDefRecords(num);
            }
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.APPEND_ONE_RECORD_WI_CHILDSET_DEF
        #region ID:/BLCore/Main/BLRecSet.cs.APPEND_REC_WICHLD_AND_DAT

        public IRecord AppendRecordWoChildSetAndInputData(IList<KeyValuePair<string, object>> inputData)
        {
            // Construct mode only, and at least one input pair is required; both failures throw.
            if (this.DocOperationMode != OperationMode.Construct)
            {
                throw new CommonException(CommonErrorCode.NotSupportedOperation, "Add record in edit mode without embedded set");
            }
            else if (inputData == null || inputData.Count == 0)
            {
                throw new CommonException(CommonErrorCode.NotSupportedOperation, "Add record in edit mode without embedded set");
            }
            else
            {
                // Starts from a record with empty data and writes the supplied values before
                // defaults are applied.
                BLRecord newRecord = RecSetOperation.NewOneDefaultRecordEmptyData(this);

                IList<string> ignoreFieldList = new List<string>();

                foreach (KeyValuePair<string, object> item in inputData)
                {
                    if (!string.IsNullOrEmpty(item.Key))
                    {
                        IField field = newRecord.GetField(item.Key);

                        // Only string, list and integer fields can be preset. A key that names no
                        // field also throws, because null fails every type test. Empty keys are
                        // skipped.
                        if (field is IStrField || field is IListField || field is IIntegerField)
                        {
                            (field as IFieldHelper).SetFieldInternalValue(item.Value);
                            // Fields written here go into the ignore list, so
                            // SetNewRecordDefaultValue does not overwrite them.
                            ignoreFieldList.Add(field.Name);
                        }
                        else
                        {
                            throw new CommonException(CommonErrorCode.NotSupportedOperation, "input data error, or input data is not string/list/refer field");
                        }
                    }
                }

                // Appended directly with RecNum equal to its index, bypassing the lock, limit
                // checks, undo and change notification.
                newRecord.RecNum = recArray.Count;

                newRecord.Parent = this;

                recArray.Add(newRecord);

                using (Visitor visitor = new SetNewRecordDefaultValue(ignoreFieldList))
                {
                    newRecord.Accept(visitor);
                }

                return newRecord;
            }
        }

        public IRecord AppendRecordWiChildSetAndInputData(IList<KeyValuePair<string, object>> inputData)
        {
            // Edit mode only. The record is built with default data, and the supplied string,
            // list, integer or bool values are written into it. It then goes through
            // AppendRecordEntry with ResetAllFields, while the ignore list protects the written
            // fields.
            if (this.DocOperationMode != OperationMode.Edit)
            {
                throw new CommonException(CommonErrorCode.NotSupportedOperation, "not supported upon current mode");
            }

            // Wrapped in a one-element array because AppendRecordEntry takes an array.
            BLRecord[] newRecord = new BLRecord[1];

            newRecord[0] = RecSetOperation.NewOneDefaultRecordData(this);

            BLRecord singleRecord = newRecord[0];

            IList<string> ignoreFieldList = new List<string>();

            foreach (KeyValuePair<string, object> item in inputData)
            {
                if (!string.IsNullOrEmpty(item.Key))
                {
                    IField field = singleRecord.GetField(item.Key);

                    if (field is IStrField || field is IListField || field is IIntegerField || field is IBoolField)
                    {
                        (field as IFieldHelper).SetFieldInternalValue(item.Value);

                        ignoreFieldList.Add(field.Name);
                    }
                    else
                    {
                        throw new CommonException(CommonErrorCode.NotSupportedOperation, "input data error, or input data is not string/list/refer field");
                    }
                }
            }

            AppendRecordEntry(newRecord, AppendResetOperation.ResetAllFields, ignoreFieldList);

            return newRecord[0];
        }
        public IRecord AppendRecordWiChildSet()
        {
            // Edit and SetupDependency append one default record with limit checks. Construct mode
            // appends a deep record. Any other mode throws.
            if (DocOperationMode == OperationMode.Edit)
            {
                return AppendOneDefaultRecord();
            }
            else if (DocOperationMode == OperationMode.Construct)
            {
                return AppendOneDeepRecordForConstruct();
            }
            else if (this.DocOperationMode == OperationMode.SetupDependency)
            {
                return AppendOneDefaultRecord();
            }
            else
            {
                throw new CommonException(CommonErrorCode.NotSupportedOperation, "Document Mode unknown");
            }
        }
        public IRecord AppendRecordWiChildSetForSpecial()
        {
            // Same as AppendRecordWiChildSet, except that edit and SetupDependency pass isCheck
            // false, so CheckIfAllowToAdd is skipped.
            if (DocOperationMode == OperationMode.Edit)
            {
                return AppendOneDefaultRecord(false);
            }
            else if (DocOperationMode == OperationMode.Construct)
            {
                return AppendOneDeepRecordForConstruct();
            }
            else if (this.DocOperationMode == OperationMode.SetupDependency)
            {
                return AppendOneDefaultRecord(false);
            }
            else
            {
                throw new CommonException(CommonErrorCode.NotSupportedOperation, "Document Mode unknown");
            }
        }
        public IRecord AppendRecordWoChildSet()
        {
            // Appending without child sets is allowed only in construct mode; every other mode
            // throws.
            if (DocOperationMode == OperationMode.Edit)
            {
                throw new CommonException(CommonErrorCode.InvalidOperation, "Add record in edit mode without embedded set");
            }
            else if (DocOperationMode == OperationMode.Construct)
            {
                return AppendOneRecordForConstruct();
            }
            else if (this.DocOperationMode == OperationMode.SetupDependency)
            {
                throw new CommonException(CommonErrorCode.InvalidOperation, "Add record in set up dependency mode without embedded set");
            }
            else
            {
                throw new CommonException(CommonErrorCode.Unknown, "Document error");
            }
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.APPEND_REC_WICHLD_AND_DAT
        #region ID:/BLCore/Main/BLRecSet.cs.CLONE_REC

        /// <summary>
        /// clone the specified record along with its child record sets.
        /// </summary>
        /// <param name="records"></param>
        /// <returns></returns>
        public List<KeyValuePair<String, IRecord>> BatchCopySpecifiedRecords(List<IRecord> records)
        {
            List<KeyValuePair<String, IRecord>> mapKeyList = new List<KeyValuePair<string, IRecord>>();

            // Edit mode only. Each source record is cloned with a new UUID and marked Copied. All
            // copies then go through one AppendRecordEntry, so the limit check sees the whole
            // batch.
            if (DocOperationMode == OperationMode.Edit)
            {
                List<BLRecord> copiedRecords = new List<BLRecord>();
                foreach (IRecord rec in records)
                {
                    BLRecord childRec = (rec as BLRecord).Clone() as BLRecord;

                    childRec.UUID = UuidOP.NewSqeuentialGuid().ToString();
                    childRec._createRelationship = CreateRelationship.Copied;

                    copiedRecords.Add(childRec);
                    // The result pairs each source UUID with its copy, in input order.
                    mapKeyList.Add(new KeyValuePair<String, IRecord>(rec.UUID, childRec));
                }

                // Reset flags for copies: virtual and radio fields, fixed-table type fields, and
                // key fields whose values are out of range, together with the modify date.
                AppendRecordEntry(copiedRecords.ToArray(), AppendResetOperation.ResetVirtualAndRadioField | AppendResetOperation.ResetFixTableTypeField | AppendResetOperation.ResetKeyFieldIfValOutOfRangeAndModifyDate);
            }
            else
            {
                throw new CommonException(CommonErrorCode.Unknown, "Document mode error");
            }

            return mapKeyList;
        }

        /// <summary>
        /// clone the specified record along with its child record sets.
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public IRecord CopySpecifiedRecord(IRecord record)
        {
            if (DocOperationMode == OperationMode.Edit)
            {
                // Single-record version of BatchCopySpecifiedRecords, with the same reset flags.
                BLRecord childRec = (record as BLRecord).Clone() as BLRecord;

                childRec.UUID = UuidOP.NewSqeuentialGuid().ToString();
                childRec._createRelationship = CreateRelationship.Copied;

                AppendRecordEntry(new BLRecord[] { childRec }, AppendResetOperation.ResetVirtualAndRadioField | AppendResetOperation.ResetFixTableTypeField | AppendResetOperation.ResetKeyFieldIfValOutOfRangeAndModifyDate);
                int count = recArray.Count;
                // Returns the last element of recArray after the append.
                BLRecord returnRecord = recArray[count - 1];
                return returnRecord;
            }
            else
            {
                throw new CommonException(CommonErrorCode.Unknown, "Document mode error");
            }
        }

        #endregion ID:/BLCore/Main/BLRecSet.cs.CLONE_REC

        internal IRecord AppendOneDefaultRecord(bool isCheck = true)
        {
            // Returns whichever record is last in recArray after AppendDefRecords.
            AppendDefRecords(1, isCheck);
            return recArray[recArray.Count - 1];
        }

        internal void AppendDefRecords(int num, bool isCheck = true)
        {
            // A zero or negative count does nothing.
            if (num < 1)
            {
                return;
            }

            BLRecord[] newRecords = new BLRecord[num];
            for (int i = 0; i < num; i++)
            {
                newRecords[i] = RecSetOperation.NewOneDefaultRecordData(this);
            }

            // isCheck chooses between AppendRecordEntry, which runs CheckIfAllowToAdd, and
            // AppendRecordEntryNoCheck. Both take the lock, refuse construct mode and honour undo.
            if (isCheck)
            {
                AppendRecordEntry(newRecords, AppendResetOperation.ResetAllFields);
            }
            else
            {
                AppendRecordEntryNoCheck(newRecords, AppendResetOperation.ResetAllFields);
            }
        }

        public IRecord GetNoParentTopRecordForOperation(bool bNew)
        {
            // Builds an empty-data record that is not attached to this set; a caller can add it
            // later, for example through AppendTopRecordsForOperation.
            BLRecord newRecord = RecSetOperation.NewOneDefaultRecordEmptyData(this);

            // Virtual or radio-specific sets give Constructor regardless of bNew. Otherwise bNew
            // gives Copied and false gives System. AddRecordInternal runs the NewTopSetExtension
            // constraint only for Copied records.
            if (IsVirtual || IsRadioSpecific)
            {
                newRecord._createRelationship = CreateRelationship.Constructor;
            }
            else if (bNew)
            {
                newRecord._createRelationship = CreateRelationship.Copied;
            }
            else
            {
                newRecord._createRelationship = CreateRelationship.System;
            }
            
            return newRecord;
        }

        internal void AppendRecordsForConstruct(int num)
        {
            // Construct-mode append. Each record is attached, numbered at the end and filled with
            // defaults. There is no lock, no limit check, no undo and no OnRecSetChanged.
            for (int i = 0; i < num; i++)
            {
                BLRecord newRecord = RecSetOperation.NewOneDefaultRecordEmptyData(this);
                newRecord.RecNum = recArray.Count;
                newRecord.Parent = this;

                recArray.Add(newRecord);

                using (Visitor visitor = new SetNewRecordDefaultValue())
                {
                    newRecord.Accept(visitor);
                }
            }

        }

        public IRecord AppendEmRecordForOperation(bool bNew)
        {
            // Same relationship choice as GetNoParentTopRecordForOperation, but the record is
            // attached and appended at once, without defaults, checks or notifications.
            BLRecord newRecord = RecSetOperation.NewOneDefaultRecordEmptyData(this);
            newRecord.RecNum = recArray.Count;
            newRecord.Parent = this;

            if (IsVirtual || IsRadioSpecific)
            {
                newRecord._createRelationship = CreateRelationship.Constructor;
            }
            else if (bNew)
            {
                newRecord._createRelationship = CreateRelationship.Copied;
            }
            else
            {
                newRecord._createRelationship = CreateRelationship.System;
            }
       
            recArray.Add(newRecord);

         
            return recArray[recArray.Count - 1];
        }

        internal IRecord AppendOneRecordForConstruct()
        {
            AppendRecordsForConstruct(1);
            return recArray[recArray.Count - 1];
        }

        internal IRecord AppendOneDeepRecordForConstruct()
        {
            AppendDeepRecordForConstruct(1);
            return recArray[recArray.Count - 1];
        }

        internal void AppendDeepRecordForConstruct(int num)
        {
            // Deep records are created with default data and handed to
            // AppendRecordEntryForConstruct.
            if (num < 1) return;

            BLRecord[] newRecords = new BLRecord[num];

            for (int i = 0; i < num; i++)
            {
                newRecords[i] = RecSetOperation.NewOneDefaultRecordData(this);
            }
            AppendRecordEntryForConstruct(newRecords);
        }

        internal void AppendRecordEntryForConstruct(BLRecord[] newRecords)
        {
            // Construct mode only. Goes straight to AddRecordInternal, without lock, limit checks
            // or undo.
            if (!IsInConstructMode)
            {
                throw new CommonException(CommonErrorCode.NotSupportedOperation, "document error");
            }

            AddRecordInternal(newRecords, AppendResetOperation.ResetAllFields, null);
        }

        public void AppendTopRecordsForOperation(IList<IRecord> newTopRecords)
        {
            IList<IRecord> addedRecords = new List<IRecord>();

            foreach (IRecord newTopRecord in newTopRecords)
            {
                // Every record must belong to a set with this set's name; a mismatch throws before
                // anything is added.
                if (newTopRecord.RecSet.Name != this.Name)
                {
                    throw new CommonException(CommonErrorCode.NotSupportedOperation, "Document operation error");
                }

                //first try to to find the copied record to support undo/redo
                //to find out the real added record
                //after undo/redo, then uuid will not be changed.
                BLRecord foundRecord = this.recArray.SingleOrDefault(record => record.UUID == newTopRecord.UUID);

                // Records whose UUID is already present are skipped, so repeating the call does
                // not add duplicates. If no records remain, the method returns.
                if (null == foundRecord)
                {
                    addedRecords.Add(newTopRecord);
                }
            }

            int count = addedRecords.Count;
            if (count == 0)
            {
                return;
            }

            #region ID:/BLCore/Main/BLRecSet.cs.BatchAddRecs
            // Each new record is visited by RecordOrderBackUpVisitor before it is attached or
            // numbered here.
            using (RecordOrderBackUpVisitor visitor = new RecordOrderBackUpVisitor())
            {
                foreach (IRecord rec in addedRecords)
                {
                    rec.Accept(visitor);
                }
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.BatchAddRecs

            bool bTopRecord = false;
            BLRecord[] newRecord = new BLRecord[count];
            for (int i = 0; i < count; i++)
            {
                newRecord[i] = addedRecords[i] as BLRecord;
                // This RecNum is provisional: every record gets the same recArray.Count because
                // nothing has been appended yet. AddRecordInternal renumbers them as it appends.
                newRecord[i].RecNum = recArray.Count;
                newRecord[i].Parent = this;

                // If any record in the batch is Copied, the whole batch also resets out-of-range
                // fields.
                if (newRecord[i].CreateRel == CreateRelationship.Copied)
                {
                    bTopRecord = true;
                }
            }

            if (bTopRecord)
            {
                AppendRecordEntry(newRecord, AppendResetOperation.ResetVirtualAndRadioField | AppendResetOperation.ResetOutOfRangeField);
            }
            else
            {
                AppendRecordEntry(newRecord, AppendResetOperation.ResetVirtualAndRadioField);
            }
        }


        internal void AppendRecordEntry(BLRecord[] newRecords, AppendResetOperation resetActions, IList<String> IgnoreResetFieldList = null)
        {
            // Null or empty arrays return before the lock is taken.
            if (newRecords == null || newRecords.Length == 0)
            {
                return;
            }

            try
            {
                #region ID:/BLCore/Main/BLRecSet.cs.1Heading2

                // The lock is released in finally, including when a check below throws.
                DocumentHelper.Lock();
                #endregion ID:/BLCore/Main/BLRecSet.cs.1Heading2
                #region ID:/BLCore/Main/BLRecSet.cs.AddRecord_INCONSTRUCT
                // Construct mode must use the construct-specific append methods; reaching this
                // point in construct mode throws.
                if (DocumentHelper.IsInConstruct)
                {
                    throw new CommonException(CommonErrorCode.InvalidOperation, "should use AppenddefaultRecordsForConstructor During loading, not edit  purpose interface.");
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.AddRecord_INCONSTRUCT

                #region ID:/BLCore/Main/BLRecSet.cs.ADD_RECORD_CHECK_REC_OPE

                // The add limit is not checked while an ActiveValueSetter constraint is running,
                // so such a constraint can add records. Otherwise a failed check throws through
                // magResult.
                if (ConManager.LastConsMethodInfoCheckProperty != "ActiveValueSetter")
                {

                    MagResult magResult = this.RecSetOperation.CheckIfAllowToAdd(this, newRecords.Length);

                    if (!magResult.Success)
                    {
                        magResult.ThrowException();
                    }
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.ADD_RECORD_CHECK_REC_OPE

                #region ID:/BLCore/Main/BLRecSet.cs.ADD_REC_EDIT_MODE
                // With undo marking on, the change is handed to DocumentHelper.RecordCmd as an
                // AddRecordCommand with the same records, reset flags and ignore list. Otherwise
                // AddRecordInternal applies it directly.
                if (this.MarkForUndo)
                {
                    Command cmd = new AddRecordCommand(this, newRecords, resetActions, IgnoreResetFieldList);
                    DocumentHelper.RecordCmd(cmd);
                }
                else
                {
                    this.AddRecordInternal(newRecords, resetActions, IgnoreResetFieldList);
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.ADD_REC_EDIT_MODE
            }
            finally
            {
                #region ID:/BLCore/Main/BLRecSet.cs.2Heading7

                DocumentHelper.Unlock();
                #endregion ID:/BLCore/Main/BLRecSet.cs.2Heading7

            }
        }

        /// <summary>
        /// Same as AppendRecordEntry without the CheckIfAllowToAdd step; used when isCheck is
        /// false.
        /// </summary>
        internal void AppendRecordEntryNoCheck(BLRecord[] newRecords, AppendResetOperation resetActions, IList<String> IgnoreResetFieldList = null)
        {
            if (newRecords == null || newRecords.Length == 0)
            {
                return;
            }

            try
            {
                #region ID:/BLCore/Main/BLRecSet.cs.1Heading2

                DocumentHelper.Lock();
                #endregion ID:/BLCore/Main/BLRecSet.cs.1Heading2

                #region ID:/BLCore/Main/BLRecSet.cs.AddRecord_INCONSTRUCT
                if (DocumentHelper.IsInConstruct)
                {
                    throw new CommonException(CommonErrorCode.InvalidOperation, "should use AppenddefaultRecordsForConstructor During loading, not edit  purpose interface.");
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.AddRecord_INCONSTRUCT


                #region ID:/BLCore/Main/BLRecSet.cs.ADD_REC_EDIT_MODE
                if (this.MarkForUndo)
                {
                    Command cmd = new AddRecordCommand(this, newRecords, resetActions, IgnoreResetFieldList);
                    DocumentHelper.RecordCmd(cmd);
                }
                else
                {
                    this.AddRecordInternal(newRecords, resetActions, IgnoreResetFieldList);
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.ADD_REC_EDIT_MODE
            }
            finally
            {
                #region ID:/BLCore/Main/BLRecSet.cs.2Heading7

                DocumentHelper.Unlock();
                #endregion ID:/BLCore/Main/BLRecSet.cs.2Heading7

            }
        }

        internal void AddRecordInternal(IList<IRecord> newRecodList, AppendResetOperation resetActions, IList<String> ignoreFieldList)
        {
            // AddFromZero is decided before appending. A set that was empty gets both flags, which
            // later makes OnRecSetChanged run TriggerSetLoadedSensitiveNode.
            RecSetOperationAction action = RecSetOperationAction.Add;
            if (this.TotalNum == 0)
            {
                action |= RecSetOperationAction.AddFromZero;
            }

            // OperationalAction_Start returns a status that OperationalAction_End receives in
            // finally.
            bool historyStatus = OperationalAction_Start();

            try
            {
                #region ID:/BLCore/Main/BLRecSet.cs.ADD_INTERNAL_REC

                // Constraint checking is off while defaults are filled and is switched back on in
                // finally, even if a visitor throws.
                ConManager.ConsChecking.DisableConsChecking();
                using (Visitor visitor = new SetNewRecordDefaultValue(ignoreFieldList, resetActions))
                {
                    // Each record is numbered with the current count, attached, appended, then
                    // filled with defaults. The reset flags and the ignore list decide which
                    // fields keep their values.
                    foreach(IRecord r in newRecodList)
                    {
                        (r as BLRecord).RecNum = recArray.Count;
                        r.Parent = this;
                        recArray.Add(r as BLRecord);

                        r.Accept(visitor);

                        // Copied records then run the NewTopSetExtension constraint.
                        if (r.CreateRel == CreateRelationship.Copied)
                        {
                            SetNewTopRecordDataExtension(r);
                        }
                    }
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.ADD_INTERNAL_REC
                // Edit mode only: fix inapplicable reference fields, then set key fields for local
                // copies, then notify.
                if (this.DocOperationMode == OperationMode.Edit)
                {
                    #region ID:/BLCore/Main/BLRecSet.cs.edit_related
                    using (Visitor visitor = new FixValue_InapplicableRefField_Visitor(ignoreFieldList, resetActions))
                    {
                        foreach(IRecord r in newRecodList)
                            r.Accept(visitor);
                    }

                    using (SetNewRecordKeyFieldValueForLocalCopy visitor = new SetNewRecordKeyFieldValueForLocalCopy(resetActions))
                    {
                        foreach(IRecord r in newRecodList)
                            r.Accept(visitor);
                    }
                    #endregion
                    #region ID:/BLCore/Main/BLRecSet.cs.1HeadingADD_RADIO
                    // The changed range is the last newRecodList.Count entries, which are the
                    // records just appended above.
                    this.OnRecSetChanged(recArray.GetRange(recArray.Count - newRecodList.Count, newRecodList.Count), action, false);
                    // The inner data of each new record is visited, and FinalRunRecSetChanged runs
                    // once after all of them.
                    using (AddOperationInnerDataVisitor visitor = new AddOperationInnerDataVisitor())
                    {
                        foreach(IRecord r in newRecodList)
                            r.Accept(visitor);
                        visitor.FinalRunRecSetChanged();
                    }
                    #endregion ID:/BLCore/Main/BLRecSet.cs.1HeadingADD_RADIO
                }
            }
            finally
            {
                #region ID:/BLCore/Main/BLRecSet.cs.2Heading

                ConManager.ConsChecking.EnableConsChecking();

                OperationalAction_End(historyStatus);
                #endregion ID:/BLCore/Main/BLRecSet.cs.2Heading
            }
        }

        internal void RecoverDelRecords(BLRecord[] records)
        {
            #region ID:/BLCore/Main/BLRecSet.cs.DELREC_UPON_UNLODING
            // Restores deleted records by inserting each back at its stored RecNum.
            RecSetOperationAction action = RecSetOperationAction.Add;
            
            #region ID:/BLCore/Main/BLRecSet.cs.ADD_REC_ZERO
            //Fix 50113 during document packup
            if (this.TotalNum == 0)
            {
                action |= RecSetOperationAction.AddFromZero;
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.ADD_REC_ZERO

            bool inValiatingProcess = OperationalAction_Start();

            try
            {
                #region ID:/BLCore/Main/BLRecSet.cs.DEL_RECORD_INTERNAL_REDO
                // Inserting in ascending RecNum order restores positions. For example, [A,C,E]
                // after deleting B(1) and D(3) becomes [A,B,C,E], then [A,B,C,D,E]. Renumbering
                // starts at the first record's RecNum.
                int index_start = records[0].RecNum;
                foreach (BLRecord rec in records)
                {
                    int num = rec.RecNum;
                    recArray.Insert(num, rec);
                }

                UpdateRecNum(index_start);

                // Re-establish all references
                using (Visitor visitor = new RecoverVisitor())
                {
                    // RecoverVisitor runs on each restored record after renumbering.
                    foreach (BLRecord r in records)
                        r.Accept(visitor);
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.DEL_RECORD_INTERNAL_REDO

                // Only in edit mode are the restored records passed on, with Add, plus AddFromZero
                // when the set had been empty.
                if (this.DocOperationMode == OperationMode.Edit)//after load document
                {
                    this.OnRecSetChanged(records.ToList(), action, false);
                }
            }
            finally
            {
                OperationalAction_End(inValiatingProcess);
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.DELREC_UPON_UNLODING
        }
        #region ID:/BLCore/Main/BLRecSet.cs.REMOVE_NODE_FRM_REC

        /// <summary>
        /// Remove the specified node from the entire record set structure.
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public bool RemoveNodeFromStructureAndRecords(string nodeName)
        {
            // Construct mode only. Returns false when the name is not in the template record.
            if (!DocumentHelper.IsInConstruct)
            {
                throw new CommonException(CommonErrorCode.NotSupportedOperation, "do not allow remove node in edit mode");
            }

            if (!this.IsNodeInStructure(nodeName))
            {
                return false;
            }

            bool removedNodeIsTopRecSet = false;

            BLRecord defRecord = this.DefRecord as BLRecord;

            INode removedNode = defRecord.GetChild(nodeName);
            // Whether the removed node is a top (Constructor) set is checked before removal,
            // because the dictionary cleanup needs that fact afterwards.
            if (removedNode is IRecSet
                && (removedNode as IRecSet).RecSetType == SetType.Constructor )
            {
                removedNodeIsTopRecSet = true;
            }

            // Removed from the template first; then RemoveNodeFromStructVisitor walks the whole
            // top set to remove it from the records.
            defRecord.ChildrenMap.Remove(nodeName);

            using (Visitor visitor = new RemoveNodeFromStructVisitor(this.Name, nodeName))
            {
                this.TopRecSet.Accept(visitor);
            }

            if (removedNodeIsTopRecSet)
            {
                // A removed top set is also dropped from the document's set dictionary.
                DocumentHelper.RemoveTopSetFromDicSet(nodeName);
            }

            return true;
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.REMOVE_NODE_FRM_REC
        #region ID:/BLCore/Main/BLRecSet.cs.4HeadingADD_DEF
        /// <summary>
        /// Add default node to recset and records data after recset structure changed.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool AddNodeToStructureAndRecords(INode node)
        {
            // Construct mode only; returns false when the name already exists. The node goes into
            // the template, then AddNodeIntoStructVisitor walks the top set to add it to the
            // records.
            if (!DocumentHelper.IsInConstruct)
            {
                throw new CommonException(CommonErrorCode.NotSupportedOperation, "do not allow add node in edit mode");
            }

            if (this.IsNodeInStructure(node.Name))
            {
                return false;
            }

            BLRecord defRecord = this.DefRecord as BLRecord;

            ((BLNode)this.defRecord).AddChild(node);

            using (Visitor visitor = new AddNodeIntoStructVisitor(this.Name, node as BLNode))
            {
                this.TopRecSet.Accept(visitor);
            }

            return true;
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.4HeadingADD_DEF

        #endregion ID:/BLCore/Main/BLRecSet.cs.RECORD_OPERATION

        #region ID:/BLCore/Main/BLRecSet.cs.IMP_IRECSETINTERNAL

        #region ID:/BLCore/Main/BLRecSet.cs.3HeadingRECSET_TYPE
        /// <summary>
        /// Get and set RecSet type
        /// </summary>
        /// <returns>RecSet type</returns>
        public SetType RecSetType
        {
            get
            {
                return this.blRecSetInternal._RecSetType;
            }
            set
            {
                this.blRecSetInternal._RecSetType = value;

            }
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.3HeadingRECSET_TYPE
        #region ID:/BLCore/Main/BLRecSet.cs.3HeadingRECSET_NATURE
        /// <summary>
        /// Get and set RecSet nature type
        /// </summary>
        /// <returns>RecSet nature type</returns>
        public NatureType RecSetNatureType
        {
            get
            {
                return this.blRecSetInternal._RecSetNatureType;
            }
            set
            {
                this.blRecSetInternal._RecSetNatureType = value;

            }
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.3HeadingRECSET_NATURE

        #region ID:/BLCore/Main/BLRecSet.cs.RecordSetAttribute

        public bool IsWeakTypeTable
        {
            get
            {
                return this.blRecSetInternal.IsWeakTypeTable;
            }
        }

        public string WeakTypeFieldName
        {
            get
            {
                return String.Copy(this.blRecSetInternal.WeakTypeFieldName);
            }
            set
            {
                // Null or empty values are ignored. A non-empty value also sets IsWeakTypeTable,
                // which no code here clears.
                if (!String.IsNullOrEmpty(value))
                {
                    this.blRecSetInternal.IsWeakTypeTable = true;
                    this.blRecSetInternal.WeakTypeFieldName = value;
                }
            }
        }

        public bool AlwaysInVisible
        {
            get
            {
                return this.blRecSetInternal.alwaysInVisible;
            }
            set
            {
                this.blRecSetInternal.alwaysInVisible = value;
            }
        }

        public string FixedTypeTableFieldName
        {
            get
            {
                return String.Copy(this.blRecSetInternal.fixedTypeTableFieldName);
            }
            set
            {
                // Like WeakTypeFieldName: a non-empty name also marks the set as a fixed-type
                // table, and empty values are ignored.
                if (!String.IsNullOrEmpty(value))
                {
                    this.blRecSetInternal.fixedTypeTableFieldName = value;
                    this.blRecSetInternal.isPerFixedTypeTable = true;
                }
            }
        }

        public bool IsPerFixedTypeTable
        {
            get
            {
                // Fixed-type tables skip the max checks in ValidateCountOfRecords and change how
                // UITotalNum and UIValid behave.
                return this.blRecSetInternal.isPerFixedTypeTable;
            }
        }

        public bool IsEmbeddedWeakTypePool
        {
            get
            {
                // Embedded weak-type pools share one record limit across the owning record's
                // embedded sets; see GetNewNumThresOfSet and ValidateMaxNum.
                return this.blRecSetInternal._IsEmWeakTypePool;
            }
            set
            {
                this.blRecSetInternal._IsEmWeakTypePool = value;
            }
        }

        public bool IsWeakTypePool
        {
            get
            {
                return this.blRecSetInternal._WeakTypePool;
            }
            set
            {
                this.blRecSetInternal._WeakTypePool = value;
            }
        }

        public List<string> ShareRecNumSetLst
        {
            get
            {
                // Names of top sets whose record counts GetTotalNumOfSharedSet sums. A non-empty
                // list on a top set makes IsSharedMaxTopSet true.
                return this.blRecSetInternal.shareRecNumSetLst;
            }
            set
            {
                this.blRecSetInternal.shareRecNumSetLst = value;
            }
        }

        public bool IsMandatory
        {
            get
            {
                return this.blRecSetInternal.isMandatory;
            }
            set
            {
                this.blRecSetInternal.isMandatory = value;
            }
        }

        public bool IsShareableSet
        {
            get
            {
                return this.blRecSetInternal.isShareableSet;
            }
            set
            {
                this.blRecSetInternal.isShareableSet = value;
            }
        }

        public bool IgnoreMinNumValidation
        {
            get
            {
                return this.blRecSetInternal.ignoreMinNumValidation;
            }
            set
            {
                this.blRecSetInternal.ignoreMinNumValidation = value;
            }
        }

        public int MinNumOriginal
        {
            get
            {
                // The unconstrained minimum, stored by the constructor or by the MinNum setter.
                return this.blRecSetInternal.minNum;
            }

        }

        public int MaxNumOriginal
        {
            get
            {
                // The unconstrained maximum. AddChild and GetEmMaxNumOfEmWeakTypeSet read it
                // instead of the constrained MaxNum.
                return this.blRecSetInternal.maxNum;
            }

        }

        public bool IsSharedMaxTopSet
        {
            get
            {
                //has to be topset
                if (RecSetType != SetType.Constructor)
                {
                    return false;
                }

                return ShareRecNumSetLst != null && ShareRecNumSetLst.Count > 0;
            }
        }

        public int DefaultNum
        {
            get
            {
                return this.blRecSetInternal.defaultNum;
            }
            set
            {
                this.blRecSetInternal.defaultNum = value;
            }
        }

        public int MaxNum
        {
            get
            {
                // Set-mode top sets report 5000. Otherwise the stored value is the starting point,
                // and outside construct mode a MaxNum constraint may replace it through the ref
                // parameter. For example, stored 10 with a constraint result of 4 gives 4.
                if (this.Document.DocMode == DocMode.Set && this.RecSetType == SetType.Constructor)
                {
                    return TopSetMaxNumUponSetMode;
                }

                int numCons = this.blRecSetInternal.maxNum;
                if (!DocumentHelper.IsInConstruct && this.ConMaxNumConstraint != null)
                {
                    this.CallConstraint<int>(this.ConMaxNumConstraint, "MaxNum", ref numCons);
                }

                #region ID:/BLCore/Main/BLRecSet.cs.PCR_83609
                // Values above 20000 are logged as BC2041 with the set path but are still
                // returned.
                if (numCons > MaxNumThreshold)
                {
                    BL.Utility.LogManager.GetLogger("Core_Logger").Error(string.Format(CultureInfo.InvariantCulture, "[ElementChecking- BC2041] -{0}: {1}", FullRelPath, numCons));
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.PCR_83609

                return numCons;
            }
            set
            {
                this.blRecSetInternal.maxNum = value;
            }
        }

        public int MinNum
        {
            get
            {
                int minNumCons = this.blRecSetInternal.minNum;
                // Unlike MaxNum, the MinNum constraint is applied in construct mode as well.
                if (this.ConMinNumConstraint != null)
                {
                    this.CallConstraint<int>(this.ConMinNumConstraint, "MinNum", ref minNumCons);
                }
                return minNumCons;
            }
            set
            {
                this.blRecSetInternal.minNum = value;
            }
        }

        #endregion ID:/BLCore/Main/BLRecSet.cs.RecordSetAttribute

        #endregion ID:/BLCore/Main/BLRecSet.cs.IMP_IRECSETINTERNAL

        #region ID:/BLCore/Main/BLRecSet.cs.DEL_REC

        public void DelRecords(IList<String> uuidLst)
        {
            IList<IRecord> recLst = new List<IRecord>();
            // All UUIDs are resolved before anything is deleted. One unknown UUID throws
            // InvalidRecordId and nothing is removed.
            foreach (String uuid in uuidLst)
            {
                IRecord rec = this.GetRecord(uuid);
                if (rec == null)
                {
                    throw new CommonException(CommonErrorCode.InvalidRecordId, string.Format(CultureInfo.InvariantCulture, "Invalid uuuid when deleted  try delete {0} ", uuid));
                }
                recLst.Add(rec);
            }
            this.DelRecordEntry(recLst.ToRecordsArray());

        }

        public void DelRecordsInConstructMode(Int32 start, Int32 len)
        {
            // Construct mode only. Removes len records by removing at index start repeatedly, then
            // renumbers from start. For example, six records with start 2 and len 3 lose the third
            // to fifth and keep three.
            if (!this.IsInConstructMode)
            {
                throw new CommonException(CommonErrorCode.NotSupportedOperation, "Document mode error, del records for constructor, but not in edit mode");
            }

            if (start + len > this.TotalNum)
            {
                throw new CommonException(CommonErrorCode.NotSupportedOperation, string.Format(CultureInfo.InvariantCulture, "Invalid recnum when  try delete {0}: {1}, but totoal number is {2}", start, len, this.TotalNum));
            }

            for (int i = 0; i < len; i++)
            {
                recArray.Remove(recArray[start]);
            }

            UpdateRecNum(start);
        }

        public void DelRecords(IList<IRecord> recordLst)
        {
            // Outside construct mode, deletion goes through DelRecordEntry with its checks and
            // undo. In construct mode, records are removed directly and the set is renumbered from
            // 0.
            if (!DocumentHelper.IsInConstruct)
            {
                this.DelRecordEntry(recordLst.ToRecordsArray());
            }
            else
            {
                foreach (IRecord rec in recordLst)
                {
                    recArray.Remove(rec as BLRecord);
                }
                UpdateRecNum(0);
            }
        }

        public void DelRecords(int start, int num)
        {
            // num 0 does nothing. A negative start or num, or a start at or past the end, throws.
            if (num == 0)
            {
                return;
            }

            List<BLRecord> delRecs = new List<BLRecord>();

            int recLstCount = recArray.Count;

            if (start < 0 || num < 0 || start >= recLstCount)
            {
                throw new CommonException(CommonErrorCode.NotSupportedDataFormat, "Can't delete record by speficied start/number");
            }

            // The count is clipped to the records after start. For example, 5 records with start 3
            // and num 10 delete 2.
            int realNum = Math.Min(num, recArray.Count - start);

            delRecs = recArray.GetRange(start, realNum);

            DelRecordEntry(delRecs.ToArray());
        }
        /// <summary>
        /// Check if the selected Recset can delete.
        /// </summary>
        /// <param name="uuidList"></param>
        /// <returns></returns>
        public bool CanDelRecords(IList<string> uuidList, out CommonErrorCode errorCode)
        {
            errorCode = CommonErrorCode.Success;

            // Radio-specific sets never allow deletion. Unknown UUIDs also give
            // NotSupportedOperation.
            if (IsRadioSpecific)
            {
                errorCode = CommonErrorCode.NotSupportedOperation;
                return false;
            }

            IList<IRecord> recordList = GetRecordList(uuidList);

            if (recordList == null)
            {
                errorCode = CommonErrorCode.NotSupportedOperation;
                return false;
            }

            return CanDelRecords(recordList, out errorCode);
        }

        public bool CanDelRecords(IList<IRecord> recordList)
        {
            CommonErrorCode errorCode = CommonErrorCode.Success;

            return this.CanDelRecords(recordList, out errorCode);
        }

        /// <summary>
        /// general precheck to delete records
        /// </summary>
        /// <param name="recordList"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public bool CanDelRecords(IList<IRecord> recordList, out CommonErrorCode errorCode)
        {
            // RecSetOperation decides first, and only when it allows deletion do the delete
            // constraints run. errorCode takes the ErrorID of whichever result decided.
            MagResult result = this.RecSetOperation.CheckIfAllowToDelete(this, recordList.ToArray());

            if (result.Success)
            {
                result = this.CanDelRecordsExtension(recordList);

                errorCode = result.ErrorID;

                return result.Success;
            }
            else
            {
                errorCode = result.ErrorID;

                return false;
            }
        }
        /// <summary>
        /// Check if the selected Recset can delete considering customer's rule.
        /// </summary>
        /// <returns>True if can be deleted else False.</returns>
        private MagResult CanDelRecordsExtension(IList<IRecord> recordList)
        {
            MagResult mag = new MagResult();
            mag.Success = true;

            // Set-mode non-embedded sets skip the constraints and allow deletion.
            if (this.Document.DocMode == DocMode.Set && this.RecSetType != SetType.EmbedwithRecord)
            {
                return mag;
            }

            bool isCanDel = true;

            // A set may define per-record DelPrecheck or whole-list DelMulPrecheck, not both;
            // having both throws InvalidCons.
            if (this.ConDelPrecheck != null && this.ConDelPreCheckOfMul != null)
            {
                throw new CommonException(CommonErrorCode.InvalidCons, "only allow one constraint type for one set");
            }

            if (this.ConDelPrecheck != null && this.ConDelPrecheck.Count > 0)
            {
                // Per-record checks stop at the first refused record and return
                // NotAllowedOperation.
                foreach (IRecord record in recordList)
                {
                    CallConstraintSetPerAndRelationship<IRecord>(this.ConDelPrecheck, "DelPrecheck", ref isCanDel, record);

                    if (!isCanDel)
                    {
                        #region ID:/BLCore/Main/BLRecSet.cs.BLRecSet_0182
                        mag.Success = false;

                        mag.ErrorID = CommonErrorCode.NotAllowedOperation;

                        return mag;
                        #endregion ID:/BLCore/Main/BLRecSet.cs.BLRecSet_0182
                    }
                }
            }
            else if (this.ConDelPreCheckOfMul != null && this.ConDelPreCheckOfMul.Count > 0)
            {
                // The list constraint receives all records at once.
                this.CallConstraintSetPerAndRelationship<IList<IRecord>>(this.ConDelPreCheckOfMul, "DelMulPrecheck", ref isCanDel, recordList);

                if (!isCanDel)
                {
                    #region ID:/BLCore/Main/BLRecSet.cs.BLRecSet_01851

                    mag.Success = false;

                    mag.ErrorID = CommonErrorCode.NotAllowedOperation;

                    return mag;
                    #endregion ID:/BLCore/Main/BLRecSet.cs.BLRecSet_01851
                }
            }

            return mag;
        }

        public void DelAllRecords()
        {
            // Records returns a copy, so deleting does not disturb it. Outside construct mode, all
            // records go through the checked path; in construct mode, all are removed directly.
            System.Collections.Generic.IList<IRecord> recList = Records;
            if (!DocumentHelper.IsInConstruct)
            {
                DelRecords(recList);
            }
            else
            {
                DelRecordsInConstructMode(0, TotalNum);
            }
        }

        public void DelRecord(IRecord record)
        {
            // Wraps the record in a list and follows DelRecords.
            DelRecords(new List<IRecord> { record });
        }


        /// <summary>
        /// Delete the specified records.
        /// </summary>
        internal void DelRecordEntry(BLRecord[] delRecords)
        {
            #region ID:/BLCore/Main/BLRecSet.cs.DEL_REC_CHECK

            // Null or empty arrays do nothing.
            if (delRecords == null || delRecords.Length == 0)
            {
                return;
            }

            #region ID:/BLCore/Main/BLRecSet.cs.DEL_REC_CHECK_EDIT_SET

            // A constraint that tries to delete records while nodes are validating in construct
            // mode throws BC1008.
            if (this.IsNodesValidatingOngoing && this.IsInConstructMode)
            {
                throw new CommonException(CommonErrorCode.Unknown, string.Format(CultureInfo.InvariantCulture, "[ConsChecking -BC1008], Constraint try to add/delele records during loading -{0}", FullRelPath));
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.DEL_REC_CHECK_EDIT_SET
            #region ID:/BLCore/Main/BLRecSet.cs.INVALID_OPER_ERR
            // Construct mode never deletes through this entry point.
            if (DocumentHelper.IsInConstruct)
            {
                throw new CommonException(CommonErrorCode.InvalidOperation, "should not delete record During loading, not edit  purpose interface.");
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.INVALID_OPER_ERR
            // The document lock is taken inside try and released in finally.
            try
            {

                #region ID:/BLCore/Main/BLRecSet.cs.LOCK_RECSET

                //Make set as busy.
                DocumentHelper.Lock();
                #endregion ID:/BLCore/Main/BLRecSet.cs.LOCK_RECSET

                #region ID:/BLCore/Main/BLRecSet.cs.Check_For_Embedded_Set
                //pass to deal with embedded recset, send in RecSetOp by RecSetOp, 
                //RecSetOpe for add operation is delt with regardless of weak type table.
                //can't add for embeaddable
                if (this.RecSetType == SetType.EmbedwithRecord && !this.IsNodesValidatingOngoing)
                {
                    // Only embedded sets are limit-checked here, and not during validation. Other
                    // sets get no RecSetOperation check in this method.
                    MagResult result = this.RecSetOperation.CheckIfAllowToDelete(this, delRecords);
                    {
                        if (!result.Success)
                        {
                            result.ThrowException();
                        }
                    }
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.Check_For_Embedded_Set

                #region ID:/BLCore/Main/BLRecSet.cs.2HeaderDELRECORD
                //UNDO
                if (MarkForUndo)
                {
                    // With undo marking on, a DelRecordCommand is recorded. Otherwise
                    // DelRecordInternal deletes now.
                    Command cmd = new DelRecordCommand(this, delRecords);
                    DocumentHelper.RecordCmd(cmd);
                }
                else
                {
                    DelRecordInternal(delRecords);
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.2HeaderDELRECORD
            }
            finally
            {
                DocumentHelper.Unlock();
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.DEL_REC_CHECK
        }

        internal BLRecord[] DelRecordInternal(BLRecord[] delRecods)
        {
            #region ID:/BLCore/Main/BLRecSet.cs.2Heading77
            //no need to do check during validating.
            if (!IsNodesValidatingOngoing)
            {
                // Unless validation is running, constraints are checked before deletion and again
                // afterwards in finally.
                CheckConstraints();
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.2Heading77
        
            #region ID:/BLCore/Main/BLRecSet.cs.3Heading
            // An empty array returns an empty result without touching the set.
            if (delRecods.Length == 0)
            {
                return new BLRecord[0];
            }

            List<BLRecord> deletedRecords = new List<BLRecord>();

            bool historyStatus = OperationalAction_Start();

            try
            {
                int history = recArray.Count;
                int num = delRecods.Length;

                // Each record leaves recArray and is marked IsDeleted. The remaining records are
                // then renumbered from 0.
                foreach (BLRecord r in delRecods)
                {
                    recArray.Remove(r);
                    r.IsDeleted = true;
                    deletedRecords.Add(r);
                }

                UpdateRecNum(0);

                if (this.DocOperationMode == OperationMode.Edit)
                {
                    #region ID:/BLCore/Main/BLRecSet.cs.4Heading
                    // In edit mode, reference fields inside a deleted record that belong to the
                    // same top record get DefaultValueSetterForReferRecordDelete with the deleted
                    // record's UUID.
                    foreach (BLRecord rec in deletedRecords)
                    {
                        IRecord topRec = rec.TopRecord;
                        IList<IRefField> refFields = rec.ListAllReferFieldsInternal();
                        foreach (BLRefField reference in refFields)
                        {
                            if (reference.TopRecord == topRec)
                            {
                                reference.DefaultValueSetterForReferRecordDelete(rec.UUID);
                            }
                        }
                    }
                    #endregion ID:/BLCore/Main/BLRecSet.cs.4Heading

                    #region ID:/BLCore/Main/BLRecSet.cs.6Heading
                    // No changed-record list is passed for deletions; dependents are found through
                    // the dependency tables.
                    this.OnRecSetChanged(null, RecSetOperationAction.Del);
                    #endregion ID:/BLCore/Main/BLRecSet.cs.6Heading

                    #region ID:/BLCore/Main/BLRecSet.cs.7Heading

                    // The inner data of each deleted record is visited, then FinalRunRecSetChanged
                    // runs once.
                    using (DeleteOperationInnerDataVisitor visitor = new DeleteOperationInnerDataVisitor())
                    {
                        foreach (BLRecord r in deletedRecords)
                            r.Accept(visitor);
                        visitor.FinalRunRecSetChanged();
                    }
                    #endregion ID:/BLCore/Main/BLRecSet.cs.7Heading
                }

                // Returns the deleted records in input order.
                return deletedRecords.ToArray();
            }
            finally
            {
                #region ID:/BLCore/Main/BLRecSet.cs.8Head
                OperationalAction_End(historyStatus);

                if (!IsNodesValidatingOngoing)
                {
                    CheckConstraints();
                }

                #endregion ID:/BLCore/Main/BLRecSet.cs.8Head

            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.3Heading
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.DEL_REC

        #region ID:/BLCore/Main/BLRecSet.cs.REF_FIELD
        /// <summary>
        /// attach/dettach
        /// </summary>
        /// <param name="refField"></param>
        internal void AttachRefField(BLRefField refField)
        {
            // A reference field may not attach to a default node while editing; that throws.
            if (this.IsDefaultNode && this.Document.IsEditMode)
            {
                throw new CommonException(CommonErrorCode.Unknown, "Refer Field access default record");
            }

            // Each field registers once. The first registration also queues nodes that are
            // sensitive to the field's currently referenced record.
            if (!refFieldDic.ContainsKey(refField))
            {
                refFieldDic.Add(refField, null);

                TriggerRefRecordSenstiveField(refField, refField.InternalValue);
            }
        }

        internal void DettachRefField(BLRefField refField)
        {

            // The field is removed first; then the same record-sensitive nodes are queued.
            refFieldDic.Remove(refField);

            //POST_DEL_REF
            TriggerRefRecordSenstiveField(refField, refField.InternalValue);
        }

        /// <summary>
        /// trigger record change
        /// </summary>
        /// <param name="triggerNode"></param>
        /// <param name="recordUUID"></param>
        internal void TriggerRefRecordSenstiveField(INode triggerNode, string recordUUID)
        {
            // Only edit mode triggers anything. Values that are not record identifiers, and UUIDs
            // with no registered nodes, are ignored.
            if (this.DocOperationMode != OperationMode.Edit)
            {
                return;
            }

            if (!ElementValueExtensions.IsUnqiueRecordIdentifier(recordUUID))
            {
                return;
            }

            if (!latternRefRefRecord.Keys.Contains(recordUUID))
            {
                return;
            }

            HashSet<INode> latRefNodeLst = latternRefRefRecord[recordUUID];
            foreach (INode node in latRefNodeLst)
            {
                // Each registered node is queued with the trigger node as the cause.
                ConManager.WillValidCheck(node as BLNode, triggerNode as BLNode);
            }
        }

        internal void AddRefRecordSensitiveField(string recordUUID, INode node)
        {
            HashSet<INode> latRefNodeLst = null;

            // The node set for a UUID is created on first use, and a node is stored at most once
            // per UUID.
            if (!this.latternRefRefRecord.Keys.Contains(recordUUID))
            {
                latRefNodeLst = new HashSet<INode>();
                this.latternRefRefRecord.Add(recordUUID, latRefNodeLst);
            }
            else
            {
                latRefNodeLst = this.latternRefRefRecord[recordUUID];
            }

            if (!latRefNodeLst.Contains(node))
            {
                latRefNodeLst.Add(node);
            }
        }

        internal IList<IRefField> GetSpecifiedRecordReferences(IRecord record, string setName = null)
        {
            IList<IRefField> refFieldList = new List<IRefField>();

            foreach (IRefField reference in refFieldDic.Keys)
            {
                // reference.Parent.Parent is the set that holds the field's record. When setName
                // is given, only fields in that set count.
                string refFieldSetNmae = reference.Parent.Parent.Name;

                if (String.IsNullOrEmpty(setName)
                    || String.Equals(setName, refFieldSetNmae, System.StringComparison.Ordinal))
                {
                    // Deleted fields are skipped. Only fields whose selected record is this exact
                    // record object are returned.
                    if (!(reference as BLNode).IsDeleted
                        && (reference as BLRefField).selRecord == record)
                    {
                        refFieldList.Add(reference);
                    }
                }
            }

            return refFieldList;
        }

        #endregion

        #region govern node order change.

        #region ID:/BLCore/Main/BLRecSet.cs.1Order
        /// <summary>
        /// this[int] calls this whenever a record is fetched by index. It first lets the constraint
        /// manager check the access. Then, while nodes are validating and registration is enabled,
        /// it records that the validating node depends on this record's position.
        /// </summary>
        internal void CheckAndAddDependencyForRecordOrderChange(IRecord record)
        {
            //GetRecord_Chk_Dep            
            ConManager.ConsChecking.CheckIfDependsSetCorrect(ConManager.checkNode, record as BLNode,
                ConsCheckType.Record, ConManager.LastConsMethodInfo, ConManager.LastConsMethodInfoCheckProperty);

            if (this.IsNodesValidatingOngoing && !IsDisableDepReg)
            {
                #region ID:/BLCore/Main/BLRecSet.cs.1Headingii
                // Value-setter constraints also mark this set as sensitive for the validating
                // object.
                if (ConManager.LastConsMethodInfoCheckProperty == "PassiveValueSetter" || ConManager.LastConsMethodInfoCheckProperty == "ActiveValueSetter")
                {
                    this.CurrentValidatingObj.AddValueSetterSensitiveNode(this);
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.1Headingii

                #region ID:/BLCore/Main/BLRecSet.cs.2Heading1
                if (CurrentValidatingObj is IField
                    || CurrentValidatingObj is IRecord
                    || CurrentValidatingObj is IRecSet)
                {
                    INode key = CurrentValidatingObj;

                    //fix dependency error for child node of record.
                    if (LatNodeDic.ContainsKey(key))
                    {
                        // A node already registered in LatNodeDic for the whole set gets no
                        // separate per-record entry.
                        return;
                    }

                    #region ID:/BLCore/Main/BLRecSet.cs.3Heading
                    // A field inside this record does not register a dependency on its own record.
                    if (key is IField && this.IfParentChildRelationship(record, key as IField))
                    {
                        return;
                    }
                    #endregion ID:/BLCore/Main/BLRecSet.cs.3Heading

                    // The node is added to the record's entry in LatRecordByOrderDic, at most
                    // once.
                    if (!this.LatRecordByOrderDic.Keys.Contains(record))
                    {
                        this.LatRecordByOrderDic.Add(record, new HashSet<INode>());
                    }

                    if (!this.LatRecordByOrderDic[record].Contains(key))
                    {
                        this.LatRecordByOrderDic[record].Add(key);
                    }

                    // When the record is in a top set that is also the validating node's top set,
                    // the manager checks whether depending on another record of that top set is
                    // allowed.
                    if (IfDependSameMultipleTopRecord(record, key))
                    {
                        ConManager.ConsChecking.CheckIfAllowToDependsOnSameTopSetTypeOtherInstance(key, record, ConManager.LastConsMethodInfo);
                    }
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.2Heading1

            }
        }

        #endregion ID:/BLCore/Main/BLRecSet.cs.1Order
        #region ID:/BLCore/Main/BLRecSet.cs.4Heading1

        /// <summary>
        /// Called on every enumeration and from RegisterForChangeInternal. Registers the validating
        /// node as dependent on this whole set through AttachLattenRecSetChange.
        /// </summary>
        internal void CheckAndAddDependencyForRecSetChange()
        {
            //GetRecSet_Chk_Dep
            ConManager.ConsChecking.CheckIfDependsSetCorrect(ConManager.checkNode, this, ConsCheckType.RecSet, ConManager.LastConsMethodInfo, ConManager.LastConsMethodInfoCheckProperty);

            if (this.IsNodesValidatingOngoing && !IsDisableDepReg)
            {
                string flag = ConManager.LastConsMethodInfoCheckProperty;
                if (flag == "PassiveValueSetter" || flag == "ActiveValueSetter")
                {
                    this.CurrentValidatingObj.AddValueSetterSensitiveNode(this);
                }

                #region ID:/BLCore/Main/BLRecSet.cs.BLRecSet_02191

                if (CurrentValidatingObj is IRecSet)
                {
                    IRecSet key = CurrentValidatingObj as IRecSet;
                    AttachLattenRecSetChange(key, null);
                    return;
                }
                else if (CurrentValidatingObj is IRecord)
                {
                    IRecord key = CurrentValidatingObj as IRecord;

                    // A record that belongs to this set reading its own non-embedded set is
                    // checked by CheckIfAllowToDependsOnSelfMultipleTopRecords.
                    if (key.Parent == this && (key.Parent as IRecSet).RecSetType != SetType.EmbedwithRecord)
                    {
                        ConManager.ConsChecking.CheckIfAllowToDependsOnSelfMultipleTopRecords(key, this, ConManager.LastConsMethodInfo);
                    }

                    AttachLattenRecSetChange(key, null);
                    return;
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.BLRecSet_02191

                #region ID:/BLCore/Main/BLRecSet.cs.3Heading1

                else if (CurrentValidatingObj is IField)
                {
                    #region ID:/BLCore/Main/BLRecSet.cs.BLRecSet_0219
                    if (CurrentValidatingObj is IField)
                    {
                        IField key = CurrentValidatingObj as IField;

                        if (key != null)
                        {
                            // A reference field that CheckIfAccessRecSetCorrect accepts registers
                            // nothing. One whose current refer set type equals this set's name but
                            // was not accepted throws NotLogicalCons.
                            if (key is BLRefField)
                            {
                                if ((key as BLRefField).CheckIfAccessRecSetCorrect(this))
                                {
                                    return;
                                }

                                if ((key as BLRefField).CurReferSetType == this.Name)
                                {
                                    throw new CommonException(CommonErrorCode.NotLogicalCons, "Contraints logic issue");
                                }
                            }

                            //add record dependency for record order change.
                            object curValue = null;

                            // For ordinary constraints, the field's current value is stored. For
                            // value setters, null is stored, and TriggerNodesDependOnRecSet queues
                            // null-valued entries on every change.
                            if (flag != "PassiveValueSetter" && flag != "ActiveValueSetter")
                            {
                                curValue = (key as IFieldHelper).GetFieldInternalValue();
                            }

                            AttachLattenRecSetChange(key, curValue);

                            if (IfDependSameMultipleTopRecord(this, key))
                            {
                                ConManager.ConsChecking.CheckIfAllowToDependsOnSelfMultipleTopRecords(key, this, ConManager.LastConsMethodInfo);
                            }
                        }
                    }
                    #endregion ID:/BLCore/Main/BLRecSet.cs.BLRecSet_0219

                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.3Heading1
            }
        }

        private void AttachLattenRecSetChange(INode node, object value)
        {
            // Every registration first passes the large-set dependency check.
            ConManager.ConsChecking.CheckIfAllowToDependsOnLargeSet(node, this, ConManager.LastConsMethodInfo, ConManager.LastConsMethodInfoCheckProperty);

            // Sets and records are stored once with their first value. Fields are added, or
            // overwritten with the latest value.
            if (node is IRecSet || node is IRecord)
            {
                if (!LatNodeDic.ContainsKey(node))
                {
                    this.LatNodeDic.Add(node, value);
                }
            }
            else if (node is IField)
            {
                if (!LatNodeDic.ContainsKey(node))
                {
                    this.LatNodeDic.Add(node, value);
                }
                else
                {
                    LatNodeDic[node] = value;
                }
            }
        }

        #endregion

        #region ID:/BLCore/Main/BLRecSet.cs.1Heading3

        /// <summary>
        /// Walks childNodeParent up the Parent chain and returns true as soon as it reaches
        /// parentNode; returns false once the loop condition ends the walk.
        /// </summary>
        private bool IfParentChildRelationship(INode parentNode, INode childNode)
        {
            //when maxnum cons is change, the node shall depend on recset size.

            INode childNodeParent = childNode;
            while (childNode.Parent != this.Document.Root && childNodeParent.Parent != null)
            {
                childNodeParent = childNodeParent.Parent;
                if (childNodeParent == parentNode)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.1Heading3

        #region ID:/BLCore/Main/BLRecSet.cs.2Heading3

        /// <summary>
        /// Really dirty code here !!!  because we encounter limitation on constraints. (MaxNum)
        /// Add constraint service in several ways, such as recordset, record &amp; field, This service should:
        /// 1.As a service for BLCore developer, this service shall provide BLRecSet API to register any dependency.
        /// 2.As a service for product designer, this service shall provide an alternative way to register dependency for a plugsins.(e.g. RadSetSpecific plugin)
        /// 3.This service shall provide fine-granular dependency capability, such as record &amp; field, so as to  achieving our initial design target.
        /// </summary>
        /// <param name="depNode"></param>
        /// <param name="validateNode"></param>
        /// <returns></returns>
        private bool IfDependSameMultipleTopRecord(INode depNode, INode validateNode)
        {
            #region ID:/BLCore/Main/BLRecSet.cs.1Head

            // The dependency's set is the node itself when it is a set, otherwise its RecSet.
            IRecSet depRecSet = null;

            if (depNode is IRecSet)
            {
                depRecSet = depNode as IRecSet;
            }
            else
            {
                depRecSet = depNode.RecSet;
            }

            // True only for a top (Constructor) set that is also the validating node's top set.
            if (depRecSet.RecSetType == SetType.Constructor
                && (validateNode as BLNode).TopRecSet == depRecSet)
            {
                return true;
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.1Head
            return false;
        } 
        #endregion ID:/BLCore/Main/BLRecSet.cs.2Heading3

        #endregion

        #region ID:/BLCore/Main/BLRecSet.cs.1HeadingUP

        /// <summary>
        /// For handling dependency change of embeddable set during unload.
        /// </summary>
        /// <param name="topRecSet"></param>
        /// <param name="speRecord"></param>
        /// <param name="emSet"></param>
        internal static void TriggerNodeDependOnSpeRecordIfEmSetLoad(BLRecSet topRecSet, IRecord speRecord, IList<String> emSet)
        {
            #region ID:/BLCore/Main/BLRecSet.cs.EmRecTrigRefStart
            // Used when embedded sets appear under one top record. References to that record, and
            // nodes depending on its position, are queued when they are sensitive to one of the
            // named sets.
            IList<IRefField> refs = topRecSet.GetSpecifiedRecordReferences(speRecord);
            if (refs != null)
            {
                foreach (IField r in refs)
                {
                    CheckIfNeedToValidate(r, emSet);
                }
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.EmRecTrigRefStart
            if (topRecSet.LatRecordByOrderDic.Keys.Contains(speRecord))
            {
                HashSet<INode> elementMap = topRecSet.LatRecordByOrderDic[speRecord];
                if (elementMap != null)
                {
                    foreach (INode node in elementMap)
                    {
                        CheckIfNeedToValidate(node, emSet);
                    }
                }
            }

        }
        private static void CheckIfNeedToValidate(INode node, IList<String> emSet)
        {
            #region ID:/BLCore/Main/BLRecSet.cs.1Heading4

            // Nodes without a SensitiveSet are skipped. A node is queued only when its
            // SensitiveSet contains at least one name from emSet.
            BLNode blnode = node as BLNode;
            if (blnode.SensitiveSet == null)
            {
                return;
            }

            bool find = false;
            foreach (String setName in emSet)
            {
                #region ID:/BLCore/Main/BLRecSet.cs.2Heading
                if (blnode.SensitiveSet.Contains(setName))
                {
                    find = true;
                    break;
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.2Heading
            }

            if (!find)
            {
                return;
            }

            if (blnode.ConManager != null)
            {
                blnode.ConManager.WillValidCheck(blnode, null);
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.1Heading4
        } 
        #endregion ID:/BLCore/Main/BLRecSet.cs.1HeadingUP

        #region ID:/BLCore/Main/BLRecSet.cs.2HeadingUP

        #region ID:/BLCore/Main/BLRecSet.cs.1Heading7ProxyField

        /// <summary>
        /// Adds a proxy node for the given real node into the set.
        /// </summary>
        /// <param name="realBLNode">Proxy the real BLNode</param>
        /// <param name="nodeName">node name within recset</param>
        public void AddProxyFieldIntoStructure(BLNodeConstData realBLNode, String nodeName)
        {
            #region ID:/BLCore/Main/BLRecSet.cs.2Head

            // An empty name throws. A new proxy replaces any existing one and is tied to this set.
            if (string.IsNullOrEmpty(nodeName))
            {
                throw new System.InvalidOperationException("Not supported yet");

            }

            proxyField = new BLProxyNode(realBLNode);
            proxyField.Name = nodeName;
            proxyField.AssociateSet = this;
            #endregion ID:/BLCore/Main/BLRecSet.cs.2Head
        }

        public void ValidateProxyFieldUponLoading()
        {
            #region ID:/BLCore/Main/BLRecSet.cs.3Head
            // Proxy validation on loading happens only in SetupDependency mode.
            if (proxyField == null)
            {
                return;
            }

            if (DocOperationMode != OperationMode.SetupDependency)
            {
                return;
            }

            ConManager.WillValidCheck(proxyField, null);
            #endregion ID:/BLCore/Main/BLRecSet.cs.3Head
        }

        public void ValidateProxyFieldUponEdit(BLNode trigger)
        {
            #region ID:/BLCore/Main/BLRecSet.cs.4Head
            
            // Edit-mode counterpart of the loading check; it passes the trigger node on to the
            // queue.
            if (proxyField == null)
            {
                return;
            }

            if (DocOperationMode != OperationMode.Edit)
            {
                return;
            }

            ConManager.WillValidCheck(proxyField, trigger);
            #endregion ID:/BLCore/Main/BLRecSet.cs.4Head
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.1Heading7ProxyField
        #endregion ID:/BLCore/Main/BLRecSet.cs.2HeadingUP

        #region ID:/BLCore/Main/BLRecSet.cs.1Default

        /// <summary>
        /// NonSerialized, so it is not persisted. The lazy getter creates a new instance when
        /// needed, including after deserialization.
        /// </summary>
        [NonSerialized]
        private RecSetOperation recSetOperation;

        /// <summary>
        /// Get RecSetOperation instance
        /// </summary>
        /// <returns>RecSetOperation instance.</returns>
        private RecSetOperation RecSetOperation
        {
            get
            {
                if (recSetOperation == null)
                {
                    recSetOperation = new RecSetOperation();
                }

                return recSetOperation;
            }
        }


        #endregion ID:/BLCore/Main/BLRecSet.cs.1Default
        #region ID:/BLCore/Main/BLRecSet.cs.DocInvalR

        #region ID:/BLCore/Main/BLRecSet.cs.4_Dependency_OnLayer
        /// <summary>
        /// Central notification after adds, deletes, inserts, moves and sorts. Order matters:
        /// dependents are queued while order-change data is still present, and orderChangedRecords
        /// is cleared only at the end.
        /// </summary>
        internal void OnRecSetChanged(List<BLRecord> changedRecordList, RecSetOperationAction action, bool delayForBatch = false)
        {
            // Never valid in construct mode; calling it there throws.
            if (this.IsInConstructMode)
            {
                throw new CommonException(CommonErrorCode.Unknown, "Error in edit mode");
            }

            if (this.DocOperationMode == OperationMode.SetupDependency)
            {
                // During SetupDependency, a constraint must be running. The change is logged as
                // BC3007 and processing continues.
                if (ConManager.LastConsMethodInfo == null)
                {
                    throw new CommonException(CommonErrorCode.Unknown, "Document error");
                }
                BL.Utility.LogManager.GetLogger("Core_Logger").Error(string.Format(CultureInfo.InvariantCulture, " [ElementChecking - BC3007 ]  Constraints {0} is do recset: {1} change during loading", ConManager.LastConsMethodInfo.MethodName, FullRelPath));
            }

            #region ID:/BLCore/Main/BLRecSet.cs.1
            bool historyStatus = OperationalAction_Start();
            try
            {
                #endregion ID:/BLCore/Main/BLRecSet.cs.1

                #region ID:/BLCore/Main/BLRecSet.cs.2Heading
                // Steps in order: reference fields, set-level dependents, record-position
                // dependents, this set itself unless deleted, key fields, then the changed
                // records.
                TriggerReferFieldDependency(); 
                #endregion ID:/BLCore/Main/BLRecSet.cs.2Heading

                #region ID:/BLCore/Main/BLRecSet.cs.3Heading
                TriggerNodesDependOnRecSet(); 
                #endregion ID:/BLCore/Main/BLRecSet.cs.3Heading

                #region ID:/BLCore/Main/BLRecSet.cs.4Heading

                //node record order change.
                TriggerNodeDependOnRecord(); 
                #endregion ID:/BLCore/Main/BLRecSet.cs.4Heading

                #region ID:/BLCore/Main/BLRecSet.cs.5Heading
                if (!this.IsDeleted)
                {
                    ConManager.WillValidCheck(this, this);
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.5Heading

                #region ID:/BLCore/Main/BLRecSet.cs.6Heading

                SetKeyFieldsMgr.ValidateRecSetShallCheckKeyFields(this, this);
                #endregion ID:/BLCore/Main/BLRecSet.cs.6Heading

                #region ID:/BLCore/Main/BLRecSet.cs.7Heading
                TriggerChangedRecords(changedRecordList); 
                #endregion ID:/BLCore/Main/BLRecSet.cs.7Heading

                #region ID:/BLCore/Main/BLRecSet.cs.8Heading

                //for proxy node dependency.
                if (this.proxyField != null)
                {
                    ConManager.WillValidCheck(this.proxyField, this);
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.8Heading

                #region ID:/BLCore/Main/BLRecSet.cs.9Heading

                //recalculate the pool size for the pool set.
                if ((action & (RecSetOperationAction.Add | RecSetOperationAction.Del)) != 0)
                {
                    // Pool counts are recalculated for Add or Del, including for embedded sets
                    // inside the records.
                    ReCalucatePoolNumIncludingInnerData();
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.9Heading

                // Adds re-check unloaded reference records. Add with AddFromZero triggers
                // set-loaded nodes, while a delete that empties or removes the set triggers
                // set-unload nodes unless delayForBatch is set.
                if ((action & RecSetOperationAction.Add) == RecSetOperationAction.Add)
                {
                    #region ID:/BLCore/Main/BLRecSet.cs.1Headingiiii

                    UnloadReferRecordReChecking();
                    #endregion ID:/BLCore/Main/BLRecSet.cs.1Headingiiii
                }
                if ((action & RecSetOperationAction.AddFromZero) == RecSetOperationAction.AddFromZero)
                {
                    #region ID:/BLCore/Main/BLRecSet.cs.1Headingi
                    TriggerSetLoadedSensitiveNode();
                    #endregion ID:/BLCore/Main/BLRecSet.cs.1Headingi
                }
                else
                {
                    #region ID:/BLCore/Main/BLRecSet.cs.1Headingg
                    if ((action & RecSetOperationAction.Del) == RecSetOperationAction.Del && !delayForBatch)
                    {
                        if(TotalNum == 0 || IsDeleted)
                        {
                            BLRecSet.TriggerSetUnloadSensitiveNode(new List<string> { this.Name }, this.RecSetType, this.DocumentHelper);
                        }
                    }
                    #endregion ID:/BLCore/Main/BLRecSet.cs.1Headingg
                }
                #region ID:/BLCore/Main/BLRecSet.cs.1Headingf

                //at the end to clear.
                if (orderChangedRecords != null)
                {
                    // Cleared last, after TriggerNodeDependOnRecord has had the chance to rely on
                    // it.
                    orderChangedRecords.Clear();
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.1Headingf
            }
            catch
            {
                throw;
            }
            finally
            {
                #region ID:/BLCore/Main/BLRecSet.cs.11Heading

                OperationalAction_End(historyStatus);
                #endregion ID:/BLCore/Main/BLRecSet.cs.11Heading
            }
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.4_Dependency_OnLayer

        #region ID:/BLCore/Main/BLRecSet.cs.5_Util
        private void UnloadReferRecordReChecking()
        {
            // Collects the names of sets reachable through this set's records, adds this set's
            // name, then sends UnloadReferVisitor over the whole document.
            List<string> availableSets = new List<string>();

            //record invovled all avaliable sets, not checking setLoad sensitive node
            //only need to handle refer node.
            using (GetAvaiableSetNameVisitor recordRefTemp = new GetAvaiableSetNameVisitor(availableSets))
            {
                this.Accept(recordRefTemp);
            }

            availableSets.Add(this.Name);
            using (Visitor _visitor = new UnloadReferVisitor(availableSets))
            {
                this.Document.Root.Accept(_visitor);
            }
        }

        private void ReCalucatePoolNumIncludingInnerData()
        {
            // Embedded sets first recompute their own pool. Then each distinct inner set found in
            // any record is recomputed.
            if (RecSetType == SetType.EmbedwithRecord)
            {
                this.DocumentHelper.ReCalCulateSpeEmSetCurrentPoolNumber(this);
            }

            IList<IRecord> recList = null;
            if (recList == null)
            {
                recList = Records;
            }
            IList<IRecSet> setList = new List<IRecSet>();
            using (Visitor visitor = new GetUniqueSetTypeInnerSetDataVisitor(setList))
            {
                foreach (IRecord rec in recList)
                {
                    (rec as BLNode).Accept(visitor);
                }
            }

            foreach (IRecSet set in setList)
            {
                DocumentHelper.ReCalCulateSpeEmSetCurrentPoolNumber(set);
            }
        }

        private static void TriggerChangedRecords(List<BLRecord> changedRecordList)
        {
            if (changedRecordList != null)
            {
                // Each changed record is validated with ValidateVisitor(false); a null list means
                // nothing to do.
                using (Visitor visitor = new ValidateVisitor(false))
                {
                    foreach (IRecord rec in changedRecordList)
                    {
                        rec.Accept(visitor);
                    }
                }
            }
        }

        public static void TriggerSetUnloadSensitiveNode(IList<string> setNameList, SetType recSetType, IBLDocumentHelper doc)
        {
            // For embedded sets, only names the document no longer contains count as unloaded. The
            // Where is lazy and is evaluated again by Any and ToList. For top sets, every name
            // counts as unloaded.
            if (recSetType == SetType.EmbedwithRecord)
            {
                var unloadList = setNameList.Where(emSet => doc.IfEmbeddedSetNotFoundInDoc(emSet));

                if(unloadList.Any())
                {
                    using (Visitor visitor = new DepSetLUnoadValidateVisitor(unloadList.ToList(), doc))
                    {
                        doc.Root.Accept(visitor);
                    }                    
                }


            }
            else
            {
                using (Visitor visitor = new DepSetLUnoadValidateVisitor(setNameList, doc))
                {
                    doc.Root.Accept(visitor);
                }
            }

        }

        private void TriggerSetLoadedSensitiveNode()
        {
            #region ID:/BLCore/Main/BLRecSet.cs.DEM_LP

            #region ID:/BLCore/Main/BLRecSet.cs.HDDHD_RECSET_ADD_INDEP

            IList<string> setNameList = new List<string>();
            IList<string> availableSets = new List<string>();
            IList<string> embedSetNameList = new List<string>();

            // availableSets collects the set names found through this set's records.
            using (Visitor visitor = new GetAvaiableSetNameVisitor(availableSets))
            {
                this.Accept(visitor);
            }

            // For embedded sets, names not found in another top set count as newly loaded. Names
            // found elsewhere only trigger the path specific to this record.
            if (RecSetType == SetType.EmbedwithRecord)
            {
                #region ID:/BLCore/Main/BLRecSet.cs.DEM_LP_COMMENT
                //availableSets is the avaliable set lst of embedded set, but here is,
                //setNameList will be the available sets lst of the top recset, be careful

                //eg01:if TopSet1 has one embeddable set of EmSet1, and set instacne hot-plug into TopSet1, 
                //     then availableSets will contain one element EmSet1.
                //eg02:if em-set has children set, availableSets has more than one element.  
                #endregion ID:/BLCore/Main/BLRecSet.cs.DEM_LP_COMMENT
                foreach (string emSetName in availableSets)
                {
                    IRecord topRec = TopRecord;
                    if (DocumentHelper.IfEmbeddedSetNotFoundInOtherTopSet(emSetName, topRec))
                    {
                        setNameList.Add(emSetName);
                    }
                    else
                    {
                        embedSetNameList.Add(emSetName);
                    }

                }

                //quick exit logic!
                availableSets.Clear();

            }
            else
            {
                // For other sets, every collected name counts as newly loaded.
                setNameList = availableSets;
            }


            // Newly loaded names are sent through DepSetLoadValidateVisitor over the whole
            // document.
            if (setNameList.Count > 0)
            {
                #region ID:/BLCore/Main/BLRecSet.cs.DEM_LP_01 

                //For normal recset.
                using (Visitor visitor = new DepSetLoadValidateVisitor(this, setNameList))
                {
                    this.Document.Root.Accept(visitor);
                }


                #endregion ID:/BLCore/Main/BLRecSet.cs.DEM_LP_01 
            }

            // Names still present elsewhere only revalidate nodes tied to this top record, through
            // TriggerNodeDependOnSpeRecordIfEmSetLoad.
            if (embedSetNameList.Count > 0)
            {
                #region ID:/BLCore/Main/BLRecSet.cs.DEM_LP_02 
                //For embeddable recset.
                //3.node related to refer field.
                //4.node depend on& relate to  Max/min/pool cons.   

                TriggerNodeDependOnSpeRecordIfEmSetLoad(this.TopRecSet as BLRecSet, TopRecord, embedSetNameList);
                #endregion ID:/BLCore/Main/BLRecSet.cs.DEM_LP_02 

            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.HDDHD_RECSET_ADD_INDEP
            #endregion ID:/BLCore/Main/BLRecSet.cs.DEM_LP
        }

        private void TriggerReferFieldDependency()
        {
            #region ID:/BLCore/Main/BLRecSet.cs.UnLHD
            // refFieldDic is created lazily, so an empty dictionary is the case that returns here.
            if (refFieldDic == null || refFieldDic.Count == 0)
            {
                return;
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.UnLHD

            #region ID:/BLCore/Main/BLRecSet.cs.clonedLINQ
            // The non-deleted fields are copied into a list first, so changes made to refFieldDic
            // inside OnRecsetChanged do not disturb the loop.
            IList<IRefField> instances = refFieldDic.Keys.Where(f => f is BLRefField && !(f as BLRefField).IsDeleted).ToList();

            #region ID:/BLCore/Main/BLRecSet.cs.2Description
            //1.Trigger refer field cons set to update available set.
            //2.Update refer field of layout
            //3.Trigger validation on both
            #endregion ID:/BLCore/Main/BLRecSet.cs.2Description

            foreach (BLRefField r in instances)
            {
                //5. update refer field relationship, rebuild buffer at last
                r.OnRecsetChanged();
            }

            #region ID:/BLCore/Main/BLRecSet.cs.HeadingLINQ

            instances.Clear();
            #endregion ID:/BLCore/Main/BLRecSet.cs.HeadingLINQ
            #endregion ID:/BLCore/Main/BLRecSet.cs.clonedLINQ
        }

        /// <summary>
        /// record order change
        /// </summary>
        private void TriggerNodeDependOnRecord()
        {
            // Records that are deleted, or whose order changed, have their dependents queued with
            // this set as trigger. Their node set is then emptied, so each registration fires
            // once.
            foreach (IRecord key in LatRecordByOrderDic.Keys)
            {
                var record = key as BLRecord;

                if ((record.IsDeleted || record.IfOrderChangedDuringEdit())
                    && ConManager != null)
                {
                    foreach (INode node in LatRecordByOrderDic[key])
                    {
                        ConManager.WillValidCheck(node as BLNode, this);
                    }

                    LatRecordByOrderDic[key].Clear();
                }
            }
        }

        private void TriggerNodesDependOnRecSet()
        {
            // Deleted nodes are skipped, and sets and records that are not deleted are queued
            // unconditionally.
            foreach (INode node in LatNodeDic.Keys)
            {
                var item = node as BLNode;

                if (item.IsDeleted)
                {
                    continue;
                }

                #region ID:/BLCore/Main/BLRecSet.cs.BLRecSet_00191984	
                if (node is IRecSet || node is IRecord)
                {
                    if (this.ConManager != null)
                    {
                        this.ConManager.WillValidCheck(node as BLNode, this);
                    }
                    continue;
                }
                #endregion ID:/BLCore/Main/BLRecSet.cs.BLRecSet_00191984	

                #region ID:/BLCore/Main/BLRecSet.cs.BLRecSet_00191983
                if (node is IField)
                {
                    IField field = node as IField;
                    object curValue = (field as IFieldHelper).GetFieldInternalValue();
                    // A field is queued when its stored value is null or equal to its current
                    // value. A field whose value changed since registration is not queued here.
                    object oldValue = LatNodeDic[field];
                    #region ID:/BLCore/Main/BLRecSet.cs.NullcheckCall

                    if (oldValue == null || oldValue.Equals(curValue))
                    {
                        if (this.ConManager != null)
                        {
                            this.ConManager.WillValidCheck(node as BLNode, this);
                        }
                    }
                    #endregion ID:/BLCore/Main/BLRecSet.cs.NullcheckCall
                } 
                #endregion
            }

        }

        #endregion ID:/BLCore/Main/BLRecSet.cs.5_Util
        #endregion ID:/BLCore/Main/BLRecSet.cs.DocInvalR

        #region ID:/BLCore/Main/BLRecSet.cs.25Body

        #region ID:/BLCore/Main/BLRecSet.cs.1InsertDefRecord
        /// <summary>
        /// Edit mode inserts with checks and undo. Construct mode inserts a deep record directly.
        /// SetupDependency and any other mode throw.
        /// </summary>
        public IRecord InsertRecordWiChildSet(int before)
        {
            if (DocOperationMode == OperationMode.Edit)
            {
                return InsertOneRecordWithChildSet(before);
            }
            else if (DocOperationMode == OperationMode.Construct)
            {
                return InsertOneDeepRecordForConstruct(before);
            }
            else if (this.DocOperationMode == OperationMode.SetupDependency)
            {
                throw new CommonException(CommonErrorCode.Unknown, "insert record in set up dependency mode without embedded set");
            }
            else
            {
                throw new CommonException(CommonErrorCode.Unknown, "Document Operation Error");
            }
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.1InsertDefRecord

        #region ID:/BLCore/Main/BLRecSet.cs.2Heading200
        internal IRecord InsertOneDeepRecordForConstruct(int before)
        {
            // Construct-mode insert, with no limit or constraint checks, no undo and no
            // notification. List.Insert accepts before equal to TotalNum as an append and throws
            // beyond it.
            BLRecord record = RecSetOperation.NewOneDefaultRecordData(this);

            record.Parent = this;
            record.RecNum = before;

            recArray.Insert(before, record);

            using (Visitor visitor = new SetNewRecordDefaultValue())
            {
                record.Accept(visitor);
            }

            // Fix 50113
            for (int i = before + 1; i < recArray.Count; ++i)
            {
                // Records after the new one are renumbered only where their RecNum differs from
                // their index.
                IRecord tmp = recArray[i];
                if (tmp.RecNum != i)
                {
                    (tmp as BLRecord).RecNum = i;
                }
            }

            return record;
        } 
        #endregion ID:/BLCore/Main/BLRecSet.cs.2Heading200

        #region ID:/BLCore/Main/BLRecSet.cs.INS_R_CHILD
        /// <summary>
        /// doc operations 
        /// </summary>
        /// <param name="before"></param>
        /// <returns></returns>
        internal IRecord InsertOneRecordWithChildSet(int before)
        {
            BLRecord record = RecSetOperation.NewOneDefaultRecordData(this);

            // With undo on, an InsertRecordCommand is recorded; otherwise InsertRecordInternal
            // inserts now. In both cases the record at before is then passed to OnRecSetChanged.
            if (this.MarkForUndo)
            {
                Command cmd = new InsertRecordCommand(this, before, record);
                DocumentHelper.RecordCmd(cmd);
            }
            else
            {
                InsertRecordInternal(before, record);
            }

            OnRecSetChanged(this.recArray.GetRange(before, 1), RecSetOperationAction.Add | RecSetOperationAction.ChangeOrder);

            // Reading through this[before] also registers the running constraint's dependency on
            // that record.
            return this[before];
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.INS_R_CHILD

        #region ID:/BLCore/Main/BLRecSet.cs.INS_R_GUARD0
        internal BLRecord[] InsertRecordInternal(int before, BLRecord newRecord)
        {
            #region ID:/BLCore/Main/BLRecSet.cs.Check_Cons
            //no need to do check during validating.
            if (!this.IsNodesValidatingOngoing)
            {
                // Constraints are checked unless validation is running.
                this.CheckConstraints();
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.Check_Cons
            #region ID:/BLCore/Main/BLRecSet.cs.1HLINQ

            // before must be an existing index, so inserting past the last record is refused, and
            // a set whose TotalNum equals MaxNum is refused too. For example, three records accept
            // before 0 to 2.
            if (before < 0 || before >= recArray.Count || TotalNum == MaxNum)
            {
                throw new CommonException(CommonErrorCode.NotSupportedDataFormat, "Can't insert record");
            }            
            #endregion ID:/BLCore/Main/BLRecSet.cs.1HLINQ

            newRecord.RecNum = before;

            newRecord.Parent = this;

            recArray.Insert(before, newRecord);

            // After inserting at before, every later record is renumbered; outside construct mode
            // this also lists them in orderChangedRecords.
            UpdateRecNum(before + 1);
            
            BLRecord[] insertedRecords = (newRecord as IRecord).ToRecordsArray();

            #region ID:/BLCore/Main/BLRecSet.cs.3HSFR

            return insertedRecords;
            #endregion ID:/BLCore/Main/BLRecSet.cs.3HSFR
        }

        #endregion ID:/BLCore/Main/BLRecSet.cs.INS_R_GUARD0
        #endregion ID:/BLCore/Main/BLRecSet.cs.25Body

        #region ID:/BLCore/Main/BLRecSet.cs.LATE_PROC

        public override void RegisterForChangeInternal()
        {
            // Same dependency registration as starting an enumeration.
            this.CheckAndAddDependencyForRecSetChange();
        }
        #endregion ID:/BLCore/Main/BLRecSet.cs.LATE_PROC

        #region ID:/BLCore/Main/BLRecSet.cs.GET_ENUM
        public IEnumerator<IRecord> GetEnumerator()
        {
            // Every new enumeration registers the running constraint's dependency on the whole
            // set.
            this.CheckAndAddDependencyForRecSetChange();
            return new RecordsEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            this.CheckAndAddDependencyForRecSetChange();
            return new RecordsEnumerator(this);
        }

        /// <summary>
        /// Thin wrapper over the List&lt;BLRecord&gt; enumerator, so changing recArray during an
        /// enumeration makes MoveNext throw InvalidOperationException.
        /// </summary>
        private class RecordsEnumerator : IEnumerator<IRecord>
        {
            IEnumerator<BLRecord> ie;

            public RecordsEnumerator(BLRecSet reset)
            {
                ie = reset.recArray.GetEnumerator();
            }

            public IRecord Current
            {
                get
                {
                    return ie.Current;
                }
            }

            public void Dispose()
            {
                ie.Dispose();
                GC.SuppressFinalize(this);
            }

            object IEnumerator.Current
            {
                get { return ie.Current; }
            }

            public bool MoveNext()
            {
                return ie.MoveNext();
            }

            public void Reset()
            {
                ie.Reset();
            }
        }

        #endregion ID:/BLCore/Main/BLRecSet.cs.GET_ENUM

        #region ID:/BLCore/Main/BLRecSet.cs.UI_SPECILTHING_FIXUP
        /// <summary>
        ///  Get current total number
        ///  This API is only used for UI level! If you want to know the number of records, use BLRecSet.TotalNum.
        /// </summary>
        /// <returns>current total number</returns>
        public int UITotalNum
        {
            get
            {
                // With a WiMVO configuration, fixed-type tables count only records that are not
                // tiered out. For example, 5 records with 2 tiered out give 3.
                if (this.Document.IsCurConfiguationWiMVO && this.IsPerFixedTypeTable)
                {
                    int totalNum = this.recArray.Where(record => !record.TieredOut).Count();
                    return totalNum;
                }
                else
                {
                    return this.TotalNum;
                }
            }
        }

        /// <summary>
        /// This API is only used for UI level! If you want to know whether a node is valid, use IBLNode.Valid.
        /// </summary>
        /// <returns>
        /// True: If current node is valid, or if the UI is no need to display error info.
        /// False: Other wise.
        /// </returns>
        public override bool UIValid
        {
            get
            {
                // Clears the previous UI error first.
                _uiInvalidError = null;

                if (this.Valid)
                {
                    // A valid set that is not a fixed-type table and has records still fails when
                    // the pool check fails. In that case the error moves from _tempInvalidError to
                    // _uiInvalidError.
                    if (!this.IsPerFixedTypeTable && this.TotalNum > 0)
                    {
                        bool isValid = ValidateMaxPoolNum(this);

                        if (!isValid)
                        {
                            _uiInvalidError = _tempInvalidError;
                            _tempInvalidError = null;
                            return false;
                        }
                    }

                    return true;
                }

                // To fix the document pack up error due to empty child recordset.
                if (!this.IsCurDocumentUsed)
                {
                    // For an invalid set, the UI shows no error when the set is unused in the
                    // current document, or in Data mode when IsInheritedPBAUsed is false.
                    // Tiered-out sets report false; otherwise the result is the inverse of
                    // Applicable.
                    return true;
                }

                // version\revision is invalid.
                if (Document.DocMode == DocMode.Data && !this.IsInheritedPBAUsed)
                {
                    return true;
                }

                // no need to check specail set if cfg size is 0
                //If the set is specific set or CFGRecord. I didn't new a IRelationSet interface to define this property.
                //because the property is rarely used.
                // remove IsCFGRecord.
                if (this.TieredOut)
                {
                    return false;
                }

                // Return true in UI use if the Recset's number is not suitable,
                // because the error is caused by constrains.
                return !this.Applicable;
            }
        }

        #region MoveRecord

        /// <summary>
        /// check whether record can move up
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public bool CanMoveRecordUp(IRecord record)
        {
            // Without MoveUp constraints, moving is allowed. With them, result starts true and the
            // constraint set decides.
            if (this.ConMoveUpConstraint != null && this.ConMoveUpConstraint.Count > 0)
            {
                bool result = true;
                this.CallConstraintSetPerAndRelationship<IRecord>(ConMoveUpConstraint, "MoveUp", ref result, record);
                return result;
            }

            return true;
        }

        /// <summary>
        /// check whether record can move down
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public bool CanMoveRecordDown(IRecord record)
        {
            if (this.ConMoveDownConstraint != null && this.ConMoveDownConstraint.Count > 0)
            {
                bool result = true;
                this.CallConstraintSetPerAndRelationship<IRecord>(ConMoveDownConstraint, "MoveDown", ref result, record);
                return result;
            }

            return true;
        }

        public void MoveRecord(Int32 recNum, Int32 offset)
        {
            // Moves a single record.
            this.MoveRecord(recNum, 1, offset);
        }

        public void MoveRecord(Int32 index, Int32 count, Int32 offset)
        {
            try
            {
                DocumentHelper.Lock();
                Int32 start = 0;
                Int32 length = 0;
                // Checks the span covering the moved block and the records it passes. Offset 2
                // from index 1 with count 1 spans indexes 1 to 3; offset -2 from index 2 spans 0
                // to 2. The span must fit within TotalNum.
                if (offset > 0)
                {
                    start = index;
                    length = count + offset;
                }
                else
                {
                    start = index + offset;
                    length = count - offset;
                }
                if (start < 0 || (start + length > this.TotalNum))
                {
                    throw new CommonException(CommonErrorCode.NotSupportedOperation, "move records, error");
                }
                // With undo on, a MoveRecordCommand is recorded; otherwise MoveRecordInternal
                // moves now.
                if (this.MarkForUndo)
                {
                    Command cmd = new MoveRecordCommand(this, index, count, offset);
                    DocumentHelper.RecordCmd(cmd);
                }
                else
                {
                    MoveRecordInternal(index, count, offset);
                }

                // Outside construct mode, the move is announced as ChangeOrder with no record
                // list, and constraints are checked unless validation is running.
                if (this.DocOperationMode != OperationMode.Construct)
                {
                    this.OnRecSetChanged(null, RecSetOperationAction.ChangeOrder);

                    if (!this.IsNodesValidatingOngoing)
                    {
                        this.CheckConstraints();
                    }
                }
            }
            finally
            {
                DocumentHelper.Unlock();
            }
        }

        internal void MoveRecordInternal(Int32 index, Int32 count, Int32 offset)
        {
            if (!this.IsNodesValidatingOngoing)
            {
                this.CheckConstraints();
            }

            // An invalid index, a zero offset, a block running past the end or a target past the
            // end all return silently.
            if (index < 0 || index >= recArray.Count || offset == 0)
            {
                return;
            }

            #region ID:/BLCore/Main/BLRecSet.cs.2_Swap_Record
            if (index + count > recArray.Count)
            {
                return;
            }

            int offindex = index + offset;
            if (offindex < 0 || offindex + count > recArray.Count)
            {
                return;
            }

            // Cut and reinsert. [A,B,C,D,E] with index 1, count 2, offset 2 becomes [A,D,E], then
            // [A,D,E,B,C]. Renumbering starts at the lower of the two positions.
            List<BLRecord> tmpRecord = recArray.GetRange(index, count);
            recArray.RemoveRange(index, count);
            recArray.InsertRange(offindex, tmpRecord);
            UpdateRecNum(Math.Min(index, offindex));
            #endregion ID:/BLCore/Main/BLRecSet.cs.2_Swap_Record
        }
        #endregion
        public bool IsRecordOrderChangedDuringEdit(IRecord spRecord)
        {
            #region ID:/BLCore/Main/BLRecSet.cs.BLRecSet_022218
            if (this.orderChangedRecords == null || this.orderChangedRecords.Count == 0)
            {
                return false;
            }

            // Compares record references against orderChangedRecords, which UpdateRecNum fills and
            // OnRecSetChanged clears.
            IRecord foundRec = this.orderChangedRecords.SingleOrDefault(T => T == spRecord);

            if (foundRec == spRecord)
            {
                return true;
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.BLRecSet_022218

            return false;
        }

        public bool NeedSort(IComparer<IRecord> comparer)
        {
            // Returns true as soon as one adjacent pair is out of order under comparer. Fewer than
            // two records never need sorting.
            if (recArray.Count < 2)
                return false;
            for (int i = 0; i < recArray.Count - 1; i++)
            {
                if (comparer.Compare(recArray[i], recArray[i + 1]) > 0)
                    return true;
            }
            return false;
        }

        public void Sort(IComparer<IRecord> comparer)
        {
            if (!this.IsNodesValidatingOngoing)
            {
                this.CheckConstraints();
            }

            #region ID:/BLCore/Main/BLRecSet.cs.2_Record_Sort
            // With undo on, a SortRecordCommand is recorded; otherwise SortInternal sorts now.
            if (MarkForUndo)
            {
                Command cmd = new SortRecordCommand(this, comparer);
                DocumentHelper.RecordCmd(cmd);
            }
            else
            {
                SortInternal(comparer);
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.2_Record_Sort

        }

        /// <summary>
        /// recset not handle garbage data. delete only.
        /// </summary>
        internal void SortRecordsByRecNum()
        {
            //compare
            recArray.Sort(new SortByRecNumComparer());
        }

        /// <summary>
        /// Orders records by ascending RecNum by subtracting one RecNum from the other;
        /// SortRecordsByRecNum uses it, for example after Clone.
        /// </summary>
        class SortByRecNumComparer : IComparer<BLRecord>
        {
            public int Compare(BLRecord x, BLRecord y)
            {
                return x.RecNum - y.RecNum;
            }
        }

        /// <summary>
        /// recset not handle garbage data. delete only.
        /// </summary>
        internal List<BLRecord> SetRecNumByIdxNum()
        {
            List<BLRecord> changeRecs = new List<BLRecord>();

            // Renumbers each record to its list position and returns those whose RecNum changed.
            // Unlike UpdateRecNum, it does not add them to orderChangedRecords.
            for (int i = 0; i < recArray.Count; i++)
            {
                if (recArray[i].RecNum != i)
                {
                    changeRecs.Add(recArray[i]);
                    recArray[i].RecNum = i;
                }
            }
            return changeRecs;
        }

        internal void SortInternal(IComparer<IRecord> comparer)
        {
            // Sorts a separate list, then writes that order back into recArray.
            List<IRecord> compareResult = GetSortResult(comparer);
            this.SortByResult(compareResult);
        }

        internal List<BLRecord> SortByResult(IList<IRecord> list)
        {
            // list must hold this set's records. Its order overwrites recArray position by
            // position.
            for (int i = 0; i < list.Count; i++)
            {
                recArray[i] = list[i] as BLRecord;
            }

            List<BLRecord> unsortKey = SetRecNumByIdxNum();

            // Only records whose RecNum changed are passed to OnRecSetChanged, and only in edit
            // mode.
            if (DocOperationMode == OperationMode.Edit)
            {
                OnRecSetChanged(unsortKey, RecSetOperationAction.ChangeOrder);
            }

            return unsortKey;
        }


        /// <summary>
        /// The return record list is deep copy, please do not change record's order.
        /// </summary>
        /// <param name="comparer"></param>
        /// <returns></returns>
        internal List<IRecord> GetSortResult(IComparer<IRecord> comparer)
        {
            // ConvertAll builds a new list whose entries are the same record objects. Sorting it
            // leaves recArray untouched until SortByResult writes the order back.
            Converter<BLRecord, IRecord> converter = new Converter<BLRecord, IRecord>(ConvertRecord);
            List<IRecord> compareResult = recArray.ConvertAll(converter);
            compareResult.Sort(comparer);
            return compareResult;
        }

        internal List<IRecord> GetPreSortResult()
        {
            // Same new list without sorting, reflecting the current order.
            Converter<BLRecord, IRecord> converter = new Converter<BLRecord, IRecord>(ConvertRecord);
            List<IRecord> compareResult = recArray.ConvertAll(converter);
            return compareResult;
        }



        private static IRecord ConvertRecord(BLRecord rec)
        {
            return rec;
        }
        #region ID:/BLCore/Main/BLRecSet.cs.3HeadingUPADREC
        private void UpdateRecNum(int pos)
        {
            #region ID:/BLCore/Main/BLRecSet.cs.1Heading5
            // From pos to the end, records whose RecNum differs from their index are renumbered.
            // Outside construct mode they are also added to orderChangedRecords, which is created
            // on first use.
            for (int i = pos; i < recArray.Count; i++)
            {
                IRecord record = recArray[i];
                if (record.RecNum != i)
                {
                    if(DocOperationMode != OperationMode.Construct)
                    {
                        if (orderChangedRecords == null)
                        {
                            orderChangedRecords = new List<IRecord>();
                        }
                        orderChangedRecords.Add(record);
                    }
                    
                    (record as BLRecord).RecNum = i;
                }
            }
            #endregion ID:/BLCore/Main/BLRecSet.cs.1Heading5
        } 
        #endregion ID:/BLCore/Main/BLRecSet.cs.3HeadingUPADREC

        #endregion ID:/BLCore/Main/BLRecSet.cs.UI_SPECILTHING_FIXUP

        #endregion Method - Use for RecSetOperation

        #endregion construct and initialized properties
    }
}
