using BL.Constructor.Interface;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace TELTERA.ModelTiering.Special
{
    /// <summary>
    /// Applies the TELTERA model tiering of one MVO to the nodes of a document.
    /// </summary>
    public class ModelTiering : ASTRO.ModelTiering.Special.ModelTiering
    {
        public ModelTiering(IBLDocument doc, MVOEntry mvo, ActionTypes action)
        {
            ProductFamily = ProductFamily.TELTERA;
            Init(PACType.TELTERA, doc, mvo, action);
        }

        public static MVOEntry CreateEntry(ProductFamily productFamily, BLVersion version, RegionName region, string modelNumber)
        {
            return ASTRO.ModelTiering.Special.ModelTiering.CreateEntry(productFamily, version, region, modelNumber);
        }
    }
}
