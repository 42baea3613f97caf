// Stand-in for the outside library CommonServer (a root of the outside server libraries): the parts import the namespace and
// call none of its members, so it holds one empty marker type.
namespace CommonServer
{
    internal static class CommonServerNamespace
    {
    }
}
