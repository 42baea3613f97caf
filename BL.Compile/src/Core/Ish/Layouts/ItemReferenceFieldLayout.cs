/*
 * Packs and unpacks a 4-byte reference to an item of a given IshType. Pack writes two 16-bit
 * values at the field's offset in the data area: the item type, then the item id. Unpack reads
 * them in the same order, joins them into one int with the type in the upper 16 bits, and adds an
 * ItemReferenceField carrying the resulting IshItemName to the collection. The target IshType and
 * relationship are checked once in the constructor and only exposed through the overridden
 * properties.
 */
using System;
using BL.Compile.Core.Utility;
using BL.Compile.Definitions;
using BL.Compile.Core.Ish.Fields;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Interface;
using BL.Compile.Core.Ish.Apdm;
using BL.Compile.Core.Ish.Xml.Adapters;

namespace BL.Compile.Core.Ish.Layouts
{
    public class ItemReferenceFieldLayout : ReferenceFieldLayout
    {
        #region Fields

        private IshType ishType;
        private ReferenceRelationship relationship;
        #endregion

        #region Constructors

        public ItemReferenceFieldLayout(string name, int byteOffset, IshType ishType, ReferenceRelationship relationship)
            : base(name, TypeCode.Int32, byteOffset)
        {
            // The relationship is checked before ishType, so when both arguments are bad the error
            // names the relationship.
            if (!Enum.IsDefined(typeof(ReferenceRelationship), relationship))
            {
                throw new ArgumentException("relationship");
            }

            if (ishType == null)
            {
                throw new ArgumentNullException("ishType");
            }
            this.ishType = ishType;
            this.relationship = relationship;
        }
        #endregion

        #region Properties

        public override IshType ReferencedIshType
        {
            get
            {
                return this.ishType;
            }
        }

        public override ReferenceRelationship Relationship
        {
            get
            {
                return relationship;
            }
        }

        public override int Size
        {
            get
            {
                // Four bytes is the two 16-bit values that Pack writes and Unpack reads.
                return 4;
            }
        }
        #endregion

        #region Methods

        public override void Pack(PartitionIOProvider ioProvider, LogHelper logHelper, object value, long dataAreaBaseOffset)
        {
            PackItemReferenceField(ioProvider, logHelper, this, value, dataAreaBaseOffset);
        }

        public override void Unpack(ByteBufferStreamReader reader, FieldCollection unpackedFields, int baseOffset)
        {
            UnpackIshItemReferenceField(reader, this, unpackedFields, baseOffset + this.Offset);
        }


        private void PackItemReferenceField(PartitionIOProvider ioProvider, LogHelper logHelper, ItemReferenceFieldLayout layout, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;
            // When the value is missing or is not an IshItemName, a zero type and zero id are
            // written and an error is logged. The field is still filled with 4 bytes.
            IshItemName reference = new IshItemName(0, 0);
            if (value != null && value is IshItemName)
                reference = (IshItemName)value;
            else
            {
                Loger.Error("packing incorrect reference field....");
            }
            // The casts keep only the low 16 bits of Type and Id, which is what gets logged and
            // written.
            logHelper.LogItemReferenceField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, (ushort)reference.Type, (ushort)reference.Id);
            ioProvider.Writer.Write((ushort)reference.Type);
            ioProvider.Writer.Write((ushort)reference.Id);
        }

        private void UnpackIshItemReferenceField(ByteBufferStreamReader reader, ItemReferenceFieldLayout layout, FieldCollection unpackedFields, int offset)
        {
            reader.BaseStream.Position = offset;
            ushort type = reader.ReadUInt16();
            ushort id = reader.ReadUInt16();
            // For example, type 3 and id 7 combine to 0x00030007.
            IshItemName reference = new IshItemName((type << 16) | id);
            ItemReferenceField field = new ItemReferenceField(layout, reference);
            unpackedFields.Add(field);
        }
        #endregion
    }
}
