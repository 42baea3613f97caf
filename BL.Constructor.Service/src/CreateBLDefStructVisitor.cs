/*
 * Builds a BL default structure from a DBNode structure tree, creating record sets through
 * RecSetCreator and fields through FieldCreator, both made for one PAC type. The context passed to
 * each visit is the BL node being built into.
 */
using System;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Core.Interface;

namespace BL.Constructor.Service
{
    public class CreateBLDefStructVisitor : Interface.DBNodeVisitor
    {
        private PACType curPac;

        private RecSetCreator recSetCreator;
        private FieldCreator fieldCreator;

        public CreateBLDefStructVisitor(PACType pacType)
        {
            this.curPac = pacType;

            this.recSetCreator = new RecSetCreator(this.curPac);
            this.fieldCreator = new FieldCreator(this.curPac);
        }

        public override Object VisitSRecSet(DBNode node, Object context)
        {
            INode parent = context as BL.Core.Interface.INode;
            // When the context node already has this set's name, that node is returned instead of
            // a second set of the same name being created.
            if (parent != null && parent.Name == node.Name)
            {
                return parent;
            }

            return this.recSetCreator.Create(node, context);
        }

        public override Object VisitRecSet(DBNode node, Object context)
        {
            return this.recSetCreator.Create(node, context);
        }

        public override Object VisitRecord(DBNode node, Object context)
        {
            BL.Core.Interface.IRecSet parent = context as BL.Core.Interface.IRecSet;
            // Returns null when the parent record set's default record already has children;
            // otherwise the context passes through unchanged.
            if (parent != null && (parent as IRecSetInternal).DefRecord.Children.Length > 0)
            {
                return null;
            }

            return context;
        }

        public override Object VisitField(DBNode node, Object context)
        {
            this.fieldCreator.Create(node as Field, context);

            return null;
        }
    }
}
