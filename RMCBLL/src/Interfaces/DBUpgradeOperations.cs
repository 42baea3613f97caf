/*
 * Exposes database-upgrade steps to this layer by casting the shared operation factory instance to
 * the back-end IDBUpgradeOperations interface and forwarding each call with its arguments
 * unchanged. The class keeps no state, so any node or set produced by one step must be carried by
 * the caller into the next.
 */
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using Pritatro.CommonCPS.Server.EntityModel;

namespace RMCBLL.Interfaces
{
    /// <summary>
    /// Implements the RMCBLL interface of the same short name; the back-end interface is written
    /// fully qualified to tell the two apart.
    /// </summary>
    public class DBUpgradeOperations : IDBUpgradeOperations
    {
        public DBUpgradeInfo GetDBUpgradeInfo(PACType pacType, BLVersion sourceVersion)
        {
            // The cast runs again on every call and throws InvalidCastException if the factory
            // instance does not implement the back-end upgrade interface.
            return ((BL.Operations.IDBUpgradeOperations)BL.Operations.OperationFactory.Instance).GetDBUpgradeInfo(pacType, sourceVersion);
        }

        public DBNode InitDBNodeToLatestStruct(PACType pacType, DBNode set)
        {
            return ((BL.Operations.IDBUpgradeOperations)BL.Operations.OperationFactory.Instance).InitDBNodeToLatestStruct(pacType, set);
        }

        public IList<DBUpgradeResolverSetRequest> GetDBUpgradeResolverSetRequests(PACType pacType, BLVersion toVersion)
        {
            return ((BL.Operations.IDBUpgradeOperations)BL.Operations.OperationFactory.Instance).GetDBUpgradeResolverSetRequests(pacType, toVersion);
        }

        public DBResolverSaveData ResolveDBSet(PACType pacType, DBUpgradeSet set)
        {
            return ((BL.Operations.IDBUpgradeOperations)BL.Operations.OperationFactory.Instance).ResolveDBSet(pacType, set);
        }

        public BLEditSaveDataArg FinalizeDBUpgrade(PACType pacType, DBNode set)
        {
            return ((BL.Operations.IDBUpgradeOperations)BL.Operations.OperationFactory.Instance).FinalizeDBUpgrade(pacType, set);
        }

        public DBUpgradeFinalizeInfo GetDBUpgradeFinalizeInfo(PACType pacType, BLVersion sourceVersion)
        {
            return ((BL.Operations.IDBUpgradeOperations)BL.Operations.OperationFactory.Instance).GetDBUpgradeFinalizeInfo(pacType, sourceVersion);
        }

        /// <summary>
        /// Takes the source version along with the configuration, so the back end knows which
        /// version the legacy data starts from.
        /// </summary>
        public Configuration UpgradeLegacyConfToLast(PACType pacType, Configuration config, BLVersion sourceVersion)
        {
            return ((BL.Operations.IDBUpgradeOperations)BL.Operations.OperationFactory.Instance).UpgradeLegacyConfToLast(pacType, config, sourceVersion);
        }
    }
}
