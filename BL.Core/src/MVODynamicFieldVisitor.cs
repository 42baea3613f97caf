/*
 * Visitor that collects every visited field whose IsMVODynamic is true into Result. Nodes that are
 * not fields are skipped, and Result accumulates across visits.
 */
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Core
{
    internal class MVODynamicFieldVisitor : SameOperationVisitor
    {
        public IList<IField> Result = new List<IField>();

        protected override void SameOperation(INode node)
        {
            if (!(node is IField))
            {
                return;
            }
            IField field = node as IField;
            if (field.IsMVODynamic)
            {
                Result.Add(field);
            }
        }

    }
}
