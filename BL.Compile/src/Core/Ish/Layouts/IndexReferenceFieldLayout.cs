/*
 * Layout for a 6-byte reference into an index whose type must be a list header type. Pack writes
 * the referenced item name through the shared item helper and then the field's integer value, both
 * at the data area base plus the field offset. Unpack reads three 16-bit values at that position
 * and builds an IndexReferenceField from them.
 */
namespace BL.Compile.Core.Ish.Layouts
{
    using BL.Compile.Core.Ish.Collections;
    using BL.Compile.Core.Ish.Fields;
    using BL.Compile.Core.Utility;
    using System;

    public class IndexReferenceFieldLayout : ReferenceFieldLayout
    {
        private IshType referencedIshType;
        private ReferenceRelationship relationship;

        /// <summary>
        /// Rejects a null type or any type that is not a ListHeaderType. The relationship is stored
        /// without a check.
        /// </summary>
        public IndexReferenceFieldLayout(string name, int byteOffset, IshType referencedIshType, ReferenceRelationship relationship)
            : base(name, TypeCode.Object, byteOffset)
        {
            if (referencedIshType == null)
            {
                throw new ArgumentNullException("referencedIshType");
            }

            if (!(referencedIshType is ListHeaderType))
            {
                throw new ArgumentException("referencedIshType");
            }

            this.referencedIshType = referencedIshType;
            this.relationship = relationship;
        }

        public override IshType ReferencedIshType
        {
            get
            {
                return this.referencedIshType;
            }
        }

        public override ReferenceRelationship Relationship
        {
            get
            {
                return this.relationship;
            }
        }

        public override int Size
        {
            get
            {
                return 6; // 2 for type id + 4 for index id 
            }
        }

        /// <summary>
        /// The value must be an IndexReferenceField, or the cast throws. The item name is written
        /// first and the integer value right after it.
        /// </summary>
        public override void Pack(PartitionIOProvider ioProvider, LogHelper logHelper, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + this.Offset;
            IndexReferenceField indexField = (IndexReferenceField)value;
            IshItemHelper.PackIshItemName(ioProvider, logHelper, indexField.Name, this.Name);
            logHelper.LogIntegerField(ioProvider.Logger, this.Name, ioProvider.Writer.BaseStream.Position, indexField.Value);
            ioProvider.Writer.Write(indexField.Value);
        }

        public override void Unpack(ByteBufferStreamReader reader, FieldCollection unpackedFields, int baseOffset)
        {
            UnpackIndexReferenceField(reader, this, unpackedFields, baseOffset + this.Offset);
        }

        private void UnpackIndexReferenceField(ByteBufferStreamReader reader, IndexReferenceFieldLayout layout, FieldCollection unpackedFields, int offset)
        {
            // Reads the signed type, signed index id and unsigned id in that order: 2 + 2 + 2
            // bytes, matching Size.
            reader.BaseStream.Position = offset;
            int t = reader.ReadInt16();
            int indexId = reader.ReadInt16();
            ushort guidId = reader.ReadUInt16();

            var f = new IndexReferenceField(layout, t, indexId, guidId);
            unpackedFields.Add(f);
        }
    }
}
