/*
 * Layout for a 4-byte reference to an item whose type is chosen at run time. Each value is a
 * 16-bit type id followed by a 16-bit item id. The names of the types that may be referenced are
 * supplied at construction, and a separate list of numeric type ids is exposed for callers to
 * fill. Pack writes the two halves at the data area base plus the field offset. Unpack reads them
 * back, joins them into one IshItemName and adds an ItemReferenceField to the collection.
 */
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Ish.Fields;
using BL.Compile.Core.Utility;
using BL.Compile.Interface;
using System;
using System.Collections.Generic;
using BL.Compile.Definitions;

namespace BL.Compile.Core.Ish.Layouts
{
    public sealed class DynamicItemReferenceFieldLayout : FieldLayout
    {
        private ReferenceRelationship relationship;
        private FieldLayout layout; // is marked as private modifier.
        private List<string> referingIshNames;
        /// <summary>
        /// Starts empty. Nothing in this class adds to it; it is exposed through
        /// ReferencedIshTypes.
        /// </summary>
        List<int> ishTypes = new List<int>();
        /// <summary>
        /// Only the relationship is validated. The names list is stored as given and may be null.
        /// </summary>
        public DynamicItemReferenceFieldLayout(string name, int byteOffset, List<string> referingIshNames, ReferenceRelationship relationship) : base(name, TypeCode.Int32, byteOffset, FieldJustification.None)
        {
            if (!Enum.IsDefined(typeof(ReferenceRelationship), relationship))
            {
                throw new ArgumentException("relationship");
            }
            this.referingIshNames = referingIshNames;
            this.relationship = relationship;
            this.layout = null;
        }

        public List<int> ReferencedIshTypes
        {
            get { return ishTypes; }
        }
        public List<string> ReferencedIshNames
        {
            // Returns the same list instance the constructor received.
            get { return referingIshNames; }
        }

        public ReferenceRelationship Relationship
        {
            get
            {
                return this.relationship;
            }
        }

        public FieldLayout SelectorLayout
        {
            get
            {
                // Returns the field set to null by the constructor.
                return this.layout;
            }
        }

        public override int Size
        {
            get
            {
                return 4; // 2 for type id + 2 for item id.
            }
        }

        public override void Pack(PartitionIOProvider ioProvider, LogHelper logHelper, object value, long dataAreaBaseOffset)
        {
            PackDynamicItemReferenceField(ioProvider, logHelper, this, value, dataAreaBaseOffset);
        }

        public override void Unpack(ByteBufferStreamReader reader, FieldCollection unpackedFields, int baseOffset)
        {
            UnpackIshItemReferenceField(reader, this, unpackedFields, baseOffset + this.Offset);
        }

        /// <summary>
        /// A null value logs an error and still writes a zero type and zero id, so the 4 bytes are
        /// always written. A non-null value that is not an IshItemName throws on the cast.
        /// </summary>
        private void PackDynamicItemReferenceField(PartitionIOProvider ioProvider, LogHelper logHelper, DynamicItemReferenceFieldLayout layout, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;
            IshItemName itemName = new IshItemName(0, 0);
            if (value != null)
            {
                itemName = (IshItemName)value;
            }
            else
            {
                Loger.Error("packing incorrect reference field....");
            }
            logHelper.LogItemReferenceField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, (ushort)itemName.Type, (ushort)itemName.Id);
            // Type and id are each truncated to 16 bits, and the type is written first, matching
            // the read order in Unpack.
            ioProvider.Writer.Write((ushort)itemName.Type);
            ioProvider.Writer.Write((ushort)itemName.Id);
        }

        private static void UnpackIshItemReferenceField(ByteBufferStreamReader reader, DynamicItemReferenceFieldLayout layout, FieldCollection unpackedFields, int offset)
        {
            reader.BaseStream.Position = offset;
            ushort t = reader.ReadUInt16();
            ushort isishId = reader.ReadUInt16();
            // Puts the type in the upper 16 bits and the id in the lower 16, so type 3 with id 7
            // becomes 0x00030007.
            IshItemName itemName = new IshItemName((t << 16) | isishId);

            var f = new ItemReferenceField(layout, itemName);
            unpackedFields.Add(f);
        }
    }
}
