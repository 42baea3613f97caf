// Stand-in for the outside library Pritatro.CommonCPS.Server.CommonDBConstants: the ids of the radio options
// (HOptions). An option's id is its number in the product's HOptions list.
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    public enum ASTRO_OptionIDs
    {
    }

    public enum PCR_OptionIDs
    {
    }
}
