/*
 * Stores an integer field's value as its base-10 digit string and parses it back, so 1234 becomes
 * "1234" and a negative value keeps its minus sign.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using BL.Core.Interface;

    public class Integer2BcdStringConverter : AbstractBLValueConverter {
        public override void Pack(IField dlField) {
            IIntegerField intField = ConvertTo<IIntegerField>(dlField);
            intField.CPValue = PackField(dlField);
        }

        public string PackField(IField dlField) {
            IIntegerField integerField = ConvertTo<IIntegerField>(dlField);
            return Convert.ToString(integerField.Value, 10);
        }

        public override void UnPack(IField dlField) {
            IIntegerField intField = ConvertTo<IIntegerField>(dlField);
            intField.Value = UnpackField(dlField);
        }

        public int UnpackField(IField dlField) {
            int result;
            IIntegerField intField = ConvertTo<IIntegerField>(dlField);

            // The CP value must be a string: a non-string throws InvalidCastException, and a null
            // or empty string throws with the field name.
            string bcdString = (string)intField.CPValue;

            if (!string.IsNullOrEmpty(bcdString)) {
                result = Convert.ToInt32(bcdString, 10);
            } else {
                throw new Exception("empty BCD string: " + dlField.FullName);
            }

            return result;
        }
    }
}
