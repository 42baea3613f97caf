/*
 * Builds a text report of dependencies in a document. It asks the document for a map from each
 * node to the nodes it depends on and, if a node is given, keeps only map keys whose full name
 * contains that node's full name. CheckDepends sorts each kept node's dependencies into four
 * groups: same parent, related parent, reference field and external. Each non-empty group becomes
 * a nested XML-like block. Error lines gathered along the way go into a shared buffer, which is
 * cleared on every call and placed before the report.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Text;

using BL.Core.Interface;
using Client.Controller;


namespace Client.Commands.BEdit
{
    public class DepRelationshipUtil
    {
        /// <summary>
        /// Error lines for the current DoAction call, written by both DoAction and CheckDepends.
        /// </summary>
        private StringBuilder errorSB = new StringBuilder();

        /// <summary>
        /// laterOnly is handed unchanged to the document's dependency query; the result is the
        /// error lines followed by the report.
        /// </summary>
        public string DoAction(IBLDocument doc, INode fromSet, bool laterOnly = false)
        {
            errorSB.Clear();
            StringBuilder sb = new StringBuilder();
            string match = string.Empty;
            var node = fromSet;
            if (node != null)
            {
                match = node.FullName;
            }
            // The document must also implement IBLDocumentInternal, or the 'as' cast yields null
            // and the call throws.
            IDictionary<INode, List<INode>> depRelation = (doc as IBLDocumentInternal).GetDependencyRelationship(laterOnly);
            foreach (INode checkNode in depRelation.Keys)
            {         
                // With an empty match every key is reported; otherwise a substring test applies,
                // so selecting A.B also keeps A.B.C.
                if (string.IsNullOrEmpty(match) || checkNode.FullName.Contains(match))
                {
                    string header = "Node";
                    // The first matching type wins. An unknown type keeps the "Node" header and
                    // logs an error, but is still written out.
                    if (checkNode is IField)
                    {
                        header = "Field";
                    }
                    else if (checkNode is IRecSet)
                    {
                        header = "RecSet";
                    }
                    else if (checkNode is IRecord)
                    {
                        header = "Record";
                    }
                    else
                    {
                        errorSB.AppendLine(string.Format (CultureInfo.InvariantCulture, "Error new node type {0}", checkNode.FullName));
                    }

                    IList<INode> internalDep = new List<INode>();
                    IList<INode> latterInternalDep = new List<INode>();
                    IList<INode> indirectByReferField = new List<INode>();
                    IList<INode> externalDep = new List<INode>();
                    CheckDepends(checkNode, depRelation[checkNode], internalDep, latterInternalDep, indirectByReferField, externalDep);
                    // Each dependency is expected to land in exactly one group. The sum can differ
                    // because CheckDepends dedupes non-field entries, may add non-field entries of
                    // the same list while handling a field, and puts unresolved fields nowhere.
                    // For example, three entries where one field resolves to no group total two,
                    // so an error line is logged.
                    if ((internalDep.Count + latterInternalDep.Count + indirectByReferField.Count + externalDep.Count) != depRelation[checkNode].Count)
                    {
                        errorSB.AppendLine(string.Format (CultureInfo.InvariantCulture, "Error Depends Node {0}", checkNode.FullName));
                    }

                    // The opening tag carries the UI name and full name; the closing tag written
                    // after the groups reuses the same header.
                    GenCheckNodeHeader(sb, checkNode, header);

                    if (internalDep.Count > 0)
                    {
                        GenCheckDep(sb, "internal", internalDep);
                    }

                    if (latterInternalDep.Count > 0)
                    {
                        GenCheckDep(sb, "latternInternal", latterInternalDep);
                    }
                    if (indirectByReferField.Count > 0)
                    {
                        GenCheckDep(sb, "indirectByReferField", indirectByReferField);
                    }

                    if (externalDep.Count > 0)
                    {
                        GenCheckDep(sb, "external", externalDep);
                    }
                    sb.Append(string.Format (CultureInfo.InvariantCulture, "</{0}>", header));
                    sb.AppendLine();
                }
            }
            // Errors come first so they appear above the report in the result window.
            return errorSB.ToString() + sb.ToString();
        }

        /// <summary>
        /// Writes one group: an opening tag indented three spaces, one six-space-indented line per
        /// dependency and a matching closing tag.
        /// </summary>
        private void GenCheckDep(StringBuilder sb, string header, IList<INode> depList)
        {
            string outputString = string.Format (CultureInfo.InvariantCulture, "   <{0}>", header);
            sb.Append(outputString);
            sb.AppendLine();
            foreach (INode dependNode in depList)
            {
                // The previous line's text is passed in, but every branch of
                // GenerateOneLineofDepNode assigns a new value.
                outputString = GenerateOneLineofDepNode(outputString, dependNode);
                sb.Append(outputString);
                sb.AppendLine();
            }   
            outputString = string.Format (CultureInfo.InvariantCulture, "   </{0}>", header);
            sb.Append(outputString);
            sb.AppendLine();
        }

        private static string GenCheckNodeHeader(StringBuilder sb, INode node, string header)
        {
            string outputString = string.Format (CultureInfo.InvariantCulture, "<{0} UIName=\"{1}\" name=\"{2}\" >", header, node.UIName, node.FullName);
            sb.Append(outputString);
            sb.AppendLine();
            return outputString;
        }

        /// <summary>
        /// The type tests run in order: fields, then record sets, then records, then any other
        /// node. Fields also show their current value and record sets their MaxNum.
        /// </summary>
        private static string GenerateOneLineofDepNode(string outputString, INode dependNode)
        {
            if (dependNode is IField)
            {
                var field = dependNode as IField;
                outputString = string.Format (CultureInfo.InvariantCulture, "      <Field UIName=\"{0}\" name=\"{1}\"  Value=\"{2}\" />", field.UIName, field.FullName, field.GetFieldValue());
            }
            else if (dependNode is IRecSet)
            {
                outputString = string.Format (CultureInfo.InvariantCulture, "      <RecSet name=\"{0}\" max=\"{1}\"  />", dependNode.FullName, (dependNode as IRecSet).MaxNum);
            }
            else if (dependNode is IRecord)
            {
                outputString = string.Format (CultureInfo.InvariantCulture, "      <Record name=\"{0}\"  />", dependNode.FullName);
            }
            else
            {
                outputString = string.Format (CultureInfo.InvariantCulture, "      <Node name=\"{0}\"  />", dependNode.FullName);
            }
            return outputString;
        }


        /// <summary>
        /// True when both nodes share the same parent object; the comparison is by reference.
        /// </summary>
        private bool IsInternalImpact(INode node, INode depNode)
        {
            if (node.Parent == depNode.Parent)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Sorts each dependency by the first rule that fits. Non-fields go to externalDep without
        /// duplicates. A field with the same parent object goes to internalDep. A field whose
        /// parent name and checkNode's parent name contain one another goes to sameParentDep. Any
        /// other field is resolved against the rest of the list, then against checkNode itself.
        /// </summary>
        private void CheckDepends(INode checkNode, IList<INode> depList, IList<INode> internalDep ,IList<INode> sameParentDep, IList<INode> referFieldDep, IList<INode> externalDep)
        {
            foreach (INode depNode in depList)
            {
                if (!(depNode is IField))
                {
                    if(!externalDep.Contains(depNode))
                      externalDep.Add(depNode);
                }
                else if (checkNode.Parent == depNode.Parent)
                {
                    internalDep.Add(depNode);
                }
                else if (IsSameParent(checkNode, depNode))
                {
                    sameParentDep.Add(depNode);
                }
                else
                {
                    // The scan covers the whole dependency list, including depNode itself, and
                    // stops at the first hit.
                    string depNameFromEditor = depNode.FullName;
                    bool fullNameMatchedInTheCheckList = false;
                    foreach (INode externalValidatedDep in depList)
                    {
                        if (externalValidatedDep is IRefField)
                        {
                            IRefField externalValidateDepField = externalValidatedDep as IRefField;
                            // A reference field in the list that selects depNode's parent record
                            // makes depNode an indirect dependency reached through that field.
                            if (depNode.Parent == externalValidateDepField.SelRecord)
                            {
                                referFieldDep.Add(depNode);
                                fullNameMatchedInTheCheckList = true;
                                break;
                            }
                        }

                        if (!(externalValidatedDep is IField))
                        {//check string may contains
                            // For example, field A.R1.F with record set A.R1 also in the list
                            // matches, so the field counts as external.
                            if (depNameFromEditor.Contains(externalValidatedDep.FullName))
                            {
                                if (!externalDep.Contains(depNode))
                                    externalDep.Add(depNode);
                                fullNameMatchedInTheCheckList = true;
                                break;
                            }
                            else
                            {
                                // Non-field entries that don't match are still added to
                                // externalDep during the scan; the dedupe check keeps each entry
                                // there only once.
                                if (!externalDep.Contains(externalValidatedDep))
                                 externalDep.Add(externalValidatedDep);
                            }
                        }
                            
                    }

                    if (!fullNameMatchedInTheCheckList)
                    {
                        // When nothing in the list matched, checkNode itself is tried as the
                        // reference field.
                        if (checkNode is IRefField && depNode.Parent == (checkNode as IRefField).SelRecord)
                        {
                            referFieldDep.Add(depNode);
                            fullNameMatchedInTheCheckList = true;
                        }
                        else if (externalDep.Contains(checkNode.Parent))
                        {//for Filed and Record
                            // If checkNode's parent is already in externalDep, the field joins it;
                            // this add has no duplicate check.
                            externalDep.Add(depNode);
                            fullNameMatchedInTheCheckList = true;
                        }

                        if (!fullNameMatchedInTheCheckList)
                        {
                            // An unresolved field is logged and left out of every group, which
                            // also makes DoAction's count check fail.
                            errorSB.AppendLine(string.Format (CultureInfo.InvariantCulture, "Depends nodes error - {0}", depNode.FullName));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Substring test on parent full names in both directions, so parents A.B and A.B.C count
        /// as related but A.B and A.C do not. Both nodes must have a parent.
        /// </summary>
        private bool IsSameParent (INode srcNode, INode destNode)
        {
            string srcNodeName = srcNode.Parent.FullName;
            string destNodeName = destNode.Parent.FullName;

            if (srcNodeName.Contains(destNodeName) || destNodeName.Contains(srcNodeName))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Enabled only while a document is loaded.
        /// </summary>
        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
            {
                return false;
            }
            return true;
        }
    }
}
