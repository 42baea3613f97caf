using BL.MapOfSyncProperties;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace TELTERA.RadioDataOperation
{
    /// <summary>
    /// The PAC specific implementation of Synchronize map handler. The map handler is the handler(collection of methods and action triggerred in the many phrases) of synchronzizng 2 record set.
    /// </summary>
    public class SyncMapHandler : BaseSyncMapHandler
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SyncMapHandler()
        {
        }

        /// <summary>
        /// Get whether the the actrion/event of adding/deleting/updating the record set with the record type string
        ///  need require the end(EM/FP(flash port)/ CPS DB) to do the anyway configuration sync from another side.
        /// </summary>
        /// <param name="TopRecSetName">The top record set name as the direction to sync. e.g Top Record Set  of configuration for configuration to apply on End.</param>
        /// <param name="dataUsageEnum">The data usage switch, which can identify whether involving the runtime data usage or protocol usage in the syncing</param>
        /// <returns> The switch whether syncing whole configuration</returns>
        public override bool IfRecordModificationImpactWholeConfigurationSync(string TopRecSetName, DataUsageEnum dataUsageEnum = DataUsageEnum.NonRuntimeDataUsage)
        {
            return 	base.IfRecordModificationImpactWholeConfigurationSync(TopRecSetName, dataUsageEnum	);
        }

        /// <summary>
        /// Get the product family that required from current PAC
        /// 
        /// For more detail please refer to base class description
        /// </summary>
        protected override PACType CurrentPAC
        {
            get 
            { 
                return PACType.TELTERA; 
            }
        }
    }
}
