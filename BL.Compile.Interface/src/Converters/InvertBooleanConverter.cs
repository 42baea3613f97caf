/*
 * Stores the negation of a boolean field's value as its CP value and negates it back on UnPack,
 * which needs a boxed bool CP value; other field types are ignored.
 */
namespace BL.Compile.Interface.Converters {
    using BL.Core.Interface;

    public class InvertBooleanConverter : AbstractBLValueConverter {
        public override void Pack(IField dlField) {

            if (dlField is IBoolField boolField) {
               boolField.CPValue = !boolField.Value;
            }
        }

        public override void UnPack(IField dlField) {

             if (dlField is IBoolField boolField) {
                boolField.Value = !(bool)boolField.CPValue;
            }
        }
    }
}
