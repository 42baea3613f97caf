/*
 * Passes a string field's value straight to its CP value and back, casting the CP value to string
 * on UnPack.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using BL.Core.Interface;
    using System.Diagnostics;

    //Converter for string CP value
    public class CPStringConverter : AbstractBLValueConverter,
                                    IStdBLValueConverter<IStrField> {
        public override void Pack(IField dlField) {
            IStrField strField = ConvertTo<IStrField>(dlField);
            if (strField != null) {
                this.Pack(strField, strField.Value);
            }
        }

        public override void UnPack(IField dlField) {
            IStrField strField = ConvertTo<IStrField>(dlField);

            // A CP value whose runtime type is named IshItemName is only traced, and the field's
            // value stays as it was; this check runs before the field type is looked at.
            if (dlField.CPValue != null && dlField.CPValue.GetType().Name == "IshItemName")
            {
                Trace.WriteLine("Converting IshItemName field for string: ", dlField.FullName);
                return;                
            }

            if (strField != null) {                                
                this.Unpack(strField, ((IField)strField).CPValue);
            }
        }

        public void Pack(IStrField field, object value) {
            field.CPValue = value;
        }

        public void Unpack(IStrField field, object cpValue) {
            // A non-string CP value makes this cast throw; a null CP value becomes a null value.
            field.Value = (string)cpValue;
        }
    }
}
