/*
 * Second part of BLDocument, covering set-path queries, restricted editing, a per-thread ownership
 * lock, tracking of newly invalid nodes, operation-mode changes and the undo/redo command history.
 * Changes enter the history through RecordCmd. It stamps each command with the current ModifyFlag
 * and OperationFlag, pushes it on the undo stack, runs it forward and empties the redo stack.
 * BeginAction raises both counters, so all commands recorded in one action share the same stamps.
 * Undo and Redo move whole groups between the stacks by CmdFlag, and UndoAction does so by
 * OperationFlag. EnterEditMode backs up the tree and validates it in validate-only mode, then
 * always ends in Edit mode with an empty history.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Core;
using BL.Core.Interface;
using BL.Utility;
using Interface = BL.Core.Interface;
using INTERNALDOC = BL.Core.IBLDocumentHelper;

using UTIL = Pritatro.CommonCPS.Server.Utilities;
using PCRFResMessageID = Pritatro.CommonCPS.Server.RFResourceRepository.RFResourceRepositoryResource.PCRFResourceRepositoryMessageID;
using RFResMessageID = Pritatro.CommonCPS.Server.RFResourceRepository.RFResourceRepositoryResource.PCRFResourceRepositoryMessageID;

namespace BL.Core
{
    public sealed partial class BLDocument
    {      
        # region Other Private Properties
        
        /// <summary>
        /// Cache filled on the first read of FieldPathMap by a FieldPathMapVisitor run over the
        /// root.
        /// </summary>
        private Dictionary<string, List<string>> fieldPathMap = null;
        #endregion

        #region IDocument Members

        /// <summary>
        /// Get the default referring path of a refer field.
        /// </summary>
        /// <returns>the default Referring path</returns>
        public string GetReferFieldDefaultReferPath(Interface.IRefField refField, string setType)
        {
            return this._docSetPath.GetReferFieldDefaultReferPath(refField, setType);
        }
        /// <summary>
        /// Update dic_SetPath's item, if this item exist, update, else add
        /// </summary>
        /// <param name="recSet"></param>
        public void UpdateDicSet(Interface.IRecSet recSet)
        {
            this._docSetPath.UpdateDicSet(recSet);
        }

        public void RemoveTopSetFromDicSet(string setTypeName)
        {
            this._docSetPath.RemoveTopSetFromDicSet(setTypeName);
        }

        public Interface.IRecSet GetTopRecSet(string setTypeName)
        {
            // Passes the root so the set-path manager can search the tree for the top-level set.
            return this._docSetPath.GetTopRecSet(this.Root, setTypeName);
        }

        public IList<Interface.IRecSet> GetEmbeddedSetFromTopRecord(Interface.IRecord topRecord, string setTypeName)
        {
            return this._docSetPath.GetEmbeddedSetFromTopRecord(topRecord, setTypeName);
        }

        public IList<Interface.IRecSet> GetSetCollectionInternal(Interface.INode rootNode, string setName)
        {
            return this._docSetPath.GetSetCollectionInternal(rootNode, setName);
        }
        
        /// <summary>
        /// Reset EmSet Pool's  Capacity To Recorded In Doc
        /// </summary>
        /// <param name="emSet"></param>
        public void ReCalCulateSpeEmSetCurrentPoolNumber(Interface.IRecSet emSet)
        {
            this._docSetPath.ReCalCulateSpeEmSetCurrentPoolNumber(emSet);
        }

        public IList<string> GeAlltEmSetstUnderParentSet(string setName)
        {
            return this._docSetPath.GeAlltEmSetstUnderParentSet(setName);
        }

        public bool IfEmbeddedSetNotFoundInDoc(string setName)
        {
            IList<Interface.IRecSet> nodes = this._docSetPath.GetSetCollectionInternal(this.Root, setName);
            // True when the lookup returns null, an empty collection, or only sets with zero
            // records; for example, instances holding 0 and 3 records give false.
            if (nodes == null || !nodes.Any() || !nodes.Any(emSet => emSet.TotalNum > 0))
            {
                return true;
            }
             
            return false;
        }

        public bool IfEmbeddedSetNotFoundInOtherTopSet(string setName,Interface.IRecord topRecord)
        {
            // Returns false only if some instance of the set holds records and sits under a
            // different top record than topRecord; empty instances and those under topRecord are
            // ignored. Example: an instance under topRecord with 2 records and one under another
            // record with 0 give true.
            IList<Interface.IRecSet> nodes = this._docSetPath.GetSetCollectionInternal(this.Root, setName);
            if (nodes == null || !nodes.Any())
            {
                return true;
            }
            foreach (var node in nodes)
            {
                // TopRecord is reached through a cast to BLNode and is compared with topRecord by
                // reference.
                if((node as Interface.IRecSet).TotalNum>0 && (node as BLNode).TopRecord != topRecord)
                {
                   return false;    
                }
            }
            return true;

        }

        /// <summary>
        /// Get Default Record Of Set in document
        /// </summary>
        /// <param name="setName"></param>
        /// <returns></returns>
        public Interface.IRecord GetDefaultRecordOfSet(string setName)
        {
            return this._docSetPath.GetDefaultRecordOfSet(this._rootNode, setName);
        }

        public void SetDefaultDynamicFieldToMVODefaultIfValueMatch()
        {
            // Both checks throw the same "calling sequence error": the document must be an MVO
            // configuration and already be in Edit mode.
            if (!this.IsCurConfiguationWiMVO)
            {
                throw new CommonException(CommonErrorCode.Unexpected, "calling sequence error");
            }

            if (this.OperationMode != OperationMode.Edit)
            {
                throw new CommonException(CommonErrorCode.Unexpected, "calling sequence error");
            }
            using (Visitor visitor = new SetMVODefaultVisitor())
            {
                this._rootNode.Accept(visitor);
            }
        }

        public void ResetToDefaultValueIfTieredOut()
        {           
            // Runs ResetToDefaultVisitor over the whole tree with no mode or MVO check, unlike the
            // MVO default method above.
            using (Visitor resetTieredOutVisitor = new ResetToDefaultVisitor())
            {
                this._rootNode.Accept(resetTieredOutVisitor);
            }
        }

        # endregion

        # region Interface Internal
        public string GetTopSetNameOfEmSet(string emSetType)
        {
            return this._docSetPath.GetTopSetNameOfEmSet(emSetType);
        }

        public string GetSetPathForTest(string setTypeName)
        {
            return this._docSetPath.GetSetPathForTest(setTypeName);
        }
        /// <summary>
        /// Return bool value that indicates whether a set is a EMBEDDED set by setTypeName.
        /// </summary>
        /// <param name="setTypeName"></param>
        /// <returns></returns>
        public bool IfSetIsEmbeddedSet(string setTypeName)
        {
            return this._docSetPath.IfSetIsEmbeddedSet(setTypeName);
        }

        #endregion

        # region Other properties

        /// <summary>
        /// Text is produced only for an MVO configuration. It has one line with the CP version,
        /// then one line per field of the VirtualRadioModel record using culture-insensitive
        /// values; otherwise the result is empty.
        /// </summary>
        public string GetBasicDocumentInformation()
        {
            StringBuilder info = new StringBuilder();
            if (this.IsCurConfiguationWiMVO)
            {
                info.AppendLine(string.Format(CultureInfo.InvariantCulture, "CP Version {0}", this.CPVersion));
                Interface.IRecord virtualRadio = this.Root.GetRadioIdentityModelOptionRecord("VirtualRadioModel");
                if (virtualRadio != null)
                {
                    foreach (var child in virtualRadio.Children)
                    {
                        if (child is Interface.IField)
                        {
                            Interface.IField fieldInstance = child as Interface.IField;
                            info.AppendLine(string.Format(CultureInfo.InvariantCulture, " Field: [{0}] Value: [{1}] ", fieldInstance.URIName(), fieldInstance.StrValueCultureInsensitive));
                        }
                    }
                }


            }
            return info.ToString();
        }

        public Dictionary<string, List<string>> FieldPathMap
        {
            get
            {
                // Built on the first read; later reads return the cached dictionary.
                if (fieldPathMap == null)
                {
                    using (FieldPathMapVisitor visitor = new FieldPathMapVisitor())
                    {
                        this.Root.Accept(visitor);
                        fieldPathMap = visitor.FieldPathMap;
                    }
                }
                return fieldPathMap;
            }
        }
        #endregion

        #region Lock unlock
        /// <summary>
        /// The lock is re-entrant per thread and owned by one thread at a time. The caller's thread
        /// id is added when the list is empty, the owner locking again returns at once, and any
        /// other thread gets MulitpleThreadGetLocked. Example: thread 5 locks twice and the list
        /// stays [5]; thread 7 then throws. No count is kept, so a single Unlock by thread 5
        /// releases the lock.
        /// </summary>
        public void Lock()
        {
            // The list itself serves as the monitor, so checks and updates from different threads
            // run one at a time.
            lock (lockFlagList)
            {
                Object tempFlag = GetUniqueLockIDOfCurrentThread();
                if (lockFlagList.Count > 0)
                {
                    if (!lockFlagList.Contains(tempFlag))
                    {
                        throw new CommonException(CommonErrorCode.MulitpleThreadGetLocked, "It has been locked by others");
                    }
                    else
                    {
                        return;
                    }
                }
                lockFlagList.Add(tempFlag);
            }
        }

        /// <summary>
        /// Removes the caller's id if it owns the lock; a call from any other thread leaves the
        /// lock unchanged.
        /// </summary>
        public void Unlock()
        {
            lock (lockFlagList)
            {
                Object tempFlag = GetUniqueLockIDOfCurrentThread();
                if (lockFlagList.Contains(tempFlag))
                {
                        lockFlagList.Remove(tempFlag);
                }
            }
        }
        public bool IsLocked
        {
            get
            {
                lock (lockFlagList)
                {
                    return lockFlagList.Count > 0;
                }
            }
        }
        /// <summary>
        /// Passes when nothing is locked or when the caller owns the lock; otherwise it throws
        /// MulitpleThreadGetLocked.
        /// </summary>
        public void CheckIfLockByOthers()
        {
            lock (lockFlagList)
            {
                if (lockFlagList.Count > 0)
                {
                    Object tempFlag = GetUniqueLockIDOfCurrentThread();
                    if (!lockFlagList.Contains(tempFlag))
                    {
                        throw new CommonException(CommonErrorCode.MulitpleThreadGetLocked, "Other thread is change value");
                    }
                }
            }
        }
        /// <summary>
        /// The int is boxed when stored in the ArrayList; Contains compares with Equals, so a newly
        /// boxed id with the same value matches.
        /// </summary>
        private int GetUniqueLockIDOfCurrentThread()
        {
            return Thread.CurrentThread.ManagedThreadId;
        }

        #endregion

        # region IDocumentHelper Members

        /// <summary>
        /// Starts restricted editing rooted at one node. Only one restricted edit can be active, so
        /// a second Begin of either kind throws NestedRestrictedEdit until an End method sets the
        /// list to null.
        /// </summary>
        public void BeginRestrictEdit(Interface.INode node)
        {
            if (resEditRootNodes == null)
            {
                this.resEditRootNodes = new List<Interface.INode>();
                this.resEditRootNodes.Add(node);
            }
            else
            {
                throw new CommonException(CommonErrorCode.NestedRestrictedEdit, "the document has been in restricted edit");
            }

        }

        /// <summary>
        /// Both End methods clear the same list, so either one ends restricted editing of both
        /// kinds.
        /// </summary>
        public void EndRestrictEdit()
        {
            this.resEditRootNodes = null;
        }

        /// <summary>
        /// Like BeginRestrictEdit, but registers one root for each named top-level set.
        /// </summary>
        public void BeginRestrictEditOnTopSets(List<string> setNames)
        {
            if (resEditRootNodes == null)
            {
                resEditRootNodes = new List<Interface.INode>();
                // A missing top set throws partway through, and restricted edit is left inactive.
                setNames.ForEach(s =>
                {
                    Interface.IRecSet set = this.Root.GetRecSetOfTopLevel(s);
                    if (set == null)
                    {
                        resEditRootNodes = null;
                        throw new CommonException(CommonErrorCode.NestedRestrictedEdit,
                            "the document do not contain top set: " + s);
                    }
                    resEditRootNodes.Add(set);
                });
            }
            else
            {
                throw new CommonException(CommonErrorCode.NestedRestrictedEdit,
                    "the document has been in restricted edit");
            }
        }

        public void EndRestrictEditOnTopSets()
        {
            this.resEditRootNodes = null;
        }

        /// <summary>
        /// Returns true when no restricted edit is active. Otherwise it walks from node up through
        /// Parent until it reaches null or the document root, and returns true as soon as node or
        /// an ancestor is a registered root. A node outside all roots throws instead of returning
        /// false. The walk stops before the document root, so registering the root itself never
        /// matches.
        /// </summary>
        public bool CheckIfSatisfyRestrictedEditRule(Interface.INode node)
        {
            if (resEditRootNodes == null)
            {
                return true;
            }
            Interface.INode tempNode = node;
            Interface.INode documentRoot = tempNode.Document.Root;
            while (tempNode != null && tempNode != documentRoot)
            {
                if (resEditRootNodes.Contains(tempNode))
                {
                    return true;
                }
                tempNode = tempNode.Parent;
            }
            throw new CommonException(CommonErrorCode.Unexpected, "not follow restricted rule");
        }


        public void NotifyNewEMSetExceedsMaxPoolNum(string setName)
        {
            // The set found by the set-path manager is reported as newly invalid; nothing happens
            // when none is found.
            Interface.IRecSet record = this._docSetPath.GetFirstRecordOfEmSet(this.Root, setName);
            if (record != null)
            {
                this.NotifyNewValidChangeNodes(record as BLNode, false);
            }
        }

        /// <summary>
        /// The call is ignored unless the Edit bit is set in the node's DocOperationMode. validate
        /// true removes the node from the tracked set; false adds it, unless more than 1024 nodes
        /// are already tracked. Example: at 1024 entries one more add is accepted, making 1025, and
        /// later adds are dropped until the set is cleared.
        /// </summary>
        public void NotifyNewValidChangeNodes(BLNode blNode, bool validate)
        {
            if ((blNode.DocOperationMode & OperationMode.Edit) != OperationMode.Edit)
            {
                return;
            }

            if (!validate && this.newInvalidNodes.Count > NewInvalidNodes_Threshold)
            {
                return;
            }

            if (validate)
            {
                if (this.newInvalidNodes.Contains(blNode))
                {
                    this.newInvalidNodes.Remove(blNode);
                }
            }
            else
            {
                if (!this.newInvalidNodes.Contains(blNode))
                {
                    this.newInvalidNodes.Add(blNode);
                }
                
            }
        }

        public bool CheckIfNewUIInvalidNodesNotificationComing()
        {
            // Requires Edit mode, otherwise it throws CallModeError.
            if (OperationMode != OperationMode.Edit)
            {
                throw new CommonException(CommonErrorCode.CallModeError, "Call mode Error");
            }

            // Constraints are checked first so that each tracked node's UIValid is current before
            // it is read.
            this.ConstraintManager.CheckConstraints();

            if (!this.newInvalidNodes.Any())
            {
                return false;
            }

            // Returns true when any tracked node is UI-invalid. The tracked set is cleared after
            // the scan, so each batch is reported once; with no tracked nodes the method returns
            // false without clearing.
            bool oldNodeUIInvalid = false;

            foreach (BLNode node in this.newInvalidNodes)
            {
                if (node.UIValid == false)
                {
                    oldNodeUIInvalid = true;
                }
            }

            this.newInvalidNodes.Clear();

            return oldNodeUIInvalid;
        }


        /// <summary>
        /// IsPacking
        /// </summary>
        public bool IsPacking
        {
            // Pack bit of OperationAddiMode; the setter sets or clears only that bit and leaves
            // the others alone, as the unpack, inhibit and test-mode properties below also do.
            get
            {
                return (this.OperationAddiMode & OperationAddiMode.AddiPack) == OperationAddiMode.AddiPack;
            }
            set
            {
                if (value == true)
                {
                    this.OperationAddiMode |= OperationAddiMode.AddiPack;
                }
                else
                {
                    this.OperationAddiMode &= ~OperationAddiMode.AddiPack;
                }
            }
        }
        /// <summary>
        /// IsUnpacking
        /// </summary>
        public bool IsUnpacking
        {
            get
            {
                return (this.OperationAddiMode & OperationAddiMode.AddiUnpack) == OperationAddiMode.AddiUnpack;
            }
            set
            {
                if (value == true)
                {
                    this.OperationAddiMode |= OperationAddiMode.AddiUnpack;
                }
                else
                {
                    this.OperationAddiMode &= ~OperationAddiMode.AddiUnpack;
                }
            }
        }

        /// <summary>
        /// Compares exactly with Edit, unlike NotifyNewValidChangeNodes, which tests the Edit bit
        /// with a mask.
        /// </summary>
        public bool IsEditMode
        {
            get
            {
                return this.OperationMode == OperationMode.Edit;
            }
        }

        public bool IsInConstruct
        {
            get
            {
                return this.OperationMode == OperationMode.Construct;
            }
        }

        public bool IsInEditSuspendMode
        {
            get
            {
                // The suspend bit is set by the EnterEditSuspendMode methods and cleared by the
                // Exit methods and by SetModifyFlag.
                return (this.OperationAddiMode & OperationAddiMode.AddiSuspend) == OperationAddiMode.AddiSuspend;
            }
        }

        public bool IsStatusThatShallNotVisitMVODynamic
        {
            get
            {
                return (this.OperationAddiMode & OperationAddiMode.AddiMVODynInhibit) == OperationAddiMode.AddiMVODynInhibit;
            }
            set
            {
                if (value == true)
                {
                    this.OperationAddiMode |= OperationAddiMode.AddiMVODynInhibit;
                }
                else
                {
                    this.OperationAddiMode &= ~OperationAddiMode.AddiMVODynInhibit;
                }
            }
        }

        public bool IsTestMode
        {
            get
            {
                return (this.OperationAddiMode & OperationAddiMode.AddiTestMode) == OperationAddiMode.AddiTestMode;
            }
            set
            {
                if (value == true)
                {
                    this.OperationAddiMode |= OperationAddiMode.AddiTestMode;
                }
                else
                {
                    this.OperationAddiMode &= ~OperationAddiMode.AddiTestMode;
                }
            }
        }

        public void EnterConstructMode()
        {
            // The steps run in order. The mode switches to Construct and constraints are disabled.
            // DisableUndoRedo then runs a constraint check and empties both stacks. Last,
            // ResetToBeginLoadVisitor runs over the root.
            this._operationMode = OperationMode.Construct;

            this.ConstraintManager.Disable();
            this.DisableUndoRedo();
            using (Visitor visitor = new ResetToBeginLoadVisitor())
            {
                this._rootNode.Accept(visitor);
            }
            return;
        }

        public void EnterEditMode(UnpackActions unpackActions)
        {
            // Unpack actions are accepted only for an MVO configuration. Entering Edit mode a
            // second time is logged as an error but still proceeds.
            if (unpackActions != UnpackActions.None && !this.IsCurConfiguationWiMVO)
            {
                throw new CommonException(CommonErrorCode.Unexpected, "Document Error");
            }
            if (this.IsEditMode)
            {
                LogManager.GetLogger("Core_Logger").Error(string.Format(CultureInfo.InvariantCulture, "Document has be in Edit Mode, but enter edit mode again"));
            }
            try
            {
                //ATT Category don't handle MVODynamic logic
                if (BL.Utility.GlobalConst.TestCategories != TestCategory.ATT)
                {
                    // Each unpack action is a separate bit; both steps are skipped for the ATT
                    // test category.
                    if ((unpackActions & UnpackActions.UnpackTieredOutValues) == UnpackActions.UnpackTieredOutValues)
                    {
                        this.ResetToDefaultValueIfTieredOut();
                    }

                    if ((unpackActions & UnpackActions.UnpackMVODynamicFields) == UnpackActions.UnpackMVODynamicFields)
                    {
                        this.SetDefaultDynamicFieldToMVODefaultIfValueMatch();
                    }
                }

                // The mode stays SetupDependency while backups and relationship scans run, before
                // the switch to Edit at the end.
                this._operationMode = OperationMode.SetupDependency;

                using (Visitor backOrderVisitor = new RecordOrderBackUpVisitor())
                {
                    this.Root.Accept(backOrderVisitor);
                }

                //Find new added records when the document has been entered edit mode last time.
                using (FindRecordRelationshipChangeVisitor newaddedVisitor = new FindRecordRelationshipChangeVisitor())
                {
                    this.Root.Accept(newaddedVisitor);
                    // The count is replaced only when new records are found; otherwise the earlier
                    // value stays.
                    if (newaddedVisitor.LstAddRecords != null && newaddedVisitor.LstAddRecords.Count > 0)
                    {
                        this.countOfNewRecordsWhenEnterEditMode = newaddedVisitor.LstAddRecords.Count;
                    }
                }

                using (Visitor backupVisitor = new SetStaticPBAUsedPropertyVisitor(this))
                {
                    this.Root.AcceptStructureOnly(backupVisitor);
                }
                this.ConstraintManager.Enable();
                //Just validate constraints, don't apply valuesetter, because configuration field's value might be overrode by valuesetter of radio
                this.ConstraintManager.ConsValidationMode = ValidationMode.ValidateOnly;
                this.ValidateAllNodes();
                this._operationMode = OperationMode.Edit;
                this.ConstraintManager.ConsValidationMode = ValidationMode.ValidateAndValueSetter;
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, unless IsTestMode is set, in which case they
                // propagate after the finally block.
                LogManager.GetLogger("Core_Logger").Error(ex, string.Format(CultureInfo.InvariantCulture, "[ConsChecking- BC2014] Check constraint error when loading"));
                if (this.IsTestMode)
                {
                    throw;
                }
            }
            finally
            {
                // Runs even after a failure. The document always leaves in Edit mode with value
                // setters on, an empty undo/redo history and undo enabled. Changes made while
                // loading therefore cannot be undone.
                this._operationMode = OperationMode.Edit;
                this.ConstraintManager.ConsValidationMode = ValidationMode.ValidateAndValueSetter;
                this.ClearUndoRedo();
                this.EnableUndoRedo();
                //if Entermode is called again, destory all cache and reslove new invalid Nodes again
                this.newInvalidNodes.Clear();
            }
        }

        /// <summary>
        /// Sets the suspend bit and suspends constraints in validate-only mode;
        /// ExitEditSuspendModeValidateOnly is the matching call.
        /// </summary>
        public void EnterEditSuspendModeValidateOnly()
        {
            this.OperationAddiMode |= OperationAddiMode.AddiSuspend;
            //validateonly constraint will be enabled when value changed.
            this.ConstraintManager.Suspend();
            this.ConstraintManager.ConsValidationMode = ValidationMode.ValidateOnly;
        }

        public void ExitEditSuspendModeValidateOnly()
        {
            this.OperationAddiMode &= ~OperationAddiMode.AddiSuspend;
            // Resumes and checks constraints; the finally block restores ValidateAndValueSetter
            // even when the check throws.
            this.ConstraintManager.Resume();
            try
            {
                this.ConstraintManager.CheckConstraints();
            }
            finally
            {
                this.ConstraintManager.ConsValidationMode = ValidationMode.ValidateAndValueSetter;
            }
        }


        public void EnterEditSuspendModeValidateAndValueSetter()
        {
            // The mode check comes after the suspend bit and the Suspend call, so when it throws,
            // both stay in effect until the exit method runs.
            this.OperationAddiMode |= OperationAddiMode.AddiSuspend;
            //validateonly constraint will be enabled when value changed.
            this.ConstraintManager.Suspend();
            if (this.ConstraintManager.ConsValidationMode != ValidationMode.ValidateAndValueSetter)
            {
                throw new CommonException(CommonErrorCode.Unexpected, "Document Error");
            }

        }


        public void ExitEditSuspendModeValidateAndValueSetter()
        {
            // Clears the bit, then resumes and checks constraints with the value setters still
            // enabled.
            this.OperationAddiMode &= ~OperationAddiMode.AddiSuspend;
            this.ConstraintManager.Resume();
            this.ConstraintManager.CheckConstraints();

        }
        #endregion

        # region Interface IOperation

        /// <summary>
        ///  undo stack.
        /// </summary>
        public Stack<Command> undoStack
        {
            // Created on demand, because Dispose sets the field to null.
            get
            {
                if (this._undoStack == null)
                {
                    this._undoStack = new Stack<Command>();
                }
                return this._undoStack;
            }
        }

        /// <summary>
        ///  redo stack
        /// </summary>
        public Stack<Command> redoStack
        {
            get
            {
                if (this._redoStack == null)
                {
                    this._redoStack = new Stack<Command>();
                }
                return this._redoStack;
            }
        }

        /// <summary>
        /// Counts modifications. SetModifyFlag and Redo add one and Undo subtracts one;
        /// UndoAllOperations and SetDocumentClean reset it to 0. TagCmdFlag copies it into each
        /// recorded command as CmdFlag.
        /// </summary>
        [NonSerialized]
        private ulong modifyFlag = 0L;

        /// <summary>
        /// Modify Mark..
        /// </summary>
        public ulong ModifyFlag
        {
            get
            {
                return this.modifyFlag;
            }

            private set
            {
                this.modifyFlag = value;
            }
        }

        /// <summary>
        /// Returns the document which is getting operated.
        /// </summary>
        public Interface.INodeSet Root
        {
            get { return this._rootNode; }
        }

        /// <summary>
        /// Set the modify flag.
        /// </summary>
        public void SetModifyFlag()
        {
            // Any modification ends edit suspend and drops volatile messages before the counter
            // rises.
            this.OperationAddiMode &= ~OperationAddiMode.AddiSuspend;
            this.msgManager.ClearVolatileMessage();
            this.ModifyFlag++;
        }

        /// <summary>
        /// It is used to update property value in Begin state.
        /// </summary>
        public void BeginAction()
        {
            // Example: ModifyFlag 3 and OperationFlag 1 become 4 and 2, so every command recorded
            // until EndAction is stamped 4/2 and forms one undo group.
            if (this.AvoidMutilpleInvokeFlag)
            {
                throw new InvalidOperationException();
            }
            this.AvoidMutilpleInvokeFlag = true;

            this.SetModifyFlag();

            this.OperationFlag++;
        }
        /// <summary>
        /// End a action, restore the operation status.
        /// </summary>
        public void EndAction()
        {
            // Only allows the next BeginAction to run; the counters keep their values.
            this.AvoidMutilpleInvokeFlag = false;
        }

        /// <summary>
        /// Roll back the current action.
        /// </summary>
        public void RollBackAction()
        {
            // UndoAction reverts the commands stamped with the current OperationFlag, which are
            // those of the current action.
            this.UndoAction();
        }

        /// <summary>
        /// Disable undo/redo functionality.
        ///</summary>
        public void DisableUndoRedo()
        {
            // Emptying the stacks also runs a constraint check, through ClearUndoRedo.
            this.ClearUndoRedo();
            enableUndoRedo = false;
        }

        /// <summary>
        /// Enable undo/redo functionality.
        ///</summary> 
        public void EnableUndoRedo()
        {
            this.enableUndoRedo = true;
        }

        /// <summary>
        /// Check whether undo stack is empty.
        ///</summary> 
        public bool CanUndo()
        {
            return this.undoStack.Any();
        }

        /// <summary>
        /// Check whether redo stack is empty.
        ///</summary> 
        public bool CanRedo()
        {
            return this.redoStack.Any();
        }

        public void UndoAllOperations()
        {
            // Allowed only in Edit mode.
            if (this.OperationMode != OperationMode.Edit)
            {
                throw new CommonException(CommonErrorCode.InvalidDocMode, "Doc mode Error when try undo");
            }
            (this.Root as INodeInternal).OperationalAction_Start();
            // The matching OperationalAction_End runs in the finally block, including on the early
            // return for an empty stack.
            try
            {
                if (!this.undoStack.Any())
                {
                    return;
                }
                Command currentOperation = null;
                ulong materialFlag = this.undoStack.Peek().CmdFlag;

                while (this.undoStack.Any())
                {
                    // Each command runs backward while still on top of the stack. If running it
                    // changes the top, the pop returns a different command and Unexpected is
                    // thrown.
                    Command com = this.undoStack.Peek();

                    currentOperation = com;
                    this.Execute(com, false);

                    Command comPop = this.undoStack.Pop();
                    if (currentOperation != comPop)
                    {
                        throw new CommonException(CommonErrorCode.Unexpected);
                    }
                    this.redoStack.Push(comPop);
                }


                // Reset flags when undo all.
                this.ModifyFlag = 0L;
                this.OperationFlag = 0;
            }
            finally
            {
                (this.Root as BLNode).OperationalAction_End(true);
            }
        }


        /// <summary>
        /// Undo the previous operation.
        ///</summary> 
        public Interface.INode Undo()
        {
            // Returns null when there is no history. Otherwise it undoes the group of commands
            // sharing the top command's CmdFlag and returns the target of the last one undone.
            // Example: flags 5, 5, 4 from the top undo two commands, move them to redo and lower
            // ModifyFlag once.
            if (!this.undoStack.Any())
            {
                return null;
            }

            Command currentOperation = null;
            ulong materialFlag = this.undoStack.Peek().CmdFlag;

            while (this.undoStack.Any())
            {
                Command com = this.undoStack.Peek();
                if (com.CmdFlag != materialFlag)
                {
                    break;
                }
                currentOperation = com;
                this.Execute(com, false);

                this.redoStack.Push(this.undoStack.Pop());
            }

            this.ModifyFlag--;
            // currentOperation is always set, because the first command peeked matches its own
            // flag.
            return currentOperation.TargetObject;
        }

        /// <summary>
        /// Undo the previous operation.
        ///</summary> 
        public void UndoAction()
        {
            // Matches on OperationFlag rather than CmdFlag. The counter is lowered whenever the
            // stack is non-empty, even if no command carried the current value.
            if (this.undoStack.Any() == false)
            {
                return;
            }
            while (this.undoStack.Any())
            {
                Command com = this.undoStack.Peek();
                if (com.OperationFlag != this.OperationFlag)
                {
                    break;
                }
                this.Execute(com, false);
                this.redoStack.Push(this.undoStack.Pop());
            }
            this.OperationFlag--;
        }

        /// <summary>
        /// Redo the previous operation.
        ///</summary> 
        public Interface.INode Redo()
        {
            // Returns null when there is nothing to redo. Commands come off the redo stack in
            // their original recorded order, because Undo pushed them there newest first. The
            // returned node is the target of the first command redone.
            if (!this.redoStack.Any())
            {
                return null;
            }
            Command currentCommand = redoStack.Peek();
            ulong materialFlag = currentCommand.CmdFlag;
            // The group's commands are redone as they were recorded: a command whose run sets other nodes (an added
            // record takes its defaults) records nothing anew, as the group holds those changes already.
            bool undoRedoEnabled = this.enableUndoRedo;
            this.enableUndoRedo = false;
            try
            {
                while (this.redoStack.Any())
                {
                    Command com = this.redoStack.Peek();
                    if (com.CmdFlag != materialFlag)
                    {
                        break;
                    }
                    this.Execute(com, true);
                    this.undoStack.Push(this.redoStack.Pop());
                }
            }
            finally
            {
                this.enableUndoRedo = undoRedoEnabled;
            }
            // One redone group counts as one modification, matching the single decrement in Undo.
            this.ModifyFlag++;
            return currentCommand.TargetObject;
        }

        private void ClearUndoRedo()
        {
            //when invalid node's value is set to the set value
            //after leave edit mode, the value set back operation is prohibited.
            //while the document validate but doesn't check constraints, when exit edit mode, it comes to the set back 
            //to node's set value problem.
            this.ConstraintManager.CheckConstraints();            
            while (this.undoStack.Any())
            {
                // Each command's Clear runs as it is popped; TrimExcess then releases the spare
                // capacity of both stacks.
                this.undoStack.Pop().Clear();
            }
            while (this.redoStack.Any())
            {
                this.redoStack.Pop().Clear();
            }
            this.undoStack.TrimExcess();
            this.redoStack.TrimExcess();
        }

        /// <summary>
        /// Have edit operation after open the later. After operation, 
        /// may have undo/redo operation, then need prompt to save this cpg.
        /// </summary>
        /// <returns>Return true if have edit </returns>
        public bool IsDocumentDirty(bool ignoreRedoUndo = false)
        {
            // && binds more loosely than |, so this reads ModifyFlag != 0 && (CanUndo() |
            // ignoreRedoUndo), and the non-short-circuit | always calls CanUndo. Example:
            // ModifyFlag 2 with an empty undo stack counts as clean unless ignoreRedoUndo is true.
            return ModifyFlag != 0 && CanUndo() | ignoreRedoUndo;
        }

        public bool IsEnterEditModeWithNewData()
        {
            return this.countOfNewRecordsWhenEnterEditMode > 0;
        }

        public void SetDocumentClean()
        {
            // Marks the current state as the clean baseline. The history and relationship-change
            // markers are cleared, record order is backed up again, and the counters and tracked
            // invalid nodes are reset; OperationFlag keeps its value.
            this.ClearUndoRedo();

            using (ClearRecordRelationshipChangeVisitor visitor = new ClearRecordRelationshipChangeVisitor())
            {
                ((INode)this.Root).Accept(visitor);
            }

            using (Visitor backOrderVisitor = new RecordOrderBackUpVisitor())
            {
                this.Root.Accept(backOrderVisitor);
            }

            this.ModifyFlag = 0L;
            this.countOfNewRecordsWhenEnterEditMode = 0;
            
            this.newInvalidNodes.Clear();            
        }

        /// <summary>
        /// Return Invalid node List in document
        /// </summary>
        /// <returns></returns>
        public IList<Interface.INode> GetInvalidNodeList()
        {
            // Constraints are checked first so validity is current. The HashSet drops duplicates
            // and is copied to a list before the visitor is disposed.
            this.ConstraintManager.CheckConstraints();

            HashSet<Interface.INode> invalidNodeList = new HashSet<Interface.INode>();
            using (Visitor invalidNodeVisitor = new InvalidNodeVisitor(invalidNodeList))
            {
                this.Root.Accept(invalidNodeVisitor);
                return new List<Interface.INode>(invalidNodeList);
            }

        }

        /// <summary>
        ///  Return Invalid node List in a record.
        /// </summary>
        /// <returns></returns>
        public IList<Interface.INode> GetInvalidNodeListFromRecord(Interface.IRecord record)
        {
            // A null record gives null rather than an empty list.
            if (record == null)
            {
                return null;
            }
            this.ConstraintManager.CheckConstraints();

            HashSet<Interface.INode> invalidNodeList = new HashSet<Interface.INode>();
            using (Visitor invalidNodeVisitor = new InvalidNodeVisitor(invalidNodeList))
            {
                record.Accept(invalidNodeVisitor);
                return new List<Interface.INode>(invalidNodeList);
            }
        }

        public bool MarkForUndo
        {
            get
            {
                return this.enableUndoRedo;
            }
        }

        /// <summary>
        /// Record a command and push it into the stack
        /// </summary>
        /// <param name="com"></param>
        public void RecordCmd(Command com)
        {
            // Stamps the command, pushes it and runs it forward, then empties the redo stack,
            // because a new change ends the redo branch.
            this.TagCmdFlag(com);
            this.undoStack.Push(com);
            this.Execute(com, true);
            this.redoStack.Clear();
        }

        public void RecordValidValue(BLNode node, bool oldValid, bool newValid, CPSMessage oldInvalidError, CPSMessage newInvalidError)
        {
            // Records a validity change already made on the node, so the command is pushed without
            // being run and the redo stack is left alone; equal old and new values record nothing.
            if (oldValid != newValid)
            {
                ValidCommand com = new ValidCommand(node, oldValid, newValid, oldInvalidError, newInvalidError);
                this.TagCmdFlag(com);
                this.undoStack.Push(com);
            }
        }

        /// <summary>
        /// for validation
        /// </summary>
        /// <returns></returns>
        internal List<BLNode> GetLatestUpdateDLObject()
        {
            this.ConstraintManager.CheckConstraints();
            List<BLNode> listDL = new List<BLNode>();

            if (this.undoStack.Any())
            {
                // A Stack enumerates from top to bottom, so this collects the targets of the
                // newest CmdFlag group, newest first, and stops at the first older stamp.
                ulong materialFlag = this.undoStack.Peek().CmdFlag;
                foreach (Command cmd in this.undoStack)
                {
                    if (materialFlag != cmd.CmdFlag) break;
                    listDL.Add(cmd.TargetObject);
                }
            }

            return listDL;
        }

        private void TagCmdFlag(Command cmd)
        {
            // Both counters are read at record time; BeginAction raises them so that one action's
            // commands share their stamps.
            cmd.CmdFlag = this.ModifyFlag;
            cmd.OperationFlag = this.OperationFlag;
        }

        /// <summary>
        /// Execute a command forward or backward.
        /// </summary>
        /// <param name="com"></param>
        private void Execute(Command com, bool flag)
        {
            // true runs the command forward, as RecordCmd and Redo do; false runs it backward for
            // undo.
            com.Execute(flag);
        }

        public bool IsDisposed
        {
            get { return disposed; }
        }

        /// <summary>
        /// Dispose all managed and unmanaged resources.
        /// User must call Dispose directly, otherwise memory-leak occur.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Repeat calls return at once. Disposing drops the stacks, managers, version and root,
            // after disposing the root and clearing the set-path manager. undoStack and redoStack
            // still work afterward because their getters recreate the stacks.
            if (this.disposed)
            {
                return;
            }
            if (disposing)
            {
                if (_undoStack != null)
                {
                    this._undoStack.Clear();
                    this._undoStack.TrimExcess();
                    this._undoStack = null;
                }

                if (_redoStack != null)
                {
                    this._redoStack.Clear();
                    this._redoStack.TrimExcess();
                    this._redoStack = null;
                }

                this._ConstraintManager = null;
                this._msgManager = null;

                if (_rootNode != null)
                {
                    this._rootNode.Dispose();
                }
                this._rootNode = null;
                if (_docSetPath != null)
                {
                    this._docSetPath.Clear();
                }
                this._docSetPath = null;
                this._cpVersion = null;
            }
            this.disposed = true;
        }
        #endregion

        #region IDocumentMessage
        public void PostVolatileMessage(Interface.INode BLNode, Interface.CPSMessage msg)
        {
            // Volatile messages are the ones SetModifyFlag clears on each modification.
            this.msgManager.PostVolatileMessage(BLNode, msg);
        }

        public List<Interface.CPSMessage> RetrieveMessage()
        {
            return this.msgManager.RetrieveMessage();
        }

        public void RegisterConcreteMessage(Interface.INode BLNode, Interface.CPSMessage msg)
        {
            this.msgManager.RegisterConcreteMessage(BLNode, msg);
        }

        public void UnRegisterConcreteMessage(Interface.INode BLNode)
        {
            this.msgManager.UnregisterConcreteMessage(BLNode);
        }
        #endregion

        #region Other


        public IDictionary<Interface.INode, List<Interface.INode>> GetDependencyRelationship(bool latternOnly)
        {
            // latternOnly is passed on as LaterReferOnly, and the dependency map is read before
            // the visitor is disposed.
            using (NodeDependsVisitor visitor = new NodeDependsVisitor())
            {
                visitor.LaterReferOnly = latternOnly;
                this._rootNode.Accept(visitor);
                return visitor.DepRefList;
            }
        }


        /// <summary>
        /// This functions reset WeakTypetieredOutField upon packing.
        /// Currently this method is executed only for the PAC.
        /// </summary>
        public void ResetWeakTypeTieredOutFieldsUponPacking(PackActions packActions)
        {
            // Does nothing for a non-MVO configuration. Otherwise the visitor runs only when the
            // ResetWeakType bit is set and the product line converts to PACType.PAC.
            if (!this.IsCurConfiguationWiMVO)
            {
                return;
            }

            if ((packActions & PackActions.ResetWeakType) == PackActions.ResetWeakType && CommonUtility.ProductFamilyConverter.Instance.ToPacType(this.ProductLine) == PACType.PAC)
            {
                using (Visitor visitor = new ResetWeakTypeTieredOutFieldsVisitor())
                {
                    this.Root.Accept(visitor);
                }
            }

        }
        #endregion


    }
}
