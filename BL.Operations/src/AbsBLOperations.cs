using System;
using BL.Core.Service;
using BL.Compile.Interface;
using BL.Core.Interface;
using BL.RFHooks.Interface;
using Pritatro.Common.Utility;
using BL.Constructor.Service;
using Pritatro.CommonCPS.Server.Resource.Compile;
using BL.DBUpgrade.Service;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Utility;
using BL.Operations.Utility;
using BL.Constructor.Interface;
using BL.RadioDataHandler.Interface.DataContract;
using BL.RadioDataHandler.Interface;
using BL.Constructor.Interface.ExportSpecificationFile;
using Pritatro.CommonCPS.Server.GenericModel;
using Pritatro.Common.CustomException;
using BL.Operations.PacSpecialLogic.Service;
using BL.Operations.PacSpecialLogic.Interface;
using BL.DBUpgrade.Interface;
using PCR.Upgrade.Operations;
using BL.Constructor.ModelTiering.Factory;
using ASTRO.RadioFeatures.Utility;
using BL.Operations.Utility.Resource;

namespace BL.Operations
{
    public abstract class AbsBLOperations
    {
        #region Properties
        private Action<object> runOperationCompletedCallBack;
        public Action<object> RunOperationCompletedCallBack
        {
            get
            {
                return runOperationCompletedCallBack;
            }
            set
            {
                runOperationCompletedCallBack = value;
            }
        }
        #endregion

        #region abstract method
        /// <summary>
        /// Abstract method to run the action where custom values will be provided are required and all object will 
        /// directly pass to the method 
        /// </summary>
        public abstract void Execute();

        #endregion
        /// <summary>
        /// Whether the operation can be executed
        /// </summary>
        public virtual bool CanExecute()
        {
            return true;
        }

        /// <summary>
        /// get called after the operaiton is completed
        /// </summary>
        /// <param name="arg"></param>
        public void OnOperationCompleted(object arg)
        {
            if (this.runOperationCompletedCallBack != null)
            {
                this.runOperationCompletedCallBack(arg);
            }
        }
    }
}
