/*
 * Packs a bool field by storing its Value as the CPValue unchanged, and unpacks by converting the
 * CPValue back to bool.
 */
using BL.Core.Interface;
using System;
using System.Globalization;

namespace BL.Compile.Interface.Converters
{
    public class CPBoolConverter : AbstractBLValueConverter, IStdBLValueConverter<IBoolField>
    {
        #region IBLValueConverter Members

        public override void Pack(IField dlField)
        {
            IBoolField fld = ConvertTo<IBoolField>(dlField);
            if (null != fld)
            {
                this.Pack(fld, fld.Value);
            }
        }

        public override void UnPack(IField dlField)
        {
            IBoolField fld = ConvertTo<IBoolField>(dlField);
            if (null != fld)
            {
                this.Unpack(fld, fld.CPValue);
            }
        }
        #endregion

        #region IStdBLValueConverter<IBoolField> Members

        public void Pack(IBoolField dlField, object value)
        {
            dlField.CPValue = value;
        }

        public void Unpack(IBoolField dlField, object cpValue)
        {
            // Convert.ToBoolean accepts a bool, a number (nonzero gives true) or the strings True
            // and False in any case; a null CPValue gives false.
            dlField.Value = Convert.ToBoolean(cpValue, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
