// Stand-in for the outside library Pritatro.CommonCPS.Server.CommonDBConstants: the enums that the parts name.
using System;

namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// Product families, one bit each; a set or field names the families it is in with their sum.
    /// </summary>
    [Flags]
    public enum ProductFamily
    {
        None = 0,
        XTSSeries = 0x01,
        P25Portable = 0x02,
        MTM5000 = 0x04,
        SF_AP = 0x08,
        All = ~0
    }

    /// <summary>
    /// The nature of a record set, as the metadata names it (DBNode.Nature).
    /// </summary>
    public enum NatureType
    {
        None,
        Virtual,
        RadioSpecific,
        NATURE_TYPE_INNERLOAD,
        NATURE_TYPE_INNERSEED
    }

    /// <summary>
    /// Product lines: each has its own metadata, attributes and constraint libraries.
    /// </summary>
    public enum PACType
    {
        Unknown,
        ASTRO,
        LTR,
        TELTERA,
        Converged,
        PAC
    }

    public enum RegionName
    {
    }

    public enum RadioFeatureStatus
    {
    }
}
