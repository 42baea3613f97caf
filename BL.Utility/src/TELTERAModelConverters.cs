using System;
using System.Linq;

namespace CommonUtility
{
    /// <summary>
    /// What a TELTERA radio model supports, from its model number.
    /// </summary>
    public static class TELTERAModelConverters
    {
        // The Si500 video speaker microphones: their configuration follows the Fusion device schema.
        private static readonly string[] FusionModels = { "HK2061A", "HK2062A" };

        /// <summary>
        /// True for a model configured through the Fusion device schema (Si500, SimpleTouch, Wi-Fi list).
        /// </summary>
        public static bool IsFusion(string modelNumber)
        {
            return !string.IsNullOrEmpty(modelNumber) && FusionModels.Contains(modelNumber.Trim(), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True for a model that takes an APN list: the broadband handhelds and tablets, not the Fusion accessories.
        /// </summary>
        public static bool IsApnConfigurationSupportedByModel(string modelNumber)
        {
            return !string.IsNullOrEmpty(modelNumber) && !IsFusion(modelNumber);
        }

        /// <summary>
        /// True for a model that takes its Wi-Fi list in the legacy form (one characteristic, indexed parameters):
        /// the Fusion accessories.
        /// </summary>
        public static bool DoesRadioNeedsWiFiLegacyConfig(this string modelNumber)
        {
            return IsFusion(modelNumber);
        }
    }
}
