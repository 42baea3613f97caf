// Stand-in for the outside library Pritatro.CommonCPS.Server.ConstructorLogic: the parts import the namespace and call none of its members, so it
// holds one empty marker type.
namespace Pritatro.CommonCPS.Server.ConstructorLogic
{
    internal static class ConstructorLogicNamespace
    {
    }
}
