/*
 * Maps an integer or decimal field to a step index counted from Min: Pack stores (Value - Min) /
 * Step and UnPack restores index * Step + Min. Other field types throw.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using System.Globalization;
    using BL.Core.Interface;

    public class CPNumericStepWithOffsetConverter : AbstractBLValueConverter {
        public override void Pack(IField dlField) {
            if (dlField is IIntegerField intField) {
                // With Step 0 an integer field is stored raw and Min is not applied. Example: Min
                // 5, Step 5, Value 25 packs to 4 and unpacks to 4 * 5 + 5 = 25.
                if (intField.Step == 0) {
                    intField.CPValue = Convert.ToInt32(intField.Value);
                } else {
                    intField.CPValue = Convert.ToInt32((intField.Value - intField.Min) / intField.Step);
                }
            } else if (dlField is IDecimalField floatField) {
                // Decimal fields store an Int64 index; Convert.ToInt64 rounds a non-whole quotient
                // to the nearest integer, ties to even.
                floatField.CPValue = Convert.ToInt64((floatField.Value - floatField.Min) / floatField.Step);
            } else {
                throw new Exception("incorrect field type for converter: " + dlField.FullName);
            }
        }

        public override void UnPack(IField dlField) {
            if (dlField is IIntegerField intField) {
                if (intField.Step == 0) {
                    intField.Value = Convert.ToInt32(intField.CPValue, CultureInfo.InvariantCulture);
                } else {
                    intField.Value = Convert.ToInt32(intField.CPValue, CultureInfo.InvariantCulture) * intField.Step + intField.Min;
                }
            } else if (dlField is IDecimalField floatField) {
                floatField.Value = Convert.ToDecimal(floatField.CPValue, CultureInfo.InvariantCulture) * Convert.ToDecimal(floatField.Step) + floatField.Min;
            } else {
                throw new Exception("incorrect field type for converter: " + dlField.FullName);
            }
        }
    }
}
