/*
 * Detects a codeplug that has fallen out of sync with its configuration by comparing two version
 * stamps, and reports that as an ERR_LOSE_RADIO_SYNC CommonException.
 */
using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels;
using Pritatro.Common.CustomException;
using Pritatro.Common.CustomException.ServerCustomException.ServerExceptions;
using Pritatro.CommonCPS.Common.CommonUtility;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;

namespace Pritatro.Common.RadioSyncAlgorithm.Utilities
{
    public static class RadioSyncStateChecker
    {
        /// <summary>
        /// Checks if the sync is needed.
        /// </summary>
        /// <param name="cp">The codeplug.</param>
        /// <param name="configuration">The configuration.</param>
        public static void Check(Codeplug cp, Configuration configuration)
        {
            // A null codeplug, configuration or configuration extension is a usage error and
            // throws a plain Exception instead of the sync error.
            if (cp != null && configuration != null && configuration.ConfigurationExt != null)
            {
                if (CheckIsNeedSync(configuration.ConfigurationExt, cp))
                {
                    throw new CommonException(CommonErrorCode.ERR_LOSE_RADIO_SYNC);
                }
            }
            else
            {
                throw new Exception("Codeplug and configuration cannot be null in check process");
            }
        }
        public static bool CheckIsNeedSync(ConfigurationExtention configurationExt, Codeplug codeplug)
        {
            // A difference in either stamp is enough. For example, equal sync-data stamps 5 and 5
            // with option stamps 3 and 4 still return true. No null checks are made here.
            return codeplug.BLLSyncDataVersionStamp != configurationExt.SyncDataVersionStamp ||
                   codeplug.HOptionVersionStamp != configurationExt.HOptionVersionStamp;
        }
    }
}
