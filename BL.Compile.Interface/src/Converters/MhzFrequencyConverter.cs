/*
 * A CPFreqConverter built with false, adding no conversion logic of its own.
 */
namespace BL.Compile.Interface.Converters {
    using BL.Core.Interface;

    public class MhzFrequencyConverter : CPFreqConverter {
        public MhzFrequencyConverter()
            : base(false) {

        }
    }
}
