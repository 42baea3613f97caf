/*
 * Maps a decimal field logarithmically: Pack stores round(Factor1 * log10(Value * Factor2)), and
 * UnPack inverts that and rounds to two decimals.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using BL.Core.Interface;

    public class FloatNumberConverter : AbstractBLValueConverter {

        /// <summary>
        /// Both factors are powers of ten built from the constructor exponents; exponents 1 and 0
        /// give 10 and 1, so 100 packs to 20 and 20 unpacks to 100.
        /// </summary>
        int Factor1;
        int Factor2;
        public FloatNumberConverter(int factor1, int factor2) {
            Factor1 = (int)Math.Round(Math.Pow(10, factor1));
            Factor2 = (int)Math.Round(Math.Pow(10, factor2));
        }

        public override void Pack(IField dlField) {
            int result = 0;
            if (dlField is IDecimalField decField) {
                double value = Convert.ToDouble(decField.Value);
                result = (int)Math.Round(Factor1 * Math.Log10(value * Factor2));
                dlField.CPValue = result;
            } else {
                throw new Exception("incorrect type");
            }
        }

        public override void UnPack(IField dlField) {
            if (dlField is IDecimalField decField) {
                // The CP value is unboxed directly, so it must be a boxed long.
                long value = (long)decField.CPValue;
                double result = Math.Round(Math.Pow(10, value * 1.0 / Factor1) / Factor2, 2);
                decField.Value = Convert.ToDecimal(result);
            } else {
                throw new Exception("incorrect type");
            }
        }
    }
}
