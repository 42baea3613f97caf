/*
 * Visits CP fields that are upward item references and replaces any IshItemName with a nonzero
 * type by new IshItemName(0). Values already of type 0 and all other fields keep their values. The
 * BL document passed in is only stored.
 */
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;
using BL.Core.Interface;
using System;

namespace BL.Compile.Core.CPVisitor
{
    /// <summary>
    /// Reset upward item reference values of CP Fields to a null IshItemName
    /// </summary>
    internal class UnpackCPValueVisitor: CPAVisitor
    {
        IBLDocument BLDoc;

        internal UnpackCPValueVisitor(IBLDocument doc)
        {
            this.BLDoc = doc;
        }

        public override object VisitField(ICPField field, object context)
        {
            var refLayout = (field as ICPElement).Layout as ItemReferenceFieldLayout;
            if (refLayout != null)
            {

                if (((field as ICPElement).Layout as ItemReferenceFieldLayout).Relationship == ReferenceRelationship.ReferenceUp)
                {
                    // CPValue is cast to IshItemName, so an upward reference field holding a
                    // non-null value of another type throws.
                    if (((IshItemName)field.CPValue).Type != 0)
                    {
                        field.CPValue = new IshItemName(0);
                    }
                }

      
            }          

            return context;
        }
    }
}
