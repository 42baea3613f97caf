// Stand-in for the outside library Pritatro.Common.MetaData.Core.Constraint: the constraint libraries import the namespace and
// call none of its members, so it holds one empty marker type.
namespace Pritatro.Common.MetaData.Core.Constraint
{
    internal static class ConstraintNamespace
    {
    }
}
