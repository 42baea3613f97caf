// Stand-in for the outside library Pritatro.CommonCPS.Server.Resource.Compile: BL.Operations imports the namespace and
// calls none of its members, so it holds one empty marker type.
namespace Pritatro.CommonCPS.Server.Resource.Compile
{
    internal static class CompileNamespace
    {
    }
}
