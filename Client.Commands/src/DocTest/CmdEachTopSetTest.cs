/*
 * Menu command that builds a fresh default HP_APX configuration and exercises every record set
 * directly under the node holding the top-level Zones set. Each of those sets is filled with
 * records up to its maximum and then trimmed back to its original count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Client.Controller;
using BL.OperationsForTest;
using Pritatro.CommonCPS.Server;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Operations;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Service;
using Pritatro.CommonCPS.Server.CommonError;
using BL.Core.Interface;
using System.Globalization;

namespace Client.Commands.DocTest
{
    public class CmdEachTopSetTest : IMenuCommand
    {
        #region ICommand Members

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
            // A new document is created here, so this test leaves the document open in the UI
            // unchanged.
            IBLDocument doc = BLOperationsForTest_Factory.SingleInstance.CreateDefaultConfiguration(ProductFamily.HP_APX, (MVOEntry)null);

            StringBuilder sb = new StringBuilder();

            IRecSet zones = doc.Root.GetRecSetOfTopLevel("Zones");

            if (zones == null)
                throw new Exception("not found top set");

            // Zones is used only to locate the parent node; all of that node's record-set
            // children, Zones included, are the sets exercised.
            INode parent = (zones as INode).Parent;

            NavigateEachTopSet(sb, parent);
        }

        #endregion


        private static void NavigateEachTopSet(StringBuilder sb, INode rootNode)
        {
            // Only direct children are visited, and children that are not record sets are skipped.
            foreach (var childNode in rootNode.Children)
            {
                if (childNode is IRecSet)
                {
                    var iRecSet = childNode as IRecSet;
                    var nOri = iRecSet.TotalNum;
                    var nMax = iRecSet.MaxNum;
                     
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture,"Try to add max= {0} on RecSet {1}", nMax, (iRecSet as INode).Name));
                    for (var i = nOri; i < nMax; i++)
                    {
                        BLOperationsForTest_Factory.SingleInstance.AddOneRecord(iRecSet);
                    }

                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture,"Try to delete max= {0} on RecSet {1} to previous {2}", nMax, (iRecSet as INode).Name, nOri));

                    // With TotalNum 2 and MaxNum 6 the first loop adds four records, and this loop
                    // deletes the record at index 2 four times, bringing the count back to 2.
                    for (var i = nOri; i < nMax; i++)
                    {
                        string temp = iRecSet[nOri].UUID;
                        BLOperationsForTest_Factory.SingleInstance.DeleteRecords(iRecSet, new List<string> { temp });
                    }


                }
            }
        }
    }
}
