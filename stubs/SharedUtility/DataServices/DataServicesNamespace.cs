// Stand-in for the outside library DataServices: the constraint library imports the namespace and calls none of its
// members, so it holds one empty marker type.
namespace DataServices
{
    internal static class DataServicesNamespace
    {
    }
}
