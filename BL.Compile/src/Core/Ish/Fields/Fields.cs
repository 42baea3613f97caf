namespace BL.Compile.Core.Ish.Fields
{
    using System.IO;
    using BL.Compile.Core.Ish.Layouts;
    using BL.Compile.Interface;

    /// <summary>
    /// An unpacked bool field.
    /// </summary>
    public class BoolField : Field<bool>
    {
        public BoolField(BoolFieldLayout layout, bool value) : base(layout, value) {}
    }

    /// <summary>
    /// An unpacked integer field.
    /// </summary>
    public class IntField<T> : Field<T>
    {
        public IntField(IntFieldLayout layout, T value) : base(layout, value) {}
    }

    /// <summary>
    /// An unpacked character field.
    /// </summary>
    public class CharField : Field<char>
    {
        public CharField(CharFieldLayout layout, char value) : base(layout, value) {}
    }

    /// <summary>
    /// An unpacked string field.
    /// </summary>
    public class StringField : Field<string>
    {
        public StringField(StringFieldLayout layout, string value) : base(layout, value) {}
    }

    /// <summary>
    /// An unpacked IP address field: the layout's count of address bytes, filled by the reader.
    /// </summary>
    public class IPAddressField : Field<byte[]>
    {
        public IPAddressField(IPAddressFieldLayout layout) : base(layout, new byte[layout.Size]) {}
    }

    /// <summary>
    /// An unpacked byte array field; its value is the bytes copied from the packed buffer.
    /// </summary>
    public class ByteArrayField : Field
    {
        private ByteArrayValue value;

        public ByteArrayField(ByteArrayFieldLayout layout, byte[] buffer, int index, int count)
            : base(layout)
        {
            MemoryStream data = new MemoryStream();
            data.Write(buffer, index, count);
            data.Position = 0;
            this.value = new ByteArrayValue { Data = data };
        }

        public ByteArrayValue Value
        {
            get { return this.value; }
        }

        public override object FieldValue
        {
            get { return this.value; }
        }
    }

    /// <summary>
    /// An unpacked reference to an ISH item.
    /// </summary>
    public class ItemReferenceField : Field<IshItemName>
    {
        public ItemReferenceField(FieldLayout layout, IshItemName value) : base(layout, value) {}
    }

    /// <summary>
    /// An unpacked index reference: the name of the referred list item and the index within it.
    /// The field is its own value.
    /// </summary>
    public class IndexReferenceField : Field
    {
        private IshItemName name;
        private ushort value;

        public IndexReferenceField(IndexReferenceFieldLayout layout, int type, int id, ushort value)
            : base(layout)
        {
            this.name = new IshItemName(type, id);
            this.value = value;
        }

        public IshItemName Name
        {
            get { return this.name; }
        }

        public ushort Value
        {
            get { return this.value; }
        }

        public override object FieldValue
        {
            get { return this; }
        }
    }
}
