// Stand-in for the outside library Pritatro.Common.Log: the parts import the namespace and
// call none of its members, so it holds one empty marker type.
namespace Pritatro.Common.Log
{
    internal static class LogNamespace
    {
    }
}
