/*
 * Provides the Converged product family's special model tiering by reusing the ASTRO
 * implementation. The constructor fixes the family to Converged and the type to ABCPlus before
 * initialising.
 */
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Constructor.Interface;
using BL.Constructor.ModelTiering;

namespace Converged.ModelTiering.Special
{
    public class ModelTiering : ASTRO.ModelTiering.Special.ModelTiering
    {
        public ModelTiering(IBLDocument doc, MVOEntry mvo, ActionTypes action)
        {
            // Assigned before Init so the Converged family is already set when Init runs.
            ProductFamily = ProductFamily.Converged;
            Init(PACType.ABCPlus, doc, mvo, action);
        }

        static public MVOEntry CreateEntry(ProductFamily productFamily, BLVersion version, RegionName region, string modelNumber)
        {
            // Forwards unchanged; the caller's family is used here, not Converged.
            return ASTRO.ModelTiering.Special.ModelTiering.CreateEntry(productFamily,version,region,modelNumber);
        }
    }
}
