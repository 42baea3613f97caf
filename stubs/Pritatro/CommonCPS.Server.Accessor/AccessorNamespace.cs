// Stand-in for the outside library Pritatro.CommonCPS.Server.Accessor: the parts import the namespace and take no
// member of it, so it holds one empty marker type.
namespace Pritatro.CommonCPS.Server.Accessor
{
    internal static class AccessorNamespace
    {
    }
}
