/*
 * Declares the database upgrade steps for a PACType. They read upgrade info for a source version,
 * bring a DBNode set to the latest structure, list and resolve resolver set requests, finalize the
 * upgrade, and upgrade a legacy Configuration from its current version.
 */
using System.Collections.Generic;
using BL.Constructor.Interface;
using BL.Constructor.Interface.Object;
using BL.Constructor.ModelTiering;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using BL.Core.Service;

namespace BL.Operations
{
    public interface IDBUpgradeOperations
    {
        DBUpgradeInfo GetDBUpgradeInfo(PACType pacType, BLVersion sourceVersion);

        DBNode InitDBNodeToLatestStruct(PACType pacType, DBNode set);

        IList<DBUpgradeResolverSetRequest> GetDBUpgradeResolverSetRequests(PACType pacType, BLVersion toVersion);

        DBResolverSaveData ResolveDBSet(PACType pacType, DBUpgradeSet set);

        DBUpgradeFinalizeInfo GetDBUpgradeFinalizeInfo(PACType pacType, BLVersion sourceVersion);
        /// <summary>
        /// Finalizing a set returns a BLEditSaveDataArg.
        /// </summary>
        BLEditSaveDataArg FinalizeDBUpgrade(PACType pacType, DBNode set);


        //Configuration Upgrade
        Configuration UpgradeLegacyConfToLast(PACType pacType, Configuration config, BLVersion currentConfVersion);
    }
}
