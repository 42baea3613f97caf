// BL.Utility's number helpers: the shared trunking constraints import the namespace and call none of its members,
// so it holds one empty marker type.
namespace BL.Utility.NumUtility
{
    internal static class NumUtilityNamespace
    {
    }
}
