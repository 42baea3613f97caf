/*
 * Contract for a configuration-upgrade handler: HandelForceLoad maps one DBUpgradeInfo to another.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System.Collections.Generic;

namespace BL.DBUpgrade
{
    public interface IPacSpeicalHandlerForConfUpgrader
    {
        DBUpgradeInfo HandelForceLoad( DBUpgradeInfo upgradeinfo);

        /// <summary>
        /// Attach and Detach take the same map, keyed by string and then by Guid, of DBNode
        /// entries.
        /// </summary>
        void AttachForceLoadSet(Dictionary<string, Dictionary<System.Guid, DBNode>> dbNodeCollection);
        void DetachForceLoadSet(Dictionary<string, Dictionary<System.Guid, DBNode>> dbNodeCollection);
    }
}
