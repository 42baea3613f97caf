/*
 * Always-enabled command that gathers constraint data for every Flash top set into one report. It
 * asks the test operations singleton for the set list, builds each set's business model, and walks
 * its structure with a single shared ConsDataVisitor. Rows therefore accumulate into one report,
 * which is shown in a result window.
 */
using System;
using Client.Controller;
using BL.Core.Interface;
using BL.Operations;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.OperationsForTest;

namespace Client.Commands.BEdit
{
    public class ConstraintsDataPCR : IMenuCommand
    {
        #region ICommand Members

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
        
                
            // A single visitor is used for all sets, so its Result holds the rows of every set
            // that loaded.
            ConsDataVisitor visitor = new ConsDataVisitor();

            var lst = ((IConstructorOperations)BLOperationsForTest_Factory.SingleInstance).RetreiveSetsList(PACType.Flash);
            foreach (string topSet in lst)
            {                
                // Progress goes to the console, one line per top set.
                Console.WriteLine("---- Top set ---" + topSet);
                // A set whose model fails to build or walk is skipped silently and the loop moves
                // on; rows already appended for it stay.
                try
                {
                    var bNode = ((IConstructorTest)BLOperationsForTest_Factory.SingleInstance).GetBusinessModelOfConfigurationSet(PACType.Flash, topSet);
                    bNode.Root.AcceptStructureOnly(visitor);
                }
                catch (Exception)
                {
                    
                }
            }

            ResultWindow resultWindow = new ResultWindow("PCR Cons Data");
            resultWindow.Owner = Controller.PureUIControllerSingleTon.Instance.MainWindow;

            resultWindow.DisplayString = visitor.Result;
            resultWindow.Show();
    
        }

        #endregion
    }
}
