// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel.Repository: the model tiering imports the
// namespace and calls none of its members, so it holds one empty marker type.
namespace Pritatro.CommonCPS.Server.EntityModel.Repository
{
    internal static class RepositoryNamespace
    {
    }
}
