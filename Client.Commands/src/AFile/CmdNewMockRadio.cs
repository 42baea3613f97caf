/*
 * Creates a test document for a chosen product line. It builds mock radio and codeplug data,
 * creates a default configuration, loads the mock radio into it, and reloads the UI with it.
 * Before the reload it looks up four node paths: the first configuration, its VirtualRadioOptions
 * and VirtualRadioModel children, and the first radio.
 */
using System.Collections.Generic;
using Client.Controller;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Pritatro.CommonCPS.Server.EntityModel;
using RadioFeatures.TestTool;
using BL.Utility;
using BL.Core.Interface;
using BL.OperationsForTest;

namespace Client.Commands.AFile
{
    public class CmdNewMockRadio : IMenuCommand
    {
       
        #region IMenuCommand Members

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {

            SelectProductLine selectProductLine = new SelectProductLine();
            selectProductLine.ShowDialog();
            if (selectProductLine.Result == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            // MockData returns the radio entity as the key and its codeplug as the value;
            // LoadRadioIntoDocument receives them together as one pair.
            KeyValuePair<Pritatro.CommonCPS.Server.EntityModel.Radio, Codeplug> mockRadioAndCodeplug = MockData.GetMockEMRadioCodeplug(selectProductLine.CurProductFamily, null);
            
            //create document
            IBLDocument docInHand = BLOperationsForTest_Factory.SingleInstance.CreateDefaultConfiguration(selectProductLine.CurProductFamily, null);
            BLOperationsForTest_Factory.SingleInstance.LoadRadioIntoDocument(docInHand, mockRadioAndCodeplug);
            CheckBLNodeExist(docInHand, "/Configs[0]");
            CheckBLNodeExist(docInHand, "/Configs[0]/VirtualRadioOptions[0]");
            CheckBLNodeExist(docInHand, "/Configs[0]/VirtualRadioModel[0]");
            CheckBLNodeExist(docInHand, "/Radios[0]");

            //after done.
            PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(docInHand);
            
        }

       
        /// <summary>
        /// Each lookup goes through the document root's GetNode with the given path, like
        /// "/Configs[0]".
        /// </summary>
        private void CheckBLNodeExist(IBLDocument doc, string NodePath)
        {
            INode node = doc.Root.GetNode(NodePath);

        }
        #endregion
    }
}
