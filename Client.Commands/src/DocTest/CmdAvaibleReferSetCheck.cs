/*
 * Menu command that walks the structure of the current document, checks that every reference field
 * has at least one available referenced set type, and lists the checked fields in a result window.
 * The command owns two lists and hands them to ReferFieldVisitor, which fills them during
 * AcceptStructureOnly. Any field found without an available set type aborts the command with an
 * exception before anything is shown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Operations;
using BL.OperationsForTest;
using Client.Controller;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.CommonError;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Globalization;

namespace Client.Commands.DocTest
{
    public class CmdAvaibleReferSetCheck : IMenuCommand
    {
        #region ICommand Members

        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
                return false;
            else
                return true;
  

        }

        public void DoAction(object arg)
        {
            IBLDocument curdoc = PureUIControllerSingleTon.Instance.BLDocument;

            IList<string> checkedNodeList = new List<string>();
            IList<string> missAviReferSetList = new List<string>();

            // The visitor is disposed as soon as the traversal ends; the two lists remain owned by
            // this method.
            using (ReferFieldVisitor vi = new ReferFieldVisitor(checkedNodeList, missAviReferSetList))
                curdoc.Root.AcceptStructureOnly(vi);

            // One reference field with no available set type is enough to stop the command here,
            // so the result window appears only when every field passes.
            if (missAviReferSetList.Count > 0)
                throw new Exception("availabe set lits is mised");

            var desp = new StringBuilder();
            foreach (var node in checkedNodeList)
            {
                desp.AppendLine(node);
            }

            new ResultWindow(desp.ToString()) { Owner = PureUIControllerSingleTon.Instance.MainWindow, DisplayString = desp.ToString() }.Show();
        }

        #endregion
    }




    /// <summary>
    /// Visitor that acts only on reference fields, adding each one either to the checked list or to
    /// the missing list supplied by the caller.
    /// </summary>
    public class ReferFieldVisitor : SameOperationVisitor
    {
        public IList<string> checkedNodeList;

        public IList<string> missAviReferSetList;

        public ReferFieldVisitor(IList<string> passCheckNodeList, IList<string> tmpMissReferSetList)
        {

            this.checkedNodeList = passCheckNodeList;

            this.missAviReferSetList =  tmpMissReferSetList;

        }


        protected override void SameOperation(INode node)
        {
            if (!(node is IRefField))
                return;

            // The field's grandparent is taken to be its record set, and the available set types
            // are looked up on that set by the field's name.
            IRecSet recset = node.Parent.Parent as IRecSet;

            IList<string> aviRefSetLst = recset.GetConstAvaiRefSetTypeLstOfRefField(node.Name);

            var desp = string.Format(CultureInfo.InvariantCulture, "{0}-{1}", recset.Name, node.Name);

            if (aviRefSetLst == null || aviRefSetLst.Count == 0)
            {
                missAviReferSetList.Add(desp);
                return;
            }

            // Set types are appended only when there is more than one: field X on set Zones with
            // types A and B becomes 'Zones-X   A     B  ', while a single type leaves just
            // 'Zones-X'.
            if (aviRefSetLst.Count > 1)
            {
                foreach (var pair in aviRefSetLst)
                {
                    desp += string.Format(CultureInfo.InvariantCulture, "   {0}  ", pair);

                }

            }



            checkedNodeList.Add(desp);
        }


    }


}
