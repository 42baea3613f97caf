/*
 * Stores an integer field's value as a lowercase hex string of even length and parses it back as
 * base 16.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using System.Globalization;
    using BL.Core.Interface;

    public class Integer2BchStringConverter : AbstractBLValueConverter {
        public override void Pack(IField dlField) {
            IIntegerField intField = ConvertTo<IIntegerField>(dlField);
            // Example: 419 is "1a3", which the padding below turns into "01a3". Negative values
            // give eight two's-complement digits, already even, and parse back to the same int.
            string result = Convert.ToString(intField.Value, 16);

            //if len of BCH is odd, prepend zero before converting to binary format
            if (result.Length % 2 != 0) {
                result = "0" + result;
            }

            intField.CPValue = result;
        }

        public override void UnPack(IField dlField) {
            IIntegerField intField = ConvertTo<IIntegerField>(dlField);

            string bchString = string.Empty;
            try {
                // Conversion failures are rethrown with the field name and the raw CP value
                // appended.
                bchString = Convert.ToString(intField.CPValue, CultureInfo.InvariantCulture);
            } catch (Exception ex) {
                throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}\tField {1} CPValue {2}",
                    ex.Message, intField.FullName, intField.CPValue));
            }

            //NULL BchString means BchString is not configed, no need to convert in this situation.
            if (string.IsNullOrEmpty(bchString))
                bchString = "0";

            //Do conversion
            if (!string.IsNullOrEmpty(bchString)) {
                // A null or empty CP value has already become "0" above, so it unpacks to 0.
                intField.Value = Convert.ToInt32(bchString, 16);
            } else {
                throw new Exception("Empty BCH string: " + dlField.FullName);
            }
        }
    }
}
