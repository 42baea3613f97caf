/*
 * Declares the two radio operations a product must implement, upgrading and cloning a codeplug,
 * with no arguments or results, under a fixed handler name.
 */
using BL.Utility.Base;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;


namespace BL.RFHooks
{
    public abstract class RadioOperationManager : IRFHandler
    {
        public static string RadioOperationMgrName = "RadioOperationManager";

        public string Name
        {
            get { return RadioOperationMgrName; }
        }

        public abstract void UpgradeCodeplug();

        public abstract void CloneCodeplug();

    }
}
