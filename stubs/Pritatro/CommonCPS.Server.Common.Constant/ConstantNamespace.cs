// Stand-in for the outside library Pritatro.CommonCPS.Server.Common.Constant: the parts import the namespace and call none of
// its members, so it holds one empty marker type.
namespace Pritatro.CommonCPS.Server.Common.Constant
{
    internal static class ConstantNamespace
    {
    }
}
