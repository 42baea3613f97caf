/*
 * Represents one record inside a record set: its position, identity (UUID, timestamp), path
 * segment, validity as shown to the UI, and lookups of reference fields that point at it. Reading
 * the position during validation registers a dependency on record order through the parent
 * BLRecSet, and reference lookups register the current constraint node the same way. In Edit mode
 * those lookups are answered by the parent set. In other modes a RecordReferVisitor walks the
 * document or one set subtree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using BL.Core.Interface;
using BL.Utility;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using OptionsCollection = Pritatro.CommonCPS.Server.EntityModel.OptionsCollection;

// ReSharper disable once CheckNamespace

namespace BL.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class BLRecord : BLNodeSet, IRecord
    {
        #region private field
        /// <summary>
        /// Zero-based position in the set; -1 renders as the "%d" placeholder in paths.
        /// </summary>
        [DataMember]
        internal int _recNum;
        internal int _LoadRecNum;
        internal const string DEFAULT_REC_NAME = "%d";
        #endregion

        #region constructor
        public BLRecord(int recNum) : base(string.Empty)
        {
            _recNum = recNum;
        }
        #endregion

        #region BL Interface Impl

        /// <summary>
        /// An invalid record is reported invalid only if it is used by the current document, still
        /// relevant in pack mode, and Applicable; any of those failing hides the error and yields
        /// true.
        /// </summary>
        public override bool UIValid
        {
            get
            {
                _uiInvalidError = null; // reset this
                // Valid is read before the lock check and the root shortcut, so it is evaluated
                // even for the root node.
                bool valid = Valid;

                DocumentHelper.CheckIfLockByOthers();

                if (_IsRootNode) return true;

                // For weak-type tables, an invalid type field makes the whole record invalid with
                // a warning.
                if (valid && RecSet.IsWeakTypeTable)
                {
                    IField field = GetField(RecSet.WeakTypeFieldName);
                    if (!field.Valid)
                    {
                        SetInvalidErrorInternal(CPSErrorCodes.Period3Warning, null);

                        // Moves the error just recorded from the temporary slot into the UI slot
                        // and clears the temporary one.
                        _uiInvalidError = _tempInvalidError;
                        _tempInvalidError = null;
                        valid = false;
                    }
                }

                if (valid)
                {
                    return true;
                }

                if (!IsCurDocumentUsed)
                {
                    return true;
                }
                if (Document.DocMode == DocMode.PackMode && !IsInheritedPBAUsed)
                {
                    return true;
                }

                return !Applicable;
            }
        }
        #endregion

        #region BL Interface Impl

        [DataMember]
        internal CreateRelationship _createRelationship = CreateRelationship.Normal;


        public CreateRelationship CreateRel
        {
            get { return _createRelationship; }
            set { _createRelationship = value; }
        }
        [DataMember]
        public string UUID { set; get; }

        [DataMember]
        public byte[] Timestamp { get; set; }

        [DataMember]
        public OptionsCollection OrignalMinimumOption { set; get; }

      
        /// <summary>
        /// While validation runs and dependency registration is on, reading the position ties the
        /// running check to record order changes in the parent set; the setter does not register
        /// anything.
        /// </summary>
        public int RecNum
        {
            get
            {
                if (IsNodesValidatingOngoing && !IsDisableDepReg)
                {
                    (Parent as BLRecSet).CheckAndAddDependencyForRecordOrderChange(this);
                }
                return _recNum;
            }
            set { _recNum = value; }
        }

        // for UI, visible recNum which start from 1
        public int UIRecNum
        {
            // Counts only UIVisible records, starting at 1: for visible, hidden, visible, the
            // third returns 2. A record that is not itself visible never matches and gets 0.
            get
            {
                int i = 0;
                foreach (IRecord record in RecSet)
                {
                    if (record.UIVisible)
                    {
                        ++i;
                        if (ReferenceEquals(this, record))
                        {
                            return i;
                        }
                    }
                }
                return 0;
            }
        }


        public override void RegisterForChangeInternal()
        {
            (Parent as BLRecSet).CheckAndAddDependencyForRecordOrderChange(this);
        }
        #endregion

        public override void GetMyNameForPath(StringBuilder builder)
        {
            int recNum = _recNum;
            // Yields "[3]" for record 3 and "[%d]" for -1; ListAllReferFieldsInSet relies on that
            // "[%d]" form to cut set paths.
            string name = (recNum == -1)
                              ? DEFAULT_REC_NAME
                              : recNum.ToString(CultureInfo.InvariantCulture);
            builder.Append('[').Append(name).Append(']'); 
        }

        /// <summary>
        /// The record-level callback runs after all children, so a visitor sees every field before
        /// VisitRecord for that record.
        /// </summary>
        public override void Accept(Visitor v)
        {
            v.VisitRecordHeader(this);
            foreach (BLNode node in ChildrenMap.Values)
            {
                node.Accept(v);
            }
            v.VisitRecord(this);
        }

        public override void AcceptFromLeaf2Top(Visitor v)
        {
            v.VisitRecord(this);
            // Walks upward only while the parent is a BLRecSet.
            if (Parent as BLRecSet != null)
            {
                (Parent as BLNode).AcceptFromLeaf2Top(v);
            }            
        }



        public string Alias
        {
            get
            {
                // Prefers a non-empty SetName field value and falls back to the UUID.
                IStrField field = GetField("SetName") as IStrField;
                if ((field != null) && (!String.IsNullOrEmpty(field.Value)))
                {
                    return field.Value;
                }
                return UUID;
            }
        }
        public override bool TieredOut
        {
            get
            {
                if (Parent.TieredOut)
                {
                    return true;
                }
                // In a per-fixed-type table under an MVO configuration, records at or past MaxNum
                // are tiered out. With MaxNum 4, records 0 to 3 stay and record 4 is out. Reading
                // RecNum here also registers the order dependency.
                if (RecSet.IsPerFixedTypeTable && Document.IsCurConfiguationWiMVO && RecNum >= RecSet.MaxNum)
                {
                    return true;
                }
                return false;
            }
            // The setter ignores assignments; the value is always derived.
            set { }
        }

        public IList<IRefField> ListAllReferFields()
        {
            if (IsNodesValidatingOngoing)
            {
                // During validation, first checks whether the running constraint may call this
                // lookup.
                ConManager.ConsChecking.CheckIfAllowToCallListAllRefer(this, ConManager.LastConsMethodInfo, ConManager.LastConsMethodInfoCheckProperty);
            }
            return ListAllReferFieldsInternal();
        }

        public IList<IRefField> ListAllReferFieldsInternal()
        {
            if (DocOperationMode == OperationMode.Edit)
            {
                return (Parent as BLRecSet).GetSpecifiedRecordReferences(this, null);
            }
            // Outside Edit mode, scans the whole document from the root for fields referring to
            // this UUID.
            using (RecordReferVisitor visitor = new RecordReferVisitor(UUID))
            {
                Document.Root.Accept(visitor);
                return visitor.Result;
            }
        }

        public IList<IRefField> ListAllReferFieldsInSet(string setName)
        {
            if (IsNodesValidatingOngoing)
            {
                // During validation, records the running constraint node as sensitive to
                // references to this UUID, so it can be rechecked when those references change.
                INode con = ConManager.checkNode;
                if (con != null)
                {
                    (Parent as BLRecSet).AddRefRecordSensitiveField(UUID, con);
                }
            }

            IList<IRefField> lResult = null;
            if (DocOperationMode == OperationMode.Edit)
            {
                lResult = (Parent as BLRecSet).GetSpecifiedRecordReferences(this, setName);
            }
            else
            {
                String newSetName = DocumentInternal.GetDocSetPath(setName);
                // Cuts the resolved path at the first "[%d]", so "X[%d].Y" becomes "X" and the
                // visitor covers all records of that set; a path that does not resolve yields an
                // empty list.
                int index = newSetName.IndexOf("[%d]", StringComparison.Ordinal);
                if (index != -1)
                {
                    newSetName = newSetName.Substring(0, index);
                }
                INode setNode = Document.Root.GetNode(newSetName);
                if (setNode == null)
                {
                    lResult = new List<IRefField>();
                }
                else
                {
                    using (RecordReferVisitor visitor = new RecordReferVisitor(UUID))
                    {
                        setNode.Accept(visitor);
                        lResult = visitor.Result;
                    }
                }
            }
            return lResult;
        }

        public IList<IRefField> ListAllReferFieldsFromNode(INode fromNode)
        {
            if (null == fromNode)
            {
                return new List<IRefField>();
            }
            using (RecordReferVisitor visitor = new RecordReferVisitor(UUID))
            {
                fromNode.Accept(visitor);
                return visitor.Result;
            }
        }

       


        internal bool IfOrderChangedDuringEdit()
        {
            if ((RecSet as BLRecSet).IsRecordOrderChangedDuringEdit(this))
            {
                return true;
            }
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }


        /// <summary>
        /// Sums TotalNum over child record sets only; other children add nothing.
        /// </summary>
        internal int GetTotalNumOfEmWeakTypeSet()
        {
            int num = 0;
            foreach (BLNode node in ChildrenMap.Values)
            {                
                if (node is IRecSet)
                {
                    num += (node as IRecSet).TotalNum;
                }
            }
            return num;
        }

        internal IList<string> GetEmSetNameList()
        {
            IList<string> setNames = new List<string>();
            foreach (BLNode node in ChildrenMap.Values)
            {
                if (node is IRecSet)
                {
                    setNames.Add(node.Name);
                }
            }
            return setNames;
        }

        public override object Clone()
        {
            object clone = base.Clone();
            // Gives the clone its own empty minimum-option collection instead of keeping the
            // source's reference.
            if (clone is BLRecord)
            {
                (clone as BLRecord).OrignalMinimumOption = new OptionsCollection();
            }
            return clone;
        }
    }
}
