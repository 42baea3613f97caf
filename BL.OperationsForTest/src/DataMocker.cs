using System.Collections.Generic;
using System.Linq;
using BL.Operations;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace CommonUtility
{
    /// <summary>
    /// Made-up data for the test tool: an MVO of a family and version, where no radio gives one.
    /// </summary>
    public static class DataMocker
    {
        #region public method
        /// <summary>
        /// An MVO of the family and version with no options (an ASTRO MVO for the ASTRO family): the first model of
        /// the first product identifier that the MVO catalogue lists for them.
        /// </summary>
        public static MVOEntry MockMVObyVersion(ProductFamily productFamily, BLVersion version)
        {
            MVOEntry mvo = productFamily == ProductFamily.ASTRO ? new ASTROMVOEntry() : new MVOEntry();
            mvo.Productfamily = productFamily;
            mvo.Version = version;
            mvo.Options = new List<HOption>();
            string productIdentifier = MVOProvider.SingleInstance.GetProductIdentifierList(productFamily, version, default(RegionName)).FirstOrDefault();
            if (productIdentifier != null)
            {
                mvo.ModelNumber = MVOProvider.SingleInstance.GetModelNumberList(productFamily, version, productIdentifier, default(RegionName)).FirstOrDefault();
            }
            return mvo;
        }
        #endregion
    }
}
