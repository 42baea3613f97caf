// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the entity classes that the parts name.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// An option (feature id) of a radio.
    /// </summary>
    [Serializable]
    public class HOption
    {
        /// <summary>The option's name in the option catalogue (HOptions).</summary>
        public string OptionID { get; set; }

        public string OptionTag { get; set; }
    }

    /// <summary>
    /// The options of a record.
    /// </summary>
    [Serializable]
    public partial class OptionsCollection : List<HOption>
    {
    }

    /// <summary>
    /// The product families and codeplug versions that a constraint method is limited to. Version is a range:
    /// "14.00.00" (that one and later), "-14.00.00" (earlier than that one) or "14.00.00-16.00.00".
    /// </summary>
    [Serializable]
    public class ProductCPVersionSection
    {
        public ProductFamily Product { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// True when the section names a version range.
        /// </summary>
        public bool IsCPVersionSensitive
        {
            get { return !string.IsNullOrEmpty(Version); }
        }

        /// <summary>
        /// True when the family is the section's (any family when it names none) and the version is in its range.
        /// </summary>
        public bool IsMatch(ProductFamily productFamily, BLVersion cpVersion)
        {
            if (Product != ProductFamily.None && Product != ProductFamily.All && (Product & productFamily) == ProductFamily.None)
                return false;

            if (!IsCPVersionSensitive)
                return true;

            int dash = Version.IndexOf('-');
            string from = dash < 0 ? Version : Version.Substring(0, dash);
            string to = dash < 0 ? string.Empty : Version.Substring(dash + 1);
            if (!string.IsNullOrEmpty(from) && cpVersion < new BLVersion(from))
                return false;

            return string.IsNullOrEmpty(to) || cpVersion < new BLVersion(to);
        }
    }

    [Serializable]
    public class ReleaseVersionSection
    {
    }
}
