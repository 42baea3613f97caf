/*
 * Supplies visitors that prepare copied records: one gives key fields fresh unique values and one
 * fills empty reference fields, while DefaultValueExtension finds an unused default. The key
 * visitor keeps, per field name, the values it has handed out. It passes them on as values to
 * skip, next to those already in the field's record set, so later fields of the same name in one
 * pass get different values. The AppendResetOperation flags given at construction decide which
 * fields each visitor touches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;
using System.Globalization;

namespace BL.Core
{
   public class SetNewRecordKeyFieldValueForLocalCopy : Visitor
    {
        /// <summary>
        /// Holds, per field name, the key values this visitor has assigned so far. Only key fields
        /// are recorded, so non-key defaults may repeat.
        /// </summary>
        IDictionary<string, IList<object>> _dicUsedValues = new Dictionary<string, IList<object>>();

        private AppendResetOperation _resetActions = AppendResetOperation.ResetAllFields;

        public SetNewRecordKeyFieldValueForLocalCopy(AppendResetOperation resetActions)
        {
            _resetActions = resetActions;
        }

        public override void VisitField(IField field)
        {
            // Nothing is reset unless the constructor's flags share a bit with
            // ResetKeyFieldIfValOutOfRangeAndModifyDate.
            if ((_resetActions & AppendResetOperation.ResetKeyFieldIfValOutOfRangeAndModifyDate) == 0)
            {
                return;
            }

            // A field named LastModifiedDate or SetName is cleared before the range check, so it
            // is cleared even when its value is in range.
            if (field.Name == "LastModifiedDate")
            {
                field.SetFieldValue(string.Empty);
            }

            if (field.Name == "SetName")
            {
                field.SetFieldValue(string.Empty);
            }

            // A value is replaced only when it is out of range or still holds the key-field
            // default. Integer key fields are expected to be BLIntegerField, because the as cast
            // gives null for any other IIntegerField.
            if (!((IFieldHelper)field).CheckIfFieldValueInRange() || field.IsValueKeyFieldDefault)
            {
                if (field is IIntegerField
                    && field.IsKeyField)
                {
                    BLIntegerField bLField = field as BLIntegerField;
                    int defaultIntValue = RetrieveIntFieldDefaultValue(bLField);
                    bLField.InternalValue = defaultIntValue;

                    AddUsedValueIntoDictionary(bLField.Name, bLField.InternalValue);
                }

                // A string key field gets a unique default, is recorded, and the method returns. A
                // non-key string field still holding the key default also gets a default but is
                // not recorded.
                if (field is IStrField)
                {
                    BLStringField bLField = field as BLStringField;
                    if (bLField.IsKeyField)
                    {
                        string defaultStrValue = RetreiveStringFieldDefaultValue(bLField);
                        bLField.InternalValue = defaultStrValue.ToString();

                        AddUsedValueIntoDictionary(
                            bLField.Name
                            , bLField.InternalValue);
                        return;
                    }

                    if (bLField.IsValueKeyFieldDefault)
                    {
                        string defaultStrValue = RetreiveStringFieldDefaultValue(bLField);
                        bLField.InternalValue = defaultStrValue;
                    }
                }
            }
        }


         /// <summary>
         /// according to the local copy field, add use values
       /// </summary>
       /// <param name="fieldName"></param>
       /// <param name="uValue"></param>
        private void AddUsedValueIntoDictionary(string fieldName, object uValue)
        {
            IList<object> usedValues = null;

            if (_dicUsedValues.Keys.Contains(fieldName))
            {
                usedValues = _dicUsedValues[fieldName];
            }
            else
            {
                usedValues = new List<object>();
                _dicUsedValues.Add(fieldName, usedValues);
            }

            usedValues.Add(uValue);
        }

        private string RetreiveStringFieldDefaultValue(BLStringField strField)
        {
            IList<object> usedValues = null;
            // Earlier values are looked up only for key or default-holding fields. In other cases
            // null is passed and the extension returns the field's Default.
            if (strField.IsKeyField || strField.IsValueKeyFieldDefault)
            {
                if (_dicUsedValues.Keys.Contains(strField.Name))
                {
                    usedValues = _dicUsedValues[strField.Name];
                }
            }

            return DefaultValueExtension.RetreiveKeyStringFieldDefaultValue(strField, usedValues);
        }

        private int RetrieveIntFieldDefaultValue(IIntegerField intField)
        {
            IList<object> usedValues = null;

            if (_dicUsedValues.Keys.Contains(intField.Name))
            {
                usedValues = _dicUsedValues[intField.Name];
            }

            return DefaultValueExtension.RetrieveIntFieldDefaultValue(intField as BLIntegerField, usedValues);
        }
    }

    /// <summary>
    /// fix value for inapplicable refer field
    /// check if the refer field contains a null value & inapplicable status, it'll be filled with prependkey value.
    /// </summary>
    public class FixValue_InapplicableRefField_Visitor : Visitor
    {
        IList<string> _ignoreFieldList = null;
        IDictionary<string, IList<object>> _dicUsedValues = new Dictionary<string, IList<object>>();

        private AppendResetOperation _resetActions = AppendResetOperation.ResetAllFields;

        public FixValue_InapplicableRefField_Visitor()
        {
            this._ignoreFieldList = null;
        }

        public FixValue_InapplicableRefField_Visitor(IList<string> ignoreFieldList)
        {
            this._ignoreFieldList = ignoreFieldList;
        }

        public FixValue_InapplicableRefField_Visitor(IList<string> ignoreFieldList, AppendResetOperation resetActions)
        {
            this._ignoreFieldList = ignoreFieldList;
            _resetActions = resetActions;
        }

        public override void VisitField(IField field)
        {
            // Ignored names are skipped first. Then a virtual or radio-specific field needs the
            // ResetVirtualAndRadioField bit, and any other field needs the ResetRealField bit.
            // Only reference fields that pass both tests are fixed.
            if (_ignoreFieldList != null
                && _ignoreFieldList.Contains(field.Name))
            {
                return;
            }

            if (field.IsVirtualOrRadioSpecific)
            {
                if ((_resetActions & AppendResetOperation.ResetVirtualAndRadioField) == 0)
                {
                    return;
                }
            }
            else
            {
                if ((_resetActions & AppendResetOperation.ResetRealField) == 0)
                {
                    return;
                }
            }

            if (field is IRefField)
            {
                FixValue_ReferField(field as BLRefField);
            }
        }


        private void FixValue_ReferField(BLRefField refField)
        {
            string fieldValue = refField.Value as string;

            // A value that is not a string reads as null here and counts as empty. An empty or
            // no-selection value becomes the first prepend entry's name only when the field is not
            // applicable and has prepend entries. In every other case it becomes the
            // NoValidSelection key.
            if (String.IsNullOrEmpty(fieldValue) || fieldValue == BLElementsConst.NoValidSelection.Key)
            {
                if (!refField.Applicable && refField.PrependKeyValueList != null && refField.PrependKeyValueList.Count() > 0)
                {
                    refField.Value = refField.PrependKeyValueList.First().Value.Name;
                    return;
                }

                // if prepend key is not exist, assign NoValidSelection info
                refField.Value = BLElementsConst.NoValidSelection.Key;
            }
        }
    }

    public static class DefaultValueExtension
    {
        public static int RetrieveIntFieldDefaultValue(this BLIntegerField intField, IList<object> excludesValue)
        {
            if (intField.IsKeyField)
            {
                int defaultIdFormat = intField.GetKeyIntFieldFormat();
                // Key integer defaults start at the record number plus the field's key format
                // value. Example: RecNum 3 with format 100 starts at 103, and if 103 and 104 are
                // taken, 105 is returned.
                int pCount = (intField.Parent as IRecord).RecNum + defaultIdFormat;
                int defaultIntValue = GetDefautValue<int>(intField, string.Empty, pCount, excludesValue);

                return defaultIntValue;
            }

            return intField.Default;
        }

        public static string RetreiveKeyStringFieldDefaultValue(this BLStringField strField, IList<object> excludesValue)
        {
            if (strField.IsKeyField || strField.IsValueKeyFieldDefault)
            {
                string defaultIdFormat = strField.GetKeyStringFieldFormat();
                // The number fed into the format is RecNum + 1. Example: with a format like "Zone
                // {0}", the record with RecNum 2 starts at "Zone 3".
                int pCount = (strField.Parent as IRecord).RecNum + 1;
                string defaultValue = string.Format(CultureInfo.InvariantCulture, defaultIdFormat, pCount);
                // When formatting leaves the text unchanged, the format has no placeholder. The
                // text is then returned as is without a uniqueness search, since every candidate
                // would be the same.
                if (defaultValue != defaultIdFormat)
                {
                    defaultValue = GetDefautValue<string>(strField, defaultIdFormat, pCount, excludesValue);
                }

                return defaultValue;
            }

            return strField.Default;
        }

        public static T GetDefautValue<T>(IField field, string defaultValue, int pCount, IList<object> excludesValues)
        {
            // Taken values are this field name's distinct values in the field's set plus the
            // excluded values. T must match the field type (int for integer fields, string for
            // string fields) or the final cast fails. A field of neither type yields default(T).
            HashSet<object> uniqueList = (field.RecSet as BLRecSet).GetDistValueList(field.Name, field.RecSet);
            if (excludesValues != null)
            {
                if (uniqueList == null) { uniqueList = new HashSet<object>(); }
                foreach (var item in excludesValues)
                {
                    if (!uniqueList.Contains(item))
                    {
                        uniqueList.Add(item);
                    }
                }
            }
            object defaultReturnValue = default(T);


            if (field is IStrField)
            {
                defaultReturnValue = string.Format(CultureInfo.InvariantCulture, defaultValue, pCount);
            }
            else if (field is IIntegerField)
            {
                defaultReturnValue = pCount;
            }


            // With no taken values at all, the first candidate is returned unchecked.
            if (uniqueList != null)
            {
                int maxPoolNum = field.RecSet.MaxPoolNum;
                int count = 0;
                // Each step raises pCount by one. The search stops after MaxPoolNum + 1 steps and
                // returns the last candidate tried, even if it is still taken.
                while (uniqueList.Contains(defaultReturnValue) && count <= maxPoolNum)
                {
                    pCount++;
                    count++;
                    if (field is IStrField)
                    {
                        defaultReturnValue = string.Format(CultureInfo.InvariantCulture, defaultValue, pCount);
                    }
                    else if (field is IIntegerField)
                    {
                        defaultReturnValue = pCount;
                    }
                }
            }

            return (T)defaultReturnValue;
        }
    }
}
