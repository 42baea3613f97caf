// Stand-in for the outside library Pritatro.CommonCPS.Utility: BL.Core.Interface imports the namespace and
// calls none of its members, so it holds one empty marker type.
namespace Pritatro.CommonCPS.Utility
{
    internal static class UtilityNamespace
    {
    }
}
