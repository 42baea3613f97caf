/*
 * Runs value converters on single fields in both directions: Pack turns a field's BL value into
 * its CP value, and Unpack turns the CP value back. GetConverter picks a converter registered for
 * the recset and field name, or else a standard one chosen by the field's interface, and wraps it
 * for non-CPS fields when packing. Around each conversion the document is locked or edits are
 * restricted to the field. Unpacking pushes the field onto the context's ConverterCallStack, so a
 * converter that asks for another field's value through CalculateBLValueOfOtherField unpacks that
 * field recursively and a cycle is detected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using BL.Compile.Definitions;
using BL.Core.Interface;
using BL.Compile.Interface;
using BL.Compile.Interface.Converters;
using Pritatro.Common.CustomException;
using BL.Compile.Interface.CPValue;
using BL.Compile.Metadata;
using BL.Compile.Metadata.Service;
using BL.Compile.Service;
using BL.Utility;
using BL.Compile.Function;
using BL.RFHooks;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Service.Callback
{
    internal class ConverterExecutor : ICallbackExecutor<bool, IField>
    {
        /// <summary>
        /// One shared instance; the class keeps no per-call fields, and all state lives in the
        /// CompileContext passed in.
        /// </summary>
        static ConverterExecutor exec = new ConverterExecutor();
        public static ConverterExecutor Instance
        {
            get
            {
                return exec;
            }
        }

        /// <summary>
        /// Runs only when the field exists in the CP layout or the converter asks for it. Every
        /// failure is logged with the field name; a CommonException is rethrown unchanged, and any
        /// other exception is wrapped in a CommonException with BCPSCompileProducePlfException.
        /// </summary>
        public void Pack(IField field, CompileContext cmpContext)
        {
            try
            {
                IBLValueConverter converter = GetConverter(field, CompileActivity.Packing);
                if (converter == null)
                {
                    throw new Exception("cannot find converter for " + field.FullName);
                }

                try{
                if ( IsCPField(field, cmpContext) ||
                    converter.NeedRunPack(field))
                {
                    // Only a ResetToDefalutConverter changes the field's BL value, so it gets
                    // edits restricted to the field while every other converter runs with the
                    // document locked; the finally releases whichever was taken.
                    bool needChg = IsConverterNeedChangeValue(converter);
                    BeginPackField(field, cmpContext, needChg);
                    try
                    {
                        converter.Pack(field);
                    }
                    finally
                    {
                        EndPackField(field, cmpContext, needChg);
                    }
                    // Reached only if packing did not throw.
                    ValidatePackedValue(field, converter);
                }
                }
                catch (Exception ex)
                {
                    Loger.Error("ConvertBL2CPVisitor Error: "+ field.FullName + ", " + ex.Message);
                    throw;
                }
            }
            catch (CommonException ex)
            {
                Loger.Error( "Pack Converter Exception: " + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Loger.Error("Pack Converter Exception: " + ex.Message);
                throw new CommonException(CommonErrorCode.BCPSCompileProducePlfException, ex);
            }
        }

        /// <summary>
        /// Failures are logged and rethrown as in Pack, but non-common exceptions are wrapped with
        /// BCPSCompileCodesplugToInstanceException.
        /// </summary>
        public void Unpack(IField field, CompileContext cmpContext)
        {
            try
            {
                IBLValueConverter converter = GetConverter(field, CompileActivity.Unpacking);
                if (!(converter is AbstractBLValueConverter))
                {
                    throw new Exception("converter must inherit from AbstractBLValueConverter");
                }
                if (converter == null)
                {
                    throw new Exception("cannot find converter for " + field.FullName);
                }
                try
                {
                FieldStatus fldStatus = this.CheckFieldExistance(field, cmpContext);
                bool isCPField = fldStatus.Exist;
                bool isMuCPField = fldStatus.MustExist;
                // A missing CP value is checked only for fields that exist and must exist in the
                // layout and are not marked non-CPS.
                if (isCPField && isMuCPField &&
                     !field.IsNonCPSField)
                {
                    ValidateCPValue(field, fldStatus.PartType, cmpContext);
                }

                // A reference field absent from the CP layout, handled by a standard converter,
                // bypasses the converter; it is reset only if its value is the ChoiceNotFound key.
                if (IsSpecialField(field, converter, isCPField))
                {
                    BL.Compile.Definitions.Loger.Debug("Bypass converter for new version field: " + field.FullName);
                    ProcessSpecialFields(field);
                }
                else if (RequireExecuteUnpack(field, converter, isCPField))
                {
                    try
                    {
                        ((converter as AbstractBLValueConverter) as AbstractBLValueConverter).Init(CalculateBLValueOfOtherField, cmpContext);
                        BeginUnpackField(field, cmpContext);
                        converter.UnPack(field);
                    }
                    finally
                    {
                        EndUnpackField(field, cmpContext);
                    }
                    ValidateUnpackedValue(field);
                }
                else
                {
                    BL.Compile.Definitions.Loger.Debug("Ignore unpack precheck for field: " + field.FullName);
                }
                }
                catch (Exception ex)
                {
                    Loger.Error("ConvertCP2BLVisitor Error: " + field.FullName + ", " + ex.Message);
                    throw;
                }
            }
            catch (CommonException ex)
            {
                Loger.Error( "Unpack Converter Exception: " + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Loger.Error( "Unpack Converter Exception: " + ex.Message);
                throw new CommonException(CommonErrorCode.BCPSCompileCodesplugToInstanceException, ex);
            }
        }

        public bool Execute(IField field)
        {
            return true;
        }


        /// <summary>
        /// A customized converter takes precedence; otherwise the first interface matched, in the
        /// order bool, list, numeric, string, binary, reference, decides, and any other field type
        /// throws. Standard converters are flagged IsStandardConverter, which later steers
        /// RequireExecuteUnpack, IsSpecialField and ValidatePackedValue.
        /// </summary>
        private IBLValueConverter GetConverter(IField field, CompileActivity activity)
        {
            IBLValueConverter converter = GetCustomizedConverter(field);

            if (converter == null)
            {
                if (field is IBoolField)
                {
                    converter = new CPBoolConverter();
                }
                else if (field is IListField)
                {
                    converter = new CPListConverter();
                }
                else if (field is INumericField)
                {
                    converter = new CPNumericStepConverter();
                }
                else if (field is IStrField)
                {
                    converter = new CPStringConverter();
                }
                else if (field is IBinaryField)
                {
                    converter = new IgnorantConverter();
                }
                else if (field is IRefField)
                {
                    IList<KeyValuePair<int,ValueChoiceInfo>> prependList = (field as IRefField).PrependKeyValueList;
                    // A reference field gets OneBaseRefFieldConverter when its prepend list is
                    // non-empty and CP value 0 maps to a real choice rather than ChoiceNotFound;
                    // otherwise it gets BLRefFieldConverter.
                    if (prependList.Count()>0 &&
                        prependList.FindStringValueByCPValue(0) != BLElementsConst.ChoiceNotFound.Key)
                    {
                        converter = new OneBaseRefFieldConverter();
                    }
                    else
                    {
                        converter = new BLRefFieldConverter();
                    }
                }
                else
                {
                    throw new Exception("unhandle BL type.");
                }

                if (converter != null)
                {
                    converter.IsStandardConverter = true;
                }
                else
                {
                    throw new Exception("cannot find the matched converter!! " + field.FullName);
                }
            }

            // check whether the field is a non-cps field
            // if yes, wrap a the default value converter around the original converter
            if (converter != null)
            {
                // A non-CPS field's converter is wrapped in ResetToDefalutConverter only when
                // packing; the Loger is set first on the inner converter and then on the wrapper.
                if (field.IsNonCPSField && activity == CompileActivity.Packing)
                {
                    if (!converter.IsStandardConverter)
                    {
                        Trace.WriteLine("NonCPS Field Converter: " + field.FullName + " - " + converter.GetType().ToString());
                    }
                    converter.Loger = CallbackLoger.Instance;
                    converter = new ResetToDefalutConverter(converter);
                }

                converter.Loger = CallbackLoger.Instance;
                
            }

            return converter;

        }

        /// <summary>
        /// Looks up by the field's grandparent name and the field name, under the document's
        /// product line and CP version; GetConverter treats a null result as no customized
        /// converter.
        /// </summary>
        private IBLValueConverter GetCustomizedConverter(IField field)
        {
            CallbackIdentifier cbID = new CallbackIdentifier();
            cbID.ProductFamily = field.Document.ProductLine;
            cbID.CPVersion = field.Document.CodeplugVersion;
            return CallbackFactorySingleton.Instance.GetCallbackFacotry(
                cbID.ProductFamily, cbID.CPVersion).GetConverterCallback().GetConverter(
                field.Parent.Parent.Name, field.Name, cbID);
        }

        /// <summary>
        /// With a DictFieldStatus, the lookup uses the field name alone, and a name missing from it
        /// gets a new FieldStatus whose PartType is Unknown; without one, the CP layout is queried
        /// using the MVO entry's ID string.
        /// </summary>
        private FieldStatus CheckFieldExistance(IField field, CompileContext cmpContext)
        {
            if (cmpContext.DictFieldStatus != null)
            {
                if (cmpContext.DictFieldStatus.ContainsKey(field.Name))
                {
                    return cmpContext.DictFieldStatus[field.Name];
                }
                else
                {
                    return new FieldStatus() { PartType = PartitionType.Unknown};
                }
            }
            else
            {
                Pritatro.CommonCPS.Server.EntityModel.MVOEntry entry = cmpContext.MVOEntry;
                return CompileMetadataServiceSingleton.Instance.CPLayout.CheckFieldExist(field.Document.ProductLine, field.Document.CodeplugVersion,
                entry.IDString, field.Name);
            }
        }



        /// <summary>
        /// check whether field is a CP field for the given CP design version
        /// </summary>
        /// <param name="field"></param>
        /// <param name="cmpContext"></param>
        /// <returns></returns>
        private bool IsCPField(IField field, CompileContext cmpContext)
        {
            return CheckFieldExistance(field, cmpContext).Exist;
        }

        /// <summary>
        /// A null CP value is an error only when the relevant CP version is supported for the
        /// product line: the security partition version for Security fields, the document's version
        /// otherwise. For unsupported versions it passes.
        /// </summary>
        private void ValidateCPValue(IField field, PartitionType partType, CompileContext cmpContext)
        {
            if (field.CPValue == null)
            {
                string cpVersion = string.Empty;
                if (partType == PartitionType.Security)
                {
                    cpVersion = cmpContext.SecurityPartitionVersion;
                }
                else
                {
                    cpVersion = field.Document.CodeplugVersion;
                }
                if (CompileServiceSingleton.Instance.IsSupportedCPVersion(field.Document.ProductLine, cpVersion))
                {
                    throw new Exception("cpvalue is null for cpfield " + field.FullName);
                }
            }
        }

        /// <summary>
        /// With a CP value present, unpacking runs, except for CPValue.NotExist on a non-reference
        /// field. Without one, standard converters and non-CPS fields skip it, and a customized
        /// converter decides through NeedRunUnpack.
        /// </summary>
        private bool RequireExecuteUnpack(IField field, IBLValueConverter converter, bool isCPField)
        {
            if (field.CPValue != null)   // the cp value has been set before, not need to calculate again
            {
                // artificial handle empty valuechoice
                if (field.CPValue == CPValue.NotExist && !(field is IRefField))
                {
                    return false;
                }
                return true;
            }
            else
            {
                if (converter.IsStandardConverter)
                {
                    return false;
                }
                if (field.IsNonCPSField)
                {
                    return false;
                }
                return converter.NeedRunUnpack(field);
            }
        }

        private void ValidatePackedValue(IField field, IBLValueConverter converter)
        {
            object cpValue = null;
            if (field is IRefField)
            {
                cpValue = field.CPValue;
                // Only standard converters on reference fields are checked: the packed CP value
                // must be a ReferenceValue, otherwise a CommonException is thrown.
                if (converter.IsStandardConverter && !(cpValue is ReferenceValue))
                {
                    throw new CommonException("incorrect type of packed cp value for refer field " + field.FullName);
                }
            }

        }

        private void ValidateUnpackedValue(IField field)
        {
        }

        private void ProcessSpecialFields(IField field)
        {
            if ( (field is IRefField) && (field as IRefField).Value == BLElementsConst.ChoiceNotFound.Key)
            {
                field.Reset(true);
            }
        }

        private bool IsSpecialField(IField field, IBLValueConverter converter, bool isCPField)
        {
            return !isCPField && converter.IsStandardConverter && field is IRefField;
        }
        private bool IsIgnoredField(IField field, IBLValueConverter converter)
        {
            if (SetCommonFieldConst.IsCommonField(field.Name) &&
                converter.IsStandardConverter)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ends any restriction left from an enclosing unpack before restricting edits to this
        /// field; EndUnpackField undoes the steps in reverse order.
        /// </summary>
        private void BeginUnpackField(IField field, CompileContext cmpContext)
        {
            AddField2ConverterCallStack(cmpContext.ConverterCallStack, field);
            field.DocumentInternal.EndRestrictEdit();
            field.DocumentInternal.BeginRestrictEdit(field);
        }

        private void EndUnpackField(IField field, CompileContext cmpContext)
        {
            field.DocumentInternal.EndRestrictEdit();
            RemoveFieldFromConverterCallStack(cmpContext.ConverterCallStack, field);
        }

        private void EndPackField(IField field, CompileContext cmpContext, bool needChangeValue)
        {
            if (needChangeValue)
            {
                field.DocumentInternal.EndRestrictEdit();
            }
            else
            {
                CompileServiceHelper.UnlockDocument(field.Document);
            }
        }
        private void BeginPackField(IField field, CompileContext cmpContext, bool needChangeValue)
        {
            if (needChangeValue)
            {
                field.DocumentInternal.BeginRestrictEdit(field);
            }
            else
            {
                CompileServiceHelper.LockDocument(field.Document);
            }
        }

        /// <summary>
        /// Converters call this for a field they depend on. The nested Unpack ends its own
        /// restriction on exit, so restriction is restored to the field on top of the call stack,
        /// the one still being unpacked, before the value is returned.
        /// </summary>
        private object CalculateBLValueOfOtherField(IField field, object context)
        {
            CompileContext ctxt = context as CompileContext;

            Unpack(field, ctxt);

            IField peekField = ctxt.ConverterCallStack.Peek();
            field.DocumentInternal.BeginRestrictEdit(peekField);

            return field.GetFieldValue();
        }

        /// <summary>
        /// If A's converter asks for B and B's asks for A, A is already on the stack, so this
        /// throws instead of recursing without end.
        /// </summary>
        private void AddField2ConverterCallStack(Stack<IField> stack, IField field)
        {
            //for check the infinite loop
            if (stack.Contains(field))
            {
                throw new Exception("infinite loop for converter execution");
            }
            stack.Push(field);
        }

        /// <summary>
        /// Pops the top without comparing it to field, relying on pushes and pops pairing up in
        /// BeginUnpackField and EndUnpackField.
        /// </summary>
        private void RemoveFieldFromConverterCallStack(Stack<IField> stack, IField field)
        {
            stack.Pop();
        }

        private bool IsConverterNeedChangeValue(IBLValueConverter converter)
        {
            return converter is ResetToDefalutConverter;
        }
    }
}
