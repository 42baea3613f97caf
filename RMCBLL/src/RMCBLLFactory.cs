/*
 * Holds one shared instance each of the feature, editor and database-upgrade operation classes.
 * These are created by static initializers, and the getters return the same object to every
 * caller. It also switches the default business-layer context between CPS and RM mode.
 */
using RMCBLL.Interfaces;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.GenericModel;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using BL.Core.Interface;
using BL.Compile.Interface;
using BL.Constructor.Interface;
using BL.Operations.Interfaces;
using BL.Operations;
using Pritatro.Common.CommonLib;

namespace RMCBLL
{
    static public class RMCBLLFactory
    {
        /// <summary>
        /// Changes the process-wide default context: true selects CPS mode, false selects RM mode.
        /// </summary>
        public static void SetCPSMode(bool isCPSMode) 
        {
            if (isCPSMode)
            {
                BLLContext.DefaultContext.SwitchToCPSMode();
                return;
            }

            BLLContext.DefaultContext.SwitchToRMMode();
        }

        /// <summary>
        /// Created once when the factory type is initialized. Every caller of the getter shares
        /// this instance and the back-end references it captured.
        /// </summary>
        private static IFeatureOperations _FeatureOperations_SingleInstance = new FeatureOperations();

        public static IFeatureOperations Get_FeatureOperations_SingleInstance()
        {
            return _FeatureOperations_SingleInstance;
        }

        private static IEditorOperations _EditorOperations = new RMCBLL.Implementation.EditorOperations();

        public static IEditorOperations Get_EditorOperations_SingleInstance()
        {
            return _EditorOperations;
        }

        private static RMCBLL.Interfaces.IDBUpgradeOperations _DBUpgradeOperations = new RMCBLL.Interfaces.DBUpgradeOperations();

        public static RMCBLL.Interfaces.IDBUpgradeOperations Get_DBUpgradeOperations_SingleInstance()
        {
            return _DBUpgradeOperations;
        }


    }
}
