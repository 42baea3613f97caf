/*
 * Pack and UnPack do nothing, leaving both the value and the CP value as they were.
 */
namespace BL.Compile.Interface.Converters {
    using BL.Core.Interface;

    public class DecHexConverter : AbstractBLValueConverter {
        public override void Pack(IField dlField) {
        }

        public override void UnPack(IField dlField) {
        }
    }
}
