/*
 * Packs an integer field as its value divided by Step, or as the raw value when Step is 0, and
 * unpacks a numeric string CP value multiplied back by Step. Other field types throw.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using BL.Core.Interface;

    public class NumericStringConverter : AbstractBLValueConverter {
        public override void Pack(IField dlField) {
            if (dlField is IIntegerField intField) {

                if (intField.Step == 0) {
                    intField.CPValue = Convert.ToInt32(intField.Value);
                } else {
                    intField.CPValue = Convert.ToInt32(intField.Value / intField.Step);
                }
            } else {
                throw new Exception("incorrect type");
            }
        }

        public override void UnPack(IField dlField) {
            if (dlField is IIntegerField intField) {
                // A CP value that isn't a string skips parsing and keeps -1, giving -1 or -Step;
                // an unparsable string throws. Example with Step 5: Value 25 packs to 5, and "5"
                // unpacks to 25.
                Int32 value = -1;
                if (intField.CPValue is string) {
                    if (!Int32.TryParse((string)intField.CPValue, out value)) {
                        throw new Exception("Invalid Convert: " + dlField.FullName);
                    }
                }

                if (intField.Step == 0) {
                    intField.Value = value;
                } else {
                    intField.Value = value * intField.Step;
                }
            } else {
                throw new Exception("incorrect type");
            }
        }
    }
}
