// Stand-in for the outside library Pritatro.CommonCPS.Server.CommonDBConstants: the family mark BL.Operations compares with.
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// The family mark of the root of the product tree: a node that is in no family.
    /// </summary>
    public static class RootProductFamily
    {
        public const ProductFamily None = ProductFamily.None;
    }
}
