// Stand-in for the outside library Pritatro.Common.Performance: the parts import the namespace and call none of its members, so it
// holds one empty marker type.
namespace Pritatro.Common.Performance
{
    internal static class PerformanceNamespace
    {
    }
}
