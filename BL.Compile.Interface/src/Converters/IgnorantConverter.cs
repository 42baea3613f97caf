/*
 * Converter whose Pack and UnPack do nothing.
 */
namespace BL.Compile.Interface.Converters {
    using BL.Core.Interface;

    public class IgnorantConverter : AbstractBLValueConverter {
        public IgnorantConverter() {
            // Turns off the inherited checkCPValueForUnpack flag for this converter.
            this.checkCPValueForUnpack = false;
        }

        public override void Pack(IField dlField) {
        }

        public override void UnPack(IField dlField) {
        }
    }
}
