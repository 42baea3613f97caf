using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace CommonUtility
{
    /// <summary>
    /// Turns the device layer's product family into the BL's.
    /// </summary>
    public class ProductFamilyConverter
    {
        #region public method
        /// <summary>
        /// The BL family of the name that the device layer reports; Unknown where the BL has none.
        /// </summary>
        public static ProductFamily FromCCCProductFamily(string family)
        {
            ProductFamily result;
            return Enum.TryParse(family, out result) && Enum.IsDefined(typeof(ProductFamily), result) ? result : ProductFamily.Unknown;
        }
        #endregion
    }
}
