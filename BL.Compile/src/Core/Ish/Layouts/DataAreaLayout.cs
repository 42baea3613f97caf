/*
 * Layout of one data area: a fixed byte size owned by a parent structure, plus the field layouts
 * placed inside it. The padding members measure the gap between the end of the last field in the
 * collection and the declared size. They rely on the collection's last entry being the one that
 * ends furthest into the area.
 */
namespace BL.Compile.Core.Ish.Layouts
{
    using BL.Compile.Core.Ish.Collections;
    using BL.Compile.Interface;
    using System;

    public class DataAreaLayout : Layout, IChildLayout<StructureLayout>, ILayout
    {
        private StructureLayout parent;
        private DataAreaType areaType;
        private FieldLayoutCollection fieldLayouts;
        private int size;

        /// <summary>
        /// Requires a parent and a defined area type, and rejects a negative size. A size of zero
        /// is allowed. The field collection is created with this area as its owner.
        /// </summary>
        public DataAreaLayout(StructureLayout parent, DataAreaType areaType, string name, int size)
            : base(name)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (!Enum.IsDefined(typeof(DataAreaType), areaType))
            {
                throw new ArgumentNullException("area");
            }

            if (size < 0)
            {
                throw new ArgumentOutOfRangeException("size");
            }

            this.parent = parent;
            this.areaType = areaType;
            this.size = size;
            this.fieldLayouts = new FieldLayoutCollection(this);
        }

        public StructureLayout Parent
        {
            get
            {
                return this.parent;
            }
        }

        public DataAreaType AreaType
        {
            get
            {
                return this.areaType;
            }
        }

        public FieldLayoutCollection FieldLayouts
        {
            get
            {
                return this.fieldLayouts;
            }
        }

        /// <summary>
        /// True when the area has bytes after its last field. With no fields, it is true for any
        /// size above zero.
        /// </summary>
        public bool IsPaddingRequired
        {
            get
            {
                int count = this.fieldLayouts.Count;

                if (count == 0)
                {
                    return this.size > 0;
                }

                FieldLayout lastField = this.fieldLayouts[count - 1];
                return (lastField.Offset + lastField.Size) < this.size;
            }
        }

        /// <summary>
        /// Example: size 20 with the last field at offset 12 and size 4 gives 20 - 16 = 4 pad
        /// bytes. With no fields the whole size is padding.
        /// </summary>
        public int GetPadBytesCount()
        {
            int count = this.fieldLayouts.Count;

            if (count == 0)
            {
                return size;
            }

            FieldLayout lastField = this.fieldLayouts[count - 1];
            return (size - (lastField.Offset + lastField.Size));

        }

        public override int Size
        {
            get
            {
                return this.size;
            }
        }
    }
}
