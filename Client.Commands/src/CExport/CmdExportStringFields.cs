/*
 * Always-enabled command that lists the URI of every string field in all top-level sets of both
 * PAC types. For each set it builds the business model and locates the top-level record set. It
 * walks that set with StringLocVisitor, which appends to one shared log. The Pritatro section
 * comes first, then a "PCR" label and the Flash section. The whole log is shown in a result
 * window.
 */
using BL.Core.Interface;
using BL.Operations;
using BL.OperationsForTest;
using Client.Controller;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Text;

namespace Client.Commands.CExport
{
    public class CmdExportStringFields : IMenuCommand
    {
        public void Constructor_AllTopSetLoad()
        {
            StringBuilder log = new StringBuilder();

            // Both sections go into the same builder. The separator lines between them are the
            // only marker of where the Flash output starts.
            LoadAllSet(PACType.Pritatro, log);
            log.AppendLine();
            log.AppendLine("PCR");
            log.AppendLine();
            log.AppendLine();
            LoadAllSet(PACType.Flash, log);

            ResultWindow resultWindow = new ResultWindow(log.ToString());
            resultWindow.Owner = PureUIControllerSingleTon.Instance.MainWindow;

            resultWindow.DisplayString = log.ToString();
            resultWindow.Show(); 


        }

        /// <summary>
        /// Appends string-field URIs for every top set of one PAC type to the caller's log.
        /// </summary>
        private void LoadAllSet(PACType pacType, StringBuilder log)
        {
            List<string> lst = ((IConstructorOperations)BLOperationsForTest_Factory.SingleInstance).RetreiveSetsList(pacType);

            // Three extra set names are appended to the list returned from RetreiveSetsList, so
            // they are visited after the listed sets.
            lst.Add("Radios");
            lst.Add("VirtualRadioModel");
            lst.Add("VirtualRadioOptions");

            foreach (string topSet in lst)
            {
                // A set whose model or top-level record set cannot be produced is skipped
                // silently.
                try
                {
                    var bNode = ((IConstructorTest)BLOperationsForTest_Factory.SingleInstance).GetBusinessModelOfConfigurationSet(pacType, topSet);

                    var topSetNode = bNode.Root.GetRecSetOfTopLevel(topSet);

                    topSetNode.AcceptStructureOnly(new StringLocVisitor(log));
                }
                catch(Exception)
                {

                }
                
            }

            // The console gets the whole shared log, so the second call prints the Pritatro
            // section again ahead of the Flash one.
            Console.WriteLine(log.ToString());
            return;         

        }
        

        /// <summary>
        /// Overrides only VisitField. It writes into the builder it was given rather than its own,
        /// so several instances can fill one log.
        /// </summary>
        public class StringLocVisitor : Visitor
        {
            StringBuilder _log;

            public StringLocVisitor(StringBuilder log)
            {                
                _log = log;
            }

            public override void VisitField(IField a)
            {

                // Fields that are not string fields are ignored.
                if (!(a is IStrField)) return;
                this._log.AppendLine(a.URIName());

            }
        }


        #region ICommand Members

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
            Constructor_AllTopSetLoad();
        }
        #endregion
    }
}
