// Stand-in for the outside library Pritatro.Common.DatabaseOperations.Request: the parts import the namespace and call none of its members, so it
// holds one empty marker type.
namespace Pritatro.Common.DatabaseOperations.Request
{
    internal static class RequestNamespace
    {
    }
}
