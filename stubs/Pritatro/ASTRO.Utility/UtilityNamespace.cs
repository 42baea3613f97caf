// Stand-in for the outside library Pritatro.ASTRO.Utility: BL.Operations imports the namespace and calls none of its
// members, so it holds one empty marker type.
namespace Pritatro.ASTRO.Utility
{
    internal static class UtilityNamespace
    {
    }
}
