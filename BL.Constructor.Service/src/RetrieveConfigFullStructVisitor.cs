/*
 * Fills empty RefSet nodes in a DB structure with the children of the cached set structure of the
 * same name, for the product type given at construction.
 */
using BL.Constructor.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Collections.Generic;

namespace BL.Constructor.Service
{
    public class RetrieveConfigFullStructVisitor : DBNodeVisitor
    {
        private PACType _curPac;

        public RetrieveConfigFullStructVisitor(PACType curPac)
        {
            _curPac = curPac;
        }

        public override object VisitRecSet(DBNode node, object context)
        {
            if (node is RefSet)
            {
                // A RefSet that already has children is left alone, so repeated walks over the
                // same cached tree do not add children twice.
                if (node.ChildNodesList != null && node.ChildNodesList.Count != 0)
                {
                    return null;
                }
               var  refNode = StructureCache.GetSetsStructureWithoutChildNode(_curPac)[node.Name, _curPac];
                node.ChildNodesList = new List<DBNode>();
                // The cached child nodes themselves are added, not copies, so both trees share the
                // same child objects.
                node.ChildNodesList.AddRange(refNode.ChildNodesList);
            }
            return null;
        }
    }
}
