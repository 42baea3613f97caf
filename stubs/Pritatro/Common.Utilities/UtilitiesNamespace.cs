// Stand-in for the outside library Pritatro.Common.Utilities: the parts import the namespace and
// call none of its members, so it holds one empty marker type.
namespace Pritatro.Common.Utilities
{
    internal static class UtilitiesNamespace
    {
    }
}
