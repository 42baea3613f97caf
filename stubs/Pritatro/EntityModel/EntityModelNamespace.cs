// Stand-in for the outside library EntityModel (a root of the outside server libraries): the parts import the namespace and
// call none of its members, so it holds one empty marker type.
namespace EntityModel
{
    internal static class EntityModelNamespace
    {
    }
}
