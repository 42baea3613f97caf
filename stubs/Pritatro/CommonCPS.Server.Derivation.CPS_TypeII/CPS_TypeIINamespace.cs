// Stand-in for the outside library Pritatro.CommonCPS.Server.Derivation.CPS_TypeII: the constraint libraries import the namespace and
// call none of its members, so it holds one empty marker type.
namespace Pritatro.CommonCPS.Server.Derivation.CPS_TypeII
{
    internal static class CPS_TypeIINamespace
    {
    }
}
