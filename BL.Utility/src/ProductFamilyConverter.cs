using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace CommonUtility
{
    /// <summary>
    /// Finds the product line of a product family.
    /// </summary>
    public class ProductFamilyConverter
    {
        private static readonly ProductFamilyConverter instance = new ProductFamilyConverter();

        public static ProductFamilyConverter Instance
        {
            get { return instance; }
        }

        #region public method
        /// <summary>
        /// The product line that holds the family; Unknown when none does.
        /// </summary>
        public PACType ToPacType(ProductFamily productFamily)
        {
            return productFamily.Convert();
        }

        /// <summary>
        /// The family of the name that the device layer reports; Unknown where there is none.
        /// </summary>
        public static ProductFamily FromCCCProductFamily(string family)
        {
            ProductFamily result;
            return System.Enum.TryParse(family, out result) && System.Enum.IsDefined(typeof(ProductFamily), result) ? result : ProductFamily.Unknown;
        }

        /// <summary>
        /// The name the device layer reports for the family.
        /// </summary>
        public static string ToCCCProduectFamily(ProductFamily productFamily)
        {
            return productFamily.ToString();
        }
        #endregion
    }

    /// <summary>
    /// FromCCCProductFamily in the extension form that callers use on the device's family name.
    /// </summary>
    public static class ProductFamilyConverterExtension
    {
        public static ProductFamily FromCCCProductFamily(this string family)
        {
            return ProductFamilyConverter.FromCCCProductFamily(family);
        }
    }
}
