namespace BL.Compile.Core.Ish.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using BL.Compile.Core.Ish.Layouts;

    /// <summary>
    /// The field layouts of a data area, kept in the order of their byte offsets.
    /// </summary>
    public class FieldLayoutCollection : IEnumerable<FieldLayout>
    {
        private DataAreaLayout parent;
        private List<FieldLayout> layouts = new List<FieldLayout>();

        /// <summary>
        /// A collection that belongs to no data area (used to unpack single fields).
        /// </summary>
        public FieldLayoutCollection()
        {
        }

        public FieldLayoutCollection(DataAreaLayout parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            this.parent = parent;
        }

        public DataAreaLayout Parent
        {
            get { return this.parent; }
        }

        public int Count
        {
            get { return this.layouts.Count; }
        }

        public FieldLayout this[int index]
        {
            get { return this.layouts[index]; }
        }

        /// <summary>
        /// Adds a field layout to the data area; it must lie within the data area.
        /// </summary>
        public void Add(FieldLayout layout)
        {
            if (layout == null)
            {
                throw new ArgumentNullException("layout");
            }
            if (layout.Parent != null)
            {
                throw new ArgumentException("layout");
            }
            if (this.parent != null && layout.Offset + layout.Size > this.parent.Size)
            {
                throw new ArgumentOutOfRangeException("layout", layout.Name);
            }
            this.Add_Internal(layout);
            if (this.parent != null)
            {
                layout.Parent = this.parent;
            }
        }

        /// <summary>
        /// Adds a field layout at its offset's place, without joining it to a data area.
        /// </summary>
        internal void Add_Internal(FieldLayout layout)
        {
            int index = this.layouts.Count;
            while (index > 0 && this.layouts[index - 1].Offset > layout.Offset)
            {
                index--;
            }
            this.layouts.Insert(index, layout);
        }

        public FieldLayout Find(Predicate<FieldLayout> match)
        {
            return this.layouts.Find(match);
        }

        public IEnumerator<FieldLayout> GetEnumerator()
        {
            return this.layouts.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
