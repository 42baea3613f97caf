/*
 * Menu command that first runs a radio-generation test operation, then removes the selected record
 * set from its parent's structure and records, and reloads the UI from the parent's document. The
 * removal happens while the document is in construction mode, and the document is switched back to
 * edit mode whether or not the removal succeeds.
 */
using System;
using System.Collections.Generic;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Operations;
using BL.OperationsForTest;
using Client.Controller;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.CommonError;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.Utility;
using ASTRO.RadioFeatures.Consts;
using RadioFeatures.TestTool;

namespace Client.Commands.DocTest
{
    public class CmdDeleteRecsetTest : IMenuCommand
    {
        #region ICommand Members

        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
                return false;

            ISet curRecSet = PureUIControllerSingleTon.Instance.CurSelectedRecSet;

            // Only record sets of the Own or Ref type can be removed; any other selection, or no
            // selection at all, disables the command.
            if (curRecSet != null && curRecSet is IRecSet)
            {
                IRecSet curTmpSet = curRecSet as IRecSet;
                if (curTmpSet.RecSetType == SetType.Own ||
                    curTmpSet.RecSetType == SetType.Ref)
                    return true;
            }
            return false;
        }

        public void DoAction(object arg)
        {
            // This runs before the selection is read, so an exception from radio generation stops
            // the command before anything is removed.
            this.TestOperation_GenerateDefaultEMRadioByAnotherRadio();

            IRecSet recset = PureUIControllerSingleTon.Instance.CurSelectedRecSet;
            
            INodeSet curParentNode = recset.Parent as INodeSet;

            try
            {
 
                OperationFactory.Instance.BeginConstructDocument(curParentNode.Document);

                curParentNode.RecSet.RemoveNodeFromStructureAndRecords(recset.Name);
            }
            finally
            {
                // This step is in finally so the document leaves construction mode even when the
                // removal throws; the UI reload below runs only when no exception escaped.
                BLOperationsForTest_Factory.SingleInstance.BeginEditDocument(curParentNode.Document);
            }

            // only exeucute if case is pass
            PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(curParentNode.Document);
        }

        /// <summary>
        /// Builds a default HP_APX radio and codeplug from mocked MVO arguments, sets a foreign IP
        /// and a new configuration UUID on them, and then generates a second radio and codeplug
        /// pair from that first pair.
        /// </summary>
        public void TestOperation_GenerateDefaultEMRadioByAnotherRadio()
        {
            ProductFamily productFamily = ProductFamily.HP_APX;
            IOperationsForBLTest localIns = BLOperationsForTest_Factory.SingleInstance;


            localIns.GetBlankBusinessModel(ProductFamily.HP_APX);


            IRadioData_Operations fixture = RadioData_Operations.SingleInstance;


            SelectMVOArguments arg= RadioFeatures.TestTool.MockData.MockASelectMVOArgument(productFamily);

            var radioCodeplug1 = localIns.GenerateDefaultEMRadioByMVO(arg, ProductFamily.HP_APX);

            (radioCodeplug1.Key as APXRadio).ForeignIP = "ForeignIP";
            (radioCodeplug1.Value as APXCodeplug).ConfigurationUuid = Guid.NewGuid();

            var radioCodeplug3 = fixture.GenerateNewEMRadioByAnotherRadio(radioCodeplug1);

            Radio radio2 = radioCodeplug3.Key;
            Codeplug codeplug2 = radioCodeplug3.Value;


        }

        #endregion
    }
}
