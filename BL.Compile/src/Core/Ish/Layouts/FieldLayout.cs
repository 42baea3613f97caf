/*
 * Abstract base for a field placed at a byte offset inside a data area. It validates the type
 * code, justification and offset at construction. When the owning data area is assigned it
 * computes a packed 32-bit id. Subclasses override Size, Pack and Unpack; the base Pack and Unpack
 * throw NotSupportedException.
 */
namespace BL.Compile.Core.Ish.Layouts
{
    using BL.Compile.Core.Ish.Collections;
    using BL.Compile.Core.Utility;
    using BL.Compile.Interface;
    using System;

    public abstract class FieldLayout : Layout, IFieldLayout, IChildLayout<DataAreaLayout>, ILayout
    {
        /// <summary>
        /// Largest byte offset a field may start at. It fits in the 13 offset bits that GetId
        /// reserves.
        /// </summary>
        public const int MaxByteOffset = 2440;

        private DataAreaLayout parent;
        private int id;
        private TypeCode typeCode;
        private int offset;
        private FieldJustification justification;

        protected FieldLayout(string name, TypeCode typeCode, int offset, FieldJustification justification)
            : base(name)
        {
            if (!Enum.IsDefined(typeof(TypeCode), typeCode))
            {
                throw new ArgumentException("typeCode");
            }

            if (!Enum.IsDefined(typeof(FieldJustification), justification))
            {
                throw new ArgumentException("justification");
            }

            if (offset < 0 || offset > MaxByteOffset)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            // -1 until Parent is set. GetId needs the parent chain, so the id cannot be computed
            // earlier.
            this.id = -1;
            this.typeCode = typeCode;
            this.offset = offset;
            this.justification = justification;
            this.parent = null;
        }

        public DataAreaLayout Parent
        {
            get
            {
                return this.parent;
            }

            // Setting the parent recomputes the id immediately, so the parent's structure must
            // already have at least one IshType.
            internal set
            {
                this.parent = value;
                this.id = GetId();
            }
        }

        public TypeCode Type
        {
            get
            {
                return this.typeCode;
            }
        }

        public int Offset
        {
            get
            {
                return this.offset;
            }
        }

        public FieldJustification Justification
        {
            get
            {
                return this.justification;
            }
        }

        // return data area id and item prefix.
        protected virtual int GetId()
        {
            IshType ishType = this.parent.Parent.IshTypes[0];
            int prefix = (int)FieldPrefix.Valid;
            // Bits 0-13 hold the low 14 bits of the first type's value, bits 14-15 the area type,
            // bits 16-28 the offset, and bits 29-31 the prefix. Example: type value 5, area type 1
            // and offset 10 give 0x000A4005 in the low 29 bits.
            return (int)((uint)(ishType.Value & 0x3FFF) | ((uint)this.parent.AreaType << 14 & 0xC000) | ((uint)this.offset << 16 & 0x1FFF0000) | ((uint)prefix) << 29);
        }

        public int Id
        {
            get
            {
                return this.id;
            }
        }

        public virtual void Pack(PartitionIOProvider ioProvider, LogHelper logHelper, object value, long dataAreaBaseOffset)
        {
            throw new NotSupportedException();
        }

        public virtual void Unpack(ByteBufferStreamReader reader, FieldCollection unpackedFields, int baseOffset)
        {
            throw new NotSupportedException();
        }
    }
}
