using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;

namespace RMCBLL.Interfaces
{
    public interface IDBUpgradeOperations
    {
        /// <summary>
        /// Gets CPS modeling info for the DB upgrade. 
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="sourceVersion"></param>
        /// <returns></returns>
        DBUpgradeInfo GetDBUpgradeInfo(PACType pacType, BLVersion sourceVersion);

        /// <summary>
        /// This method will get the latest structure and load the DBNode into the struct.
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="set"></param>
        /// <returns></returns>
        DBNode InitDBNodeToLatestStruct(PACType pacType, DBNode set);

        /// <summary>
        /// Returns a list of requests that contain the below information.
        /// Set UUID for the impacted set 
        /// Download or Upload method
        /// Connectivity method to the local DB (caseid etc)
        /// Connectivity method to the service 
        /// Where service call is required (ResolveDBSet)
        /// After the non-upgradable sets have been modified CPS will proceed with the following steps. Modification for these sets is done using BLL_class_method or by using the standard Editor relationship and cross field operations. 
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="toVersion"></param>
        /// <returns></returns>
        IList<DBUpgradeResolverSetRequest> GetDBUpgradeResolverSetRequests(PACType pacType, BLVersion toVersion);

        /// <summary>
        /// Resolve the DB anamolities
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="set"></param>
        /// <returns></returns>
        DBResolverSaveData ResolveDBSet(PACType pacType, DBUpgradeSet set);

        /// <summary>
        /// This call will give the necessary information to finalize the DB upgrade. 
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="sourceVersion"></param>
        /// <returns></returns>
        DBUpgradeFinalizeInfo GetDBUpgradeFinalizeInfo(PACType pacType, BLVersion sourceVersion);

        /// <summary>
        /// This method will finalizes the DB upgrade.
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="set"></param>
        /// <returns></returns>
        BLEditSaveDataArg FinalizeDBUpgrade(PACType pacType, DBNode set);

        /// <summary>
        /// This method upgrades the configuration XML to the latest structure.
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="config"></param>
        /// <param name="sourceVersion"></param>
        /// <returns></returns>
        Configuration UpgradeLegacyConfToLast(PACType pacType, Configuration config, BLVersion sourceVersion);
    }
}
