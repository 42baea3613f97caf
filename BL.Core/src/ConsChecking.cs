/*
 * Runs rule checks on how constraint (Cons) methods read, depend on and change nodes, and sends
 * every violation through LogConsCheckingError, which throws a CommonException when the node's
 * document is in test mode and otherwise writes an error to the "Core_Logger" log. Most checks
 * take the running ConsMethodInfo, either passed in or read from the node's
 * ConManager.LastConsMethodInfo, and return early when it is null, so their rules apply only while
 * a constraint method is running. The instance keeps two pieces of state: a counter that
 * suppresses some checks, and a set of field names recorded while access logging is on. A nested
 * static helper holds the size limits used by the large-set dependency check.
 */
using System;
using System.Collections.Generic;
using BL.Core.Interface;
using System.Collections;
using Pritatro.Common.Message;
using Pritatro.Common.CustomException;
using System.Linq;
using BL.Utility;
using System.Diagnostics;
using System.Globalization;


namespace BL.Core
{
    /// <summary>
    /// Cons Checking
    /// </summary>
    public class ConsChecking : IConsChecking
    {
        // for cons checking access value
        private HashSet<string> fieldList = new HashSet<string>();

        /// <summary>
        /// Nesting counter for check suppression. EnableConsChecking adds one and
        /// DisableConsChecking subtracts one, and CheckIfAllowToAccessValue and
        /// CheckIfDependsSetCorrect skip their work only while it is negative. Starting from 0, one
        /// Disable makes it -1 and turns those checks off; after two Disables, two Enables are
        /// needed to get back to 0.
        /// </summary>
        private int _consStatus = 0;
        /// <summary>
        /// Gates LogAccessValue; while false, the names of accessed fields are not recorded.
        /// </summary>
        private bool _accessValueLog = false;
        /// <summary>
        /// enable cons checking access value
        /// </summary>
        public void EnableAccessValueLog()
        {
            _accessValueLog = true;
            // Starts each logging session with an empty set, so RetrieveLog reports only the names
            // seen since this call.
            fieldList.Clear();
        }
        /// <summary>
        /// disable cons checking access value
        /// </summary>
        public void DisableAccessValueLog()
        {
            // Leaves fieldList untouched, so RetrieveLog can still read the names gathered before
            // logging stopped.
            _accessValueLog = false;
        }
        /// <summary>
        /// write log if _accessValueLog is true
        /// </summary>
        /// <param name="field"></param>
        public void LogAccessValue(IField field)
        {
            if (_accessValueLog)
            {
                // The HashSet keeps each name once, so a field that is read many times appears
                // only once in the log.
                fieldList.Add(field.Name);
            }
        }
        /// <summary>
        /// Retrieve cons checking access value log
        /// </summary>
        /// <returns></returns>
        public IList<string> RetrieveLog()
        {
            // Builds a new list from the set, so later logging does not change the list the caller
            // holds; the order follows HashSet enumeration, not the order of access.
            return fieldList.ToList();
        }

        /// <summary>
        /// Disable cons checking
        /// </summary>
        public void DisableConsChecking()
        {
            _consStatus--;
        }

        /// <summary>
        /// Enable cons checking
        /// </summary>
        public void EnableConsChecking()
        {
            _consStatus++;
        }

        /// <summary>
        /// Logs BC1002 when the running constraint method is at InternalSet level or below; the
        /// message directs such methods to GetIntraTopSetRecord instead of reading a top set
        /// directly.
        /// </summary>
        public void CheckIfAllowToAccessTopRecSet(BLNode node, string setName)
        {
            // When no constraint method is running, access to a top set is not restricted.
            if (node.ConManager.LastConsMethodInfo == null)
            {
                return;
            }
            ConsMethodInfo tmpMethodInfo = node.ConManager.LastConsMethodInfo;

            if (tmpMethodInfo.ConstraintLevel <= ConstraintLevel.InternalSet)
            {
                LogConsCheckingError.WriteConsCheckingError(node,CommonErrorCode.EMErrConstraintChecking,
                    String.Format(CultureInfo.InvariantCulture," [ConsChecking-BC1002] Method={0}  is  internal, but it access top recSet, shall use GetIntraTopSetRecord",tmpMethodInfo.MethodName));
            }
        }

        /// <summary>
        /// While a constraint method runs, logs BC2004 when setName is either an absolute or a
        /// relative path as judged by PathUtil.
        /// </summary>
        public void CheckIfAllowToAccessRecSetByAbsPath(BLNode node, string setName)
        {
            if (node.ConManager.LastConsMethodInfo == null)
            {
                return;
            }
            if (PathUtil.IsAbsPath(setName) || PathUtil.IsRelativePath(setName))
            {
                LogConsCheckingError.WriteConsCheckingError(node,CommonErrorCode.EMErrConstraintChecking,
                    String.Format(CultureInfo.InvariantCulture, " [ConsChecking - BC2004]Method={0}  is try to access recset by absolute path ", node.ConManager.LastConsMethodInfo.MethodName));
            }
        }

        /// <summary>
        /// Delegates to the nested helper. It logs BC1010 when the method's level is below
        /// NotInternalSetAndDependSimpleTopRecSet, and again when LstDepSets lacks the name of
        /// checkNode's top set, so in normal mode one call can write two entries.
        /// </summary>
        public void CheckIfAllowToDependsOnSelfMultipleTopRecords(INode checkNode, INode depNode, ConsMethodInfo consMethodInfo)
        {
            ConsCheckingTestUtility.CheckIfAllowToDependsOnSelfMultipleTopRecords(checkNode, depNode, consMethodInfo);
        }

        /// <summary>
        /// Logs error 2032 for any use of ListAllReferInSet from a constraint method. The only
        /// exceptions are when no method is running or when the caller passes the PreCheck4SetValue
        /// type.
        /// </summary>
        public void CheckIfAllowToCallListAllRefer(BLNode hostNode, ConsMethodInfo consMethodInfo, string consType)
        {
            if (consMethodInfo == null)
            {
                return;
            }
            if (consType == "PreCheck4SetValue")
            {
                return;
            }
            string message = String.Format(CultureInfo.InvariantCulture,
                String.Format(CultureInfo.InvariantCulture, " [ConsChecking - 2032] Method={0}  use ListAllReferInSet ", (consMethodInfo.MethodName)));
            LogConsCheckingError.WriteConsCheckingError(hostNode,CommonErrorCode.EMErrConstraintChecking,message);
        }

        /// <summary>
        /// Passes silently only when a constraint method is running and its property is
        /// ActiveValueSetter. Every other case logs an error, including the case where no method is
        /// running.
        /// </summary>
        public void CheckIfAllowToRegisterForChange(BLNode node)
        {
            if ((node.ConManager.LastConsMethodInfo != null)
                && (node.ConManager.LastConsMethodInfoCheckProperty == "ActiveValueSetter"))
            {
                return;
            }
            LogConsCheckingError.WriteConsCheckingError(node, CommonErrorCode.EMErrConstraintChecking,
                   "could only use this when access from active value Cons Logic");
        }

        /// <summary>
        /// Uses the same helper as CheckIfAllowToDependsOnSelfMultipleTopRecords, so the same level
        /// rule, dependency-set rule and BC1010 message apply.
        /// </summary>
        public void CheckIfAllowToDependsOnSameTopSetTypeOtherInstance(INode checkNode, INode depNode, ConsMethodInfo consMethodInfo)
        {
            ConsCheckingTestUtility.CheckIfAllowToDependsOnSelfMultipleTopRecords(checkNode, depNode, consMethodInfo);

        }

        /// <summary>
        /// A null method info means no constraint is running, so the helper is skipped. The
        /// helper's own early exits are described on it.
        /// </summary>
        public void CheckIfAllowToDependsOnLargeSet(INode checkNode, IRecSet depRecSet, ConsMethodInfo consMethodInfo, string consProperty)
        {
            if (consMethodInfo == null)
            {
                return;
            }
            ConsCheckingTestUtility.CheckIfAllowToDependsOnLargeSet(checkNode, depRecSet, consMethodInfo, consProperty);
        }

        /// <summary>
        /// Logs BC2013 on every call and has no condition of its own, so the decision to report
        /// rests entirely with the caller.
        /// </summary>
        public void CheckIfAllowForceValueSetterBaseOnSelfValueOnly(ConsMethodInfo method, INode checkNode)
        {
            LogConsCheckingError.WriteConsCheckingError(checkNode, CommonErrorCode.EMErrConstraintChecking,
                String.Format(CultureInfo.InvariantCulture, " [ConsChecking - BC2013] Method={0}  value setter do nothing,  M1: Add Pos, M2: Check if internal set, M3: Error ",
                method.MethodName));
        }

        /// <summary>
        /// Applies four separate checks, and each one can log. First, a constraint method must be
        /// running, and it logs when its property is Applicable, Default, Visible,
        /// ActiveValueSetter or PassiveValueSetter. Second, its level must be at least
        /// BasedOnSelfDepFieldValue. Third, the document must be in MVO mode. Fourth, every
        /// must-depend set of each Applicable constraint on the field must also appear in the
        /// running method's MustLstDepSets.
        /// </summary>
        public void CheckIfAllowToAccessMVOApplicableProperty(ConsMethodInfo lastConsMethodInfo, string lastConsProperty, IFieldHelper blField)
        {

            if (null == lastConsMethodInfo)
            {
                // The later checks dereference lastConsMethodInfo, so the no-method case logs and
                // returns before reaching them.
                LogConsCheckingError.WriteConsCheckingError(blField,
                                       CommonErrorCode.EMErrConstraintChecking,
                                       "could only access from Cons Logic");
                return;
            } else if ( lastConsProperty == "Applicable" || lastConsProperty == "Default" || lastConsProperty == "Visible" || lastConsProperty == "ActiveValueSetter" || lastConsProperty == "PassiveValueSetter") {
                 LogConsCheckingError.WriteConsCheckingError(blField,
                                       CommonErrorCode.EMErrConstraintChecking,
                                       "could not access from non valid Cons Logic");
             }

            if (lastConsMethodInfo.ConstraintLevel < ConstraintLevel.BasedOnSelfDepFieldValue)
            {
                LogConsCheckingError.WriteConsCheckingError(blField,
                                    CommonErrorCode.EMErrConstraintChecking,
                                    "must for MVO");
            }

            if (blField.Document.DocMode != DocMode.MVO)
            {
                LogConsCheckingError.WriteConsCheckingError(blField,
                                    CommonErrorCode.EMErrConstraintChecking,
                                    "configuration with MVO only");
            }

            if (blField.ConApplicable != null)
            {
                foreach (ConsMethodInfo consMethodInfo in blField.ConApplicable)
                {
                    if (consMethodInfo.MustLstDepSets == null)
                    {
                        continue;
                    }

                    // A running method with no MustLstDepSets is treated as an empty list, so
                    // every must-depend set of the Applicable constraint is then reported as
                    // missing.
                    IList<string> depSetsList = lastConsMethodInfo.MustLstDepSets ?? new List<string>();
                    foreach (string setName in consMethodInfo.MustLstDepSets)
                    {
                        // One entry is logged per missing name. For example, if the Applicable
                        // constraint needs sets A and B and the running method lists only A, a
                        // single "Cons may not run" error is written, for B.
                        if (!depSetsList.Any(T => T == setName))
                        {
                            LogConsCheckingError.WriteConsCheckingError(blField,
                                    CommonErrorCode.EMErrConstraintChecking,
                                    "Cons may not run");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Element checks on reading a field value, independent of any running constraint. Three
        /// cases each log on their own: reading an MVO-dynamic field while the document is in a
        /// status that forbids it, reading a default node, and reading during packing a field whose
        /// IsPackPBAUsed is false.
        /// </summary>
        public void CheckIfAllowToAccessFieldsValueByElementChecking(IField blField)
        {
            // do element checking 
            if ((blField.Document != null) && blField.Document.IsStatusThatShallNotVisitMVODynamic)
            {
                if (blField.IsMVODynamic)
                {                    
                    LogConsCheckingError.WriteConsCheckingError(blField, CommonErrorCode.EMErrElementChecking
                        , "Shall not visit field whose IsMVODynamic==true. " + blField.Name);
                }
            }
            // Each condition is tested independently, so a single read can produce several log
            // entries in normal mode.
            if ((blField as BLNode).IsDefaultNode)
            {
                LogConsCheckingError.WriteConsCheckingError(blField, CommonErrorCode.DefaultNodeError, "Access Default field's value");
            }


            // The Document null test guards the packing check. The message carries the field name,
            // OriginalVersion, product line and codeplug version for diagnosis.
            if (blField.Document != null && blField.Document.IsPacking && !(blField as BLNode).IsPackPBAUsed)
            {
                LogConsCheckingError.WriteConsCheckingError(blField, CommonErrorCode.DefaultNodeError, string.Format(CultureInfo.InvariantCulture, "[Pack Converter Error] {0}: The OriginalVersion of this field is incorrect. OriginalVerion: {1}, ProductFamily: {2}, CodeplugVersion: {3}", blField.Name, blField.OriginalVersion, blField.Document.ProductLine, blField.Document .CodeplugVersion));
            }


        }

        /// <summary>
        /// Element checks on writing a field value. Three cases log: a ConValueMask while in edit
        /// mode, a default node, and a field using its MVO default. The first two use
        /// UnallowChangeFieldValue and the third uses EMErrElementChecking.
        /// </summary>
        public void CheckIfAllowToChangeFieldsValueByElementChecking(IField blField)
        {
            if (blField.Document.IsEditMode && blField.ConValueMask != null)
            {
                LogConsCheckingError.WriteConsCheckingError(blField, CommonErrorCode.UnallowChangeFieldValue,
                    "Shall not set value for a field having ValueMask.");
            }
            if ((blField as BLNode).IsDefaultNode)
            {
                LogConsCheckingError.WriteConsCheckingError(blField, CommonErrorCode.UnallowChangeFieldValue, "could not access value of default node");
            }
            if (blField.UseMVODefault)
            {
                LogConsCheckingError.WriteConsCheckingError(blField, CommonErrorCode.EMErrElementChecking, "do not allow set value if fields is MVO Deafult");
            }

        }

        /// <summary>
        /// Two independent rules for reading a field that has ConValueMask. The field itself must
        /// be virtual or radio specific, and no constraint method may be running; either failure
        /// logs.
        /// </summary>
        public void CheckIfAllowToAccessValueOfValueMaskField(IField blField, ConsMethodInfo lastConsMethodInfo)
        {
            if (!blField.IsVirtualOrRadioSpecific)
            {
                LogConsCheckingError.WriteConsCheckingError(blField,CommonErrorCode.EMErrConstraintChecking, "A field with ConValueMask shall be virtual and RadioSpeicifc.");
            }
            if (lastConsMethodInfo != null)
            {
                LogConsCheckingError.WriteConsCheckingError(blField, CommonErrorCode.EMErrConstraintChecking, "Constraint shall not visit value of a field who has ConValueMask.");
            }

        }

        /// <summary>
        /// Logs BC2004 whenever a constraint method is running and does nothing otherwise. The
        /// property name is used only in the message.
        /// </summary>
        public void checkIfAccessFromConsMethod(BLNode depNode, BLNode runNode, ConsMethodInfo mi, string property)
        {
            if (mi == null)
            {
                return;
            }
            LogConsCheckingError.WriteConsCheckingError(depNode, CommonErrorCode.EMErrConstraintChecking,
                String.Format(CultureInfo.InvariantCulture, " [ConsChecking-BC2004] Method={0}  is  try to access {1},  this is not allowed from calling convention guidance"
                , mi.MethodName, property));
        }

        /// <summary>
        /// Called from CheckIfAllowToAccessValue when a node reads its own value. The current
        /// property is compared with Valid_Record, Valid_PrependValue and Valid_ItemValue; a match
        /// logs BC1004 once and returns, and any other property passes.
        /// </summary>
        private void CheckIfAllowToAccessSelfValue(BLNode node, BLNode checkNode)
        {
            if (node.ConManager.LastConsMethodInfoCheckProperty == "Valid_Record")
            {
                LogConsCheckingError.WriteConsCheckingError(node,CommonErrorCode.EMErrConstraintChecking,
                    String.Format(CultureInfo.InvariantCulture," [ConsChecking - BC1004] Major Error Method={0}  is  try to self value by  {1}",
                    node.ConManager.LastConsMethodInfo.MethodName, node.ConManager.LastConsMethodInfoCheckProperty));
                return;
            }
            if (node.ConManager.LastConsMethodInfoCheckProperty == "Valid_PrependValue")
            {
                LogConsCheckingError.WriteConsCheckingError(node, CommonErrorCode.EMErrConstraintChecking,
                    String.Format(CultureInfo.InvariantCulture, " [ConsChecking - BC1004] Major Error Method={0}  is  try to self value by  access {1}",
                    node.ConManager.LastConsMethodInfo.MethodName, node.ConManager.LastConsMethodInfoCheckProperty));
                return;
            }
            if (node.ConManager.LastConsMethodInfoCheckProperty == "Valid_ItemValue")
            {
                LogConsCheckingError.WriteConsCheckingError(node, CommonErrorCode.EMErrConstraintChecking,
                    String.Format(CultureInfo.InvariantCulture, " [ConsChecking] - BC1004 Major Error Method={0}  is  try to self value by  access {1}",
                    node.ConManager.LastConsMethodInfo.MethodName, node.ConManager.LastConsMethodInfoCheckProperty));
                return;
            }
        }

        /// <summary>
        /// Sending a warning is allowed when no constraint is running, for the PreCheck4SetValue
        /// property, or when the method's exception flags include WarningMessage_FromValidation.
        /// Anything else logs BC2024 with the host's path.
        /// </summary>
        public void CheckIfAllowToSendWarningMessage(BLNode hostNode, ConsMethodInfo mi, string property)
        {
            if (mi == null)
            {
                return;
            }

            if (property == "PreCheck4SetValue")
            {
                return;
            }
            if (mi.ConstraintExceptionType.HasFlag(ConsExceptionType.WarningMessage_FromValidation))
            {
                return;
            }
            LogConsCheckingError.WriteConsCheckingError(hostNode, CommonErrorCode.EMErrConstraintChecking,
                String.Format(CultureInfo.InvariantCulture, " [ConsChecking - BC2024] Method={0}  is  try to send warning message, host in {1}"
                , mi.MethodName, hostNode.FullRelPath));

        }

        /// <summary>
        /// Read checks for a running constraint, skipped while _consStatus is negative. Three rules
        /// follow. Reading a virtual or radio-specific field that has a passive value setter logs
        /// unless the method is flagged AccessValueOfVirtualFieldWiValueSetter. Reading an
        /// MVO-dynamic field from a value setter logs. Self reads are handed to
        /// CheckIfAllowToAccessSelfValue.
        /// </summary>
        public void CheckIfAllowToAccessValue(BLNode node,BLNode hostNode,ConsMethodInfo mi,string property)
        {
            if (mi == null)
            {
                return;
            }
            if (_consStatus < 0)
            {
                return;
            }

            // A node reading itself is not reported here even when it has a passive setter; only a
            // read from a different host logs BC2003.
            if (node.IsVirtualOrRadioSpecific && ((node as IFieldHelper).ConPassiveValueSetter!=null ))
            {
                if (mi.ConstraintExceptionType.HasFlag(ConsExceptionType.AccessValueOfVirtualFieldWiValueSetter))
                {
                    return;
                }
                if (hostNode != node)
                {
                    LogConsCheckingError.WriteConsCheckingError(hostNode, CommonErrorCode.EMErrConstraintChecking,
                    String.Format(CultureInfo.InvariantCulture, " [ConsChecking - BC2003] Method={0}  is  try to access virtual field which has value setter {1}"
                    , node.ConManager.LastConsMethodInfo.MethodName, node.FullRelPath));
                }
            }

            var field = node as IField;
            if (field.IsMVODynamic)
            {
                // Only the two value-setter properties are restricted. For example, a Default or
                // Applicable constraint that reads an MVO-dynamic field passes this rule.
                if (property == "PassiveValueSetter" || property == "ActiveValueSetter") 
                {
                    LogConsCheckingError.WriteConsCheckingError(hostNode, CommonErrorCode.EMErrConstraintChecking,
                        String.Format(
                            CultureInfo.InvariantCulture,
                            "[ConsChecking - BC2010], {0} \r\n {1}",
                            node.FullRelPath,
                            node.ConManager.LastConsMethodInfo.MethodName));
                }
            }

            if (node == hostNode)
            {
                CheckIfAllowToAccessSelfValue(node, hostNode);
            }
        }

        /// <summary>
        /// Checks that a constraint's dependency on checkNode is declared. It exits early when
        /// checks are suppressed, when no method is running, when the method is flagged
        /// DependSetsAreSelfControlled, or when the property is ActiveValueSetter. The remaining
        /// rules split on the method's level: InternalSet and below in the first branch, higher
        /// levels in the else branch.
        /// </summary>
        public void CheckIfDependsSetCorrect(BLNode hostNode,BLNode checkNode, ConsCheckType consCheckType, ConsMethodInfo mi,string consProperty)
        {
            if (_consStatus < 0)
            {
                return;
            }
            if (mi == null)
            {
                return;
            }
            if (mi.ConstraintExceptionType.HasFlag(ConsExceptionType.DependSetsAreSelfControlled))
            {
                return;
            }

            if (consProperty == "ActiveValueSetter")
            {
                return;
            }

            if (mi.ConstraintLevel <= ConstraintLevel.InternalSet)
            {
                // For an internal-level method, a set target logs BC1007 unless it is a History
                // set. A stack trace is captured into the message to show the call path.
                if (checkNode is IRecSet)
                {
                    IRecSet set = checkNode as IRecSet;

                    if (set.RecSetType != SetType.History)
                    {
                        StackTrace st = new StackTrace(true);
                        LogConsCheckingError.WriteConsCheckingError(checkNode, CommonErrorCode.EMErrConstraintChecking,
                            String.Format(CultureInfo.InvariantCulture, " [ConsChecking - BC1007] Method={0}  is not internal, : {1} depends on {2}, {3}", mi.MethodName, hostNode.FullRelPath
                            , checkNode.FullRelPath, st.ToString()));
                    }
                }
                else
                {
                    // Proxy hosts are exempt. For any other host, a field or record target must
                    // share the host's TopRecord, or BC1007 is logged.
                    if (!(hostNode is BLProxyNode))
                    {
                        if (hostNode.TopRecord != checkNode.TopRecord)
                        {
                            StackTrace st = new StackTrace(true);
                            LogConsCheckingError.WriteConsCheckingError(checkNode, CommonErrorCode.EMErrConstraintChecking,
                                String.Format(CultureInfo.InvariantCulture, " [ConsChecking- BC1007] Method={0}  is not internal, : {1} depends on {2}, {3}", mi.MethodName, hostNode.FullRelPath
                                , checkNode.FullRelPath, st.ToString()));
                        }
                    }
                }
            }

            // end of checking, for internal set
            else
            {
                // For a higher-level method, a target within the host's own top set needs no
                // declaration.
                if (hostNode.TopRecSet == checkNode.TopRecSet)
                {
                    return;
                }

                // Resolves which set to check: the target itself when it is a set, otherwise the
                // set that holds the field or record.
                IRecSet checkNodeRecSet = null;
                if (checkNode is IField)
                {
                    checkNodeRecSet = checkNode.RecSet;
                }
                else if (checkNode is IRecSet)
                {
                    checkNodeRecSet = checkNode as IRecSet;
                }
                else if (checkNode is IRecord)
                {
                    checkNodeRecSet = checkNode.RecSet;
                }
                // An unnamed set logs BC2002, and the check then continues with that empty name.
                if (String.IsNullOrEmpty(checkNodeRecSet.Name))
                {
                    LogConsCheckingError.WriteConsCheckingError(checkNode, CommonErrorCode.EMErrConstraintChecking,
                        String.Format(CultureInfo.InvariantCulture," [ConsChecking - BC2002] Method={0} , : {1} depends set not detected", mi.MethodName,checkNode.FullRelPath));
                }

                // Not refer all set refered in cp, it is ok
                if (!mi.LstDepSets.Contains(checkNodeRecSet.Name))
                {
                    // A set missing from LstDepSets is accepted when the check type is SelRecord.
                    if (consCheckType == ConsCheckType.SelRecord)
                    {
                        return;
                    }
                    else
                    {
                        // checing left dependencies
                        if (checkNodeRecSet.RecSetType == SetType.History)
                        {
                            // For a History set, the declared name may instead be the parent set's
                            // name. If the parent is listed but absent from MustLstDepSets, the
                            // dependency passes.
                            string recSetName = checkNodeRecSet.RecSet.Name;
                            if (mi.LstDepSets.Contains(recSetName))
                            {
                                if (mi.MustLstDepSets == null || !mi.MustLstDepSets.Contains(recSetName))
                                {
                                    return;
                                }
                                else
                                {
                                    // When the parent is a must-depend set, the dependency still
                                    // passes if the history set has a positive MinNum and holds
                                    // records, if the check type is RecSet, or if a Field or
                                    // Record host is already observed by the set.
                                    if ((checkNodeRecSet.MinNum > 0) && (checkNodeRecSet.TotalNum > 0))
                                    {
                                        return;
                                    }
                                    if (consCheckType == ConsCheckType.RecSet)
                                    {
                                        return;
                                    }
                                    if (consCheckType == ConsCheckType.Field || consCheckType == ConsCheckType.Record)
                                    {
                                        if ((checkNodeRecSet as BLRecSet).IsNodeAlreadyObserved(hostNode))
                                        {
                                            return;
                                        }
                                    }
                                    if (consCheckType == ConsCheckType.RecSet)
                                    {
                                        if (checkNodeRecSet.TotalNum > 0)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                        }

                        // Reached when no exception above applies. For example, a Field check on a
                        // non-History set whose name is absent from LstDepSets logs BC2006.
                        LogConsCheckingError.WriteConsCheckingError(checkNode, CommonErrorCode.EMErrConstraintChecking,
                        String.Format(CultureInfo.InvariantCulture, " [ConsChecking - BC2006] Method={0}  miss refer set , : {1} depends on {2}", mi.MethodName,
                        hostNode.FullRelPath, checkNode.FullRelPath));
                    }
                }
            }

        }


        /// <summary>
        /// This is for value setter mainly
        /// </summary>
        /// <param name="curNode"></param>
        /// <param name="checkNode"></param>
        /// <param name="mi"></param>
        /// <param name="consMethodProperty"></param>
        public void CheckIfAllowToChangeValue(INode curNode,INode checkNode, ConsMethodInfo mi, string consMethodProperty)
        {
            if (mi == null)
            {
                return;
            }
            // Only passive value setters are restricted. When the node being changed has a
            // different FullRelPath from the node the method is bound to, BC1006 is logged unless
            // the method is flagged FieldValueSetterTrySetOtherFieldsValue. The nodes are compared
            // by path string, not by reference.
            if (consMethodProperty == "PassiveValueSetter")
            {
                if (curNode.FullRelPath != checkNode.FullRelPath)
                {
                    if (mi.ConstraintExceptionType.HasFlag(ConsExceptionType.FieldValueSetterTrySetOtherFieldsValue))
                    {
                        return;
                    }

                    LogConsCheckingError.WriteConsCheckingError(curNode, CommonErrorCode.EMErrConstraintChecking,
                                            String.Format(CultureInfo.InvariantCulture, " [ConsChecking - BC1006 ] Major Error Method={0}  is  binding to {1}, but update {2} value", mi.MethodName, checkNode.FullRelPath, curNode.FullRelPath));
                }
            }
        }

        
        /// <summary>
        /// ConsChecking TestUtility
        /// </summary>
        private static class ConsCheckingTestUtility
        {
            private const int TsMaxNumEmbeddedSetOfSTopSet = 256; // This needs to be changed when the default VS TC MAX TS is change.
            /// <summary>
            /// Limit for a History set whose parent set has a MaxNumOriginal other than 1.
            /// </summary>
            private const int TsMaxNumEmbeddedSetOfMTopSet = 128;
            /// <summary>
            /// Limit for a non-History set in an MVO document; non-History sets in other modes have
            /// no limit.
            /// </summary>
            private const int TsMaxNumOfTopSet = 128;

            public static void CheckIfAllowToDependsOnSelfMultipleTopRecords(INode checkNode, INode depNode, ConsMethodInfo consMethodInfo)
            {
                if (consMethodInfo.ConstraintLevel < ConstraintLevel.NotInternalSetAndDependSimpleTopRecSet)
                {
                    string message = String.Format(CultureInfo.InvariantCulture,
                       "[ConsChechking - BC1010] {0} Depends self mulltiple top recSet {1} by Cons {2}", checkNode.FullRelPath, depNode.FullRelPath, consMethodInfo.MethodName);
                    LogConsCheckingError.WriteConsCheckingError(checkNode, CommonErrorCode.EMErrConstraintChecking, message);
                }
                if (!consMethodInfo.LstDepSets.Contains((checkNode as BLNode).TopRecSet.Name))
                {
                    string message = String.Format(CultureInfo.InvariantCulture,
                       "[ConsChechking - BC1010] {0} Depends self mulltiple top recSet {1} by Cons {2}", checkNode.FullRelPath, depNode.FullRelPath, consMethodInfo.MethodName);
                    LogConsCheckingError.WriteConsCheckingError(checkNode, CommonErrorCode.EMErrConstraintChecking, message);
                }
            }

            /// <summary>
            /// A set that depends on itself is allowed. Otherwise the dependency is accepted if
            /// CheckIfHostAndDependsOnLargeSet returns true or the method is flagged
            /// LowPerformance_HostAndDependLargeSet; failing both logs BC2007, which includes the
            /// target's original maximum size.
            /// </summary>
            public static void CheckIfAllowToDependsOnLargeSet(INode checkNode, IRecSet depRecSet, ConsMethodInfo consMethodInfo, string consPro)
            {
                // host node is the complete recset
                if ((checkNode is IRecSet) && (checkNode == depRecSet))
                {
                    return;
                }


                if (CheckIfHostAndDependsOnLargeSet(checkNode, depRecSet))
                {
                    return;
                }
                if (consMethodInfo.ConstraintExceptionType.HasFlag(ConsExceptionType.LowPerformance_HostAndDependLargeSet))
                {
                    return;
                }

                LogConsCheckingError.WriteConsCheckingError(checkNode, CommonErrorCode.EMErrConstraintChecking,
                   String.Format(CultureInfo.InvariantCulture, " [ConsChecking - BC2007] {0} depends on large set {1} {2} by constraints {3}, check if it is correct or maxnum property issue",
                   checkNode.URIName(), depRecSet.URIName(), depRecSet.MaxNumOriginal, consMethodInfo.MethodName));
            }

            /// <summary>
            /// Returns true when the dependency is acceptable. That holds when the target set is
            /// within its size limit, when the host is the record that owns the target set, when
            /// the host is a Complete or BypassIndexedSearch set, or when the host's own set is a
            /// different set that is within its limit. A host whose own set is the oversized target
            /// returns false.
            /// </summary>
            private static bool CheckIfHostAndDependsOnLargeSet(INode node, IRecSet recSet)
            {
                BLNode blNode = node as BLNode;
                BLRecSet blDepRecSet = recSet as BLRecSet;
                if (CheckDependsRecSet(blDepRecSet))
                {
                    return true;
                }
                if ((blNode is IRecord) && (blNode == blDepRecSet.Parent))
                {
                    return true;
                }
                IRecSet curNodeRecSet = null;
                if (node is IRecSet)
                {
                    IRecSet curRecSet = node as IRecSet;
                    if ((curRecSet.RecSetType == SetType.Complete) || (curRecSet.RecSetType == SetType.BypassIndexedSearch))
                    {
                        return true;
                    }
                    curNodeRecSet = blNode.RecSet;
                }
                else
                {
                    curNodeRecSet = blNode.RecSet;
                }
                if (curNodeRecSet == blDepRecSet)
                {
                    return false;
                }
                return CheckDependsRecSet(curNodeRecSet);
            }

            /// <summary>
            /// Returns false only when a set exceeds its limit. For example, a History set with
            /// MaxNumOriginal 200 under a parent with MaxNumOriginal 1 is compared with 256 and
            /// passes; under a parent with MaxNumOriginal 4 it is compared with 128 and fails.
            /// </summary>
            private static bool CheckDependsRecSet(IRecSet recSet)
            {
                if (recSet.RecSetType == SetType.History)
                {
                    if (recSet.RecSet.MaxNumOriginal == 1)
                    {
                        if (recSet.MaxNumOriginal > TsMaxNumEmbeddedSetOfSTopSet)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (recSet.MaxNumOriginal > TsMaxNumEmbeddedSetOfMTopSet)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    if (recSet.Document.DocMode == DocMode.MVO)
                    {
                        if (recSet.MaxNumOriginal > TsMaxNumOfTopSet)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Outside MVO mode, a non-History set is never treated as large.
                        return true;
                    }
                }
                return true;
            }
        }
    }


    /// <summary>
    /// Single exit for every check in this file: the node's document decides whether a violation
    /// throws or is only logged.
    /// </summary>
    public static class LogConsCheckingError
    {

        public static void WriteConsCheckingError(INode node, Pritatro.Common.CustomException.CommonErrorCode errorCode, string log)
        {
            // A null node has no document to consult, so its errors are always logged rather than
            // thrown.
            bool isTestMode = false;
            if (node != null)
            {
                if (node.Document.IsTestMode)
                {
                    isTestMode = true;
                }
            }
            if (isTestMode)
            {
                // Throwing ends the calling check at this point, so in test mode any later checks
                // in the same method do not run.
                throw new CommonException(errorCode, log);
            }
            LogManager.GetLogger("Core_Logger").Error(log);
        }
    }
}
