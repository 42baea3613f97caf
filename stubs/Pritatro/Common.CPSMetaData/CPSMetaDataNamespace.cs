// Stand-in for the outside library Pritatro.Common.CPSMetaData: the constraint libraries import the namespace and
// call none of its members, so it holds one empty marker type.
namespace Pritatro.Common.CPSMetaData
{
    internal static class CPSMetaDataNamespace
    {
    }
}
