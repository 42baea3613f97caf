/*
 * Base for field layouts that point to items of another IshType. It is always right-justified, and
 * each subclass supplies the referenced type and the relationship.
 */
using System;
using BL.Compile.Core.Ish.Apdm;

namespace BL.Compile.Core.Ish.Layouts
{
    public abstract class ReferenceFieldLayout : FieldLayout
    {
        #region Constructors

        protected ReferenceFieldLayout(string name, TypeCode typeCode, int offset)
            : base(name, typeCode, offset, FieldJustification.Right)
        {
        }
        #endregion

        #region Properties

        public abstract IshType ReferencedIshType { get; }
        public abstract ReferenceRelationship Relationship { get; }
        #endregion
    }
}
