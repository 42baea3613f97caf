// Stand-in for the outside library Pritatro.Common.Logging: the parts import the namespace and call none of its members, so it
// holds one empty marker type.
namespace Pritatro.Common.Logging
{
    internal static class LoggingNamespace
    {
    }
}
