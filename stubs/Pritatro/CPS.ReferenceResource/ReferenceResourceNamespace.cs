// Stand-in for the outside library Pritatro.CPS.ReferenceResource: the parts import the namespace and
// call none of its members, so it holds one empty marker type.
namespace Pritatro.CPS.ReferenceResource
{
    internal static class ReferenceResourceNamespace
    {
    }
}
