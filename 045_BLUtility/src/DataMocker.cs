using System.Collections.Generic;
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
        /// An MVO of the family and version with no options (an ASTRO MVO for the ASTRO family).
        /// </summary>
        public static MVOEntry MockMVObyVersion(ProductFamily productFamily, BLVersion version)
        {
            MVOEntry mvo = productFamily == ProductFamily.ASTRO ? new ASTROMVOEntry() : new MVOEntry();
            mvo.Productfamily = productFamily;
            mvo.Version = version;
            mvo.Options = new List<HOption>();
            return mvo;
        }
        #endregion
    }
}
