using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.EntityModel;

namespace ASTRO.RadioFeatures.Utility
{
    /// <summary>
    /// The PCIs a configuration uses, between the BL's HOption array and the list the server keeps
    /// </summary>
    public static class PCIMack
    {
        public static OptionsCollection ConvertTo(HOption[] pcis)
        {
            if (pcis == null)
            {
                return null;
            }
            OptionsCollection stored = new OptionsCollection();
            stored.AddRange(pcis);
            return stored;
        }

        public static HOption[] ConvertBack(OptionsCollection stored)
        {
            return stored == null ? null : stored.ToArray();
        }
    }
}
