using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Utility
{
    /// <summary>
    /// Elements that only the Phoenix family uses are kept out of sight (invisible and not applicable) where no
    /// Phoenix radio needs them.
    /// </summary>
    public static class PhoenixTempRemove
    {
        /// <summary>
        /// A set document: the element is Phoenix only and the document holds other families too.
        /// </summary>
        public static bool IsElementUsedforPhoenixOnlyUponSetMode(ProductFamily docProductLine, ProductFamily resideProductFamily)
        {
            return IsPhoenixOnly(resideProductFamily) && (docProductLine & ~ProductFamily.Phoenix) != ProductFamily.None;
        }

        /// <summary>
        /// A configuration: the element is Phoenix only and the configuration is not a Phoenix one.
        /// </summary>
        public static bool IsElementUsedPhoenixOnlyUponConfigurationMode(ProductFamily docProductLine, ProductFamily resideProductFamily)
        {
            return IsPhoenixOnly(resideProductFamily) && (docProductLine & ProductFamily.Phoenix) == ProductFamily.None;
        }

        /// <summary>
        /// A top set is listed unless it is Phoenix only and the product line has no Phoenix family.
        /// </summary>
        public static bool IsTopSetUIVisbile(PACType pacType, Pritatro.CommonCPS.Server.EntityModel.DBNode topSet)
        {
            return !(IsPhoenixOnly((ProductFamily)topSet.ProductFamily) && (pacType.GetProductFamiliesEnum() & ProductFamily.Phoenix) == ProductFamily.None);
        }

        private static bool IsPhoenixOnly(ProductFamily productFamily)
        {
            return productFamily == ProductFamily.Phoenix;
        }
    }
}
