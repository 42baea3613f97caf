/*
 * Removes virtual CP nodes from every visited rec set header, using the same map that added them.
 * Child sets recorded under the rec set's name are removed whole if they are virtual; otherwise
 * only their CP fields are removed. Then the virtual fields listed for the set are removed when
 * their product family is compatible with the document. Every removal goes through
 * VirtualCPNodeCreator, which handles both the default record and the records.
 */
using BL.Compile.Definitions;
using BL.Compile.Metadata;
using BL.Core.Interface;
using System.Collections.Generic;
namespace BL.Compile.Service.BLVisitors
{
    internal class RemoveVirtualCPNodeVisitor : Visitor
    {
        private VirtualCPFieldMap virtualMap;
        internal RemoveVirtualCPNodeVisitor(VirtualCPFieldMap map)
        {
            virtualMap = map;
        }
        public override void VisitRecSetHeader(IRecSet set)
        {
            IEnumerable<Metadata.Set> childrenSet = AddVirtualCPNodeVisitor.FindVirtualChildSetsByParent(virtualMap, set.Name);
            foreach (Metadata.Set childSet in childrenSet)
            {
                // Virtual sets are removed whole, while non-virtual sets keep the set and lose
                // only their listed CP fields.
                if (childSet.IsVirtual)
                {
                    VirtualCPNodeCreator.RemoveSetForDefRecAndRecs(childSet.Name, set);
                }
                else
                {
                    foreach (CPField field in childSet.CPFields)
                    {
                        VirtualCPNodeCreator.RemoveFieldForDefRecAndRecs(field.Name, set);
                    }
                }
            }

            List<CPField> lstField = AddVirtualCPNodeVisitor.FindVirtualFields(virtualMap, set);
            // A null list means the set has no virtual fields.
            if (lstField != null)
            {
                foreach (CPField virtualField in lstField)
                {
                    // Fields for incompatible product families are skipped and remain in the set.
                    if (virtualField.ProductFamily.IsProductFamilyCompatibleWithDoc(set.Document))
                    {
                        VirtualCPNodeCreator.RemoveFieldForDefRecAndRecs(virtualField.Name, set);
                    }
                }
            }
        }
    }
}
