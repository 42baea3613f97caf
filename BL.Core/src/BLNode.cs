/*
 * Provides the shared behaviour of every node in a document tree (fields, records, record sets and
 * node sets): parent and document links, path lookup, and the running of attached constraint
 * methods. Properties such as Applicable, Visible, Valid and the value setters are computed by
 * invoking ConsMethodInfo methods through reflection in CallConstraint. CallConstraint first
 * filters each constraint by mode, level, product-line version and whether its dependent sets hold
 * records, then pushes it on the constraint manager's stack, invokes it and pops it. ValidCheck
 * runs any value setter first, then the internal and external validations, and commits the
 * resulting status and error message with undo data. Dependencies recorded while constraints run
 * are kept in dependList and vtDependList. TriggerDependency uses them to queue dependent nodes
 * for another check through the ConstraintManager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using BL.Core.Interface;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.CustomException;
using Pritatro.Common.CommonUtility;

namespace BL.Core
{
    /// <summary>
    /// KnownType lets the DataContract serializer accept the listed concrete subclasses wherever a
    /// BLNode is declared. IsReference = true keeps object identity when serializing, so the
    /// parent, child and document references that point back into the same graph serialize as
    /// references instead of copies.
    /// </summary>
    [Serializable]
    [KnownType(typeof(BLBinaryField))]
    [KnownType(typeof(BLBoolField))]
    [KnownType(typeof(BLListField))]
    [KnownType(typeof(BLStringField))]
    [KnownType(typeof(BLRefField))]
    [KnownType(typeof(BLIntegerField))]
    [KnownType(typeof(BLDecimalField))]
    [KnownType(typeof(BLNodeSet))]
    [KnownType(typeof(BLRecSet))]
    [KnownType(typeof(BLRecord))]
    [DataContract(IsReference = true)]
    public abstract class BLNode : INodeHelper, INodeInternal, INode, INodeConstraint, INodePath, INodeInteraction, IDisposable, IComparable<BLNode>, ICloneable
    {
        /// <summary>
        /// The committed error message from the last validation that found the node invalid;
        /// InvalidError returns it while UIValid is false.
        /// </summary>
        [NonSerialized] protected CPSMessage _invalidError;
        /// <summary>
        /// The message collected during the current validation by SendInvalidError or the
        /// SetInvalidError helpers; RecordValidMessage promotes it to _invalidError only when the
        /// node ends up invalid.
        /// </summary>
        [NonSerialized] protected CPSMessage _tempInvalidError;
        /// <summary>
        /// Checked first by InvalidError, so when it is set it takes priority over _invalidError.
        /// </summary>
        [NonSerialized] protected CPSMessage _uiInvalidError;

        /// <summary>
        /// Holds the name, UI name, flags and constraint tables. Clone copies this reference
        /// through MemberwiseClone, so a clone and its source share one instance, and setting Name
        /// or a flag on one changes both.
        /// </summary>
        [DataMember] 
        internal BLNodeConstData _blNodeInternal = new BLNodeConstData();

        /// <summary>
        /// Assigned through the Parent setter, which also pushes the parent's document down to this
        /// subtree; RecSet, IsDefaultNode and path building all walk upward through this link.
        /// </summary>
        [DataMember] 
        private BLNode parent;

            /// <summary>
            /// False until the first self-validation with no trigger node; that validation sets it
            /// and forces the value setter to run once. Clone resets it so a copied node also gets
            /// that first run.
            /// </summary>
            [DataMember] private bool readyForEdit;

            /// <summary>
            /// Starts valid; the Valid property and ValidCheck write it through validateStatus so
            /// that every real change is reported to the document.
            /// </summary>
            [DataMember] private bool _validateStatus = true;
            internal bool validateStatus
            {
                get { return _validateStatus; }
                set
                {
                    // The notification goes out before the stored value changes and only when the
                    // value actually differs, so rewriting the same status records nothing for
                    // revert.
                    if (value != _validateStatus) //record revert opeation.
                    {
                        DocumentHelper.NotifyNewValidChangeNodes(this, value);
                    }

                    _validateStatus = value;
                }
            }

            /// <summary>
            /// ValidCheck returns immediately for a node marked deleted, leaving its last status
            /// and message untouched.
            /// </summary>
            [DataMember] internal bool IsDeleted;

        [DataMember] protected IBLDocument _documentBase;

        /// <summary>
        /// Reset to false by both BeginValidating and EndValidating; when it is true after the
        /// value setter step, ValidCheck skips the validation stage and leaves status and messages
        /// as they were.
        /// </summary>
        protected bool IsValueChangedDuringValueSetter;

        /// <summary>
        /// Nodes that TriggerDependency queues for checking when this node changes. It is created
        /// lazily by AddDepInternal, guarded by locking on the list itself, and set to null by
        /// ClearDependency.
        /// </summary>
        internal BLNodeList dependList;

        /// <summary>
        /// Trigger nodes whose change should rerun this node's value setter;
        /// ShallRunValueSetterDuringValidateCheck consults it through
        /// IfTriggerInValueSetterDepNode, and the value setters clear it before rerunning.
        /// </summary>
        internal BLNodeList vtDependList;

        private string _errorMessage = string.Empty;

        public abstract INode[] Children { get; }

        public abstract bool IsExistingChild(string name);

        public abstract INode GetChild(string name);

        public abstract bool UIValid { get; }

        /// <summary>
        /// Throws unless _documentBase is a concrete BLDocument, so a node built but not yet
        /// attached cannot reach document services through this property.
        /// </summary>
        public IBLDocument Document
        {
            get
            {
                CheckIfDocumentReady();
                return _documentBase;
            }
        }

        internal IBLDocumentHelper DocumentHelper
        {
            get { return DocumentInternal as IBLDocumentHelper; }
        }

        public IBLDocumentInternal DocumentInternal
        {
            get
            {
                CheckIfDocumentReady();
                return _documentBase as IBLDocumentInternal;
            }
        }
        /// <summary>
        /// Casts to BLDocument; CheckIfDocumentReady has already guaranteed that type, so the cast
        /// cannot yield null here.
        /// </summary>
        public OperationMode DocOperationMode
        {
            get
            {
                CheckIfDocumentReady();
                return (_documentBase as BLDocument).OperationMode;
            }
        }
        /// <summary>
        /// Assigning null is ignored, so this setter cannot detach a node. The value is expected to
        /// be a BLNode.
        /// </summary>
        public INode Parent
        {
            get { return parent; }
            set
            {
                if (value == null)
                {
                    return;
                }
                parent = value as BLNode;

                // When the new parent already belongs to a document, this node takes that document
                // and a SetNodeDocumentVisitor walks its own subtree. Descendants added before
                // attachment therefore also receive the document. If the parent has no document
                // yet, nothing is propagated.
                if (parent._documentBase != null) //Child node has document
                {
                    _documentBase = parent._documentBase;
                    using (Visitor v = new SetNodeDocumentVisitor(DocumentHelper))
                    {
                        Accept(v);
                    }
                }
            }
        }
        /// <summary>
        /// Returns null while the node has no document. Members such as Valid, FullName and the
        /// message methods dereference it directly, so they need an attached node.
        /// </summary>
        public ConstraintManager ConManager
        {
            get
            {
                if (_documentBase == null)
                {
                    return null;
                }

                return DocumentHelper.ConstraintManager;
            }
        }
        private bool isValidating;
       

        /// <summary>
        /// Resolves a set name only against the top record set of this node. If the name differs,
        /// it throws instead of searching elsewhere; a match returns the top record.
        /// </summary>
        public IRecord GetIntraTopSetRecord(string setName)
        {
            IRecSet topset = TopRecSet;
            if (topset.Name == setName)
            {
                return TopRecord;
            }
            throw new CommonException(CommonErrorCodes.ERR_BLL_DOC_ELEM_NOTFOUND, " Set path has been changed");
        }

        public IRecord TopRecord
        {
            get { return PropertyUtility.GetTopRecord(this); } 
        }

        public IRecSet TopRecSet
        {
            get { return PropertyUtility.GetTopRecSet(this); }
        }

        /// <summary>
        /// Finds the record set that owns this node's record. For a field the parent is a record,
        /// so the set is parent.parent. For a record it is the parent. For a nested record set it
        /// is the set holding the record that contains it. Any other node type, or a top-level set
        /// without a grandparent, gives null.
        /// </summary>
        public IRecSet RecSet
        {
            get
            {
                if (this is IField)
                {
                    return parent.parent as IRecSet;
                }

                if (this is IRecord)
                {
                    return parent as IRecSet;
                }

                if (this is IRecSet)
                {
                    if (parent.parent != null)
                    {
                        return parent.parent as IRecSet;
                    }

                    return null;
                }
                return null;
            }
        }
        /// <summary>
        /// A configuration node is recognised only in Normal document mode: a record whose parent
        /// is named "Configs" and whose record number is 0. FullRelPath treats it as the path
        /// origin.
        /// </summary>
        public bool IsConfigurationNode()
        {
            if (Document.DocMode != DocMode.Normal)
            {
                return false;
            }

            if (this is IRecord && parent.Name == "Configs")
            {
                if ((this as BLRecord)._recNum == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A new list is filled by a GetSubFieldListVisitor on every read, so the result is a
        /// snapshot that callers may modify freely.
        /// </summary>
        public IList<IField> FieldList
        {
            get
            {
                IList<IField> list = new List<IField>();
                using (Visitor v = new GetSubFieldListVisitor(list))
                {
                    Accept(v);
                }

                return list;
            }
        }
        /// <summary>
        /// The getter checks in this order: whether the document is locked by another user, whether
        /// the access comes from a permitted constraint method, and whether the current mode allows
        /// reading Valid. Only then does it return the stored status. The setter applies only the
        /// constraint-method access check.
        /// </summary>
        public bool Valid
        {
            get
            {
                DocumentHelper.CheckIfLockByOthers();
                ConManager.ConsChecking.checkIfAccessFromConsMethod(this, ConManager.checkNode, ConManager.LastConsMethodInfo, "Valid");
                CheckIfAllowToAccessValidProperty();
                return validateStatus;
            }
            set
            {
                ConManager.ConsChecking.checkIfAccessFromConsMethod(this, ConManager.checkNode, ConManager.LastConsMethodInfo, "Valid");
                validateStatus = value;
            }
        }
        /// <summary>
        /// Reading Valid is refused while the document is being constructed, and also while the
        /// constraint manager has pending checks unless a constraint run is in progress. Otherwise
        /// the value read could be stale.
        /// </summary>
        private void CheckIfAllowToAccessValidProperty()
        {

            if (DocOperationMode == OperationMode.Constructing)
            {
                throw new CommonException(CommonErrorCodes.ERR_CPS_GENERAL_ERROR, "Shall not access valid in Construct Mode.");
            }


            if (ConManager.IsPendingChecking() && (!IsNodesValidatingOngoing))
            {
                throw new CommonException(CommonErrorCodes.ERR_CPS_GENERAL_ERROR, "Unknown document mode error");
            }
        }


        #region InternalConstraint
        #region PrivateMethod


        /// <summary>
        /// Decides whether an active value setter should run for the given trigger and, on
        /// self-validation, registers its triggers. The node must be a set. A constraint with no
        /// trigger names always runs.
        /// </summary>
        private bool CheckActiveValueSetterConstraintBeforeRunning(ConsMethodInfo constraint, INode trigger)
        {
            if (!(this is ISet))
            {
                throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR,
                string.Format(CultureInfo.InvariantCulture, "[ConsChecking - BC2001] {0}Document error, active value setter is not on recset level", constraint.MethodName));
            }

            // With no TriggerNames the setter is not tied to particular fields, so it runs on
            // every check and relies on dependencies recorded while it executes.
            if (constraint.TriggerNames == null) 
            {
                return true;
            }

            IList<BLNode> fields = null;

            if (this is IRecSet)
            {
                fields = RetrieveNodesFromTriggerDataForRecSet(constraint);
            }
            else if (this is IRecord)
            {
                fields = RetrieveNodesFromTriggerDataForRecord(constraint);
            }

           // A null trigger means self-validation. Each trigger field is linked both ways: the
           // field gets this node in its dependList, and this node gets the field in its
           // vtDependList. The method then returns false, so registration happens without running
           // the setter.
           if (trigger == null)
           {
               foreach (BLNode node in fields)
               {
                   node.AddDepInternal(this);
                   AddValueSetterSensitiveNode(node);
               }

               return false;
           }

           // Triggers are matched by Name only, so any node whose name equals a trigger field's
           // name lets the setter run.
           if (fields.Any(node => (node.Name == trigger.Name)))
           {
               return true;
           }

           return false;
        }


        /// <summary>
        /// Turns trigger descriptions into nodes for a record set. A trigger in this set's own
        /// owning set is looked up relative to the parent record and must exist, otherwise it
        /// throws. A trigger in another set is used only for constraints above Record level in
        /// Normal mode, and only through that top-level set's first record. Triggers that resolve
        /// to nothing are dropped.
        /// </summary>
        private IList<BLNode> RetrieveNodesFromTriggerDataForRecSet(ConsMethodInfo cons)
        {
            IList<BLNode> fieldNodes = new List<BLNode>();
            // contain active value setter data...
            foreach (TriggerData s in cons.TriggerNames)
            {
                BLNode node = null;
                //field case.
                if (s.Set == RecSet.Name)
                {

                    node = parent.GetNode(s.Field) as BLNode;
                    if (node == null)
                    {
                        throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR, "[ConsChecking-BC2001] Active Value setter - Trigger field is missed.");
                    }
                    
                }
                else if ((int)cons.ConstraintLevel > (int)ConstraintLevel.Record && Document.DocMode == DocMode.Normal) // proxy case in normal record.
                {
                    // only for recset. setLevel is plus 1
                    IRecSet top = GetTopRecSetOfCurrentDocument(s.Set);
                    // Only a top-level set whose original maximum is one record gives a single,
                    // unambiguous record to read the trigger field from; for larger sets the
                    // trigger is skipped.
                    if (top.MaxNumOriginal == 1)
                    {
                        node = (top[0] as INodePath).GetNode(s.Field) as BLNode;
                    }
                }

                if (node != null)
                {
                    fieldNodes.Add(node);
                } 
            }

            return fieldNodes;
        }
        /// <summary>
        /// Record counterpart of the record set version, with three cases. A trigger in the
        /// record's own set is looked up from this record and must exist. A trigger naming the set
        /// one level up is read from the record that owns this record's set. Other sets follow the
        /// same top-level single-record rule as the record set version.
        /// </summary>
        private IList<BLNode> RetrieveNodesFromTriggerDataForRecord(ConsMethodInfo cons)
        {
            IList<BLNode> fieldNodes = new List<BLNode>();
            foreach (TriggerData s in cons.TriggerNames)
            {
                BLNode node = null;
                //field case.
                if (s.Set == RecSet.Name)// self set.
                {
                    //self set.
                    node = GetNode(s.Field) as BLNode;
                    if (node == null)
                    {
                        throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR, "[ConsChecking-BC2001] Active Value setter - Trigger field is missed.");
                    }
                }
                else if (s.Set == RecSet.RecSet.Name)
                {
                    // child set with rec = 0.
                    IRecord child = RecSet.Parent as IRecord;
                    if (child.Parent.Name == s.Set)
                    {
                        node = (child as INodePath).GetNode(s.Field) as BLNode;
                        if (node == null)
                        {
                            throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR, "[ConsChecking-BC2001] Active Value setter - Trigger field is missed.");
                        }
                    }
                }
                else if ((int)cons.ConstraintLevel > (int)ConstraintLevel.Record && Document.DocMode == DocMode.Normal) // proxy case in normal record.
                {
                    // only for recset. setLevel is plus 1
                    IRecSet top = GetTopRecSetOfCurrentDocument(s.Set);
                    if (top.MaxNumOriginal == 1)
                    {
                        node = (top[0] as INodePath).GetNode(s.Field) as BLNode;
                    }
                }

                if (node != null)
                {
                    fieldNodes.Add(node);
                } 
            }

            return fieldNodes;
        }

        // check enable or not can be checked before calling this method.
        private bool CheckConstraintBeforeRunning(ConsMethodInfo constraint, ConstraintLevel level, string consProperty)
        {
            if (constraint == null)
            {
                return false;
            }


            if (!IsConstraintEnabled(constraint))
            {
                return false;
            }


            if (constraint.ConstraintLevel > level)
            {
                return false;
            }

            if (!IfProductLineVersionAllowed(constraint))
            {
                throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR, " Constraints checking error");
            }
            //refer obey constraint.
            bool foundSet = IfDependsSetObserved(constraint, consProperty); //dep set obey false.
            return foundSet;
        }
        

       /// <summary>
       /// The CPS and RM mode flags are tested independently, so a constraint is disabled when a
       /// current mode does not enable it. When neither mode is active, every constraint counts as
       /// enabled.
       /// </summary>
       private bool IsConstraintEnabled(ConsMethodInfo constraint)
        {
             //CPS mode
             if (BLLContext.DefaultContext.IsCPSMode())
             {
                if (!constraint.EnabledInCPSMode) //Not Enabled in CPS Mode
               {
                   return false;
               }
             }
             
             //RM mode
             if (BLLContext.DefaultContext.IsRMMode())
             {
                if (!constraint.EnabledInRMMode) //Not Enabled in RM Mode
                {
                    return false;
                }              
             }

             return true;
       }

        /// <summary>
        /// Picks one constraint for a dynamic property out of all that apply to this node;
        /// SelectOneConForRetrieveDynamicProperty handles the choice and rejects ambiguous
        /// duplicates.
        /// </summary>
        internal ConsMethodInfo RetrieveSingleConsMethodFromMultiplePerDataContext(string attr)
        {
            IList<ConsMethodInfo> consList = RetrieveMulitpleConsMethodInfo(attr);
            if ((consList == null) || (consList.Count == 0))
            {
                return null;
            }

            return SelectOneConForRetrieveDynamicProperty(consList);
        }
        /// <summary>
        /// Sorts candidates into two slots. Constraints without a version list at Record level or
        /// below go to the general slot. Those without a version list above Record, or with a
        /// version list that matches the document, go to the version slot. A second entry for
        /// either slot throws, and versioned constraints that do not match are ignored.
        /// </summary>
        private ConsMethodInfo SelectOneConForRetrieveDynamicProperty(IList<ConsMethodInfo> consList)
        {
            ConsMethodInfo conGeneral = null;
            ConsMethodInfo conVersionRef = null;
            foreach (ConsMethodInfo mi in consList)
            {
                ConsMethodInfo info = mi;

                if (info.LstProductCPVersion == null)
                {
                        if (info.ConstraintLevel <= ConstraintLevel.Record)
                        {
                            if (conGeneral == null)
                            {
                                conGeneral = mi;
                            }
                            else
                            {

                                 throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR, "2 no productVersion constraints");
                            }
                        }
                        else
                        {
                            if (conVersionRef == null)
                            {
                                conVersionRef = mi;
                            }
                            else
                            {
                                throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR, "One refer relationship error, check if there are new scenario with Jordan");
                            }
                        }
                   
                }
                else if (IfProductLineVersionAllowed(info))
                {
                    if (conVersionRef == null)
                    {
                        conVersionRef = mi;
                    }
                    else
                    {
                        throw new CommonException(CommonErrorCodes.ERR_CPS_GENERAL_ERROR, "One refer relationship error, check if there are new scenario with Jordan");
                    }
                }
            }//end for.

            // CPS documents always use the general constraint, even when it is null and a
            // version-specific one exists. Other modes prefer the version-specific one and fall
            // back to the general one.
            if (Document.DocMode == DocMode.CPS)
            {
                return conGeneral;
            }

            if (conVersionRef != null)
            {
                return conVersionRef;
            }

            return conGeneral;
        }
        
       /// <summary>
       /// A constraint with no version list is allowed everywhere. Otherwise at least one section
       /// must match the document's product line and CP version, so a non-null empty list never
       /// matches.
       /// </summary>
       private bool IfProductLineVersionAllowed(ConsMethodInfo mi)
       {
           string phase = mi.MethodName;

           // if no version limit at all...
           if ((mi.LstProductCPVersion == null))
           {
               return true;
           }

               // In CPS mode a constraint on a node inside a non-normal record set may not name
               // that set's own product family. Such a section throws before any matching is
               // tried.
               if (Document.DocMode == DocMode.CPS)
               {
                    foreach (ProductCPVersionSection pcs in mi.LstProductCPVersion)
                    {

                        if ((RecSet != null) && (RecSet.RecSetType != SetType.Normal))
                        {
                            if (pcs.Product == RecSet.ResideProductFamily)
                            {
                                throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR, string
                                    .Format(CultureInfo.InvariantCulture, "[ConsChecking - BC2030] Cons {0} shall not have product Line versions that it is same as set [{1}]] [{2}] [{3}]", mi.MethodName, pcs.Product, Document.ProductLine, RecSet.ResideProductFamily));
                            }
                        }
                       
                    }
               }

               foreach (ProductCPVersionSection pcs in mi.LstProductCPVersion)
               {
                   if (pcs.IsMatch(Document.ProductLine, Document.CPVersion))
                   {
                       return true;
                   }
               }
       
           return false;
       }


        #region Observed Set

        /// <summary>
        /// A set counts as observed from here when it is the top record set itself, or when any
        /// instance of it under the top record has at least one record.
        /// </summary>
        private bool CheckAllPossbileRecSetFromTopRecord(string set)
        {
            if (TopRecSet.Name == set)
            {
                return true;
            }

            IList<IRecSet> sets = DocumentInternal.GetSetCollectionInternal(TopRecord, set);
            foreach (IRecSet recSet in sets)
            {
                if (recSet.TotalNum > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Whole-document version: the set must be known to the document, and some instance
        /// anywhere under the root must hold at least one record.
        /// </summary>
        private bool CheckAllPossbileRecSetFromWholeDocument(string set)
        {
            if (!DocumentInternal.IsSetInDocument(set))
            {
                return false;
            }
            
            IList<IRecSet> sets = DocumentInternal.GetSetCollectionInternal(Document.Root, set);
            foreach (IRecSet recSet in sets)
            {
                if ((recSet != null) && (recSet.TotalNum > 0))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Decides whether the sets a constraint depends on are present and filled. Document-level
        /// constraints always pass. In CPS mode, levels above Record never pass. Every
        /// MustLstDepSets entry must be known to the document. Record-level constraints check each
        /// set under the top record, higher levels check the whole document, and any level below
        /// Record returns false.
        /// </summary>
        private bool IfDependsSetObserved(ConsMethodInfo mi, string consProperty)
        {
            if (mi.ConstraintLevel == ConstraintLevel.Document)
            {
                return true;
            }

            if ((Document.DocMode == DocMode.CPS) && (mi.ConstraintLevel > ConstraintLevel.Record))
            {
                return false;
            }

            // Only for the AddPrecheck properties on a record set is the node's own set excused
            // from the filled check. For example, a precheck for adding the first record to an
            // empty set "A" that lists "A" as a dependency can still run, although "A" has zero
            // records.
            string curSet = String.Empty;
            if (this is IRecSet)
            {
                if (consProperty == "AddPrecheck" || consProperty == "AddPrecheckByType")
                {
                    curSet = Name;
                }
            }

            foreach (string set in mi.MustLstDepSets)
            {
                if (!DocumentInternal.IsSetInDocument(set))
                {
                    return false;
                }
            }

            if (mi.ConstraintLevel == ConstraintLevel.Record)
            {
                foreach (string set in mi.MustLstDepSets)
                {
                    if (!CheckAllPossbileRecSetFromTopRecord(set))
                    {
                        return false;
                    } 
                }

                return true;
            }
            else if (mi.ConstraintLevel > ConstraintLevel.Record)
            {
                foreach (string set in mi.MustLstDepSets)
                {
                    if (set == curSet)
                    {
                        continue;
                    }

                    if (!CheckAllPossbileRecSetFromWholeDocument(set))
                    {
                        return false;
                    }  
                }

                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Pushes this node, the property name and the constraint onto the manager's stack, and
        /// that top entry is what the access checks in Valid, FullName and the message methods
        /// read. A second constraint may not start while one is active unless the active manager
        /// allows several. The optional trace is written at Error level whenever LogUserInput is
        /// set.
        /// </summary>
        protected void EnterConstraintsRunning(ConsMethodInfo methodInfo, string property)
        {
            if (Document.LogUserInput)
            {
                LogManager.GetLogger("Core_Logger").Error(
                    string.Format(CultureInfo.InvariantCulture,
                        " <Code> Run Constraint(\"{0}\"); </Code>", methodInfo.MethodName));
            }

            //can not allow re-enter.
            if ((ConManager.LastConsMethodInfo != null) && (!ConManager.lastConsManager.AllowMultipileCons))
            {
                throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR, string.Format(CultureInfo.InvariantCulture, "[ConsChecking-BC1003] {0} Constraints running status when new {1} constraints ", ConManager.LastConsMethodInfo.MethodName, methodInfo.MethodName));
            }

            ConsACCSingleTon.Factory.LogConsACC(this, methodInfo);
            ConManager.lastConsManager.Push(this, property, methodInfo);
        }

        /// <summary>
        /// The constraint being exited must be the same instance as the top of the stack (reference
        /// comparison). Otherwise it throws without popping, so entries cannot be popped out of
        /// order.
        /// </summary>
        protected void ExitCostraintRunning(ConsMethodInfo methodInfo)
        {
            if ((ConManager.LastConsMethodInfo == null) || (ConManager.LastConsMethodInfo != methodInfo))
            {
                throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR, "[ConsChecking-BC1003] re-enter Costraints exit error");
            }
            ConManager.lastConsManager.Pop();
        }

        
       /// <summary>
       /// Runs the active value setter of a record set or record. Record sets must be embedded,
       /// while records pass the type test because they are not IRecSet. setError holds
       /// CallConstraint's return, which is true when the constraint actually ran, and it starts
       /// true, so it stays true when the pre-check declines. Every exception, including the checks
       /// thrown here, is logged and rethrown only in test mode.
       /// </summary>
       protected void DoSetActiveValueSetter(INode triggerNode)
       {
           ISet sel = this as ISet;
            try
            {
                bool setError = true;
                if (sel.ConActiveValueSetter != null)
                {
                    if(sel is IRecSet && (sel as IRecSet).RecSetType != SetType.Embedded)
                    {
                        throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR, "[ConsChecking: BC2009: Active value setter could be on embedded set only");
                    }

                    if (CheckActiveValueSetterConstraintBeforeRunning((ConsMethodInfo)sel.ConActiveValueSetter, triggerNode))
                    {
                        // For a setter without trigger names the sensitive list is emptied before
                        // running, so it contains only nodes recorded during this run.
                        if ((vtDependList !=  null) && (sel.ConActiveValueSetter.TriggerNames == null))
                        {
                            vtDependList.Clear();
                        }
                        
                        object v = null;
                        setError = this.CallConstraint<object>(sel.ConActiveValueSetter, Attri.ActiveValueSetter, ref v, new object[] { triggerNode }, ConstraintLevel.Root);
                    }

                    if (setError == true) { //no error or mvo inapplicable exception
                  
                     //No dependence set data...
                        if ((vtDependList == null) || (!vtDependList.HasNode))
                        {
                            throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR, string.Format(CultureInfo.InvariantCulture, " [ConsChecking - BC3006] Method={0}  value setter do nothing,  M1: Add Pos, M2: Check if internal set, M3: Error ", sel.ConActiveValueSetter.MethodName));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.GetLogger("Core_Logger").Error(ex,
                    "{0}: BC2014, Passive ValueSetter {1} error", FullPath, "this value setter");

                if (Document.IsTestMode)
                {
                    throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR,
                        string.Format(CultureInfo.InvariantCulture,
                            "active ValueSetter error. Constraint of '{0}' Error. InnerEx.Msg: '{1}'", FullName,
                            ex.Message), ex);
                }
            }
        }
       /// <summary>
       /// Runs a field's passive value setter. vtDependList is always emptied first, so after the
       /// run it holds only the triggers read this time. When the setter ran but recorded none, a
       /// non-virtual, non-radio-specific field must pass ConsChecking's rule for setters based
       /// only on the field's own value. Errors are logged and rethrown only in test mode.
       /// </summary>
       private void DoFieldPassiveSetValue()
       {
           try{
                IField sel = this as IField;
                if (sel.ConPassiveValueSetter != null)
                {
                   if (vtDependList != null)
                    {
                        vtDependList.Clear();
                    }

                    object v = null;
                    bool setError = CallConstraint<object>(sel.ConPassiveValueSetter, Attri.PassiveValueSetter, ref v, ConstraintLevel.Root);
                    if (setError == true)
                    {
                        if ((vtDependList == null) || (!vtDependList.HasNode))
                        {
                            if ((vtDependList == null) || (!vtDependList.HasNode))
                            {
                                if(!IsVirtualOrRadioSpecific)
                                {
                                    ConManager.ConsChecking.CheckIfAllowForceValueSetterBaseOnSelfValueOnly(sel.ConPassiveValueSetter, this);
                                }
                            }
                        }
                    }
                }
           }
           catch (Exception ex)
           {
               LogManager.GetLogger("Core_Logger").Error(ex,
                   "{0}: Passive ValueSetter {1} error", FullPath, "this value setter");

               if (Document.IsTestMode)
               {
                   throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR,
                       string.Format(CultureInfo.InvariantCulture,
                           "Passive ValueSetter error. Constraint of '{0}' Error. InnerEx.Msg: '{1}'", FullPath,
                           ex.Message), ex);
               }
           }
       }


       /// <summary>
       /// For self-validation (null trigger) the setter runs on the node's first check and during
       /// SetupDependency, and is skipped otherwise. For a real trigger it runs only if the trigger
       /// is in vtDependList. Unless this node is virtual or radio-specific, a trigger under a
       /// different top record is refused, except an Option record set or an SF_AP product line.
       /// </summary>
       private bool ShallRunValueSetterDuringValidateCheck(INode trigger)
       {
           if (trigger == null) //self validate : ready for edit. 
           {
               if (!readyForEdit)
               {
                   readyForEdit = true;
                   return true;
                }

               if ((DocumentInternal as BLDocument).OperationMode == OperationMode.SetupDependency)
               {
                   return true;
               }

               return false;
           }

           

           //check between document.
           BLNode triggerNode = trigger as BLNode;

           if (!IsVirtualOrRadioSpecific && (triggerNode.TopRecord != TopRecord))
           {
               if ((!(triggerNode is BLRecSet) || ((triggerNode as BLRecSet).RecSetType != SetType.Option)) //Just allow recset OM trigger reocrd OM.
                   &&
                   (Document.ProductLine != ProductFamily.SF_AP))
               {
                   return false;
               }
           }

           //check between document in dependence col.
            if (IfTriggerInValueSetterDepNode(trigger as BLNode))
            {
                return true;
            }

            return false;
       }

        /// <summary>
        /// Validates one node. Default-record nodes are refused and deleted nodes are skipped. The
        /// isValidating flag makes a nested call on the same node do nothing. A ValidAll constraint
        /// first has the owning set validate its proxy fields, and proxy nodes themselves skip that
        /// step.
        /// </summary>
        internal void ValidCheck()
        {
            if (IsDefaultNode)
            {
                     throw new CommonException(CommonErrorCodes.ERR_CPS_GENERAL_ERROR,
                "Document  Error");
            }

            if (IsDeleted)  //deleted node shall not be validated.
            {
                return;
            }

            if (!isValidating)
            {
                if ((ConValidAll != null) && !(this is BLProxyNode))//ValidAll may involve Proxy fields, and its raletionisp is not based on the field's real parent.
                {
                    (RecSet as BLRecSet).ValidateProxyFieldUponEdit(null);
                }
                BeginValidating();
                try
                {
                    ValidCheck_RunValueSetter();

                    if (!IsValueChangedDuringValueSetter)
                    {
                        bool oldValidate = validateStatus;
                        bool newValidate = true;
                        bool byInternal = false; 

                        // List and reference fields run internal validation first and external
                        // only if it passes, and byInternal records that the internal stage
                        // failed. Other nodes run external validation first. When it passes they
                        // set byInternal and run the internal stage, so for them byInternal means
                        // the internal stage decided the result.
                        if ((this is IListField) || (this is IRefField))
                        {
                            //LStype and ref field will run internal firstly.
                            newValidate = ValidateConsInternal(this);
                            if (newValidate)
                            {
                                newValidate = ValidateConsExternal(this);
                            }
                            else
                            {
                                byInternal = true;
                            }
                        }
                        else
                        {
                            newValidate = ValidateConsExternal(this);
                            if (newValidate)
                            {
                                byInternal = true;
                                newValidate = ValidateConsInternal(this);
                            }
                        }

                        // The status is committed before the message so that RecordValidMessage
                        // compares the new status against oldValidate. When an exception
                        // interrupts the checks, the status keeps its previous value.
                        validateStatus = newValidate;
                        RecordValidMessage(oldValidate, byInternal);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.GetLogger("Core_Logger").Error(ex,
                        "BC3000, Validate error for {0}.", FullPath);
                    if (Document.IsTestMode)
                    {
                        throw new CommonException(CommonErrorCodes.ERR_CPS_GENERAL_ERROR, string.Format(CultureInfo.InvariantCulture, "Validate error. Constraint of '{0}' Error. InnerEx.Msg: '{1}'", FullPath, ex.Message), ex);
                    }
                }
                finally
                {
                    // EndValidating runs even after an error, so isValidating is cleared and later
                    // checks of this node are not blocked.
                    EndValidating();
                }
            }
        }

        /// <summary>
        /// Commits the message gathered during validation. An invalid node must have a message: in
        /// SetupDependency mode a missing one is only logged, otherwise it throws. A valid node has
        /// both messages cleared. With undo marking on, a change in status or in the message
        /// instance is recorded with the old and new values.
        /// </summary>
        internal void RecordValidMessage(bool oldValidate, bool byInternal)
        {
            CPSMessage oldError = _invalidError;
            CPSMessage newError = _tempInvalidError;
            
            if (!validateStatus)
            {
                if (newError == null)
                {
                    if (DocOperationMode == OperationMode.SetupDependency)
                    {
                        LogManager.GetLogger("Core_Logger").Error(
                            string.Format(CultureInfo.InvariantCulture,
                                "[Error Code Checking CA2038],   Node invalid but without Error Code{0} by internal: {1}",
                                FullRelPath, byInternal));
                    }
                    else
                    {
                        throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR,
                            string.Format(CultureInfo.InvariantCulture,
                                "[Error Code Checking CA2038 - New],   Node invalid but without Error Code{0}, by {1}",
                                FullRelPath, byInternal));
                    }
                }
                // The temporary message replaces the committed one even when it is null, which
                // happens only on the logged SetupDependency path.
                _invalidError = _tempInvalidError;
            }
            else
            {
                // CleanInvalidError only acts while isValidating is set; ValidCheck calls this
                // between BeginValidating and EndValidating, so both messages are cleared here.
                CleanInvalidError();
            }

            if (MarkForUndo)
            {
                if ((oldValidate != validateStatus) || (oldError != newError))
                {
                    DocumentHelper.RecordValidValue(this, oldValidate, validateStatus, oldError, newError);    
                }
            }
        }
        
       /// <summary>
       /// While the manager performs self-validation, only record sets run their value setters.
       /// Fields and records wait for a triggered check. The constraint manager's current trigger
       /// node decides, through ShallRunValueSetterDuringValidateCheck, whether the setter runs at
       /// all.
       /// </summary>
       private void ValidCheck_RunValueSetter()
       {
           if (ConManager.IsSelfValidating && !(this is IRecSet))
           {
               return;
           }

           //Validate Check based on reference relationship not dpenednece relationship...
            if (ShallRunValueSetterDuringValidateCheck(ConManager.CurTriggerNode))
            {
                if (this is IField)
                {
                    if ((this as IField).ConPassiveValueSetter != null)
                    {
                        DoFieldPassiveSetValue();
                    }
                }
                else if(this is IRecSet)
                {
                    if ((this as IRecSet).ConActiveValueSetter != null)
                    {
                        DoSetActiveValueSetter(ConManager.CurTriggerNode);
                    }
                }
                else if (this is IRecord)
                {
                    if ((this as IRecord).ConActiveValueSetter != null)
                    {
                        DoSetActiveValueSetter(ConManager.CurTriggerNode);
                    }
                }
            }
       }

        /// <summary>
        /// Sets the re-entrancy flag and clears the change flag at the start of each validation;
        /// the optional trace names the owning set, or "Root" when there is none.
        /// </summary>
        private void BeginValidating()
        {
            if (Document.LogUserInput)
            {
                LogManager.GetLogger("Core_Logger").Error(
                    string.Format(CultureInfo.InvariantCulture,
                        " <Code> Begin Validate(\"{0}.{1}\"); </Code>", RecSet == null ? "Root" : RecSet.Name, Name));
            }

            isValidating = true;
            IsValueChangedDuringValueSetter = false;
        }

        private void EndValidating()
        {
            isValidating = false;
            IsValueChangedDuringValueSetter = false;
        }

        #region dependence.

        /// <summary>
        /// Dependencies may only be added while a constraint is running, and a null node throws. A
        /// node depending on itself is ignored, so a constraint reading its own node never queues
        /// that node again.
        /// </summary>
        internal void AddDependency(BLNode dep)
        {
            if (dep == null)
            {
                throw new CommonException(CommonErrorCodes.ERR_CPS_GENERAL_ERROR, "Document error when add Dependency");
            }

            if (!IsNodesValidatingOngoing)
            {
                throw new CommonException(CommonErrorCodes.ERR_CPS_GENERAL_ERROR, "Document error when add  dpendency #2");
            }

            if (dep == this)
            {
                return;
            }

            AddDepInternal(dep);
        }

       /// <summary>
       /// Adds dep to this node's dependList, creating it on first use. When the running constraint
       /// is a passive or active value setter, this node is also recorded in dep's vtDependList, so
       /// a later change of this node reruns dep's setter.
       /// </summary>
       internal void AddDepInternal(BLNode dep)
       {
           string checkProperty = ConManager.LastConsMethodInfoCheckProperty;
           if (checkProperty == Attri.PassiveValueSetter || checkProperty == Attri.ActiveValueSetter)
           {
               dep.AddValueSetterSensitiveNode(this);
           }

           if (dependList == null)
           {
               dependList = new BLNodeList();
           }

           // The list object itself is the lock. ClearDependency nulls the field inside the same
           // lock, so the next AddDepInternal creates a fresh list.
           lock (dependList)
           {
               dependList.AddNode(dep);
           }

       }

       /// <summary>
       /// Creates vtDependList lazily and appends under its own lock; BLNodeList decides whether a
       /// repeated node is stored again.
       /// </summary>
       public void AddValueSetterSensitiveNode(BLNode triggerNode)
        {
            if (vtDependList == null)
            {
                vtDependList = new BLNodeList();
            }

            lock (vtDependList)
            {
                vtDependList.AddNode(triggerNode);
            }
        }

        /// <summary>
        /// Only used in valid check.
        /// </summary>
        public bool IfTriggerInValueSetterDepNode(INode depNode)
        {
            if (vtDependList == null)
            {
                return false;
            }

            return vtDependList.Contain(depNode as BLNode);
        }
        /// <summary>
        /// Queues every dependent node for checking, passing this node as the trigger. The lock is
        /// held for the whole loop, so the list cannot change while WillValidCheck is called.
        /// Nothing happens without dependents or without a document.
        /// </summary>
        internal void TriggerDependency()
        {
            if (dependList == null || ConManager == null)
            {
                return;
            }

            lock (dependList)
            {
                foreach (BLNode node in dependList)
                {
                    ConManager.WillValidCheck(node, this);
                }
            }
        }

        /// <summary>
        /// Only dependList is dropped; vtDependList and the entries other nodes hold for this node
        /// are kept.
        /// </summary>
        public void ClearDependency()
        {
            if (dependList == null)
            {
                return;
            }

            lock (dependList)
            {
                dependList = null;
            }
        }

        public void DisableDepReg()
        {
            ConManager.DisableDepReg();
        }

        public void EnableDepReg()
        {
            ConManager.EnableDepReg();
        }

        internal bool IsDisableDepReg
        {
            get
            {
                return ConManager.IsDisableDepReg;
            }
        }

        /// <summary>
        /// Returns a copy taken under the lock, or a new empty list, so callers never see or change
        /// the live dependency list.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public List<INode> DependList
        {
            get
            {
                if (dependList == null)
                {
                    return new List<INode>();
                }

                lock (dependList)
                {
                    List<INode> ret = new List<INode>(dependList);
                    return ret;
                }
            }
        }

        internal BLNode CurrentValidatingObj
        {
            get
            {
                if (_documentBase == null)
                {
                    return null;
                }
                return DocumentHelper.ConstraintManager.CurrentObj;
            } 
        }

        /// <summary>
        /// True only when the node is attached, the document has a constraint manager and a
        /// constraint is currently running; AddDependency and the Valid checks use it.
        /// </summary>
        internal bool IsNodesValidatingOngoing
        {
            get
            {
                if (_documentBase == null)
                {
                    return false;
                }

                if (DocumentHelper.ConstraintManager == null)
                {
                    return false;
                }

                return DocumentHelper.ConstraintManager.IsConstraintRunning;
            }
        }

        internal void CheckConstraints()
        {
            if (_documentBase == null)
            {
                return;
            }

            DocumentHelper.ConstraintManager.CheckConstraints();
        }
        #endregion
        #endregion
        #endregion InternalConstraint

        #region API
        #region valueSetter
        /// <summary>
        /// Uses the single-constraint lookup, which throws when more than one ValidAll constraint
        /// applies to a non-default node.
        /// </summary>
        public ConsMethodInfo ConValidAll
        {
            get { return RetrieveSingleConsMethodInfo(Attri.VALID_AllInOne); }
        }

        /// <summary>
        /// When a ValidAll constraint is attached, the node's shared data is registered as a proxy
        /// field in its record set. The tag is the node's name, or "Record" for records, and
        /// ValidCheck later validates it through ValidateProxyFieldUponEdit.
        /// </summary>
        public void ValidateAllCons_Initialize()
        {
            if (ConValidAll != null)
            {
                string tag = Name;
                if (this is IRecord)
                {
                    tag = "Record";
                }

                (RecSet as BLRecSet).AddProxyFieldIntoStructure(_blNodeInternal, tag);  //ensure that it has put node into document.
            }
        }

        /// <summary>
        /// ConsChecking decides first whether this node may register, then the subclass hook does
        /// the registration; the base hook does nothing.
        /// </summary>
        public void RegisterChangeNotifier()
        {
            ConManager.ConsChecking.CheckIfAllowToRegisterForChange(this);

            RegisterForChangeInternal();
        }

        public virtual void RegisterForChangeInternal()
        {
        }

        #endregion
        #region InteractiveError

        /// <summary>
        /// Returns null while UIValid is true. Otherwise the UI message is preferred, then the
        /// committed validation message, and finally a generic error with no text.
        /// </summary>
        public CPSMessage InvalidError
        {
            get
            {
                if (!UIValid)
                {
                    if (_uiInvalidError != null)
                    {
                        return _uiInvalidError;
                    }

                    if (_invalidError != null)
                    {
                        return _invalidError;
                    }
                    return new CPSMessage(this, MessageLevel.CPSError, CPSErrorCodes.ERR_CPS_CONS_ERROR_NO_MSG);
                }
                return null;
            }
            internal set { _invalidError = value; }
        }

        /// <summary>
        /// Stores a message for the current validation only; it becomes visible after
        /// RecordValidMessage commits it. The level is MVOInapplicable when the current
        /// configuration does not use MVO and the node might be MVO-inapplicable, otherwise
        /// CPSError.
        /// </summary>
        public void SendInvalidError(CPSErrorCodes errorCodeID, params string[] parameters)
        {
            MessageLevel ml = MessageLevel.CPSError;
            if (!Document.IsCurConfiguationWiMVO && IsPotentialMVOInapplicable)
            {
                ml = MessageLevel.MVOInapplicable;
            }

            _tempInvalidError = new CPSMessage(this, ml, errorCodeID, parameters);
        }

        public void SendInvalidError(CPSErrorCodes errorCodeID)
        {
            MessageLevel ml = MessageLevel.CPSError;
            if (!Document.IsCurConfiguationWiMVO && IsPotentialMVOInapplicable)
            {
                ml = MessageLevel.MVOInapplicable;
            }

            _tempInvalidError = new CPSMessage(this, ml, errorCodeID);
        }

        /// <summary>
        /// Used by subclass internal validation; always at CPSError level and flagged as internal,
        /// replacing any message gathered earlier in the same validation.
        /// </summary>
        protected void SetInvalidErrorInternal(CPSErrorCodes errorCodeID, string[] parameters = null)
        {
            CPSMessage msg = null;
            if (parameters == null)
            {
                msg = new CPSMessage(this, MessageLevel.CPSError, errorCodeID);
            }
            else
            {
                msg = new CPSMessage(this, MessageLevel.CPSError, errorCodeID, parameters);
            }

            msg.IsInternalError = true;
            _tempInvalidError = msg;

        }

        /// <summary>
        /// Unlike SendInvalidError, the MVO downgrade here depends only on the caller's flag and
        /// the document's MVO state, not on the node's potential MVO properties.
        /// </summary>
        protected void SetInvalidErrorForSetInternal(CPSErrorCodes errorCodeID, bool checkMVO, string[] parameters = null)
        {
            CPSMessage msg = null;

            MessageLevel ml = MessageLevel.CPSError;
            if (checkMVO && !Document.IsCurConfiguationWiMVO)
            {
                ml = MessageLevel.MVOInapplicable;
            }

            if (parameters == null)
            {
                msg = new CPSMessage(this, ml, errorCodeID);
            }
            else
            {
                msg = new CPSMessage(this, ml, errorCodeID, parameters);
            }

            msg.IsInternalError = true;
            _tempInvalidError = msg;
        }
        
        /// <summary>
        /// Has no effect outside validation, so a call from other code cannot erase a committed
        /// message.
        /// </summary>
        public void CleanInvalidError()
        {
            if (isValidating)
            {
                _invalidError = null;
                _tempInvalidError = null;
            } 
        }

        /// <summary>
        /// ConsChecking must allow the message for the running constraint and property before it is
        /// created; volatile messages go to the document, unlike the concrete messages below that
        /// are registered per node.
        /// </summary>
        public void PostVolatileMessage(MessageLevel msgLevel, CPSErrorCodes msgCode)
        {
            ConManager.ConsChecking.CheckIfAllowToSendWarningMessage(this, ConManager.LastConsMethodInfo, ConManager.LastConsMethodInfoCheckProperty);
            CPSMessage errorMsg = new CPSMessage(this, msgLevel, msgCode);
            if (Document != null)
            {
                DocumentHelper.PostVolatileMessage(this, errorMsg);
            }
        }

        public void RegisterConcreteMessage(MessageLevel msgLevel, CPSErrorCodes msgCode)
        {
            ConManager.ConsChecking.CheckIfAllowToSendWarningMessage(this, ConManager.LastConsMethodInfo, ConManager.LastConsMethodInfoCheckProperty);
            CPSMessage errorMsg = new CPSMessage(this, msgLevel, msgCode); ;
            if (Document != null)
            {
                DocumentHelper.RegisterConcreteMessage(this, errorMsg);
            }
        }

        public void UnRegisterConcreteMessage()
        {
            ConManager.ConsChecking.CheckIfAllowToSendWarningMessage(this, ConManager.LastConsMethodInfo, ConManager.LastConsMethodInfoCheckProperty);

            if (Document != null)
            {
                DocumentHelper.UnRegisterConcreteMessage(this);
            }
        }

        #endregion

        #region Get struct
        /// <summary>
        /// Looks the name up through the parent's GetChild, so a node without a parent has no
        /// siblings.
        /// </summary>
        public INode GetSibling(string name)
        {
            if (parent != null)
            {
                return parent.GetChild(name);
            }

            return null;
        }

        public T GetSibling<T>(string name) where T : class, INode
        {
            T node = GetSibling(name) as T;
            return node;
        }

        /// <summary>
        /// Path relative to the configuration record. The root and a configuration record give "/".
        /// For deeper nodes BuildFullUsedName stops at the configuration record, so its ancestors
        /// are not part of the path.
        /// </summary>
        public string FullRelPath
        {
            get
            {
                if (IsConfigurationNode() || IsTheRootNode())
                {
                    return SpecialCharConstant.CHAR_SLASH.ToString();
                }

                StringBuilder fullPath = new StringBuilder();
                BuildFullUsedName(fullPath);
                return fullPath.ToString();
            }
        }
        /// <summary>
        /// Applies the constraint access check before returning the same value as FullPath.
        /// </summary>
        public string FullName
        {
            get
            {
                ConManager.ConsChecking.checkIfAccessFromConsMethod(this, ConManager.checkNode, ConManager.LastConsMethodInfo, "FullName");
                return FullPath;
            }
        }
        /// <summary>
        /// Absolute path from the root: "/" for the root itself, otherwise each ancestor adds its
        /// part through GetMyNameForPath, which in the base class is "/" and the Name.
        /// </summary>
        public string FullPath
        {
            get
            {
                if (IsTheRootNode())
                {
                    return SpecialCharConstant.CHAR_SLASH.ToString();
                }

                StringBuilder fullPath = new StringBuilder();
                BuildFullName(fullPath);
        return fullPath.ToString();
            }
        }

        /// <summary>
        /// Recurses up to the root before appending this node's part, so the parts appear from root
        /// to leaf. A node without a parent that is not the root is logged before the recursion.
        /// </summary>
        protected void BuildFullName(StringBuilder builder)
        {
            if (IsTheRootNode())
            {
                return;
            }

            if (parent == null)
            {
                LogManager.GetLogger("Core_Logger").Error(
                    string.Format(CultureInfo.InvariantCulture,
                    "[DocChecking],  document is null, but it will access full document", new object[] { }));
            }
            parent.BuildFullName(builder);
            GetMyNameForPath(builder);
        }

        /// <summary>
        /// Same recursion as BuildFullName, but it also stops at a configuration node.
        /// </summary>
        protected void BuildFullUsedName(StringBuilder builder)
        {
            if (IsConfigurationNode() || (this.IsTheRootNode()))
            {
                return;
            }

            if (parent == null)
            {
                StackTrace st= new StackTrace(true);
                LogManager.GetLogger("Core_Logger").Error(
                    string.Format(CultureInfo.InvariantCulture,
                    "[DocChecking], document is null, but it will access full document -{0}", st.ToString()));
            }
            parent.BuildFullUsedName(builder);
            GetMyNameForPath(builder);
        }

        public ISet GetSet(string path)
        {
            return GetNode(path) as ISet;
        }

        public IField GetField(string path)
        {
            return GetNode(path) as IField;
        }

        public T GetField<T>(string path) where T : class,IField
        {
            T field = GetNode(path) as T;
            return field;
        }
        /// <summary>
        /// Resolves absolute or relative paths. "/" alone returns the root, and any other input
        /// that splits into no parts returns null. An absolute path starts walking at the root, a
        /// relative one at this node. For example "../Bands[2]/Freq" becomes the parts "..",
        /// "Bands", "2", "Freq".
        /// </summary>
        public INode GetNode(string path)
        {
            Queue<string> paths = SplitPath(path);

            if (paths.Count <= 0)
            {
                if (path.Trim() == SpecialCharConstant.CHAR_SLASH.ToString())
                {
                    return GetTheRoot();
                }
                return null;
            }

            if (PathUtil.IsAbsPath(path))
            {
                return GetTheRoot().GoToNextNode(paths);
            }
            return GoToNextNode(paths);
        }

        /// <summary>
        /// Walks the queue part by part like GoToNextNode and casts the final node to IRecSet, so a
        /// path ending at a field or record gives null.
        /// </summary>
        private IRecSet GetNextPathforRecSet(Queue<string> paths)
        {
            BLNode node = GetNextPathNode(paths);
            if (node == null)
            {
                return null;
            }

            if (paths.Count == 0)
            {
                return node as IRecSet;
            }

            return node.GetNextPathforRecSet(paths);
        }

        private BLNode GetNextPathNode(Queue<string> paths)
        {
            string p = paths.Dequeue();
            BLNode node = this;
            if (p == ".." )
            {
                node = parent;
            }
            else if (p != ".")
            {
                node = node.GoToNextNodeByName(p);
            }
            return node;
        }

        /// <summary>
        /// Consumes one part per level. ".." moves to the parent and "." stays, while any other
        /// part is resolved by the subclass's GoToNextNodeByName, which returns null in the base
        /// class. A part that finds nothing, including ".." at a parentless node, ends the walk
        /// with null.
        /// </summary>
        private BLNode GoToNextNode(Queue<string> paths)
        {
            string p = paths.Dequeue();
            BLNode node = this;
            if(p == "..")
            {
                node = parent;
            }
            else if (p != ".")
            {
                node = node.GoToNextNodeByName(p);
            }

            if (node == null)
            {
                return null;
            }

            if (paths.Count == 0)
            {
                return node;
            }

            return node.GoToNextNode(paths);
        }

        /// <summary>
        /// Index brackets become path separators: "[" turns into "/" and "]" is removed, then empty
        /// parts are dropped. For example "Set[3]/F" becomes "Set", "3", "F", and leading, trailing
        /// or doubled slashes add nothing.
        /// </summary>
        public static Queue<string> SplitPath(string path)
        {
            path = path.Replace('[', '/');
            path = path.Replace(String.Empty + "]", String.Empty);
            string[] pathNodes = path.Split('/');
            Queue<string> paths = new Queue<string>();
            foreach (string p in pathNodes)
            {
                if (!String.IsNullOrEmpty(p))
                {
                    paths.Enqueue(p);
                }
            }
            return paths;
        }

        #endregion

        #region Structure Property
        public string Name
        {
            get { return _blNodeInternal._Name; }
            set { _blNodeInternal._Name = value; }
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        public string UIName
        {
            get { return _blNodeInternal._UIName; }
            set { _blNodeInternal._UIName = value; }
        }

        /// <summary>
        /// A tiered-out node, or one not used in the current document, is never applicable. Fields
        /// first try their weak-type constraint, whose proxyValid result is inverted. If that
        /// leaves the value true, the Applicable constraints run in AND. The stored flag is used
        /// only when no constraint ran.
        /// </summary>
        public bool Applicable
        {
            get
            {
                if (TieredOut)
                {
                    return false;
                }

                if (!IsCurDocumentUsed)
                {
                    return false;
                }

                bool calld = false;
                bool returnValue = true;


                if  (this is IField)
                {
                    bool proxyValid = false;
                    if  ((this as IFieldHelper).CallWeakTypeConsIfHas(ref proxyValid))
                    {
                        calld = true;
                        returnValue = !proxyValid;
                    }
                }

                
                    // Each read of ConApplicable rebuilds the filtered list, so it is computed up
                    // to three times here. The AND run is skipped when the weak-type step already
                    // produced false.
                    if (returnValue && ConApplicable != null &&
                    ConApplicable.Count > 0 &&
                    CallConstraintSetPerAndRelationship(ConApplicable, Attri.APPLICABLE, ref returnValue,
                        ConstraintLevel.Root))
                    {
                        calld = true;
                    }
                

                if (calld)
                {
                    return returnValue;
                }

                return _blNodeInternal._Applicable;
            }
            set
            {
                _blNodeInternal._Applicable = value;
            }
        }

        public bool IsVirtualOrRadioSpecific
        {
            get { return IsVirtual || IsRadioSpecific; }
        }

        /// <summary>
        /// A record set is also virtual when its nature type is Virtual, even if its stored flag is
        /// false.
        /// </summary>
        public bool IsVirtual
        {
            get {
                if (this is IRecSet)
                {
                    return _blNodeInternal._IsVirtual || ((this as IRecSet).RecSetNatureType ==NatureType.Virtual);
                }

                return _blNodeInternal._IsVirtual; 
            }
            set { _blNodeInternal._IsVirtual = value; }
        }

        public bool IsRadioSpecific
        {
            get { return _blNodeInternal._IsRadioSpecific; }
            set { _blNodeInternal._IsRadioSpecific = value; }
        }

        public ProductFamily ResideProductFamily
        {
            get { return _blNodeInternal._UsedProductFamily; }
            set { _blNodeInternal._UsedProductFamily = value; }
        }

        /// <summary>
        /// True when the node itself is tiered out or PropertyUtility reports its record set as
        /// tiered out.
        /// </summary>
        public bool IsTieredOutFromTopSet
        {
            get
            {
                return TieredOut || PropertyUtility.GetTieredOutPropertyFromRecSet(this);
            }
        }

        /// <summary>
        /// All Applicable constraints for this node's record position and product version, sorted
        /// by level; they are combined in AND by the Applicable getter.
        /// </summary>
        [Constraint(Attri.APPLICABLE)]
        public IList<ConsMethodInfo> ConApplicable
        {
            get { return RetrieveMulitpleConsMethodInfo(Attri.APPLICABLE); }
        }

        /// <summary>
        /// Uses the single-choice selection, so at most one PackPBAUsed constraint is used, chosen
        /// by product version and document mode.
        /// </summary>
        [Constraint(Attri.PackPBAUsed)]
        public ConsMethodInfo ConPackPBAUsed
        {
            get { return RetrieveSingleConsMethodFromMultiplePerDataContext(Attri.PackPBAUsed); }
        }

        [Constraint(Attri.VISIBLE)]
        public IList<ConsMethodInfo> ConVisible
        {
            get { return RetrieveMulitpleConsMethodInfo(Attri.VISIBLE); }
        }


        [Constraint(Attri.VALID)]
        public IList<ConsMethodInfo> ConValid
        {
            get { return RetrieveMulitpleConsMethodInfo(Attri.VALID); }
        }

        /// <summary>
        /// Reads the raw constraint index, without filtering by record position or version. The
        /// node is potentially MVO-inapplicable if any Applicable constraint is at MVORecord level
        /// or higher, or has a CP-version-sensitive section. In CPS mode it also counts when a
        /// section names a specific product that differs from ResideProductFamily with the bit of
        /// value 8 cleared.
        /// </summary>
        internal bool CheckIfHasMVOApplicableCons()
        {
            if (_blNodeInternal._ConsData == null)
            {
                return false;
            }

            List<ConsMethodInfo> lst = null;
            _blNodeInternal._consDataHighPerformance.TryGetValue(Attri.APPLICABLE, out lst);
            if ((lst == null) || (lst.Count == 0))
            {
                return false;
            }

            foreach (var info in lst)
            {
                if (info.ConstraintLevel >= ConstraintLevel.MVORecord)
                {
                    return true;
                }

                if ((info.LstProductCPVersion != null) && (info.LstProductCPVersion.Count > 0))
                {
                    foreach (ProductCPVersionSection ver in info.LstProductCPVersion)
                    {
                        if (ver.IsCPVersionSensitive)
                        {
                            return true;
                        }

                        if (Document.DocMode == DocMode.CPS)
                        {
                                if (
                            (ver.Product != ProductFamily.All)
                            &&
                            ((int)ver.Product != ((int)ResideProductFamily & ~8))
                            )
                                {
                                    return true;   
                                }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the constraints for an attribute at this node's record position. The position is
        /// the record number of the owning record, or of the node itself for a record, and -1
        /// otherwise. Entries for any position (-1) or this position that pass the version check
        /// are kept and sorted by level. The default record gets all of them.
        /// </summary>
        public IList<ConsMethodInfo> RetrieveMulitpleConsMethodInfo(string attr)
        {
            if (_blNodeInternal._ConsData == null)
            {
                return null;
            }
            int curPos = -1; 
            if (parent is IRecord)
            {
                curPos = ((parent as BLRecord)._recNum);
            }
            else if (this is IRecord)
            {
                curPos = ((this as BLRecord)._recNum);
            } 

            List<ConsMethodInfo> conlst = null;
            _blNodeInternal._consDataHighPerformance.TryGetValue(attr, out conlst);
            if (conlst != null)
            {
                conlst = conlst.Where(item => ((item.RecordPos == -1 || item.RecordPos == curPos) && IfProductLineVersionAllowed(item))).OrderBy(t => t.ConstraintLevel).ToList();
            }
           

            if ((conlst == null) || (conlst.Count == 0))
            {
                return null;
            }

            if (IsDefaultNode)
            {
                return conlst;
            }

            // Position-specific entries override the general ones level by level. For example,
            // with general A (Record level), position-2 B (Record level) and general C above
            // Record, record 2 gets [B, C]: B replaces A, while C is added because B covers no
            // higher level. If no position-specific entry exists, the general list is used
            // unchanged.
            var result = conlst.Where(item => item.RecordPos == curPos).ToList();
            if (result.Count == 0)
            {
                return conlst;
            }
            var bRecordConsExsit = false;
            var bRecsetOrHigherConstraintExsit = false;

            foreach (var info in result)
            {
                if (info.ConstraintLevel <= ConstraintLevel.Record)
                {
                    bRecordConsExsit = true;
                }
                else
                {
                    bRecsetOrHigherConstraintExsit = true;
                }
            }

            if (!bRecsetOrHigherConstraintExsit)
            {
                result.AddRange(conlst.Where(item => item.ConstraintLevel > ConstraintLevel.Record).ToList());                
            }

            if (!bRecordConsExsit)
            {
                result.AddRange(conlst.Where(item => item.ConstraintLevel <= ConstraintLevel.Record).ToList());
            }
            result = result.OrderBy(item => item.ConstraintLevel).ToList();

            return result;
        }

        /// <summary>
        /// Returns the lowest-level entry. A non-default node with more than one applicable
        /// constraint throws, while the default record silently takes the first.
        /// </summary>
        internal ConsMethodInfo RetrieveSingleConsMethodInfo(string attr)
        {
            IList<ConsMethodInfo> lst = RetrieveMulitpleConsMethodInfo(attr);
            if ((lst == null) || (lst.Count == 0))
            {
                return null;
            }

            if ((lst.Count > 1) && (!IsDefaultNode))
            {
                throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR, string
                    .Format(CultureInfo.InvariantCulture, "[ConsChecking-BC1001] {0} attach {1} has multiple runtime constraints", FullRelPath, attr));
            }

            return lst[0];
        }


        /// <summary>
        /// A record is default when it is its set's DefRecord. Another node is default when its
        /// parent record is the DefRecord of its record set. A node whose parent is not a record is
        /// never default.
        /// </summary>
        public bool IsDefaultNode
        {
            get
            {
                if (this is IRecord)
                {
                    if (this == (parent as BLRecSet).DefRecord)
                    {
                        return true;
                    }
                    return false;
                }

                if (!(parent is IRecord))
                {
                    return false;
                }

                    if (parent == (RecSet as BLRecSet).DefRecord)
                    {
                        return true;
                    }
                    return false;
                
            }
        }

        /// <summary>
        /// The setter appends to the per-attribute index rather than rebuilding it, so assigning
        /// the same data twice lists each constraint twice. Having a passive or active value setter
        /// marks the node trigger-sensitive, and nothing here clears that mark again.
        /// </summary>
        public IList<KeyValuePair<string, ConsMethodInfo>> ConsData
        {
            get
            {
                return _blNodeInternal._ConsData;
            }
            set
            {
                _blNodeInternal._ConsData = value;
                foreach (var item in _blNodeInternal._ConsData)
                {
                    if (!_blNodeInternal._consDataHighPerformance.ContainsKey(item.Key))
                    {
                        _blNodeInternal._consDataHighPerformance.Add(item.Key, new List<ConsMethodInfo>());
                    }
                    _blNodeInternal._consDataHighPerformance[item.Key].Add(item.Value);
                }

                if (_blNodeInternal._consDataHighPerformance.ContainsKey(Attri.PassiveValueSetter) ||
                    _blNodeInternal._consDataHighPerformance.ContainsKey(Attri.ActiveValueSetter))
                {
                    _blNodeInternal._bTriggerSensitive = true;
                }
            }
        }

        public bool TriggerSensitive
        {
            get { return _blNodeInternal._bTriggerSensitive; }
        }

        public List<string> SensitiveSet
        {
            get { return _blNodeInternal.senstiveDepSet; }
            set { _blNodeInternal.senstiveDepSet = value; }
        }

        public bool PossibleFamilyTieredOut
        {
            get { return _blNodeInternal.PossibleFamilyTieredOut; }
            set { _blNodeInternal.PossibleFamilyTieredOut = value; }
        }

        public bool IsPotentialMVOStaticTieredOut
        {
            get { return _blNodeInternal.PossibleMVOStaticTieredOut; }
            set { _blNodeInternal.PossibleMVOStaticTieredOut = value; }

        }

        /// <summary>
        /// True when the node is statically marked as possibly MVO tiered out, or when its
        /// Applicable constraints make it MVO-dependent.
        /// </summary>
        public bool IsPotentialMVOInapplicable
        {
            get
            {
                return IsPotentialMVOStaticTieredOut || IsPotentialMVOConsInapplicable;
            }
        }

        public bool IsPotentialMVOConsInapplicable
        {
            get
            {
                return CheckIfHasMVOApplicableCons();
            }
        }

        public bool PossibleMVOTieredOutOnlyByOptions
        {
            get { return _blNodeInternal.PossibleMVOTieredOutOnlyByOptions; }
            set { _blNodeInternal.PossibleMVOTieredOutOnlyByOptions = value; }
        }

        public string OriginalVersion
        {
            get { return _blNodeInternal._OriginalVersion; }
            set { _blNodeInternal._OriginalVersion = value; }
        }

        /// <summary>
        /// False when the stored PackPBAUsed flag is off. In Normal mode a PackPBAUsed constraint
        /// that actually runs decides. In every other case the node counts as used.
        /// </summary>
        public bool IsCurDocumentUsed
        {
            get
            {
                if (!_blNodeInternal._PackPBAUsed)
                {
                    return false;
                }

                if (ConPackPBAUsed != null && Document.DocMode == DocMode.Normal)
                {
                    bool value = true;
                    if (
                        CallConstraint(ConPackPBAUsed, Attri.PackPBAUsed, ref value,
                            ConstraintLevel.Root))
                    {
                        return value;
                    }
                }
                return true;
            }
            set
            {
                _blNodeInternal._PackPBAUsed = value;
            }
        }

        public bool IsPackPBAUsed
        {
            get
            {
                return _blNodeInternal._PackPBAUsed;
            }
        }

        public bool IsInheritedPBAUsed
        {
            get { return PropertyUtility.GetPackPBAPropertyFromRecSet(this); }
        }

        /// <summary>
        /// Visible only when every check passes: its own visibility, the stored PackPBAUsed flag,
        /// not tiered out through its record set, and static PBA use inherited from its record set.
        /// The checks run in this order and stop at the first failure.
        /// </summary>
        public bool UIVisible
        {
            get
            {
                if (!Visible)
                {
                    return false;
                }

                // Pack PBA Used
                if (!IsPackPBAUsed)
                {
                    return false;
                }

                // tiered out
                bool tieredOut = PropertyUtility.GetTieredOutPropertyFromRecSet(this);

                if (tieredOut)
                {
                    return false;
                }

                // Static PBA Used
                bool staticPBAUsed = PropertyUtility.GetStaticPackPBAPropertyFromRecSet(this);

                if (!staticPBAUsed)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Reads the stored tiered-out flag of the found node, not the virtual TieredOut property;
        /// a node that cannot be found counts as not tiered out.
        /// </summary>
        public bool GetStaticTieredOutPropetyOfNode(string setName, string nodeName)
        {
            INode node = FindNode(setName, nodeName);

            return (node != null && (node as BLNode)._blNodeInternal._TieredOut);
        }

        public bool Exists(string setName, string nodeName)
        {
            INode node = FindNode(setName, nodeName);

            return (node != null);
        }

        /// <summary>
        /// The container set is this node if it is a record set with the requested name. Otherwise
        /// it is the record set found by visiting the document structure from the root. The node
        /// name is then searched only inside that set, and null comes back when either search
        /// fails.
        /// </summary>
        private INode FindNode(string setName, string nodeName)
        {
            IRecSet containerSet = null;
            if ((Name == setName) && (this is IRecSet))
            {
                containerSet = this as IRecSet;
            }
            else
            {
                using (FindRecsetVisitor findRecsetVisitor = new FindRecsetVisitor(setName))
                {
                    Document.Root.AcceptStructureOnly(findRecsetVisitor);
                    if (findRecsetVisitor.FoundRecset != null)
                    {
                        containerSet = findRecsetVisitor.FoundRecset;
                    }
                }

            }

            if (containerSet == null)
            {
                return null;
            }

            using (FindBLNodeVisitor findBlNodeVisitor = new FindBLNodeVisitor(nodeName))
            {
                containerSet.AcceptStructureOnly(findBlNodeVisitor);
                return findBlNodeVisitor.FoundNode;
            }
        }
        // start calling method in !and! relationship.
        protected bool CallConstraintSetPerAndRelationship<T>(IList<ConsMethodInfo> constrainLst, string propertyName, ref bool target, T param, ConstraintLevel level = ConstraintLevel.Root)
        {
            return CallConstraintAndRelationship(constrainLst, propertyName, ref target, level, param);
        }

        protected bool CallConstraintSetPerAndRelationship(IList<ConsMethodInfo> constrainLst, string propertyName, ref bool target, ConstraintLevel level = ConstraintLevel.Root)
        {
            return CallConstraintAndRelationship(constrainLst, propertyName, ref target, level, null);
        }

        /// <summary>
        /// Runs the list in AND: target starts true and the loop stops at the first constraint that
        /// returns false. The result is true if any constraint actually ran. For example,
        /// constraints returning true, false and true stop after the second, leaving target false
        /// and the result true. When the level is above the document's constraint level, nothing
        /// runs and target keeps its incoming value.
        /// </summary>
        private bool CallConstraintAndRelationship(IList<ConsMethodInfo> constrainList, string propertyName, ref bool target,
            ConstraintLevel level = ConstraintLevel.Root, object param = null)
        {
            bool result = false;
            if ((constrainList != null) && (level <= DocumentInternal.DocConstraintLevel))
            {
                object[] parameter = null;
                if (param != null)
                {
                    parameter = new object[] {param};
                }
                target = true;
                for (int i = 0; (i < constrainList.Count) && (target == true); ++i)
                {
                    result |= CallConstraint<bool>(constrainList[i], propertyName, ref target, level, parameter);
                }
            }

            return result;
        }

        protected bool CallConstraint<V>(ConsMethodInfo constraint, string propertyName, ref V target,
            ConstraintLevel level = ConstraintLevel.Root)
        {
            return CallConstraint<V>(constraint, propertyName, ref target, level, null);
        }

        protected bool CallConstraint<V>(ConsMethodInfo constraint, string propertyName, ref V target, object[] parameters,
            ConstraintLevel level = ConstraintLevel.Root)
        {
            return CallConstraint<V>(constraint, propertyName, ref target, level, parameters);
        }
        // <V> is the type of the property target
        private bool CallConstraint<V>(ConsMethodInfo constraint, string propertyName, ref V target,
                                        ConstraintLevel level, object[] parameters)
        {
            bool consRun = false;
            if (level <= DocumentInternal.DocConstraintLevel)
            {
                try
                {
                    if (CheckConstraintBeforeRunning(constraint, level, propertyName))
                    {
                        consRun = true;
                        try
                        {
                            EnterConstraintsRunning(constraint, propertyName);
                            object[] realParams = PrepareParameters(parameters);
                            // Reflection invokes the method on this node with the node also as
                            // first argument. Exceptions thrown inside it arrive wrapped in
                            // TargetInvocationException, so the logged message is the wrapper's.
                            object result = constraint.MethodInfo.Invoke(this, realParams);
                            // When the manager flags that the constraint logic touched MVO default
                            // fields, the result is discarded and the call reports that the
                            // constraint did not run, so callers fall back to stored values.
                            if (ConManager.FlagConsLogicAccessMVODefaultFields)
                            {
                                consRun = false;
                            }
                            else
                            {
                                target = (V)result;
                            }
                        }
                        finally
                        {
                            ExitCostraintRunning(constraint);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (constraint != null)
                    {
                        string consName = constraint.MethodInfo.Name.ToString();
                        LogManager.GetLogger("Core_Logger").Error(ex,
                            "BC2014 {0}:{1}, error", FullRelPath, consName);
                        if (Document.IsTestMode)
                        {
                            throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR,
                                string.Format(CultureInfo.InvariantCulture,
                                    "Constraint '{0}' of '{1}' Error. InnerEx.Msg: '{2}'", consName, FullPath,
                                    ex.Message), ex);
                        }
                    }
                    else if (Document.IsTestMode)
                    {
                        string message = string.Format(CultureInfo.InvariantCulture,
                           "Try executing Constraint of '{0}' Error. InnerEx.Msg: '{1}'", FullPath, ex.Message);
                        throw new CommonException(CommonErrorCodes.ERR_BLL_CONSTRAINTS_ERROR, message, ex);
                    }
                }
            }
            return consRun;
        }
        
        /// <summary>
        /// The first argument is always this node, and any extra arguments follow it. Only when
        /// extra arguments exist does a proxy node pass its AssociateSet instead of itself. For
        /// example DoSetActiveValueSetter's [triggerNode] becomes [this, triggerNode].
        /// </summary>
        private object[] PrepareParameters(object[] parameters = null)
        {
            int paramNum = parameters == null ? 0 : parameters.Length;
            object[] realParams = new object[paramNum + 1];
            realParams[0] = this;
            if (paramNum > 0)
            {
                BLProxyNode proxyObj = this as BLProxyNode;
                if (proxyObj != null)
                {
                    realParams[0] = proxyObj.AssociateSet;
                }
                parameters.CopyTo(realParams, 1);
            }
            return realParams;
        }
        #endregion

        #region API of Get Up Level set.

        /// <summary>
        /// The access check runs before the lookup so that only permitted constraint methods can
        /// reach top-level sets by name.
        /// </summary>
        public IRecSet GetRecSetOfTopLevel(string setName)
        {
            ConManager.ConsChecking.CheckIfAllowToAccessTopRecSet(this, setName);
            return GetTopRecSetOfCurrentDocument(setName);
        }

        /// <summary>
        /// "Radios" returns the document's current radio. Other names must refer to a virtual or
        /// radio-specific top-level set, whose first record is returned, or null when the set is
        /// empty.
        /// </summary>
        public IRecord GetRadioIdentityModelOptionRecord(string setName)
        {
            IRecord node = null;
            if (setName == "Radios")
            {
                node = Document.CurRadio;
            }
            else
            {
                IRecSet set = GetTopRecSetOfCurrentDocument(setName);
                if ((set != null) && (set.IsVirtualOrRadioSpecific))
                {
                    node = (set.TotalNum > 0) ? set[0] : null;
                }
            }

            return node;
        }

        /// <summary>
        /// The configuration set "Configs" is refused with an exception. A null or empty name gives
        /// null without asking the document.
        /// </summary>
        public IRecSet GetTopRecSetOfCurrentDocument(string setName)
        {
            if (setName == "Configs")
            {
                throw new CommonException(CommonErrorCodes.ERR_BLL_DOC_ELEM_NOTFOUND, "shall not use this to retreive configurations or radios");
            }

            IRecSet set = string.IsNullOrEmpty(setName) ? null : DocumentHelper.GetTopRecSet(setName);

            return set;
        }

        /// <summary>
        /// The path is checked by ConsChecking first and then resolved by GetSet from this node, so
        /// relative paths start here.
        /// </summary>
        public IRecSet GetRecSetByAbsOrRelPath(string path)
        {
            ConManager.ConsChecking.CheckIfAllowToAccessRecSetByAbsPath(this, path);

            return GetSet(path) as IRecSet;
        }

        /// <summary>
        /// Records resolve the name from themselves, while other nodes resolve it from their
        /// parent.
        /// </summary>
        public IRecSet GetRecSetFromSelf(string setName)
        {
            if (!(this is IRecord))
            {
                return parent.GetSet(setName) as IRecSet;
            }

            return GetSet(setName) as IRecSet;
        }
        #endregion

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1305:SpecifyIFormatProvider")]
        public virtual bool IsTheRootNode()
        {
            return false;
        }

        #region InternalMethod
        protected virtual BLNode GoToNextNodeByName(string name)
        {
            return null;
        }

        /// <summary>
        /// Adds this node's part of a path; subclasses may override it to write their own form,
        /// which both path builders use.
        /// </summary>
        public virtual void GetMyNameForPath(StringBuilder builder)
        {
            builder.Append(SpecialCharConstant.CHAR_SLASH).Append(Name);
        }


        /// <summary>
        /// Reading Valid applies all of its access checks, so building this dictionary throws in
        /// construct mode or while checks are pending outside a constraint run.
        /// </summary>
        public virtual IDictionary<string, object> ComparablePropertyInfo()
        {
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add(Attri.VALID, Valid);

            return properties;
        }

        #endregion

        #endregion API

        #region Construct
        /// <summary>
        /// Only the name is set; the node has no parent or document until it is added to the tree.
        /// </summary>
        public BLNode(string name)
        {
            Name = name;
        }
        #endregion
        #region internal structural method.
        /// <summary>
        /// Base internal validation accepts every node; subclasses replace it with their own
        /// structural checks.
        /// </summary>
        public virtual bool ValidateConsInternal(INode self)
        {
            return true;
        }

        /// <summary>
        /// Runs the Valid constraints in AND. Without constraints, or when none of them actually
        /// ran, the node counts as valid.
        /// </summary>
        public virtual bool ValidateConsExternal(INode self)
        {
            bool result = true;
            IList<ConsMethodInfo> conLst = ConValid;
            if ((conLst != null) && (conLst.Count > 0))
            {
                bool target = true;
                if (CallConstraintSetPerAndRelationship(conLst, Attri.VALID, ref target))
                {
                    result = target;
                }
                else
                {
                    result = true; // by default is true.
                }
            }

            return result;
        }

        /// <summary>
        /// True only for an attached node whose document asks for undo recording;
        /// RecordValidMessage reads it to decide whether validity changes are recorded.
        /// </summary>
        internal virtual bool MarkForUndo //if the node is just validated.
        {
            get { return (_documentBase != null) && DocumentHelper.MarkForUndo; }
        }

        #endregion

        #region  basic virtual method/protected  method.

        /// <summary>
        /// Same decision order as Applicable but without the document-usage check: a tiered-out
        /// node is hidden, then the weak-type constraint and the Visible constraints in AND, with
        /// the stored flag as fallback when none ran.
        /// </summary>
        public virtual bool Visible
        {
            get {
                if (TieredOut)
                {
                    return false;
                }

                bool calld = false;
                bool returnValue = true;


                if (this is IField)
                {
                    bool proxyValid = false;
                    if ((this as IFieldHelper).CallWeakTypeConsIfHas(ref proxyValid))
                    {
                        calld  =true;
                        returnValue = !proxyValid;
                    }
                }


                if (returnValue && ConVisible != null && ConVisible.Count > 0 && CallConstraintSetPerAndRelationship(ConVisible, Attri.VISIBLE, ref returnValue, ConstraintLevel.Root))
                {
                    calld = true;
                }
               

                if (calld)
                {
                    return returnValue;
                }

                return _blNodeInternal._Visible;
            }
            set
            {
                _blNodeInternal._Visible = value;
            }
        }

        public virtual bool TieredOut
        {
            get
            {
                return _blNodeInternal._TieredOut;
            }
            set
            {
                _blNodeInternal._TieredOut = value;
            }
        }

        /// <summary>
        /// The child is expected to be a BLNode; the Parent setter also gives it this node's
        /// document when one is attached.
        /// </summary>
        public virtual void AddChild(INode child)
        {
            (child as BLNode).Parent = this;
        }


        public virtual void Accept(Visitor v)
        {
        }

        /// <summary>
        /// By default a structure-only visit is the same as a full visit; subclasses that also hold
        /// data override it.
        /// </summary>
        public virtual void AcceptStructureOnly(Visitor v)
        {
            Accept(v);
        }

        public virtual void AcceptFromLeaf2Top(Visitor v)
        {
        }
        #endregion
        #region INodeHelper Members
        /// <summary>
        /// Sorts by name with ordinal, case-sensitive comparison, so "a" sorts after "Z".
        /// </summary>
        public int CompareTo(BLNode other)
        {
            return string.Compare(Name, other.Name, StringComparison.Ordinal);
        }

        /// <summary>
        /// The clone is shallow. It shares _blNodeInternal, parent, document and message objects
        /// with the source. Dependency lists and readyForEdit are reset, so the copy builds its own
        /// dependencies and runs its first value setter again.
        /// </summary>
        public virtual object Clone()
        {
            BLNode newNode = (BLNode)MemberwiseClone();

            newNode.dependList = null;
            newNode.vtDependList = null;
            newNode.readyForEdit = false;

            return newNode;
        }

        internal virtual void Reset2InitStatus()
        {
        }

        internal void SetDocument(IBLDocument inputDoc)
        {
            _documentBase = inputDoc;
        }

        /// <summary>
        /// A node without a document counts as under construction, which covers a root that is
        /// built before its document exists.
        /// </summary>
        public bool IsInConstructMode
        {
            get
            {
                // the case that rootnode is constructed first.
                if (_documentBase == null)
                {
                    return true;
                }

                return DocumentHelper.IsInConstruct;
            }
        }


        /// <summary>
        /// Throws when the node has no document, so absolute paths and "/" cannot be resolved on an
        /// unattached node.
        /// </summary>
        private BLNode GetTheRoot()
        {
            if (_documentBase == null)
            {
                throw new CommonException(CommonErrorCodes.ERR_BLL_DOC_ISNULL, "Document Error");
            }
            return DocumentInternal.Root as BLNode;
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            // Call the virtual Dispose
            // method. Pass true in order
            // to free both managed and
            // unmanaged resources.
            Dispose(true);

            // This object is cleaned up, 
            // so you can remove the object 
            // from the finalization queue.
            GC.SuppressFinalize(this);
        }

        private bool disposed;
        public bool IsDisposed
        {
            get
            {
                return disposed;
            }
        }

        /// <summary>
        /// The dependency lists are emptied under their locks but kept, and a second call does
        /// nothing. The disposed flag is also set when called with false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Don't do anything if the 
            // component is already disposed.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                if(dependList != null)
                {
                    lock (dependList)
                    {
                        dependList.Clear();
                    }
                }
                if (vtDependList != null)
                {
                    lock (vtDependList)
                    {
                        vtDependList.Clear();
                    }
                }
            }
            disposed = true;
        }
        #endregion

        #region UI Comparison
        /// <summary>
        /// Appends the given set names, keeping duplicates; the list is created on first use and
        /// stored in the shared node data.
        /// </summary>
        public void AddSensitiveSet(IList<string> depSet)
        {
            if (SensitiveSet == null)
            {
                SensitiveSet = new List<string>();
            }

            SensitiveSet.AddRange(depSet);
        }
        #endregion


        /// <summary>
        /// Requires the concrete BLDocument class; a document that only implements IBLDocument is
        /// rejected like a missing one.
        /// </summary>
        private void CheckIfDocumentReady()
        {
            if (!(_documentBase is BLDocument))
            {
                throw new CommonException(CommonErrorCodes.ERR_CPS_GENERAL_ERROR,
                "Document Error, that try to access document before adding to document");
            }
        }

        #region exposed APIs to UI
        /// <summary>
        /// Begins a UI action. If checks are already suspended it returns false, so that an outer
        /// action keeps control. Otherwise pending checks are flushed first, unless a constraint is
        /// running, and checking is suspended. The returned value is meant to be passed to
        /// OperationalAction_End.
        /// </summary>
        public bool OperationalAction_Start()
        {
            bool suspendStatus = ConManager.IsSuspended;
            if (suspendStatus)
            {
                return false;
            }
            if (!IsNodesValidatingOngoing) 
            {
                CheckConstraints();
            }
            ConManager.Suspend();
            return true;
        }

        /// <summary>
        /// Resumes and flushes checks only when reStart is true. For example, a nested action whose
        /// Start returned false leaves checking suspended for the outer one to resume.
        /// </summary>
        public void OperationalAction_End(bool reStart)
        {
            if (reStart)
            {
                ConManager.Resume();
                if (!IsNodesValidatingOngoing)
                {
                    CheckConstraints();
                }
            }
        }

        #endregion
    }
}
