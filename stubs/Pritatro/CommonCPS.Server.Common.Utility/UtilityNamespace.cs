// Stand-in for the outside library Pritatro.CommonCPS.Server.Common.Utility: the parts import the namespace and call none of
// its members, so it holds one empty marker type.
namespace Pritatro.CommonCPS.Server.Common.Utility
{
    internal static class UtilityNamespace
    {
    }
}
