/*
 * Copies an integer field's value to its CP value unchanged and reads it back through
 * Convert.ToInt32, so any numeric or numeric-string CP value unpacks. The overridden methods throw
 * on non-integer fields; the typed Pack and Unpack overloads take the value explicitly and do the
 * same without a type check.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using BL.Core.Interface;

    public class CPIntegerConverter : AbstractBLValueConverter,
                                   IStdBLValueConverter<IIntegerField> {
        public override void Pack(IField dlField) {
            if (dlField is IIntegerField intField)
            {
                intField.CPValue = intField.Value;

            } else {
                throw new Exception("incorrect type : " + dlField.FullName);
            }
        }

        public override void UnPack(IField dlField) {
            if (dlField is IIntegerField intField) {
                intField.Value = Convert.ToInt32(intField.CPValue, System.Globalization.CultureInfo.InvariantCulture);
            } else {
                throw new Exception("incorrect type : " + dlField.FullName);
            }
        }

        public void Pack(IIntegerField dlField, object value)
        {
            dlField.CPValue = value;
        }

        public void Unpack(IIntegerField dlField, object cpValue)
        {           
            dlField.Value = Convert.ToInt32(cpValue, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
