/*
 * Lists the minimum and default record counts of configuration sets across every top-level set of
 * the PAC2020 model. DoAction loads each top set's business model through the test operations
 * factory and walks its structure with a RecSetMinVisitor. All visitors append to one shared log,
 * which is then shown in a result window.
 */
using System.Text;
using System.Windows.Forms;
using Pritatro.CommonCPS.Server.EntityModel;
using Client.Controller;
using BL.Core.Interface;
using BL.Operations;
using BL.OperationsForTest;
using BL.RadioDataHandler.Factory;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Client.Commands.CExport
{
    public class CmdExportRecSetMin : IMenuCommand
    {
        #region IMenuCommand 成员

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
            Constructor_AllTopSetLoad();

        }

        public void Constructor_AllTopSetLoad()
        {
            StringBuilder _log = new StringBuilder();
            this.LoadAllSet(PACType.PAC2020, _log);
            ResultWindow resultDialog = new ResultWindow(_log.ToString());
            resultDialog.Owner = PureUIControllerSingleTon.Instance.MainWindow;
            resultDialog.DisplayString = _log.ToString();
            resultDialog.Show();

        }

        private void LoadAllSet(PACType pacType, StringBuilder log)
        {
            // A fresh visitor is created for each top set, but all of them write into the same
            // log, so the output follows the order returned by RetreiveSetsList.
            foreach (string topSet in BLOperationsForTest_Factory.SingleInstance.RetreiveSetsList(pacType))
            {
                BLOperationsForTest_Factory.SingleInstance.GetBusinessModelOfConfigurationSet(pacType, topSet).Root.AcceptStructureOnly(new RecSetMinVisitor(log));
            }
        }
        #endregion

        public class RecSetMinVisitor : Visitor
        {
            private StringBuilder _log;
            public RecSetMinVisitor(StringBuilder log)
            {
                this._log = log;
            }

            public override void VisitRecSet(IRecSet set)
            {
                if (set.RecSetType == SetType.Configuration)
                {
                    // Sets whose original minimum equals their default count are listed plainly,
                    // and any difference gets a Need to Check prefix; sets of other types are not
                    // logged.
                    if (set.MinNumOriginal == set.DefaultNum)
                    {
                        _log.AppendLine(set.URIName() + " \t\t" + set.MinNumOriginal + "\t\t" + set.DefaultNum);
                    }
                    else
                    {
                        _log.AppendLine("Need to Check :" + set.URIName() + " \t\t" + set.MinNumOriginal + "\t\t" + set.DefaultNum);
                    }
                }
            }
        }
    }
}
