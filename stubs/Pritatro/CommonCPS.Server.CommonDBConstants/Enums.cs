// Stand-in for the outside library Pritatro.CommonCPS.Server.CommonDBConstants: the enums that the parts name.
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    public enum ProductFamily
    {
    }

    public enum NatureType
    {
    }

    public enum PACType
    {
        ASTRO,
        LTR,
        TELTERA,
        Converged
    }

    public enum RegionName
    {
    }

    public enum RadioFeatureStatus
    {
    }
}
