/*
 * Base for converters that only unpack: Pack is a sealed no-op.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using BL.Core.Interface;

    public abstract class UnpackOnlyConverter : AbstractBLValueConverter {
        public UnpackOnlyConverter() {
            // Turns off the inherited checkCPValueForUnpack flag.
            this.checkCPValueForUnpack = false;
        }

        public sealed override void Pack(IField dlField) {
        }

        public override void UnPack(IField dlField) {
            // Derived classes must override UnPack; the base version throws.
            throw new NotImplementedException("You have to implement UnPack() when using UnpackOnlyConverter");
        }
    }
}
