// Stand-in for the outside library Pritatro.Common.CustomException.ErrorCatalog: the parts import the namespace and call none of its members, so it
// holds one empty marker type.
namespace Pritatro.Common.CustomException.ErrorCatalog
{
    internal static class ErrorCatalogNamespace
    {
    }
}
