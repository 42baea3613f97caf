/*
 * Declares two test commands that are permanently disabled: both report CanAction as false, and
 * DoAction throws NotSupportedException if it is called anyway.
 */
using System;
using Client.Controller;
using BL.Core.Interface;
using BL.Compile.Interface;
using BL.Compile.Service;
using BL.Compile.Data;
using BL.Core.Service;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Common.CommonUtility;
using Client.Commands.AFile;
using BL.OperationsForTest;
using System.Windows;
using BL.Operation.Test.IgnoreList;

namespace Client.Commands.CompileTest
{
    class CmdCompileMaxConfigurationCompareTest : IMenuCommand
    {
        #region IMenuCommand
        public bool CanAction()
        {
            return false;
        }

        public void DoAction(object arg)
        {
            // A caller that ignores CanAction gets this exception rather than a silent no-op.
            throw new NotSupportedException();
        }
        #endregion
    }

    class CmdCompileMultipleRecordsCompareTest : IMenuCommand
    {
        #region IMenuCommand
        public bool CanAction()
        {
            return false;
        }

        public void DoAction(object arg)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
