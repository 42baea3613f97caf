// Stand-in for the outside library Pritatro.CommonCPS.Server.CommonLib (and .CommonLog): the model tiering imports
// the namespaces and calls none of their members, so they hold one empty marker type each.
namespace Pritatro.CommonCPS.Server.CommonLib
{
    internal static class CommonLibNamespace
    {
    }
}

namespace Pritatro.CommonCPS.Server.CommonLib.CommonLog
{
    internal static class CommonLogNamespace
    {
    }
}
