/*
 * Checks that each CP field the walk reaches has a same-named field in the BL document, and throws
 * at the first one that is missing.
 */
using System;
using BL.Compile.Core.BLVisitor;
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;
using BL.Core.Interface;

namespace BL.Compile.Core.CPVisitor
{
    internal class IntegratedCheckingVisitor :CPAVisitor
    {
        IBLDocument blDoc;
        public IntegratedCheckingVisitor(IBLDocument doc)
        {
            blDoc = doc;
        }
        public override object VisitField(ICPField field, object context)
        {
            using (var _visitor = new BLFindFieldVisitor(field.FieldName))
            {
                // The whole BL tree is walked from Root once for each CP field, and the finder is
                // disposed after each search.
                this.blDoc.Root.Accept(_visitor);
                if (!_visitor.Found)
                {
                    throw new Exception("Cannot find CP field " + field.FieldName + " in BLDocument");
                }
            }

            return context;
        }
    }
}
