// Stand-in for the outside library Pritatro.Common.Utilities.Manager: BL.RFHooks imports the namespace and calls none
// of its members, so it holds one empty marker type.
namespace Pritatro.Common.Utilities.Manager
{
    internal static class ManagerNamespace
    {
    }
}
