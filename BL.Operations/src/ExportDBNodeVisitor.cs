/*
 * Builds a server-side DBNode tree from a business-layer document traversal. The first record set
 * accepted becomes the root, and later sets that hold records become RefSet nodes. Records become
 * Record nodes, and each set or record is hung under the node found by walking the root along its
 * bracketed full name. Fields attach to their record through a UUID cache. So a set header must be
 * visited before its records, and a record header before its fields.
 */
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;
using BL.DBNodeOperation;
using CommonDBConstants = Pritatro.CommonCPS.Server.CommonDBConstants;
using ServerModel = Pritatro.CommonCPS.Server.EntityModel;
using System.Globalization;
namespace BL.Operations
{
    class ExportDBNodeVisitor : Visitor
    {
        private ServerModel.DBNode _rootNode = null;
        /// <summary>
        /// Maps record UUID to its exported Record node so VisitField can find the owner of each
        /// field.
        /// </summary>
        private Dictionary<string, ServerModel.DBNode> recordsCache = new Dictionary<string, ServerModel.DBNode>();
        internal ServerModel.DBNode RootNode
        {
            get { return _rootNode; }
        }

        public override void VisitField(IField blField)
        {
            // Virtual fields, radio-specific fields and fields named in
            // CommonProperty.SetCommonProperty are not exported as Field children.
            if (blField.IsVirtual || blField.IsRadioSpecific || CommonProperty.SetCommonProperty.ContainsKey(blField.Name))
            {
                return;
            }
            ServerModel.Field dbField = RecordToDBNodeUtil.CreateField(blField);
            // The dictionary indexer throws KeyNotFoundException if the parent record's header was
            // not cached, for example when VisitRecordHeader skipped it.
            recordsCache[(blField.Parent as IRecord).UUID].AddChild(dbField);
        }

        public override void VisitRecordHeader(IRecord blRecord)
        {
            // Records under any path containing "Radios" are not exported, and neither is anything
            // that would need them in the cache.
            if (blRecord.FullName.Contains("Radios"))
            {
                return;
            }

            ServerModel.DBNode dbRecord = new ServerModel.Record();
            RecordToDBNodeUtil.HandleCommonPropertyValue(blRecord, dbRecord as ServerModel.Record);
            (dbRecord as ServerModel.Record).Timestamp = blRecord.Timestamp;
            // Only records whose grandparent is the root node get the document's product line as
            // their product family.
            if (blRecord.Parent.Parent.IsTheRootNode())
            {
                dbRecord.ProductFamily = (int)blRecord.Document.ProductLine;
            }
            // The record number becomes the node name so that GetParentNode can match it against
            // numeric path segments.
            dbRecord.Name = blRecord.RecNum.ToString(CultureInfo.InvariantCulture);
            (dbRecord as ServerModel.Record).Index = blRecord.RecNum;
            (dbRecord as ServerModel.Record).UUID = blRecord.UUID;
            this.AddToParent(dbRecord, blRecord.FullName);
            // Add throws if the same UUID is visited twice.
            recordsCache.Add(blRecord.UUID, dbRecord);
        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            if (set.IsVirtual || set.IsRadioSpecific)
            {
                return;
            }
            // The first accepted set becomes the root itself and gets no RefSet node.
            if (_rootNode == null)
            {
                _rootNode = new ServerModel.DBNode();
                _rootNode.Name = set.Name;
            }
            else
            {
                // Sets with no records add no node.
                if (set.TotalNum > 0)
                {
                    ServerModel.DBNode dbSet = new ServerModel.RefSet();
                    (dbSet as ServerModel.RefSet).IsForceLoadSet =
                                                                set.RecSetNatureType == CommonDBConstants.NatureType.Dynamic
                                                                || set.RecSetNatureType == CommonDBConstants.NatureType.DynamicAndIsStaticReferenced;
                    dbSet.Name = set.Name;
                    this.AddToParent(dbSet, set.FullName);
                }
            }
        }

        private void AddToParent(ServerModel.DBNode node, string fullPath)
        {
            try
            {
                ServerModel.DBNode parentNode = this.GetParentNode(fullPath);
                if (parentNode == null)
                    return;
                parentNode.AddChild(node);
            }
            catch
            {
                throw;
            }
        }

        private ServerModel.DBNode GetParentNode(string fullPath)
        {
            fullPath = fullPath.Replace('[', '/');
            fullPath = fullPath.Replace("]", string.Empty);
            var paths = fullPath.Split('/');
            ServerModel.DBNode parent = _rootNode;

            // For a path like "A/B[2]/C", the replacements give "A/B/2/C" and the split gives
            // ["A","B","2","C"]. The walk starts at index 2, so the first two segments are never
            // matched.
            for (int i = 2; i < paths.Length; i++)
            {
                // A node without a child list ends the walk and becomes the parent.
                if (parent.ChildNodesList == null)
                {
                    return parent;
                }
                var child = parent.ChildNodesList.FirstOrDefault(t => t.Name == paths[i]);
                if (child == null)
                {
                    // A segment equal to the root's name restarts the walk at the root.
                    if (_rootNode.Name == paths[i])
                    {
                        parent = _rootNode;
                        continue;
                    }
                    // The first segment with no matching child ends the walk, so the deepest
                    // existing ancestor is returned.
                    return parent;
                }
                parent = child;
            }
            return parent;
        }
    }
}
