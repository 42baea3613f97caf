// Stand-in for the outside library Pritatro.CommonCPS.Server.Constraints: the constraint libraries import the namespace and
// call none of its members, so it holds one empty marker type.
namespace Pritatro.CommonCPS.Server.Constraints
{
    internal static class ServerConstraintsNamespace
    {
    }
}
