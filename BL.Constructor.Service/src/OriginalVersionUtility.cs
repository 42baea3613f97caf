using System;
using System.Collections.Generic;
using System.Linq;
using BL.Constructor.Attribute;
using BL.Constructor.ModelTiering;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Constructor.Service
{
    public class OriginalVersionUtility
    {
        /// <summary>
        /// Gets the recset original version per product family.
        /// 1.if the structure is recset wrapper in the node like "<set name+ID RefSet productfamily=" "Index="-1"  <setName ONLY RefSet productfamily="" Index="0", then f the structure is record wrapper
        /// 2.if thethere are multi record in the recset , get the min
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="recsetName">Name of the recset.</param>
        public static Dictionary<ProductFamily, string> GetRecsetOriginalVerion(PACType curPac,
            ProductFamily productFamily, string recsetName)
        {
            Dictionary<ProductFamily, string> result = new Dictionary<ProductFamily, string>();
            IList<ProductFamily> productFamilyList = productFamily.ConvertProductFamilyMassToList();
            foreach (ProductFamily productFamilyPerPac in productFamilyList)
            {
                string originalVer = GetRecsetOriginalVerionPerProductFamily(curPac,productFamilyPerPac, recsetName);
                if (!string.IsNullOrEmpty(originalVer))
                {
                    result.Add(productFamilyPerPac, originalVer);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the recset original version per product family.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="recsetName">Name of the recset.</param>
        private static string GetRecsetOriginalVerionPerProductFamily(PACType curPac, ProductFamily productFamily,
            string recsetName)
        {
            string originalVersion = string.Empty;
            foreach (DBNode child in StructureCache.GetStructureWithChildNode(recsetName, curPac).ChildNodesList[0].ChildNodesList)
            {
                string childOriginalVer = string.Empty;
                if (child is DBField || child is DBRefField)
                {
                    CPField fieldAttr =
                        BLAttrService.Instance(curPac).GetFieldAttribute(recsetName, child.Name);
                    if (child.Name.IsCommonField()) // skip ID and index fields
                    {
                        continue;
                    }
                    OriginalVersion orgVer =
                        fieldAttr.OriginalVersions.FirstOrDefault(t => (t.ProductFamily & productFamily) > 0);
                    if (orgVer == null || string.IsNullOrEmpty(orgVer.Version))
                    {
                        continue;
                    }
                    childOriginalVer = orgVer.Version;
                }

                if (child is RefSet)
                {
                    childOriginalVer = GetRecsetOriginalVerionPerProductFamily(curPac,productFamily, child.Name);
                }

                if (!string.IsNullOrEmpty(childOriginalVer))
                {
                    if (string.IsNullOrEmpty(originalVersion))
                    {
                        originalVersion = childOriginalVer;
                    }
                    else if (new BLVersion(originalVersion) > new BLVersion(childOriginalVer))
                    {
                        originalVersion = childOriginalVer;
                    }
                }
            }

            return originalVersion;
        }

        /// <summary>
        /// Checks the recset original version.
        /// it mean to check if the recset current version is supported.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="recsetOriginalVer">The recset original version.</param>
        public static bool CheckRecsetIfSupportted(ProductFamily productFamily, Dictionary<ProductFamily, string> recsetOriginalVer)
        {
            foreach (var orgVerPerProductFamiy in recsetOriginalVer)
            {
                BLVersion maxVersion = SupporttedVersionCache.GetMaxSupporttedVer(orgVerPerProductFamiy.Key).Trim();
                if (new BLVersion(orgVerPerProductFamiy.Value).Trim() <= maxVersion)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the field original version.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="fieldAttribute">The field attribute.</param>
        public static Dictionary<ProductFamily, OriginalVersion> GetFieldOriginalVersion(ProductFamily productFamily,
            CPField fieldAttribute)
        {
            if (fieldAttribute == null)
            {
                return null;
            }

            Dictionary<ProductFamily, OriginalVersion> orgVersionPerPf = new Dictionary<ProductFamily, OriginalVersion>();
            foreach (var productFamilyPerPac in productFamily.ConvertProductFamilyMassToList())
            {
                var orgVersion =
                    fieldAttribute.OriginalVersions.FirstOrDefault(t => (t.ProductFamily & productFamilyPerPac) == productFamilyPerPac);
                if (orgVersion != null)
                {
                    orgVersionPerPf.Add(productFamilyPerPac, orgVersion);
                }
            }
            return orgVersionPerPf;
        }
    }
}
