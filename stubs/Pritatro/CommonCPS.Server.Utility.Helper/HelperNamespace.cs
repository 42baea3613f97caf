// Stand-in for the outside library Pritatro.CommonCPS.Server.Utility.Helper: the constraint libraries import the namespace and
// call none of its members, so it holds one empty marker type.
namespace Pritatro.CommonCPS.Server.Utility.Helper
{
    internal static class HelperNamespace
    {
    }
}
