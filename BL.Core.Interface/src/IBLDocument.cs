/*
 * Declares the BL document's contract: the root node set, the current configuration and radio
 * records with their sets, the document mode and version, undo and redo, grouped actions,
 * dirtiness, validation over the node tree, and messages. IBLDocumentInternal extends it with
 * set-path and embedded-set lookups, switches between edit, suspend and construct modes,
 * restricted editing, the document's constraint level, and resets used while packing.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Core.Interface
{
    public interface IBLDocument : IDisposable
    {
        INodeSet Root { get; }
        IRecord CurConfiguration { get; }
        IRecSet ConfigurationSet { get; }
        IRecSet RadioSet { get; }
        IRecord CurRadio { get; }
        /// <summary>
        /// DocMode gives many names to one value, so compare by value: Fleet, Default, View and
        /// Full all equal Configuration.
        /// </summary>
        DocMode DocMode { get; }
        bool IsEditMode { get; }
        string DocumentName { get; set; }
        string CodeplugVersion { get; set; }
        BLVersion CPVersion { get; }
        ProductFamily ProductLine { get; set; }

        IList<INode> GetInvalidNodeList();
        IList<INode> GetInvalidNodeListFromRecord(IRecord record);
        bool IsDocumentDirty(bool ignoreRedoUndo = false);
        bool IsEnterEditModeWithNewData();
        void ValidateAllNodes();
        INode Undo();
        INode Redo();
        void UndoAllOperations();
        bool CanUndo();
        bool CanRedo();
        void SetModifyFlag();
        /// <summary>
        /// BeginAction, EndAction and RollBackAction read as a bracket around a group of changes,
        /// but nothing in this interface enforces that order.
        /// </summary>
        void BeginAction();
        void EndAction();
        void RollBackAction();
        void SetDocumentClean();
        DocChangedLog GetDocChangedLog();

        bool LogUserInput { get; set; }
        bool IsTestMode { get; set; }
        bool IsStatusThatShallNotVisitMVODynamic { get; set; }

        IList<IRecSet> GetTopSetList();

        bool IsCurConfiguationWiMVO { get; set; }
        bool IsPacking { get; set; }
        bool IsUnpacking { get; set; }

        List<CPSMessage> RetrieveMessage();

        string OriginalConfigurationVersion { get; set; }
        bool IsDisposed { get; }

        bool CheckIfNewUIInvalidNodesNotificationComing();

        HOption[] LastUsedPCIs { get; set; }
    }

    [ServiceContract]
    public interface IBLDocumentInternal : IBLDocument, IDisposable
    {
        string GetDocSetPath(string setTypeName);
        bool IsSetInDocument(string setTypeName);
        bool IsEmSetUnderMasterSet(string masterSet, string emSet);
        void CleanNodesData(INode node);
        bool IfSetIsEmbeddedSet(string setTypeName);
        /// <summary>
        /// The pool number is the return value; a second count comes back through topRecordThres,
        /// so callers must supply a variable for it.
        /// </summary>
        int GetCurrentEmSetPoolNumber(IRecSet set, out int topRecordThres);
        bool DocSetDataAutoCheck();
        IList<IRefField> GetUnloadedRecordsByReferField();
        /// <summary>
        /// UnpackActions is a flags enum. FullActions is SetMVODynamic|ResetTieredOutFields (0x03),
        /// and SpellingCheck (0x04) is outside it, so pass FullActions|SpellingCheck (0x07) to
        /// request all three.
        /// </summary>
        void EnterEditMode(UnpackActions unpackActions);
        /// <summary>
        /// Each Enter call here has a matching Exit call below.
        /// </summary>
        void EnterEditSuspendModeValidateOnly();
        void ExitEditSuspendModeValidateOnly();
        void EnterEditSuspendModeValidateAndValueSetter();
        void ExitEditSuspendModeValidateAndValueSetter();
        void EnterConstructMode();
        /// <summary>
        /// ConstraintLevel also has aliases: Root, Critical and Document all equal Full.
        /// </summary>
        ConstraintLevel DocConstraintLevel { get; set; }
        IList<IField> GetMVODynamicFields();
        void BeginRestrictEdit(INode node);
        void EndRestrictEdit();
        void BeginRestrictEditOnTopSets(List<string> setNames);
        void EndRestrictEditOnTopSets();
        IDictionary<INode, List<INode>> GetDependencyRelationship(bool latternOnly);
        IList<IRecSet> GetSetCollectionInternal(INode rootNode, string setName);
        void SetDefaultDynamicFieldToMVODefaultIfValueMatch();
        string GetTopSetNameOfEmSet(string emSetType);
        string GetSetPathForTest(string setTypeName);
        void ResetReferFieldToDefaultIfValueUnkonw(IRecord topRecord);
        IList<IRefField> FindReferFieldIfValueUnavailable(IRecord topRecord);
        IList<IRecSet> GetEmbeddedSetFromTopRecord(IRecord topRecord, string setTypeName);
        /// <summary>
        /// PackActions.FullActions equals ResetWeakTypeTieredOutFields (0x01), so either value
        /// requests the same reset.
        /// </summary>
        void ResetWeakTypeTieredOutFieldsUponPacking(PackActions packActions);
        IList<string> GeAlltEmSetstUnderParentSet(string setName);
        string GetBasicDocumentInformation();
    }
}
