/*
 * Visitor that calls a supplied handler on record-set headers whose full name matches the target
 * path once bracketed numeric indexes are stripped from both strings.
 */
namespace BL.Core.Visitors
{
    using System;
    using BL.Core;
    using BL.Core.Interface;
    using System.Text.RegularExpressions;

    internal delegate void NodeHandler(INode node);

    internal class SameNodeOperationVisitor : Visitor
    {
        NodeHandler NodeHandler;
        string NodePath = string.Empty;

        internal SameNodeOperationVisitor(string nodePath, NodeHandler nodeHandler)
        {
            this.NodePath = nodePath;
            this.NodeHandler = nodeHandler;
        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            if (RemoveIndex(set.FullName) == RemoveIndex(this.NodePath) && this.NodeHandler != null)
            {
                this.NodeHandler(set);
            }
        }

        /// <summary>
        /// For example, "A[2].B[10]" becomes "A.B", so any instance of B under any A matches;
        /// brackets holding non-digits, such as "[x]", stay.
        /// </summary>
        private string RemoveIndex(string path)
        {
            return Regex.Replace(path, @"\[\d+\]", "");
        }
    }
}
