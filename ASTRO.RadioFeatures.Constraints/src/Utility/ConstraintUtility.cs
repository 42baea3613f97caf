namespace ASTRO.RadioFeatures.Constraints.Utility
{
    using System;
    using ASTRO.RadioFeatures.Consts;
    using BL.Core.Interface;

    /// <summary>
    /// Frequency helpers of the constraints. A frequency is held in the fields in MHz and compared in the constraints
    /// as a count of 5 Hz steps (FrequencyConvertBack) or, multiplied by 5, in Hz.
    /// </summary>
    public static class ConstraintUtility
    {
        private const decimal StepsPerMHz = 1000000m / 5m;

        // The 700, 800 and 900 MHz bands (Hz): outside the VHF and UHF bands that the FCC narrowband mandate covers.
        private static readonly int[][] FCCExceptionRangeList = new int[][]
        {
            new int[] { 764000000, 776000000 },
            new int[] { 794000000, 824000000 },
            new int[] { 851000000, 869000000 },
            new int[] { 896000000, 902000000 },
            new int[] { 935000000, 941000000 },
        };

        // Tx = Rx + offset (Hz), by Rx band split.
        private const int Offset700MHz = 30000000;
        private const int Offset800MHz = -45000000;
        private const int Offset900MHz = -39000000;

        #region Frequency conversion

        /// <summary>
        /// Converts a frequency in MHz to 5 Hz steps, rounded to the nearest step.
        /// </summary>
        public static int FrequencyConvertBack(decimal frequencyMHz)
        {
            return FrequencyConvertBack(frequencyMHz, 1, false);
        }

        /// <summary>
        /// Converts a frequency in MHz to 5 Hz steps; roundUp rounds up to the next step instead of to the nearest.
        /// </summary>
        public static int FrequencyConvertBack(decimal frequencyMHz, bool roundUp)
        {
            return FrequencyConvertBack(frequencyMHz, 1, roundUp);
        }

        /// <summary>
        /// Converts a frequency in MHz to 5 Hz steps, as a multiple of <paramref name="decimals"/> steps; roundUp
        /// rounds up instead of to the nearest.
        /// </summary>
        public static int FrequencyConvertBack(decimal frequencyMHz, int decimals, bool roundUp = false)
        {
            int unit = decimals < 1 ? 1 : decimals;
            decimal units = frequencyMHz * StepsPerMHz / unit;
            units = roundUp ? Math.Ceiling(units) : Math.Round(units, MidpointRounding.AwayFromZero);
            return (int)units * unit;
        }

        /// <summary>
        /// Converts 5 Hz steps to a frequency in MHz; roundUp is kept for the callers' form: the conversion is exact.
        /// </summary>
        public static decimal FrequencyConvert(int steps, bool roundUp)
        {
            return steps / StepsPerMHz;
        }

        #endregion

        #region Bands

        /// <summary>
        /// True when a receive frequency (Hz) lies in one of the radio's receive band splits.
        /// </summary>
        public static bool IsRxFrequencyBandEnabled(int frequency, IRecord virtualRadioOptions, IRecord radioWide,
            IRecSet rxFrequencySplit, IRecord virtualRadioModel = null, bool includeEnd = true)
        {
            return IsInSplit(frequency, rxFrequencySplit, "RadWideLabtoolRxStartFrequencySplit_A9032",
                "RadWideLabtoolRxEndFrequencySplit_A9015", includeEnd);
        }

        /// <summary>
        /// True when a transmit frequency (Hz) lies in one of the radio's transmit band splits.
        /// </summary>
        public static bool IsTxFrequencyBandEnabled(int frequency, IRecord virtualRadioOptions, IRecord radioWide,
            IRecSet txFrequencySplit, IRecord virtualRadioModel = null, bool includeEnd = true)
        {
            return IsInSplit(frequency, txFrequencySplit, "RadWideLabtoolTxStartFrequencySplit_A9571",
                "RadWideLabtoolTxEndFrequencySplit_A9532", includeEnd);
        }

        private static bool IsInSplit(int frequency, IRecSet splits, string startField, string endField, bool includeEnd)
        {
            if (splits == null)
            {
                return false;
            }

            foreach (IRecord split in splits)
            {
                int start = FrequencyConvertBack((split.GetField(startField) as IDecimalField).Value) * 5;
                int end = FrequencyConvertBack((split.GetField(endField) as IDecimalField).Value) * 5;
                if (frequency >= start && (frequency < end || (includeEnd && frequency == end)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the whole range (Hz) lies in a band that the FCC narrowband mandate does not cover.
        /// </summary>
        public static bool FreqRanageIsWithInFCCExceptionRangeList(int startFrequency, int endFrequency)
        {
            foreach (int[] range in FCCExceptionRangeList)
            {
                if (startFrequency >= range[0] && endFrequency <= range[1])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works out the transmit frequency (MHz) that goes with the receive frequency in rxField, from the receive band
        /// split it lies in: 700 MHz +30 MHz, 800 MHz -45 MHz, 900 MHz -39 MHz. From CP 15 (splitRuleFrom15) the 700 MHz
        /// rule covers both 700 MHz splits, before it the first one only. False when no split takes the frequency.
        /// </summary>
        public static bool CheckTxFreqValueMatchRxFreqValue(IRecSet rxFrequencySplit, IDecimalField rxField, bool splitRuleFrom15, out decimal txFrequency)
        {
            txFrequency = -1;
            if (rxFrequencySplit == null || rxField == null)
            {
                return false;
            }

            int rx = FrequencyConvertBack(rxField.Value) * 5;
            foreach (IRecord split in rxFrequencySplit)
            {
                int start = FrequencyConvertBack((split.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField).Value) * 5;
                int end = FrequencyConvertBack((split.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField).Value) * 5;
                if (rx < start || rx > end)
                {
                    continue;
                }

                string name = (split.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value;
                int offset;
                if (name == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M.Key
                    || (splitRuleFrom15 && name == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M_1.Key))
                {
                    offset = Offset700MHz;
                }
                else if (name == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_800M.Key)
                {
                    offset = Offset800MHz;
                }
                else if (name == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_900M.Key)
                {
                    offset = Offset900MHz;
                }
                else
                {
                    continue;
                }

                txFrequency = FrequencyConvert((rx + offset) / 5, false);
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// The emergency alarm receive indication applies when the radio is set up for emergencies (EmergencyWide holds
        /// its record).
        /// </summary>
        public static bool ConEmerAlrmRxIndicTypeNotNoIndic_Common(INode self)
        {
            IRecSet emergencyWide = self.GetRecSetOfTopLevel("EmergencyWide");
            return emergencyWide != null && emergencyWide.TotalNum > 0;
        }
    }
}
