// The ASTRO line's feature utilities: the shared trunking constraints import the namespace and call none of its
// members, so it holds one empty marker type.
namespace ASTRO.RadioFeatures.Utility
{
    internal static class UtilityNamespace
    {
    }
}
