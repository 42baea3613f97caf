/*
 * Always-enabled command that builds the default ASTRO configuration structure through the test
 * operations factory. It walks only that structure's tree with ConsDataVisitor and shows the
 * collected constraint rows in a result window owned by the main window.
 */
using Client.Controller;

using BL.Core.Interface;
using BL.Operations;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.OperationsForTest;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Client.Commands.BEdit
{
    public class ConstraintsDataASTRO : IMenuCommand
    {
        #region ICommand Members

        public void DoAction(object arg)
        {
            // No existing document is needed; a fresh default structure is built on each run.
            var bNode = ((IConstructorOperations)BLOperationsForTest_Factory.SingleInstance).CreateDefaultConfigurationStructure(ProductFamily.ASTRO, null);



            // Result is read and the window is shown inside the using block, before the visitor is
            // disposed.
            using (var visitor = new ConsDataVisitor())
            {
                bNode.Root.AcceptStructureOnly(visitor);

                ResultWindow resultWindow = new ResultWindow("ASTRO Cons Data");
                resultWindow.Owner = PureUIControllerSingleTon.Instance.MainWindow;

                resultWindow.DisplayString = visitor.Result;
                resultWindow.Show();
            }

        }

        public bool CanAction()
        {
            return true;
        }

        #endregion
    }
}
