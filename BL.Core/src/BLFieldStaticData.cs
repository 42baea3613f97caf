/*
 * Decides, for every node in a document tree, whether the current document uses it, and answers
 * whether a subtree's sets and records are all marked used. SetStaticPBAUsedPropertyVisitor writes
 * IsCurDocumentUsed on record sets, records and fields. It does this by matching each node's
 * product family flags against the document's family and, when the configuration has MVO and a
 * non-default version, by comparing the node's original version. The two read-only visitors start
 * with Result true and clear it once they meet a set or record whose flag is false; defined tables
 * are skipped.
 */
using System;
using BL.Core.Interface;
using BL.Utility;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

// ReSharper disable once CheckNamespace

namespace BL.Core
{
    internal class PackPBAUsedPropertyVisitor : Visitor
    {
        /// <summary>
        /// Only goes from true to false, so one unused set or record anywhere in the walk makes
        /// Result false; a walk that visits nothing leaves it true.
        /// </summary>
        private bool _used = true;

        public bool Result
        {
            get { return _used; }
        }

        public override void VisitRecSet(IRecSet set)
        {
            if (set.RecSetType == SetType.DefinedTable)
            {
                return;
            }
            if (!((BLNode)set).IsCurDocumentUsed)
            {
                _used = false;
            }
        }


        public override void VisitRecord(IRecord set)
        {
            if (!((BLNode)set).IsCurDocumentUsed)
            {
                _used = false;
            }
        }
    }

    internal class StaticPackPBAUsedPropertyVisitor : Visitor
    {
        /// <summary>
        /// Same one-way true-to-false rule as the other visitor, but it reads IsPackPBAUsed instead
        /// of IsCurDocumentUsed.
        /// </summary>
        private bool _used = true;

        public bool Result
        {
            get { return _used; }
        }

        public override void VisitRecSet(IRecSet set)
        {
            if (set.RecSetType == SetType.DefinedTable)
            {
                return;
            }

            if (!((BLNode)set).IsPackPBAUsed)
            {
                _used = false;
            }
        }

        public override void VisitRecord(IRecord set)
        {
            if (!((BLNode)set).IsPackPBAUsed)
            {
                _used = false;
            }
        }
    }

    internal class SetStaticPBAUsedPropertyVisitor : Visitor
    {
        private ProductFamily _curDocFamily;
        private BLVersion _curDocVersion;
        private bool _withMVO;

        internal SetStaticPBAUsedPropertyVisitor(IBLDocument doc)
        {
            _curDocVersion = doc.CPVersion;
            _curDocFamily = doc.ProductLine;
            // Version filtering applies only when the configuration has MVO and the document's
            // version is not the default one.
            _withMVO = (doc.IsCurConfiguationWiMVO && _curDocVersion != BLVersion.DefaultBLVersion);
        }


        /// <summary>
        /// Runs only after the product check has marked the node used, so it can only turn the flag
        /// off: a node whose original version is newer than the document's is unused. An equal or
        /// older version keeps the earlier true.
        /// </summary>
        private void SetPBAUsedStaticDataByOriginalVersion(BLNode node)
        {
            if (String.IsNullOrEmpty(node.OriginalVersion))
            {
                // A missing original version is logged and treated as used, so the node stays
                // visible rather than being hidden.
                LogManager.GetLogger("Core_Logger").Error("[Original Version Missed]   " + node.URIName());
                node.IsCurDocumentUsed = true;
                return;
            }
            BLVersion version = new BLVersion(node.OriginalVersion);
            if (version > _curDocVersion)
            {
                node.IsCurDocumentUsed = false;
            }
        }

        /// <summary>
        /// Returns the IsCurDocumentUsed value it writes, which lets callers skip the version check
        /// for nodes that are already unused.
        /// </summary>
        private bool SetProductUsedStaticData(BLNode node)
        {
            if (node.Document.DocMode == DocMode.DCMMode)
            {
                node.IsCurDocumentUsed = true;
                return true;
            }
            ProductFamily nodeProduct = node.ResideProductFamily;
            var field = node as IField;
            if (field != null)
            {
                ProductFamily packProductOfField = field.PackUsedProductFamily;
                if (packProductOfField < nodeProduct)
                {
                    LogManager.GetLogger("Core_Logger").Error("[Pack Used Family Error]   " + node.URIName());
                }
                // For fields, the pack-used family replaces the node's own family even when it is
                // narrower; that case is only logged.
                nodeProduct = packProductOfField;
            }

            // Flags test: a node with families A|B in a document of family C shares no bit, so the
            // result is 0 and the node is unused; the same node in a document of family B|C is
            // used.
            if ((nodeProduct & _curDocFamily) == 0)
            {
                node.IsCurDocumentUsed = false;
                return false;
            }

            node.IsCurDocumentUsed = true;
            return true;
        }

        public override void VisitRecSet(IRecSet set)
        {
            if (set.RecSetType == SetType.DefinedTable)
            {
                return;
            }
            if (SetProductUsedStaticData(set as BLNode) && _withMVO)
            {
                SetPBAUsedStaticDataByOriginalVersion(set as BLNode);
            }
        }

        public override void VisitRecord(IRecord defRecord)
        {
            IRecSet set = defRecord.Parent as IRecSet;
            if (set.RecSetType == SetType.DefinedTable)
            {
                return;
            }
            // Records inherit family and original version from their parent set before the same
            // checks run.
            defRecord.ResideProductFamily = set.ResideProductFamily;
            defRecord.OriginalVersion = set.OriginalVersion;
            if (SetProductUsedStaticData(defRecord as BLNode) && _withMVO)
            {
                SetPBAUsedStaticDataByOriginalVersion(defRecord as BLNode);
            }
        }

        public override void VisitField(IField a)
        {
            // Common fields are always marked used, whatever their family or version.
            if (SetCommonFieldConst.IsCommonField(a.Name))
            {
                (a as BLNode).IsCurDocumentUsed = true;
                return;
            }

            if (SetProductUsedStaticData(a as BLNode) && _withMVO)
            {
                SetPBAUsedStaticDataByOriginalVersion(a as BLNode);
            }
        }
    }
}
