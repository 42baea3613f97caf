/*
 * Menu command that walks the structure of every top-level set of one fixed PAC type and reports
 * in a result window each field that carries a weak-type tiered-out setting. A nested visitor
 * writes each such field's relative path, runtime type, first prepend key for reference fields,
 * two flags and product family into one shared StringBuilder, so the report follows the top-set
 * list and the visit order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BL.Core.Interface;
using BL.OperationsForTest;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Client.Controller;

namespace Client.Commands.BEdit
{

    class WeakTypeTieredOut : IMenuCommand
    {

        #region IMenuCommand Members
        public void DoAction(object arg)
        {
            IList<string> lstTopSet = BLOperationsForTest_Factory.SingleInstance.RetreiveSetsList(PACType.CPS1);
            StringBuilder sb = new StringBuilder();
            foreach (string setName in lstTopSet)
            {
                System.Console.WriteLine("---- Top set ---" + setName);
                // Only the structure is visited, one business model per set, and each set name is
                // echoed to the console as a progress trace.
                BLOperationsForTest_Factory.SingleInstance.GetBusinessModelOfConfigurationSet(PACType.CPS1, setName).Root.AcceptStructureOnly(new WeakTypeVisitor(sb));
            }

            ResultWindow win = new ResultWindow(sb.ToString());
            win.Owner = PureUIControllerSingleTon.Instance.MainWindow;
            win.Show();
        }

        public bool CanAction()
        {
            return true;
        }
        #endregion

        public class WeakTypeVisitor : Visitor
        {
            StringBuilder log;
            public WeakTypeVisitor(StringBuilder sb)
            {
                log = sb;
            }

            public override void VisitField(IField visitedField)
            {
                if (visitedField.ConWeakTypeTieredOut != null)
                {
                    log.AppendLine(visitedField.FullRelPath);
                    log.AppendLine("    " + visitedField.GetType().ToString());

                    if (visitedField is IRefField)
                    {
                        IRefField field = visitedField as IRefField;
                        // all should have a prepend key
                        if (field.PrependKeys == null || field.PrependKeys.Count == 0)
                        {
                            // A reference field without prepend keys aborts the whole report with
                            // an exception unless its product family is the single exempted value.
                            if (visitedField.ResideProductFamily != ProductFamily.GPM_DMword)
                            {
                                // only GPM contorls DM word field doens not have keys
                                throw new Exception(" data error");
                            }

                        }
                        else
                        {
                            // Append rather than AppendLine, so the key text runs straight into
                            // the next logged line.
                            log.Append("  PrependKeys:" + field.PrependKeys[0]);
                        }
                    }


                    if (visitedField.IsNonCPSField)
                    {
                        log.AppendLine("    IsNonCPSField=true");
                    }

                    if (visitedField.IsDefaultSensitiveIfTieredOut)
                    {
                        log.AppendLine("    IsDefaultSensitiveIfTiredOut=true");
                    }

                    log.AppendLine("   " + visitedField.ResideProductFamily.ToString());
                }
            }
        }
    }
}
