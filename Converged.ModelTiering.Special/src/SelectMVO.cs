/*
 * Returns the supported versions for a product family, caching each family's list after its first
 * lookup. A lookup builds a fresh ABCPlus tiering engine and filters its supported versions by the
 * requested family.
 */
using System.Collections.Generic;
using BL.Constructor.ModelTiering;
using BL.Constructor.ModelTiering.Engine;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Converged.ModelTiering.Special
{
    public class SelectMVO : ASTRO.ModelTiering.Special.SelectMVO, ISelectMVO
    {
        
        #region ISelectMVO Members

        public override List<BL.Constructor.ModelTiering.Engine.SupportVersion> GetSupportedVersions(ProductFamily productFamily)
        {
            // The lock makes the check-then-insert atomic, so concurrent callers neither compute a
            // family twice nor write the Dictionary at once.
            lock (supportedVersionCache)
            {
                if (!supportedVersionCache.ContainsKey(productFamily))
                {
                    supportedVersionCache[productFamily] = GetSupportedVersions_internal(productFamily);
                }

                // Every caller for a family gets this same list instance.
                return supportedVersionCache[productFamily];
            }
        }

		/// <summary>
		/// The cache belongs to the instance, so each SelectMVO fills its own.
		/// </summary>
		Dictionary<ProductFamily, List<BL.Constructor.ModelTiering.Engine.SupportVersion>> supportedVersionCache = new Dictionary<ProductFamily, List<BL.Constructor.ModelTiering.Engine.SupportVersion>>();

        private List<BL.Constructor.ModelTiering.Engine.SupportVersion> GetSupportedVersions_internal(ProductFamily productFamily)
        {
            // A new engine is built on every cache miss.
            CModelTieringEngine TieringModel = new CModelTieringEngine(PACType.ABCPlus, false, new Dictionary<string, bool>(), string.Empty);
            return ModelTieringUtility.FindSupportedVerByProductFamily(TieringModel.ModelTieringSupportedVersions, productFamily);
        }

        #endregion
    }
}
