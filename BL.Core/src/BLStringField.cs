/*
 * Implements a string-valued field with a maximum length, an optional regular expression, a
 * subtype (general, localization, IP address), and key-field rules. Incoming values are normalized
 * before they are set: null becomes empty, over-long text is truncated, and blank keys are refused
 * with a volatile warning. Validation then checks length, then the pattern, then, for key fields,
 * emptiness and duplicates in the record set. Default values of localized key fields get a "{0}"
 * tail. The Default getter fills it with the record's one-based number through
 * DefaultValueExtension.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using BL.Core.Interface;
using Pritatro.Common;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using RFResourceRepository;

// ReSharper disable once CheckNamespace

namespace BL.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class BLStringField : BLField<string>, IStrField
    {
        /// <summary>
        /// Holds the per-field settings behind MaxLength, SubType and RegExp.
        /// </summary>
        [DataMember]
        private BLStringFieldConstData _blStringFieldConstData = new BLStringFieldConstData();

     
        public override bool CheckIfInFixedRangeForInvalidField()
        {
            // Empty values pass; only length and pattern are checked here, not key uniqueness.
            if (String.IsNullOrEmpty(Value))
            {
                return true;
            }
            return ValidateStringFormat(this, Value);
        }

     

        /// <summary>
        /// the invalid range field should be revalidated
        /// </summary>
        /// <returns></returns>
        public override bool CheckIfFieldValueInRange()
        {
            if (String.IsNullOrEmpty(Value))
            {
                return true;
            }
            string value = Value;
            BLStringField field = this;
            // Unlike ValidateConsInternal, the key check here uses the parent set's distinct-value
            // list rather than its duplicate-value list.
            bool result = ValidateStringFormat(field, value);
            if (result)
            {
                result = ValidateIfKeyFieldForNewRecord();
            }
            return result;
        }

        /// <summary>
        /// This interface is not controlled by document lock for the "SetName", "LastModifiedDate" and "Comments" fields,
        /// it can be set forcely even document is locked, so use carefully
        /// </summary>
        /// <param name="value"></param>
        public override void ForceSetValue(string value)
        {
            // These three names skip the base path and go straight to DoSetValue; every other name
            // uses the base behavior.
            if (Name != "SetName" && Name != "LastModifiedDate" && (Name != "Comments"))
            {
                base.ForceSetValue(value);
            }
            else
            {
                DoSetValue(value);
            }
        }

        public string GetKeyStringFieldFormat()
        {
            // Same result as the Default getter, but the "{0}" placeholder stays unfilled.
            if (String.IsNullOrEmpty(base.Default))
            {
                return String.Empty;
            }
            string def = base.Default;

            def = AppendKeyFieldTailIfNeed(def);

            return def;
        }

        private string AppendKeyFieldTailIfNeed(string def)
        {
            // Applies only to localized key fields whose default has no "{0" yet.
            if (IsLocalizationField && IsKeyField && !def.Contains("{0"))
            {
                // If per-record defaults exist and processing leaves the default unchanged, no
                // tail is added.
                if (DefaultValuePerRecords != null && DefaultValuePerRecords.Count > 0 && String.CompareOrdinal(def, ProcessDefaultValuePerRecord(def)) == 0)
                {
                    return def;
                }

                // For these three family flags the tail gets a leading space: "Channel" becomes
                // "Channel {0}", while other families give "Channel{0}".
                if (ResideProductFamily.HasFlag(ProductFamily.P25Portable) || ResideProductFamily.HasFlag(ProductFamily.MTM5000) || ResideProductFamily.HasFlag(ProductFamily.XTSSeries))
                {
                    def += " {0}";
                }
                else
                {
                    def += "{0}";
                }
            }

            return def;
        }



        public override string Default
        {
            get
            {
                if (String.IsNullOrEmpty(base.Default))
                {
                    return String.Empty;
                }
                string def = base.Default;

                def = AppendKeyFieldTailIfNeed(def);

                HandleDefaultValueExtension(ref def);
                return def;
            }
            set
            {
                string tempValue = value;
                // For localized fields the assigned value is treated as a resource ID and replaced
                // by its resolved text before the tail is added.
                if (IsLocalizationField)
                {
                    string localizationValue = RFResourceHelper.Instance().GetRFResourceValueByResourceID(tempValue, null);
                    tempValue = localizationValue;
                }
                tempValue = AppendKeyFieldTailIfNeed(tempValue);

                base.Default = tempValue;
                // A non-key field whose default contains "{0}" is flagged so it still gets
                // record-number substitution in HandleDefaultValueExtension.
                if (!IsKeyField && !String.IsNullOrEmpty(tempValue) && tempValue.Contains("{0}"))
                {
                    _blFieldInternal._isKeyFieldDefault = true;
                }
            }
        }

        private void HandleDefaultValueExtension(ref string tempDefaultValue)
        {
            // Requires the parent to be an IRecord, since its zero-based RecNum plus one fills the
            // placeholder: "Channel {0}" on record 0 is formatted with 1.
            if (IsKeyField || IsValueKeyFieldDefault)
            {
                string tmpValue = tempDefaultValue;
                int recNum = (Parent as IRecord).RecNum + 1;
                //  protect in case default value ="%d"
                string tmpValue2 = string.Format(CultureInfo.InvariantCulture, tmpValue, recNum);
                // An unchanged result means the default had no format item (for example "%d") and
                // is kept as is. Otherwise DefaultValueExtension computes the final value.
                // Unbalanced braces make string.Format throw a FormatException.
                if (tmpValue2 != tmpValue)
                {
                    tmpValue2 = DefaultValueExtension.GetDefautValue<string>(this, tmpValue, recNum, null);
                }

                tempDefaultValue = tmpValue2;
            }
        }

        protected override bool DoPreCheckByElement(ref string setValue)
        {
            // Normalizes null to empty, so everything after this can read Length safely.
            if (setValue == null)
            {
                setValue = String.Empty;
            }
            /*SetName checking*/
            if (Name == "SetName" && Document.IsEditMode && !SetNameManager.PreCheckSetName(this, setValue))
            {
                PostVolatileMessage(MessageLevel.Period1Warning, CPSErrorCodes.Period1RFSetErrorCodes);                
                return false;
            }

            string str;
            int maxLen = MaxLength;
            // Silently truncates rather than rejecting: with MaxLength 8, "ABCDEFGHIJ" is stored
            // as "ABCDEFGH". The ref parameter hands the truncated text back.
            if (maxLen < setValue.Length)
            {
                str = setValue.Substring(0, maxLen);
            }
            else
            {
                str = setValue;
            }
            setValue = str;

            // Keys that are empty or only whitespace are refused after truncation.
            if (IsKeyField && String.IsNullOrWhiteSpace(str))
            {
                PostVolatileMessage(MessageLevel.Period1Warning, CPSErrorCodes.StringField_EmptyKey);             
                return false;
            }
            return true;
        }

        public BLStringField()
        {
            // Starts with an empty string, so a new field never holds null, which
            // ValidateConsInternal rejects with an exception.
            InternalValue = string.Empty;
        }

        public override IField Make()
        {
            return new BLStringField();
        }

        #region Constraint related

        public int MaxLength
        {
            get
            {
                // The stored length can be overridden by a MaxLength constraint evaluated at value
                // level.
                int ret = _blStringFieldConstData._maxLength;
                if (ConMaxLengthConstraint != null)
                {
                    CallConstraint(ConMaxLengthConstraint, "MaxLength", ref ret, ConstraintLevel.Value);
                }
                return ret;
            }
            set { _blStringFieldConstData._maxLength = value; }
        }

        public bool IsLocalizationField
        {
            get { return _blStringFieldConstData._subType == SubTypeOfStrField.Localization; }
            // Setting false resets to General only when this subtype is current; the
            // IsGeneralStringField setter ignores false.
            set { if (value) { _blStringFieldConstData._subType = SubTypeOfStrField.Localization; } else if (_blStringFieldConstData._subType == SubTypeOfStrField.Localization) { _blStringFieldConstData._subType = SubTypeOfStrField.General; } }
        }

        public bool IsIPAddrField
        {
            get { return _blStringFieldConstData._subType == SubTypeOfStrField.IPAddr; }
            set { if (value) { _blStringFieldConstData._subType = SubTypeOfStrField.IPAddr; } else if (_blStringFieldConstData._subType == SubTypeOfStrField.IPAddr) { _blStringFieldConstData._subType = SubTypeOfStrField.General; } }
        }

        public bool IsGeneralStringField
        {
            get { return _blStringFieldConstData._subType == SubTypeOfStrField.General; }
            set { if (value) { _blStringFieldConstData._subType = SubTypeOfStrField.General; } }
        }

        public SubTypeOfStrField SubType
        {
            get { return _blStringFieldConstData._subType; }
        }

        /// <summary>
        /// Get the MaxLength consMethodInfo
        /// </summary>
        [Constraint("MaxLength")]
        public ConsMethodInfo ConMaxLengthConstraint
        {
            get { return RetrieveSingleConsMethodInfo("MaxLength"); }
        }

        public string RegExp
        {
            get { return _blStringFieldConstData._regExp; }
            set { _blStringFieldConstData._regExp = value; }
        }
        #endregion

        #region Validate Methods
        public override bool ValidateConsInternal(INode self)
        {
            BLStringField field = self as BLStringField;
            string val = field.Value;
            if (null == val)
            {
                // A null value is an error, not an empty string, and throws rather than returning
                // false.
                throw new CommonException(CommonErrorCode.Argument, "Value error, null should be empty");
            }
            bool result = ValidateStringFormat(field, val);
            if (result && IsKeyField)
            {
                result = ValidateIfKeyField(result);
            }
            return result;
        }

        private bool ValidateStringFormat(BLStringField field, string val)
        {
            bool result;
            int maxLen = field.MaxLength;
            // A length failure records an error carrying the limit, and the pattern is then not
            // tried.
            if (val.Length > maxLen)
            {
                SetInvalidErrorInternal(CPSErrorCodes.StringField_StringLength, new[] { maxLen.ToString(CultureInfo.InvariantCulture) });
                result = false;
            }
            else
            {
                result = true;
            }
            if (result)
            {
                string regex = field.RegExp;
                if (!String.IsNullOrEmpty(regex))
                {
                    // Regex.IsMatch finds a match anywhere in the text unless the pattern anchors
                    // it; a pattern mismatch returns false without recording an error.
                    Regex reg = new Regex(regex);
                    result = reg.IsMatch(val);
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        private bool ValidateIfKeyField(bool validate)
        {
            if (IsKeyField)
            {
                string val = Value;
               
                // Virtual key fields may be empty; non-virtual ones fail with KeyIsEmptyString.
                if (String.IsNullOrEmpty(val))
                {
                    if (!IsVirtual)
                    {
                        SetInvalidErrorInternal(CPSErrorCodes.KeyIsEmptyString, null);
                        validate = false;
                    }
                }
                else
                {
                    // The value fails with KeyIsDup if it appears in the set's duplicate-value
                    // list for this field name.
                    var dupValues = (RecSet as BLRecSet).GetDupValueList(Name, RecSet);
                    if (dupValues != null && dupValues.Contains(val))
                    {
                        SetInvalidErrorInternal(CPSErrorCodes.KeyIsDup, null);
                        validate = false;
                    }
                }
                // Passes the incoming result through, so it stays false if it was already false;
                // non-key fields always give true.
                return validate;
            }
            return true;
        }

        private bool ValidateIfKeyFieldForNewRecord()
        {
            if (IsKeyField)
            {
                bool result = true;
                string val = Value;
              
                if (String.IsNullOrEmpty(val))
                {
                    if (!IsVirtual)
                    {
                        SetInvalidErrorInternal(CPSErrorCodes.KeyIsEmptyString, null);
                        result = false;
                    }
                }
                else
                {
                    // Here a value already in the set's distinct-value list counts as a duplicate.
                    var flags = (RecSet as BLRecSet).GetDistValueList(Name, RecSet);
                    if (flags != null && flags.Contains(Value))
                    {
                        SetInvalidErrorInternal(CPSErrorCodes.KeyIsDup, null);
                        result = false;
                    }
                }
                return result;  
            }

            return true;
        }

        #endregion

        public override IDictionary<String, object> ComparablePropertyInfo()
        {
            IDictionary<string, object> queue = base.ComparablePropertyInfo();
            // Adds this field's value, length limit and pattern to the base comparison properties.
            queue.Add("Value", Value);
            queue.Add("MaxLength", MaxLength);
            queue.Add("RegExp", RegExp);

            return queue;
        }

        public override bool TryParseStringValueToValue(string strValue, out string tValue)
        {
            tValue = string.Empty;

            int maxLen = MaxLength;
            // Never fails: over-long text is truncated to MaxLength and true is returned either
            // way.
            if (maxLen < strValue.Length)
            {
                tValue = strValue.Substring(0, maxLen);
                return true;
            }
            tValue = strValue;
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
