/*
 * Caches the highest supported version for each product family, as reported by the MVO handler of
 * the PAC converted from that family.
 */
using System.Collections.Generic;
using BL.Constructor.ModelTiering;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Constructor.Service
{
    class SupporttedVersionCache
    {

        private static Dictionary<ProductFamily, BLVersion> MaxSupporttedVersion = new Dictionary<ProductFamily, BLVersion>();
        private static object lockObj = new object();
        /// <summary>
        /// Gets the maximum supportted version.
        /// the muliti product family list is like "SSE,PPA,..
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        public static BLVersion GetMaxSupporttedVer(ProductFamily productFamily)
        {
            // In Constructor test mode the cache is bypassed and the handler is asked on every
            // call, so this mode neither reads nor fills the cache.
            if (GlobalUtility.FeatureTestMode == TestModeEnum.Constructor)
            {
                return MVOHandlerFactory.Instance(productFamily.Convert()).GetMaxSupportedVersion(productFamily);
            }

            // The check and the insert share one lock, so concurrent first requests for a family
            // compute and store its version once. Entries are never removed or refreshed.
            lock (lockObj)
            {
                if (!MaxSupporttedVersion.ContainsKey(productFamily))
                {
                    BLVersion supporttedVersion = MVOHandlerFactory.Instance(productFamily.Convert()).GetMaxSupportedVersion(productFamily);
                    MaxSupporttedVersion.Add(productFamily, supporttedVersion);
                    return supporttedVersion;
                }

                return MaxSupporttedVersion[productFamily];
            }
        }
    }
}
