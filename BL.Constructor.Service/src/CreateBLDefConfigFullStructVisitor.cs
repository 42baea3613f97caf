/*
 * Walks a DB definition tree next to an existing BL node tree. Set-level DB nodes resolve to the
 * BL child of the same name under the context node. Each DB record appends one empty,
 * system-created record to the recset given as context.
 */
using BL.Constructor.Interface;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Constructor.Service
{
    /// <summary>
    /// Create BLDef structure by DBDef structure
    /// </summary>
    public class CreateBLDefConfigFullStructVisitor : DBNodeVisitor
    {
        public override object VisitSRecSet(DBNode node, object context)
        {
            // A set whose name equals the context node's name is the context itself; otherwise the
            // child with that name is returned.
            var parent = context as INode;
            if (parent.Name == node.Name)
            {
                return parent;
            }
            else
            {
                return parent.GetChild(node.Name);
            }
        }

        public override object VisitRecSet(DBNode node, object context)
        {
            return (context as INode).GetChild(node.Name);
        }

        public override object VisitRecord(DBNode node, object context)
        {
            // The context must be a recset; the appended record has no child sets.
            var r = (context as IRecSetOperation).AppendRecordWoChildSet();
            r.CreateRel = CreateRelationship.System;
            return r;
        }
    }
}
