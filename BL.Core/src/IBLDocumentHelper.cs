/*
 * Declares the document-level services that nodes call: construct and lock state, undo recording,
 * constraint manager access, the record-set registry, messages and change notifications. BLNodeSet
 * relies on IsInConstruct and UpdateDicSet when it adds children.
 */
namespace BL.Core
{
    using System.Xml.Serialization;
    using BL.Core.Interface;
    using System.Collections.Generic;
    using Pritatro.Common.CustomException;
    using Pritatro.Common.Utility;
    using System.Collections.Concurrent;

    public interface IBLDocumentHelper : IBLDocumentInternal
    {
        bool IfEmbeddedSetNotFoundInOtherTopSet(string setName, IRecord topRecord);

        bool IfEmbeddedSetNotFoundInDoc(string setName);

        void ReCalCulateSpeEmSetCurrentPoolNumber(IRecSet emSet);

        ulong ModifyFlag { get; }

        void Lock();

        void Unlock();

        void CheckIfLockByOthers();

        /// <summary>
        /// it is use for test data is satisfy the restricted edit rule.
        /// </summary>
        bool CheckIfSatisfyRestrictedEditRule(INode node);

        bool IsLocked { get; }

        /// <summary>
        /// BLNodeSet.AddChild calls this after inserting each child that implements IRecSet.
        /// </summary>
        void UpdateDicSet(IRecSet name);

        ConstraintManager ConstraintManager { get; }

        /// <summary>
        /// When false, BLNodeSet.AddChild throws ModIfLockByConInDifferMode before it touches its
        /// map.
        /// </summary>
        bool IsInConstruct { get; }

        bool MarkForUndo { get; }

        void RecordCmd(Command com);

        void RecordValidValue(BLNode node, bool oldValid, bool newValid, CPSMessage oldInvalidError, CPSMessage newInvalidError);

        void RemoveTopSetFromDicSet(string setTypeName);

        IRecord GetDefaultRecordOfSet(string setName);

        void DisableUndoRedo();

        void EnableUndoRedo();

        OperationMode OperationMode { get; }

        string GetReferFieldDefaultReferPath(IRefField refField, string setName);

        KeyFieldDocManager DocKeyManager { get; }

        void PostVolatileMessage(INode BLNode, CPSMessage msg);

        void RegisterConcreteMessage(INode BLNode, CPSMessage msg);

        void UnRegisterConcreteMessage(INode BLNode);

        IRecSet GetTopRecSet(string setTypeName);

        void NotifyNewValidChangeNodes(BLNode blNode,bool validate);

        void NotifyNewEMSetExceedsMaxPoolNum(string setName);

        Dictionary<string, List<string>> FieldPathMap { get; }
    }
}
