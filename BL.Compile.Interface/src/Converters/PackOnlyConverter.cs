/*
 * Base for converters that only pack: UnPack is a sealed no-op.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using BL.Core.Interface;

    public abstract class PackOnlyConverter : AbstractBLValueConverter {
        public sealed override void UnPack(IField dlField) {
        }

        public override void Pack(IField dlField) {
            // Derived classes must override Pack; the base version throws.
            throw new NotImplementedException("You have to implement Pack() when using PackOnlyConverter");
        }
    }
}
