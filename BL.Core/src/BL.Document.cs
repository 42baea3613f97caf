/*
 * Holds the business-layer document. Its parts are a root node set named "Business_Model" that
 * holds the data tree, a constraint manager, mode flags, undo and redo command stacks, and
 * managers for set paths and key fields. The constructor fixes the document mode and links the
 * root back to this document. The CPS-only accessors find the "Configs" and "Radios" sets by name
 * under that root and treat each set's first record as current. The query and repair methods each
 * build a visitor, pass it to the root or to one top-level record through Accept, and read the
 * visitor's result before it is disposed.
 */
using BL.Core;
using BL.Core.Interface;
using BL.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;

using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using UTIL = Pritatro.CommonCPS.Server.Utilities;
using PCRFResMessageID = Pritatro.CommonCPS.Server.RFResourceRepository.RFResourceRepositoryResource.PCRFResourceRepositoryMessageID;
using RFResMessageID = Pritatro.CommonCPS.Server.RFResourceRepository.RFResourceRepositoryResource.PCRFResourceRepositoryMessageID;

namespace BL.Core
{
    /// <summary>
    /// Business Layer Document
    /// </summary>
    [System.Serializable]
    [DataContract(IsReference = true)]
    public sealed partial class BLDocument : IBLDocumentHelper, IBLDocumentInternal, IBLDocument, IDisposable
    {
        # region Private Members

        /// <summary>
        /// Root nodes under which restricted editing is allowed; null means no restricted edit is
        /// active, and the Begin and End restricted-edit methods create and clear it.
        /// </summary>
        [DataMember]
        private List<INode> resEditRootNodes;

        /// <summary>
        /// Cap used by NotifyNewValidChangeNodes: once the tracked set holds more than 1024 nodes,
        /// further additions are dropped, while removals still happen.
        /// </summary>
        private const int NewInvalidNodes_Threshold = 1024;

        /// <summary>
        /// Set by BeginAction and cleared by EndAction; BeginAction throws
        /// InvalidOperationException while it is set, so actions cannot nest.
        /// </summary>
        private bool AvoidMutilpleInvokeFlag;

        /// <summary>
        /// Action counter: BeginAction increments it, TagCmdFlag stamps it on each recorded
        /// command, and UndoAction undoes the commands carrying the current value and then
        /// decrements it.
        /// </summary>
        private ulong OperationFlag;

        /// <summary>
        /// Set once Dispose(bool) has run, so that later Dispose calls return at once.
        /// </summary>
        private bool disposed;

        private const ulong CleanFlag = 0UL;

        [DataMember]
        public ProductFamily _productLine;

        /// <summary>
        /// Gate for MVO work. When it is false, SetDefaultDynamicFieldToMVODefaultIfValueMatch
        /// throws, EnterEditMode refuses unpack actions, and both the weak-type packing reset and
        /// the basic information text are skipped.
        /// </summary>
        [DataMember]
        private bool _isCurConfiguationWiMVO;

        /// <summary>
        /// Top of the node tree; the constructor names it "Business_Model", points it at this
        /// document and marks it as the root.
        /// </summary>
        [DataMember]
        public BLNodeSet _rootNode;

        /// <summary>
        /// Read through MarkForUndo; DisableUndoRedo clears it after emptying both stacks, and Redo
        /// turns it off only while it replays a group.
        /// </summary>
        [DataMember]
        private bool enableUndoRedo;

        [DataMember]
        public ConstraintManager _ConstraintManager;

        /// <summary>
        /// Only the constructor assigns it, because the DocMode setter is private; CPS mode enables
        /// the configuration and radio accessors.
        /// </summary>
        [DataMember]
        private DocMode _docMode;

        [DataMember]
        internal OperationMode _operationMode;

        /// <summary>
        /// Bit flags that are set with | and cleared with &amp; ~. Pack, unpack, suspend,
        /// MVO-dynamic inhibit and test mode each own one bit.
        /// </summary>
        [DataMember]
        internal OperationAddiMode OperationAddiMode;

        [DataMember]
        private bool _logUserInput;

        /// <summary>
        /// Excluded from serialization and set to null by Dispose; the msgManager property rebuilds
        /// it on first use.
        /// </summary>
        [NonSerialized]
        private MessageManager _msgManager;

        /// <summary>
        /// Number of records found newly added by the last EnterEditMode; SetDocumentClean sets it
        /// back to zero.
        /// </summary>
        private int countOfNewRecordsWhenEnterEditMode;

        /// <summary>
        /// Nodes reported invalid since edit mode was entered or since they were last checked; read
        /// it through the newInvalidNodes property, which creates the set when needed.
        /// </summary>
        private HashSet<INode> _newInvalidNodes;

        /// <summary>
        /// Holds the managed thread id of the lock owner. Lock adds an id only when the list is
        /// empty, so the list never holds more than one entry.
        /// </summary>
        [DataMember]
        private ArrayList lockFlagList = new ArrayList();

        /// <summary>
        /// Record the command history
        /// </summary>
        private Stack<Command> _undoStack = new Stack<Command>();
        /// <summary>
        /// Record undo history
        /// </summary>
        private Stack<Command> _redoStack = new Stack<Command>();

        [DataMember]
        private BLVersion _cpVersion = new BLVersion();

        [DataMember]
        private string _originalConfigurationVersion = string.Empty;

        [DataMember]
        private string _documentName = string.Empty;

        /// <summary>
        /// Maps set type names to their paths in the tree; most set lookups in this class delegate
        /// to it.
        /// </summary>
        [DataMember]
        private DocSetPathManager _docSetPath = new DocSetPathManager();

        [DataMember]
        private KeyFieldDocManager _docKeyManager = new KeyFieldDocManager();

        [DataMember]
        private ConstraintLevel _docConstraintLevel = ConstraintLevel.FixConstraintNewRelease;   // the default Level 

        # endregion

        #region Constructors

        /// <summary>
        /// Only the document mode comes from the caller. SetDocument links the new root back to
        /// this document before any lookup starts from it.
        /// </summary>
        public BLDocument(DocMode editMode)
        {
            this._docMode = editMode;

            this._ConstraintManager = new ConstraintManager();

            this._rootNode = new BLNodeSet("Business_Model");
            this._rootNode.SetDocument(this);
            this._rootNode._IsRootNode = true;
        }

        #endregion

        #region Properties

        public HOption[] LastUsedPCIs
        {
            get;
            set;
        }

        /// <summary>
        /// Creates the set on first read, so callers never see null even when the field was never
        /// assigned.
        /// </summary>
        private HashSet<INode> newInvalidNodes
        {
            get
            {
                if (this._newInvalidNodes == null)
                {
                    this._newInvalidNodes = new HashSet<INode>();
                }
                return this._newInvalidNodes;
            }
        }

        public ConstraintManager ConstraintManager
        {
            get { return this._ConstraintManager; }
        }

        public OperationMode OperationMode
        {
            get { return this._operationMode; }
        }

        public ProductFamily ProductLine
        {
            get { return this._productLine; }
            set { this._productLine = value; }
        }

        public DocMode DocMode
        {
            get { return this._docMode; }
            private set { this._docMode = value; }
        }

        public bool LogUserInput
        {
            get { return this._logUserInput; }
            set { this._logUserInput = value; }
        }

        /// <summary>
        /// The field is [NonSerialized] and cleared by Dispose, so it can be null; it is created
        /// here on first use.
        /// </summary>
        private MessageManager msgManager
        {
            get
            {
                if (this._msgManager == null)
                {
                    this._msgManager = new MessageManager();
                }
                return this._msgManager;
            }
        }

        public KeyFieldDocManager DocKeyManager
        {
            get { return this._docKeyManager; }
        }

        public BLVersion CPVersion
        {
            get { return this._cpVersion; }
        }

        /// <summary>
        /// Only in CPS mode: returns the first record of the "Configs" set, or null when the mode
        /// differs or that set is absent.
        /// </summary>
        public IRecord CurConfiguration
        {
            get
            {
                if (this.DocMode == DocMode.CPS)
                {
                    IRecSet configurationSet = this.ConfigurationSet;
                    if (configurationSet != null)
                    {
                        return (configurationSet as IRecSetInternal).FirstRecordInternal;
                    }
                }
                return null;
            }
        }

        public bool IsCurConfiguationWiMVO
        {
            get { return this._isCurConfiguationWiMVO; }
            set { this._isCurConfiguationWiMVO = value; }
        }

        /// <summary>
        /// Looks up the root child named "Configs"; the as-cast gives null if the node found is not
        /// a record set.
        /// </summary>
        public IRecSet ConfigurationSet
        {
            get
            {
                if (this.DocMode == DocMode.CPS)
                {
                    return this.Root.GetNode("Configs") as IRecSet;
                }
                return null;
            }
        }

        public IRecSet RadioSet
        {
            get
            {
                if (this.DocMode == DocMode.CPS)
                {
                    return this.Root.GetNode("Radios") as IRecSet;
                }
                return null;
            }
        }

        /// <summary>
        /// Same pattern as CurConfiguration, applied to the "Radios" set.
        /// </summary>
        public IRecord CurRadio
        {
            get
            {
                if (this.DocMode == DocMode.CPS)
                {
                    IRecSet radioSet = this.RadioSet;
                    if (radioSet != null)
                    {
                        return (radioSet as IRecSetInternal).FirstRecordInternal;
                    }
                }
                return null;
            }
        }

        public ConstraintLevel DocConstraintLevel
        {
            get { return this._docConstraintLevel; }
            set { this._docConstraintLevel = value; }
        }

        public string DocumentName
        {
            get
            {
                return this._documentName;
            }
            set
            {
                // Null or empty input is ignored and the previous name is kept. A name holding any
                // invalid path character, such as "a|b", is stored as "Unknown" instead.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                if (value.IndexOfAny(Path.GetInvalidPathChars()) != -1)
                {
                    this._documentName = "Unknown";
                    return;
                }
                this._documentName = value;
            }
        }

        /// <summary>
        /// Stored as a BLVersion: the setter parses the string through a new BLVersion, and the
        /// getter formats it back with ToString.
        /// </summary>
        public string CodeplugVersion
        {
            get { return this._cpVersion.ToString(); }
            set { this._cpVersion = new BLVersion(value); }
        }

        public string OriginalConfigurationVersion
        {
            get { return this._originalConfigurationVersion; }
            set { this._originalConfigurationVersion = value; }
        }

        #endregion

        #region IDocument Members

        /// <summary>
        /// Return bool value that indicates whether a set is in document by setTypeName.
        /// </summary>
        /// <param name="setTypeName"></param>
        /// <returns></returns>
        public bool IsSetInDocument(string setTypeName)
        {
            return this._docSetPath.IsSetInDocument(setTypeName);
        }

        public bool IsEmSetUnderMasterSet(string masterSet, string emSet)
        {
            return this._docSetPath.IsEmSetUnderMasterSet(masterSet, emSet);
        }
        /// <summary>
        /// Return set path by setTypeName.
        /// </summary>
        /// <param name="setTypeName"></param>
        /// <returns></returns>
        public string GetDocSetPath(string setTypeName)
        {
            return this._docSetPath.GetSetPath(setTypeName);
        }
        /// <summary>
        /// Check all embedded set current pool number with the threshold number.
        /// </summary>
        /// <returns>return false if some embedded set current pool number exceed the max number</returns>
        public bool DocSetDataAutoCheck()
        {
            return this._docSetPath.CheckEmSetCurrentPoolData();
        }
        /// <summary>
        /// Get a embedded set current pool number.
        /// </summary>
        /// <param name="set"></param>
        /// <returns></returns>
        public int GetCurrentEmSetPoolNumber(IRecSet set, out int topRecordThres)
        {
            // The pool count depends on where the set lives. In EmPro mode, checked on the set's
            // own document, the total is returned with a threshold of -1. An embedded set asks the
            // set-path manager, which also fills the threshold. Any other set returns its total
            // with a threshold of 0.
            if (set.Document.DocMode == DocMode.EmPro)
            {
                topRecordThres = -1;
                return set.TotalNum;
            }
            if (set.RecSetType == SetType.Embedded)
            {
                return this._docSetPath.GetEmSetCurrentPoolNumber(this.Root, set.Name, out topRecordThres);
            }
            else
            {
                topRecordThres = 0;
                return set.TotalNum;
            }
        }

        /// <summary>
        /// In CPS mode the list holds each child of the current configuration that is a record set,
        /// and stays empty when there is no configuration. In other modes it holds the root's first
        /// child, added through an as-cast, so a child that is not a set adds null.
        /// </summary>
        public IList<IRecSet> GetTopSetList()
        {
            IList<IRecSet> consumerList = new List<IRecSet>();
            if (this.DocMode == DocMode.CPS)
            {
                // the configuration setis the only consumer
                INode configuration = this.CurConfiguration;
                if (configuration != null)
                foreach (var child in configuration.Children)
                {
                    if (child is IRecSet)
                    {
                        consumerList.Add(child as IRecSet);
                    }
                }
            }
            else
            {
                consumerList.Add(this.Root.Children[0] as IRecSet);
            }
            return consumerList;
        }

        public void ValidateAllNodes()
        {

                EnStopwatch timer = new EnStopwatch();
                timer.Start();
                string stre;
                // Node-by-node validation runs first, then the whole constraint set is checked;
                // the elapsed time is only formatted into a local string.
                using (Visitor validateCheckVisitor = new ValidateVisitor(true))
                {
                    this.Root.Accept(validateCheckVisitor);
                }
                this.ConstraintManager.CheckConstraints();
                timer.Stop();
                stre = string.Format(CultureInfo.InvariantCulture, "[Check Constraints ]Takes: {0} ", timer.LastData);
            
        }

        /// <summary>
        /// Get Unloaded Records In Document By Refer Field
        /// </summary>
        /// <returns></returns>
        public IList<IRefField> GetUnloadedRecordsByReferField()
        {
            IList<IRefField> selectedRecordReferFields = null;

            // The result list is taken from the visitor inside the using block, before the visitor
            // is disposed.
            using (ReferRecordNotLoadedVisitor preMatchSelection = new ReferRecordNotLoadedVisitor())
            {
                this.Root.Accept(preMatchSelection);
                selectedRecordReferFields = preMatchSelection.LstUnloadSelRecordReferFields;
            }
            return selectedRecordReferFields;
        }
        /// <summary>
        /// Get the change log of the document
        /// </summary>
        /// <returns>DocChangedLog</returns>
        public DocChangedLog GetDocChangedLog()
        {
            // The change log is built from the recorded undo commands, so it reflects only changes
            // still on the undo stack.
            DocModifiedLogHandler command = new DocModifiedLogHandler(this.undoStack, this);
            DocChangedLog changeLog = command.Execute();
            return changeLog;            
        }

        public void CleanNodesData(INode node)
        {
            using (Visitor ResetMode = new RecoverVisitor())
            {
                node.Accept(ResetMode);
            }
        }

        /// <summary>
        /// Get All MVO Dynamic Fields of the document
        /// </summary>
        /// <returns></returns>
        public IList<IField> GetMVODynamicFields()
        {
            // Walks the structure only; Result is read inside the using block, before the visitor
            // is disposed.
            using (MVODynamicFieldVisitor visitor = new MVODynamicFieldVisitor())
            {
                this.Root.AcceptStructureOnly(visitor);
                return visitor.Result;
            }
        }

        /// <summary>
        /// Reset Refer Fields to default ,if their referring field's value is unknown
        /// </summary>
        /// <param name="topRecord"></param>
        public void ResetReferFieldToDefaultIfValueUnkonw(IRecord topRecord)
        {
            // Only top-level records are accepted; a record from an embedded set throws
            // EMBNODEOPERATION.
            if (topRecord.RecSet.RecSetType == SetType.Embedded)
            {
                throw new CommonException(CommonErrorCode.EMBNODEOPERATION);
            }
            using (Visitor resetReferVisitor = new ReferRecordResetToDefaultIfUnknownVisitor())
            {
                topRecord.Accept(resetReferVisitor);
            }
        }

        /// <summary>
        /// Find And return all record instance defined by record refer fields if their value is unavailable
        /// </summary>
        /// <param name="topRecord"></param>
        /// <returns></returns>
        public IList<IRefField> FindReferFieldIfValueUnavailable(IRecord topRecord)
        {
            List<IRefField> referNodeList = new List<IRefField>();
            if (topRecord.RecSet.RecSetType == SetType.Embedded)
            {
                throw new CommonException(CommonErrorCode.EMBNODEOPERATION);
            }
            List<IRefField> unExsitReferList = new List<IRefField>();
            // The visitor fills unExsitReferList, and its items are copied into referNodeList
            // before that list is cleared, so the returned list keeps them.
            using (FindReferRecordIfUnavailableVisitor resetReferVisitor = new FindReferRecordIfUnavailableVisitor(unExsitReferList))
            {
                topRecord.Accept(resetReferVisitor);
                if (unExsitReferList != null && unExsitReferList.Count > 0)
                {
                    referNodeList.AddRange(unExsitReferList);
                }
            }
            unExsitReferList.Clear();
            return referNodeList;
        }
        # endregion
    }
}
