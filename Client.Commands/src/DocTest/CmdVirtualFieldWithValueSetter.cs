/*
 * Visits every node of the controller's current document and, for each virtual field, reads its
 * ConPassiveValueSetter property; non-virtual fields return at once. CanAction requires an open
 * document, which DoAction then uses without further checks.
 */
using Client.Controller;
using BL.Core.Interface;

using BL.OperationsForTest;
using Pritatro.CommonCPS.Server.CommonDBConstants;


namespace Client.Commands.DocTest
{
    public class CmdVirtualFieldWithValueSetter : IMenuCommand
    {
        #region IMenuCommand Members

        public bool CanAction()
        {

            if (PureUIControllerSingleTon.Instance.BLDocument != null)
            {

                return true;

            }

            return false;

        }

        public void DoAction(object arg)
        {
            PureUIControllerSingleTon.Instance.BLDocument.Root.Accept(new VirtualFieldCheckVisitor());
        }

        public class VirtualFieldCheckVisitor : Visitor
        {
            public override void VisitField(IField field)
            {
                if (!field.IsVirtual) return;

                // The value is not stored; the read is the whole check, and an exception from the
                // getter ends the walk.
                var s = field.ConPassiveValueSetter;
            }
        }

        #endregion
    }

}
