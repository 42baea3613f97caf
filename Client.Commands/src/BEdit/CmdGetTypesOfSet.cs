/*
 * Returns, unchanged, the type information the test-operations factory reports for the currently
 * selected record set as a key and list pair.
 */
using System.Collections.Generic;
using BL.Core.Interface;
using BL.OperationsForTest;
using Client.Controller;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Client.Commands.BEdit
{
    public class CmdGetTypesOfSet
    {

        public KeyValuePair<string, IList<string>> Get()
        {
            return BLOperationsForTest_Factory.SingleInstance.GetTypesOfSet(PureUIControllerSingleTon.Instance.CurSelectedRecSet);
        }

    }
}
