namespace BL.Compile.Core.Ish.Fields
{
    using System;
    using BL.Compile.Core.Ish.Layouts;

    /// <summary>
    /// A field unpacked from a data area: its layout and its value.
    /// </summary>
    public abstract class Field : IFieldValue
    {
        private FieldLayout layout;

        protected Field(FieldLayout layout)
        {
            if (layout == null)
            {
                throw new ArgumentNullException("layout");
            }
            this.layout = layout;
        }

        public FieldLayout Layout
        {
            get { return this.layout; }
        }

        public abstract object FieldValue { get; }
    }

    /// <summary>
    /// A field with a typed value.
    /// </summary>
    public class Field<T> : Field, IFieldValue<T>
    {
        public Field(FieldLayout layout, T value)
            : base(layout)
        {
            this.Value = value;
        }

        public T Value { get; set; }

        public override object FieldValue
        {
            get { return this.Value; }
        }
    }
}
