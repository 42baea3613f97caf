/*
 * Caches the versions each product family supports, loading them lazily from that family's MVO
 * handler. One map exists per feature test mode, created on first access through Instance under a
 * lock on the static dictionary. The private constructor registers, as keys with null values, only
 * those ProductFamily members that carry DefinedPACTypeAttribute. GetSupportedVersions fills in a
 * key's value on the first request and throws for families that were never registered.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using BL.Compile.Definitions;
using BL.Constructor.Service;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Utility;

namespace BL.Compile.Service.Helper
{
    class PFVersionMap : IPFVersionMap
    {
        // ProductFamily -> Versions
        Dictionary<ProductFamily, IList<BLVersion>> verDict;

        #region IPFVersionMap Members

        public IList<BLVersion> GetSupportedVersions(ProductFamily productFamily)
        {
            // The lock makes the load check and the store one step, so concurrent first callers
            // for one family share a single loaded list.
            lock (locker)
            {
                if (verDict.ContainsKey(productFamily))
                {
                    // A null value means not yet loaded; if the handler itself returns null, the
                    // next call asks it again.
                    if (verDict[productFamily] == null)
                    {
                        verDict[productFamily] = MVOHandlerFactory.Instance(productFamily.Convert()).GetSupportedVersions(productFamily);
                    }
                    return verDict[productFamily];
                }
            }
            // Reached when the family has no key, which means it lacked DefinedPACTypeAttribute
            // when the map was built.
            throw new Exception("Invalid ProductFamily");
        }

        static Dictionary<TestModeEnum, PFVersionMap> mapDic = new Dictionary<TestModeEnum, PFVersionMap>();
        internal static IPFVersionMap Instance
        {
            get
            {
                lock (mapDic)
                {
                    // Keyed by the current GlobalUtility.FeatureTestMode, so switching modes
                    // yields a separate map with its own cached versions.
                    if (!mapDic.ContainsKey(GlobalUtility.FeatureTestMode))
                    {
                        mapDic.Add(GlobalUtility.FeatureTestMode, new PFVersionMap());
                    }
                    return mapDic[GlobalUtility.FeatureTestMode];
                }
            }
        }

        #endregion

        object locker = new object();
        private PFVersionMap()
        {
            lock (locker)
            {
                if (verDict == null)
                {
                    verDict = new Dictionary<ProductFamily, IList<BLVersion>>();
                    Type enumType = typeof(ProductFamily);
                    foreach (ProductFamily pf in Enum.GetValues(enumType) as ProductFamily[])
                    {
                        // Attributes sit on the enum member itself, so the member is looked up by
                        // its name before they are read.
                        MemberInfo[] infos = enumType.GetMember(pf.ToString());
                        if (infos.Length == 0)
                        {
                            throw new Exception("invalid productfamily");
                        }
                        DefinedPACTypeAttribute[] pacTypes = infos[0].GetCustomAttributes(typeof(DefinedPACTypeAttribute), false) as DefinedPACTypeAttribute[];
                        // Members without the attribute get no key, so GetSupportedVersions later
                        // throws for them.
                        if (pacTypes == null || pacTypes.Length < 1) continue;
                        try
                        {
                            // lazy mode
                            verDict[pf] = null;
                        }
                        catch
                        {
                            Loger.Debug("Cannot get supported versions for " + pf.ToString());
                        }
                    }
                }
            }
        }
    }
}
