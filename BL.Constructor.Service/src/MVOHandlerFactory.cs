/*
 * Hands out one MVO handler per test mode and PAC, creating it on first request and returning the
 * same instance afterwards.
 */
using System.Collections.Generic;
using BL.Constructor.ModelTiering;
using BL.Constructor.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Utility;

namespace BL.Constructor.Service
{
    /// <summary>
    /// A factory to create a MVOHandler instance
    /// </summary>
    public static class MVOHandlerFactory
    {
        /// <summary>
        /// Two-level cache keyed first by GlobalUtility.FeatureTestMode and then by PAC, so each
        /// test mode keeps its own handlers for the same PAC.
        /// </summary>
        static Dictionary<TestModeEnum, Dictionary<PACType, IMVOHanlder>> MvoHandlerDic = new Dictionary<TestModeEnum, Dictionary<PACType, IMVOHanlder>>();
        static object locker = new object();
        /// <summary>
        /// Instances the specified product family.
        /// </summary>
        /// <param name="pacType">The PAC type.</param>
        public static IMVOHanlder Instance(PACType pacType)
        {
            // Lookup and creation happen under one lock, so concurrent first calls cannot create
            // two handlers for one key or corrupt the dictionaries.
            lock (locker)
            {
                if (!MvoHandlerDic.ContainsKey(GlobalUtility.FeatureTestMode))
                {
                    MvoHandlerDic.Add(GlobalUtility.FeatureTestMode, new Dictionary<PACType, IMVOHanlder>());
                }

                if (!MvoHandlerDic[GlobalUtility.FeatureTestMode].ContainsKey(pacType))
                {
                    MvoHandlerDic[GlobalUtility.FeatureTestMode][pacType] = new MVOHandler(pacType);
                }
                return MvoHandlerDic[GlobalUtility.FeatureTestMode][pacType];
            }
        }
    }
}
