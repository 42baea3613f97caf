/*
 * Converts a BL reference field to and from a ReferenceValue held in its CPValue. Packing stores
 * either an index into the field's prepend key list or the selected record together with its
 * record number. Unpacking resolves a stored index back to a record in the field's record set and
 * writes that record's UUID into Value. GetPackingRefIndex, GetUnpackingRefIndex and
 * UnpackRecordIndex are virtual, so subclasses can change how indexes are computed and applied.
 */
using BL.Core.Interface;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace BL.Compile.Interface.Converters
{
    public class BLRefFieldConverter : AbstractBLValueConverter, IStdBLValueConverter<IRefField>
    {
        #region IBLValueConverter Members

        public override void Pack(IField dlField)
        {
            IRefField refFld = ConvertTo<IRefField>(dlField);
            if (null != refFld)
            {
                object value = refFld.Value;
                // A selected record takes precedence over the plain Value when both are set.
                if (null != refFld.SelRecord)
                {
                    value = refFld.SelRecord;
                }
                Pack(refFld, value);
            }
        }

        public override void UnPack(IField dlField)
        {
            IRefField fld = ConvertTo<IRefField>(dlField);
            Unpack(fld, fld.CPValue);
        }
        #endregion

        #region IStdBLValueConverter<IRefField> Members

        public void Pack(IRefField blRef, object value)
        {
            ReferenceValue refValue = new ReferenceValue();
            IRecord record = value as IRecord;
            if (null == record)
            {
                // A non-record value must be a string found in the prepend key list; any other
                // type, or a string not in the list, throws.
                if (value is string)
                {
                    int index = blRef.PrependKeyValueList.FindCPValueByStringValue((string)value);
                    if (BLElementsConst.ChoiceNotFound.Value != index)
                    {
                        refValue.IsPrependValue = true;
                        refValue.ReferenceIndex = index;
                    }
                    else
                        throw new Exception("unexpected value for ref field : " + blRef.FullName);
                }
                else
                    throw new Exception("incorrect value: " + blRef.FullName);
            }
            else
            {
                // Record references keep the record itself plus its index, which is its RecNum by
                // default.
                refValue.IsPrependValue = false;
                refValue.ReferRecord = (record);
                refValue.ReferenceIndex = GetPackingRefIndex(record);
            }
            blRef.CPValue = refValue;
        }

        public void Unpack(IRefField refFld, object cpValue)
        {
            ReferenceValue value = cpValue as ReferenceValue;
            if (value != null)
            {
                // Because && binds tighter than ||, this resets when the field is missing from the
                // CP data, or when it is a non-CPS field whose value resolved as Unexpected.
                if (value.FieldNotExistInCP || refFld.IsNonCPSField && value.ResolveStatus == ResolvedStatus.Unexpected)
                {
                    refFld.Reset(true);
                    // if the user-reference field doesn't exist in CodePlug(maybe out-of-date), just reset the user-reference field.
                    // or, if the field is non-CPS field and refrence a UserID field which is resolved to Unexpected, then reset the UserID field
                    Loger.Log("Reset refer field: " + refFld.FullName);
                    return;
                }
            }
                      
            // Reached with a null value, or with an Unexpected status on a field that was not
            // reset above; both cases are logged and then thrown.
            if (value == null || value.ResolveStatus == ResolvedStatus.Unexpected)
            {
                string message = String.Format(CultureInfo.InvariantCulture, "Unpack(), Field '{0}' meet an Internal Error.\n", refFld.FullName);
                if (value == null)
                {
                    message += "Unpack(), refValue == null\n";
                }
                else if (value.ResolveStatus == ResolvedStatus.Unexpected)
                {
                    message += "Unpack(), refValue.ResolveStatus == ResolvedStatus.Unexpected\n";
                }
                BL.Utility.LogManager.GetLogger("Exception_Logger").Error(message);
                throw new Exception(message);
            }
            // Only a resolved BLRef2CPInt value is applied; any other status or reference type
            // leaves the field unchanged.
            if(value != null && value.ResolveStatus == ResolvedStatus.Resolved
                && value.ReferenceType == ReferenceType.BLRef2CPInt)
             {
                int unpackingIndex = GetUnpackingRefIndex(value.ReferenceIndex);
                if (null != refFld.MasterField)
                {
                    // The returned value is discarded; the call only runs the converter callback
                    // for the master field before the record set is looked up.
                    GetBLValueOfOtherField(refFld.MasterField);
                }
                var refSet = refFld.GetRecSetByAbsOrRelPath(refFld.RecSetPath);
                // If no record set is found at RecSetPath, the field is left as it was.
                if (null != refSet)
                {
                    UnpackRecordIndex(refSet, refFld, unpackingIndex);
                }
             }
        }
        #endregion

        protected virtual int GetPackingRefIndex(IRecord rec)
        {
            return rec.RecNum;
        }

        protected virtual void UnpackRecordIndex(IRecSet refSet, IRefField refFld, int refIndex)
        {
            // The index must be below the set's count: with three records, index 2 picks the last
            // one and index 3 throws.
            if (refSet.Count() > refIndex)
            {
                if (refSet[refIndex] is IRecord)
                {
                    IRecord record = refSet[refIndex];
                    refFld.Value = record.UUID;
                    Trace.WriteLine("[Compile] Resolved BL Reference field-" + refFld.FullName + " => " + record.FullName);
                }
                else
                    throw new Exception("null ref record..." + refFld.FullName);
            }
            else
                throw new Exception("out of range for reference field: " + refFld.FullName);
        }

        protected virtual int GetUnpackingRefIndex(int index)
        {
            return index;
        }
    }
}
