/*
 * Hands out one ISelectMVO for each pair of current feature test mode and PAC type. Each instance
 * is built by reflection from the PAC's special assembly on first request and then cached. One
 * static lock guards the two-level cache, so concurrent first calls for the same pair build only
 * one instance.
 */
using System;
using System.Collections.Generic;

using BL.Utility;

namespace BL.Constructor.ModelTiering.Factory
{
    public class SelectMVOFactory
    {
        static object locker = new object();
        /// <summary>
        /// The outer key is GlobalUtility.FeatureTestMode, read at call time, so switching the test
        /// mode gives a separate set of instances.
        /// </summary>
        static Dictionary<TestModeEnum, Dictionary<Pritatro.CommonCPS.Server.CommonDBConstants.PACType, ISelectMVO>> selectMVODic = new Dictionary<TestModeEnum, Dictionary<Pritatro.CommonCPS.Server.CommonDBConstants.PACType, ISelectMVO>>();

        public static ISelectMVO CreateInstance( Pritatro.CommonCPS.Server.CommonDBConstants.PACType curPac)
        {
            lock (locker)
            {
                try
                {
                    if (!selectMVODic.ContainsKey(GlobalUtility.FeatureTestMode))
                    {
                        selectMVODic.Add(GlobalUtility.FeatureTestMode, new Dictionary<Pritatro.CommonCPS.Server.CommonDBConstants.PACType, ISelectMVO>());
                    }
                    if (!selectMVODic[GlobalUtility.FeatureTestMode].ContainsKey(curPac))
                    {
                        Type t = ModelTieringUtility.GetModelTieringAssembly(curPac).GetType(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.ModelTiering.Special.SelectMVO", curPac.ToString()));
                        // If the type does not implement ISelectMVO, null is stored here, and
                        // every later call for this pair returns null.
                        selectMVODic[GlobalUtility.FeatureTestMode][curPac] =Activator.CreateInstance(t) as ISelectMVO;
                    }
                    return selectMVODic[GlobalUtility.FeatureTestMode][curPac] as ISelectMVO;
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
    }
}
