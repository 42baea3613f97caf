/*
 * Scales numbers between a field's value and its CP value by fixed factors, refusing values that
 * fall off the step grid. Both methods leave fields of a non-matching type untouched.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using System.Globalization;
    using BL.Core.Interface;
    using Pritatro.CommonCPS.Server.CommonDBConstants;

    public class FactorConverterForInteger : AbstractBLValueConverter {

        /// <summary>
        /// Example with factor 10: Pack turns 250 into 25 and throws for 255; UnPack turns 25 back
        /// into 250.
        /// </summary>
        private int _factor = -1;
        public FactorConverterForInteger(int factor) {
            _factor = factor;
        }

        public override void Pack(IField dlField) {
            if (dlField is IIntegerField intField) {
                //check factor
                if (intField.Value % _factor != 0) {
                    throw new ArgumentException("CommonResources.AcgResources.ID_UIVALUEOUTSTEPSIZE");
                }

                intField.CPValue = (intField.Value) / _factor;
            }
        }

        public override void UnPack(IField dlField) {
            if (dlField is IIntegerField intField) {
                intField.Value = (int)(Convert.ToInt64(intField.CPValue, CultureInfo.InvariantCulture) * _factor);
            }
        }
    }

    public class FactorConverterForFloatNumber : AbstractBLValueConverter {

        /// <summary>
        /// CP = (Value - base) * multiplier / divisor, and UnPack inverts it. Example with base 10,
        /// multiplier 2, divisor 1: 12.5 packs to 5, and 5 unpacks to 10 + 5 * 1 / 2 = 12.5.
        /// </summary>
        private decimal _base = 0;
        private decimal _multipiler = 1;
        private decimal _devider = 1;
        public FactorConverterForFloatNumber(int baseV, int multipiler, int devider) {
            _base = baseV;
            _multipiler = multipiler;
            _devider = devider;
        }

        public FactorConverterForFloatNumber(double baseV, double multipiler, double devider) {
            _base = (decimal)baseV;
            _multipiler = (decimal)multipiler;
            _devider = (decimal)devider;
        }

        public override void Pack(IField dlField) {
            if (dlField is IDecimalField decField) {
                //check factor
                if (((decField.Value - _base) * _multipiler) % _devider != 0) {
                    throw new ArgumentException("CommonResources.AcgResources.ID_UIVALUEOUTSTEPSIZE");
                }

                // The divisibility check above guarantees an exact quotient here, so the rounding
                // never changes it.
                decField.CPValue = Convert.ToInt32(Math.Round((decField.Value - _base) * _multipiler / _devider));
            }
        }

        public override void UnPack(IField dlField) {
            if (dlField is IDecimalField decField) {
                decField.Value = _base + (Convert.ToInt64(decField.CPValue, CultureInfo.InvariantCulture) * _devider) / _multipiler;
            }
        }
    }
}
