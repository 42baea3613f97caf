// Stand-in for the outside library FunctionModule: the constraint library imports the namespace and calls none of its
// members, so it holds one empty marker type.
namespace FunctionModule
{
    internal static class FunctionModuleNamespace
    {
    }
}
