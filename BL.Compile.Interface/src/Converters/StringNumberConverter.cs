/*
 * Parses a string field's value into an Int64 CP value and formats it back, both with invariant
 * culture.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using System.Globalization;
    using BL.Core.Interface;

    public class StringNumberConverter : AbstractBLValueConverter {
        public override void Pack(IField dlField) {
            IStrField strField = ConvertTo<IStrField>(dlField);

            // An empty string throws FormatException.
            strField.CPValue = Convert.ToInt64(strField.Value, CultureInfo.InvariantCulture);
        }

        public override void UnPack(IField dlField) {
            IStrField strField = ConvertTo<IStrField>(dlField);

            // UnPack requires the CP value to be a boxed long.
            strField.Value = Convert.ToString((long)strField.CPValue, CultureInfo.InvariantCulture);
        }
    }
}
