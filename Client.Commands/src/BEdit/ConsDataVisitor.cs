/*
 * Visitor that reports constraint data node by node. For each visited node it reads the node's
 * constraint list. It appends one tab-separated row per entry: the node URI, the entry key, Yes/No
 * flags for dependence on the model, options and radio sets, CP-version sensitivity, and the
 * constraint method name. Rows build up in one StringBuilder across every node the visitor is
 * handed. Result prefixes a header row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Client.Commands.BEdit
{
    public class ConsDataVisitor:SameOperationVisitor
    {
        StringBuilder logSB = new StringBuilder();

        public string Result
        {
            get
            {
                // The header is inserted into the builder itself on each read, so every read of
                // Result adds one more header line at the top.
                string title = string.Format(" {0} \t  {1}\t  {2}\t  {3}\t  {4}\t  {5}\t  {6}\t \r\n", "Node", "Type", "Model", "Option", "Verson", "Radio", "Name");
                logSB.Insert(0, title);

                return logSB.ToString();
            }
        }

        protected override void SameOperation(INode node)
        {
            // Every visited node is cast to INodeConstraint. A null list adds no row for that
            // node.
            IList<KeyValuePair<string, ConsMethodInfo>> lstCons = ((INodeConstraint)node).ConsData;

            if (lstCons == null)
            {
                return;
            }

            // One row per constraint entry, so a node with three entries yields three rows.
            foreach (KeyValuePair<string, ConsMethodInfo> item in lstCons)
            {
                bool isModel = false;
                bool isOption = false;
                bool isVersion = false;
                bool isRadio = false;

                ConsMethodInfo cons = item.Value;

                // Flags come from exact set-name matches in LstDepSets. A null LstDepSets leaves
                // all three flags at No.
                if (cons.LstDepSets != null)
                {
                    if (cons.LstDepSets.Contains("VirtualRadioModel"))
                    {
                        isModel = true;
                    }

                    if (cons.LstDepSets.Contains("VirtualRadioOptions"))
                    {
                        isOption = true;
                    }

                    if (cons.LstDepSets.Contains("Radios"))
                    {
                        isRadio = true;
                    }
                }


                if (cons.LstProductCPVersion != null)
                {
                    // isVersion becomes Yes if any one version entry is CP-version sensitive; the
                    // remaining entries cannot turn it back off.
                    foreach (var versionItem in cons.LstProductCPVersion)
                    {
                        if (versionItem.IsCPVersionSensitive)
                        {
                            isVersion = true;
                        }
                    }
                }

                // For example, a node with an entry whose LstDepSets holds only "Radios" gives a
                // row with No, No, Yes for Model, Option and Radio. The Version column depends on
                // the version list, followed by the method name.
                var result = string.Format(" {0} \t  {1}\t  {2}\t  {3}\t  {4}\t  {5}\t  {6}\t", node.URIName(), item.Key, isModel?"Yes":"No", isOption?"Yes":"No",
                    isVersion?"Yes":"No", isRadio?"Yes":"No", cons.MethodInfo.Name);

                logSB.AppendLine(result);
            }



        }
    }
}
