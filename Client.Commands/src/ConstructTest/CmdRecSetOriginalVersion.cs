/*
 * Walks the structure of the controller's current document and shows, in one message box, each
 * record set whose OriginalVersion text does not contain "11.00", one line per set with its name
 * and version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Client.Controller;
using BL.Core.Interface;
using System.Windows;
using BL.Utility;

namespace Client.Commands.ConstructTest
{
    public class CmdRecSetOriginalVersion : IMenuCommand
    {
        #region IMenuCommand Members

        public void DoAction(object arg)
        {
            IBLDocument bLDocument = PureUIControllerSingleTon.Instance.BLDocument;
            List<IRefField> list = new List<IRefField>();
            using (RecSetOriginalVersionVisitor visitor = new RecSetOriginalVersionVisitor())
            {
                bLDocument.Root.AcceptStructureOnly(visitor);
                MessageBox.Show(visitor.sb.ToString());
            }      
        }

        public bool CanAction()
        {
            return true;
        }
        #endregion

     
    }


    public class RecSetOriginalVersionVisitor : Visitor
    {
        /// <summary>
        /// Accumulates over the whole walk and is read by the command before the visitor is
        /// disposed.
        /// </summary>
        public StringBuilder sb = new StringBuilder();
        public override void VisitRecSet(IRecSet set)
        {
            // A substring test, so any version text containing 11.00 anywhere is left out of the
            // report.
            if(!set.OriginalVersion.Contains("11.00"))
            sb.AppendLine(string.Format("Set Name '{0}', Original Version '{1}'.", set.Name, set.OriginalVersion));
        }
    }
}
