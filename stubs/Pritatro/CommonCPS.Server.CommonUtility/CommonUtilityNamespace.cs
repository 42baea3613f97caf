// Stand-in for the outside library Pritatro.CommonCPS.Server.CommonUtility: the parts import the namespace and
// call none of its members, so it holds one empty marker type.
namespace Pritatro.CommonCPS.Server.CommonUtility
{
    internal static class CommonUtilityNamespace
    {
    }
}
