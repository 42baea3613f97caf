// BL.Core.Interface's support helpers: the shared trunking constraints import the namespace and call none of its
// members, so it holds one empty marker type.
namespace BL.Core.Interface.Support
{
    internal static class SupportNamespace
    {
    }
}
