/*
 * Declares the contract for constraint access checks, which take nodes, constraint method info and
 * property names, together with a switch pair, an access-value log and a flags enum that names the
 * node kinds a dependency check covers. Every check member returns nothing, and the only member
 * that returns data is RetrieveLog.
 */
namespace BL.Core
{
    using System;
    using System.Collections.Generic;
    using BL.Core.Interface;
    using Pritatro.Common.CustomException;
    using Pritatro.Common.Utility;

    /// <summary>
    /// Three groups of members: checks taking a node plus, in most cases, a ConsMethodInfo and a
    /// property name; DisableConsChecking and EnableConsChecking, which turn checking off and on;
    /// and the log members, which enable or disable logging, record one field at a time and read
    /// back entries as strings.
    /// </summary>
    public interface IConsChecking
    {
        void CheckIfAllowToAccessTopRecSet(BLNode node, string setName);
        void CheckIfAllowToAccessRecSetByAbsPath(BLNode node, string setName);
        void checkIfAccessFromConsMethod(BLNode depNode,
            BLNode runNode, ConsMethodInfo mi, string property);
        void CheckIfAllowToDependsOnSameTopSetTypeOtherInstance(
            INode checkNode, INode depNode, ConsMethodInfo consMethodInfo);
        void CheckIfAllowToDependsOnSelfMultipleTopRecords(
            INode checkNode, INode depNode, ConsMethodInfo consMethodInfo);
        void CheckIfAllowForceValueSetterBaseOnSelfValueOnly(
            ConsMethodInfo method, INode checkNode);
        void CheckIfAllowToDependsOnLargeSet(INode checkNode,
            IRecSet depRecSet, ConsMethodInfo consMethodInfo, string consProperty);
        void CheckIfDependsSetCorrect(BLNode hostNode, BLNode checkNode,
            ConsCheckType consCheckType, ConsMethodInfo mi, string consProperty);
        void CheckIfAllowToChangeValue(INode curNode, INode checkNode,
            ConsMethodInfo mi, string consMethodProperty);
        void CheckIfAllowToAccessValue(BLNode node, BLNode checkNode,
            ConsMethodInfo mi, string miProperty);
        void CheckIfAllowToAccessMVOApplicableProperty(ConsMethodInfo lastConsMethodInfo,
            string lastConsProperty, IFieldHelper blField);
        void CheckIfAllowToAccessFieldsValueByElementChecking(IField blField);
        void CheckIfAllowToChangeFieldsValueByElementChecking(IField blField);
        void CheckIfAllowToAccessValueOfValueMaskField(IField blField, ConsMethodInfo lastConsMethodInfo);
        void DisableConsChecking();
        void EnableConsChecking();
        void CheckIfAllowToSendWarningMessage(BLNode hostNode, ConsMethodInfo mi, string property);
        void CheckIfAllowToCallListAllRefer(BLNode hostNode, ConsMethodInfo consMethodInfo, string consType);

        void EnableAccessValueLog();
        void DisableAccessValueLog();
        IList<string> RetrieveLog();
        void LogAccessValue(IField field);
        void CheckIfAllowToRegisterForChange(BLNode node);
    }

    /// <summary>
    /// Powers of two, so one argument to CheckIfDependsSetCorrect can name several node kinds:
    /// RecSet | Field is 5, and all four together are 15.
    /// </summary>
    [Flags]
    public enum ConsCheckType
    {
        RecSet = 1,
        Record = 2,
        Field = 4,
        SelRecord = 8
    }
}
