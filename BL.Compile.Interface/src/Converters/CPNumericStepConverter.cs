/*
 * Scales integer and decimal fields by their Step: packing divides the value by Step to get the CP
 * value, and unpacking multiplies it back. Integer fields are tried first, then decimal fields,
 * and any other field type throws.
 */
using BL.Core.Interface;
using System;

namespace BL.Compile.Interface.Converters
{
    public class CPNumericStepConverter : AbstractBLValueConverter, IStdBLValueConverter<INumericField>
    {
        #region IBLValueConverter Members

        public override void Pack(IField dlField)
        {
            IIntegerField fldInt = dlField as IIntegerField;
            if (null != fldInt)
            {
                this.Pack(fldInt, fldInt.Value);
            }
            else
            {
                IDecimalField fldDec = dlField as IDecimalField;
                if (null != fldDec)
                {
                    this.Pack(fldDec, fldDec.Value);
                }
                else
                    throw new Exception("internal error!!");
            }
        }

        public override void UnPack(IField dlField)
        {
            Unpack(dlField as INumericField, dlField.CPValue);
        }
        #endregion

        #region IStdBLValueConverter<INumericField> Members

        public void Pack(INumericField dlField, object value)
        {
            IIntegerField fldInt = dlField as IIntegerField;
            if (null != fldInt)
            {
                // A Step of 0 means no scaling, which also avoids dividing by zero.
                if (fldInt.Step == 0)
                {
                    fldInt.CPValue = Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    // Integer division truncates, so packing a value that is off-step loses it:
                    // value 25 with Step 10 packs to 2 and unpacks to 20.
                    fldInt.CPValue = Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture) / fldInt.Step;
                }
            }
            else
            {
                IDecimalField fldDec = dlField as IDecimalField;
                if (null != fldDec)
                {
                    // Decimal division keeps fractions, and Convert.ToInt64 then rounds to the
                    // nearest integer with halves going to even: 12.5 with Step 0.5 packs to 25,
                    // while 1.25 gives 2.5 and packs to 2. A zero decimal Step throws
                    // DivideByZeroException.
                    fldDec.CPValue = Convert.ToInt64(Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture) / fldDec.Step);
                }
                else
                    throw new Exception("incorrect field type for converter: " + dlField.FullName);
            }
        }

        public void Unpack(INumericField dlField, object cpValue)
        {
            IIntegerField fldInt = dlField as IIntegerField;
            if (null != fldInt)
            {
                if (fldInt.Step == 0)
                {
                    fldInt.Value = Convert.ToInt32(cpValue, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    fldInt.Value = Convert.ToInt32(cpValue, System.Globalization.CultureInfo.InvariantCulture) * fldInt.Step;
                }
            }
            else
            {
                IDecimalField fldDec = dlField as IDecimalField;
                if (null != fldDec)
                {
                    // Unpacking a decimal field is exact: CP value 25 with Step 0.5 gives 12.5.
                    fldDec.Value = Convert.ToDecimal(cpValue, System.Globalization.CultureInfo.InvariantCulture) * Convert.ToDecimal(fldDec.Step);
                }
                else
                    throw new Exception("incorrect field type for converter: " + dlField.FullName);
            }
        }

        #endregion
    }
}
