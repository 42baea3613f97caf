/*
 * Writes an XML trace of a partitioned binary layout, with one element per partition, item, data
 * block, header, structure, area, list entry and field, each tagged with its offset and size. A
 * stack of WriteStateContext entries tracks which element is open. Each Start method checks that
 * the current state allows the new element, writes it and pushes a context, and the matching End
 * method checks the state, closes the tag and pops. Callers pass absolute offsets, but each is
 * written relative to the enclosing element's offset. Fields push no context and can be written
 * only while a Header, ItemData, Area, ListEntry or composite field is open. Any failed state
 * check marks the logger as errored, and Close then reports this by throwing after closing the
 * writer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace BL.Compile.Core.Ish.Loggers
{
    public class PartitionLogger : IPartitionLogger
    {
        #region Member Fields

        /// <summary>
        /// Output writer, closed by Close; with the default settings a caller-supplied stream is
        /// left open.
        /// </summary>
        private XmlWriter writer;
        /// <summary>
        /// Open-element stack. Its bottom entry is the Start context seeded by CreateStack, and the
        /// top entry's state is what WriteState reports.
        /// </summary>
        private Stack<WriteStateContext> contextStack;
        /// <summary>
        /// Set by Close, so a second call returns at once.
        /// </summary>
        private bool closed;
        /// <summary>
        /// Set whenever a state check fails; Close then closes the writer and throws instead of
        /// unwinding the open elements.
        /// </summary>
        private bool error;

        /// <summary>
        /// States in which a field element may be written; filled by
        /// InitValidWriteStatesForFieldsArray in each constructor before any write can happen.
        /// </summary>
        private WriteState[] validWriteStatesForFields;

        private delegate void WriteEndElementDelegate();

        /// <summary>
        /// One open element: its state, its absolute offset (the base for its children's relative
        /// offsets), and the method that closes it during Close. That method is null for contexts
        /// that Close only pops.
        /// </summary>
        private struct WriteStateContext
        {
            private WriteState writeState;
            private long offset;
            private WriteEndElementDelegate writeEndElement;

            public WriteStateContext(WriteState writeState)
                : this(writeState, 0, null)
            {
                return;
            }

            public WriteStateContext(WriteState writeState, long offset)
                : this(writeState, offset, null)
            {
                return;
            }

            public WriteStateContext(WriteState writeState, long offset, WriteEndElementDelegate writeEndElement)
            {
                this.writeState = writeState;
                this.offset = offset;
                this.writeEndElement = writeEndElement;
                return;
            }

            public WriteState WriteState
            {
                get
                {
                    return this.writeState;
                }
            }

            public long Offset
            {
                get
                {
                    return this.offset;
                }
            }

            public WriteEndElementDelegate WriteEndElement
            {
                get
                {
                    return this.writeEndElement;
                }
            }
        }

        #endregion


        #region Constructors

        public PartitionLogger(string fileName)
            : this(fileName, null)
        {
            return;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null file name, and a null settings object falls back
        /// to CreateDefaultSettings. All three setup calls must run before any write method, since
        /// every write reads the stack and the field-state array.
        /// </summary>
        public PartitionLogger(string fileName, XmlWriterSettings settings)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            this.CreateWriter(fileName, settings);
            this.CreateStack();
            this.InitValidWriteStatesForFieldsArray();
            return;
        }

        public PartitionLogger(Stream output)
            : this(output, null)
        {
            return;
        }

        /// <summary>
        /// Same setup as the file constructor, but writing to the given stream.
        /// </summary>
        public PartitionLogger(Stream output, XmlWriterSettings settings)
        {
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }
            this.CreateWriter(output, settings);
            this.CreateStack();
            this.InitValidWriteStatesForFieldsArray();
            return;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Reads the top context. After Close has emptied the stack, Stack.Peek throws
        /// InvalidOperationException here.
        /// </summary>
        public WriteState WriteState
        {
            get
            {
                return this.contextStack.Peek().WriteState;
            }
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Allowed only at the root, so partitions cannot nest. The offset attribute is absolute
        /// because the Start context's offset is zero: a partition at 4096 with id 2 is written
        /// with offset 4096 and id 2.
        /// </summary>
        public void WriteStartPartition(string name, long offset, int id)
        {
            this.ValidateExpectedWriteState(WriteState.Start);
            this.WriteStartElement("Partition", name, offset, new WriteEndElementDelegate(this.WriteEndPartition), WriteState.Partition, WriteState.Start);
            this.writer.WriteStartAttribute("id");
            this.writer.WriteValue(id);
            this.writer.WriteEndAttribute();
            return;
        }

        public void WriteEndPartition()
        {
            this.WriteEndElement(WriteState.Partition, WriteState.Start);
            return;
        }

        /// <summary>
        /// Requires an open Partition, and the offset is written relative to it: a partition at
        /// 4096 and an item at 4160 give the item an offset of 64.
        /// </summary>
        public void WriteStartItem(string name, long offset, int size)
        {
            this.WriteStartElement("Item", name, offset, new WriteEndElementDelegate(this.WriteEndItem), WriteState.Item, WriteState.Partition);
            this.writer.WriteStartAttribute("size");
            this.writer.WriteValue(size);
            this.writer.WriteEndAttribute();
            return;
        }

        public void WriteEndItem()
        {
            this.WriteEndElement(WriteState.Item, WriteState.Partition);
            return;
        }

        /// <summary>
        /// Data element directly under an Item; its name attribute is empty because null is passed
        /// as the name.
        /// </summary>
        public void WriteStartItemData(long offset, int size)
        {
            this.WriteStartElement("Data", null, offset, new WriteEndElementDelegate(this.WriteEndItemData), WriteState.ItemData, WriteState.Item);
            this.writer.WriteStartAttribute("size");
            this.writer.WriteValue(size);
            this.writer.WriteEndAttribute();
            return;
        }

        public void WriteEndItemData()
        {
            this.WriteEndElement(WriteState.ItemData, WriteState.Item);
            return;
        }

        /// <summary>
        /// The only element with two possible parents, Item or Structure; WriteEndHeader accepts
        /// either parent after the pop, so the same end call works for both.
        /// </summary>
        public void WriteStartHeader(long offset, int size)
        {
            this.WriteStartElement("Header", null, offset, new WriteEndElementDelegate(this.WriteEndHeader), WriteState.Header, WriteState.Item, WriteState.Structure);
            this.writer.WriteStartAttribute("size");
            this.writer.WriteValue(size);
            this.writer.WriteEndAttribute();
            return;
        }

        public void WriteEndHeader()
        {
            this.WriteEndElement(WriteState.Header, WriteState.Item, WriteState.Structure);
            return;
        }

        /// <summary>
        /// Requires an open ItemData; the type text is written as given.
        /// </summary>
        public void WriteStartStructure(string name, long offset, int size, string type)
        {
            this.WriteStartElement("Structure", name, offset, new WriteEndElementDelegate(this.WriteEndStructure), WriteState.Structure, WriteState.ItemData);
            this.writer.WriteStartAttribute("size");
            this.writer.WriteValue(size);
            this.writer.WriteEndAttribute();
            this.writer.WriteAttributeString("type", type);
            return;
        }

        public void WriteEndStructure()
        {
            this.WriteEndElement(WriteState.Structure, WriteState.ItemData);
            return;
        }

        /// <summary>
        /// Areas sit inside a Structure, and list entries sit inside an Area.
        /// </summary>
        public void WriteStartArea(string name, long offset)
        {
            this.WriteStartElement("Area", name, offset, new WriteEndElementDelegate(this.WriteEndArea), WriteState.Area, WriteState.Structure);
            return;
        }

        public void WriteEndArea()
        {
            this.WriteEndElement(WriteState.Area, WriteState.Structure);
            return;
        }

        public void WriteStartListEntry(long offset)
        {
            this.WriteStartElement("ListEntry", null, offset, new WriteEndElementDelegate(this.WriteEndListEntry), WriteState.ListEntry, WriteState.Area);
            return;
        }

        public void WriteEndListEntry()
        {
            this.WriteEndElement(WriteState.ListEntry, WriteState.Area);
            return;
        }

        /// <summary>
        /// Writes a one-byte Boolean element holding the bit index, the mask as hex and the value
        /// as XML true or false. GetBytesForPrimitiveType widens the mask byte to two bytes, so a
        /// mask of 0x04 appears as 0400 on a little-endian machine.
        /// </summary>
        public void WriteBooleanField(string name, long offset, bool value, int bit, byte mask)
        {
            this.ValidateOffset(offset);
            this.ValidateExpectedWriteState(this.validWriteStatesForFields);
            var context = this.contextStack.Peek();
            this.WriteStartFieldElement(value.GetType().Name, name, offset, 1);
            this.writer.WriteStartAttribute("bit");
            this.writer.WriteValue(bit);
            this.writer.WriteEndAttribute();
            this.writer.WriteStartAttribute("mask");
            var bytes = this.GetBytesForPrimitiveType(mask, mask.GetType());
            this.writer.WriteBinHex(bytes, 0, bytes.Length);
            this.writer.WriteEndAttribute();
            this.writer.WriteValue(value);
            this.WriteEndFieldElement();
            return;
        }

        /// <summary>
        /// Accepts only the eight integer types, so a boxed bool, char, float or double throws
        /// InvalidOperationException. The element name is the runtime type name and the size comes
        /// from GetPrimitiveTypeSize: a boxed ushort gives a UInt16 element of size 2. value must
        /// not be null, since GetType is called on it.
        /// </summary>
        public void WriteIntegerField(string name, long offset, object value)
        {
            var type = value.GetType();
            if (!this.IsIntegerType(type))
            {
                throw new InvalidOperationException();
            }
            this.WriteStartFieldElement(type.Name, name, offset, this.GetPrimitiveTypeSize(type));
            this.writer.WriteValue(value);
            this.WriteEndFieldElement();
            return;
        }

        /// <summary>
        /// Bit-field variant in which value and mask must both be integer types. The mask is
        /// written as hex bytes in machine byte order, so a uint mask of 0xF0 becomes F0000000 on a
        /// little-endian machine, followed by the bitOffset and bits attributes.
        /// </summary>
        public void WriteIntegerField(string name, long offset, object value, int bitOffset, int bits, object mask)
        {
            Type type = value.GetType();
            if (!this.IsIntegerType(type))
            {
                throw new InvalidOperationException();
            }
            Type mtype = mask.GetType();
            if (!this.IsIntegerType(mtype))
            {
                throw new InvalidOperationException();
            }
            this.WriteStartFieldElement(type.Name, name, offset, this.GetPrimitiveTypeSize(type));

            this.writer.WriteStartAttribute("mask");
            var bytes = this.GetBytesForPrimitiveType(mask, mtype);
            this.writer.WriteBinHex(bytes, 0, bytes.Length);
            this.writer.WriteEndAttribute();
            this.writer.WriteStartAttribute("bitOffset");
            this.writer.WriteValue(bitOffset);
            this.writer.WriteEndAttribute();
            this.writer.WriteStartAttribute("bits");
            this.writer.WriteValue(bits);
            this.writer.WriteEndAttribute();
            this.writer.WriteValue(value);
            this.WriteEndFieldElement();
            return;
        }

        /// <summary>
        /// Terminated string: written with left justification and a terminator attribute.
        /// </summary>
        public void WriteStringField(string name, long offset, int size, string encoding, char terminator, string value)
        {
            this.WriteStringField(name, offset, size, encoding, "left", terminator, value);
            return;
        }

        /// <summary>
        /// Fixed string without a terminator: written with right justification and no terminator
        /// attribute.
        /// </summary>
        public void WriteStringField(string name, long offset, int size, string encoding, string value)
        {
            this.WriteStringField(name, offset, size, encoding, "right", null, value);
            return;
        }

        /// <summary>
        /// Writes the character's numeric code as the content, so 'A' is written as 65; the size
        /// attribute is count.
        /// </summary>
        public void WriteCharField(string name, long offset, string encoding, char value, byte[] data, int index, int count)
        {
            this.WriteStartFieldElement(value.GetType().Name, name, offset, count);
            this.writer.WriteAttributeString("encoding", encoding);
            this.writer.WriteValue((int)value);
            this.WriteEndFieldElement();
            return;
        }

        /// <summary>
        /// Writes one hex digit taken from one nibble of data: 0x3C gives 3 when upperNibble is
        /// true and C when it is false. The size is always 1.
        /// </summary>
        public void WriteCharField(string name, long offset, string encoding, char value, byte data, bool upperNibble)
        {
            this.WriteStartFieldElement("Char", name, offset, 1);
            this.writer.WriteAttributeString("encoding", encoding);
            this.writer.WriteStartAttribute("nibble");
            this.writer.WriteValue(upperNibble ? "upper" : "lower");
            this.writer.WriteEndAttribute();
            this.writer.WriteValue(this.GetBinHexValue(data, upperNibble));
            this.WriteEndFieldElement();
            return;
        }

        /// <summary>
        /// Writes a composite IshItemName element holding Type and Id integer fields. It pushes a
        /// CompositeField context at this offset, so the children's offsets are relative: with a
        /// ushort type and a ushort id the element has size 4, Type at 0 and Id at 2. The context
        /// has no close method, so this method closes the element itself with WriteEndElement,
        /// which also checks that the state after the pop again allows fields.
        /// </summary>
        public void WriteItemReferenceField(string name, long offset, object type, object id)
        {
            Type ttype = type.GetType();
            if (!this.IsIntegerType(ttype))
            {
                throw new InvalidOperationException();
            }
            Type idtype = id.GetType();
            if (!this.IsIntegerType(idtype))
            {
                throw new InvalidOperationException();
            }
            int typeSize = this.GetPrimitiveTypeSize(ttype);
            int idSize = this.GetPrimitiveTypeSize(idtype);
            this.WriteStartElement("IshItemName", name, offset, null, WriteState.CompositeField, this.validWriteStatesForFields);
            this.writer.WriteStartAttribute("size");
            this.writer.WriteValue(typeSize + idSize);
            this.writer.WriteEndAttribute();
            this.WriteIntegerField("Type", offset, type);
            this.WriteIntegerField("Id", (offset + typeSize), id);
            this.WriteEndElement(WriteState.CompositeField, this.validWriteStatesForFields);
            return;
        }

        /// <summary>
        /// Writes count bytes of data, starting at index, as hex; the address type is written as
        /// given.
        /// </summary>
        public void WriteIPAddressField(string name, long offset, string addressType, byte[] data, int index, int count)
        {
            this.WriteStartFieldElement("IPAddress", name, offset, count);
            this.writer.WriteAttributeString("type", addressType);
            this.writer.WriteBinHex(data, index, count);
            this.WriteEndFieldElement();
            return;
        }

        /// <summary>
        /// The size is the array length, so an empty array gives size 0 and no content; array must
        /// not be null.
        /// </summary>
        public void WriteByteArrayField(string name, long offset, byte[] array)
        {
            this.WriteStartFieldElement("ByteArray", name, offset, array.Length);
            this.writer.WriteBinHex(array, 0, array.Length);
            this.WriteEndFieldElement();
            return;
        }

        /// <summary>
        /// Writes size copies of the pad byte's two hex digits, so size 3 with 0xFF gives FFFFFF.
        /// The type attribute is the pad byte's type name, Byte.
        /// </summary>
        public void WritePaddingField(long offset, int size, byte padByte)
        {
            this.WriteStartFieldElement("Array", "Padding", offset, size);
            this.writer.WriteAttributeString("type", padByte.GetType().Name);
            this.writer.WriteStartAttribute("count");
            this.writer.WriteValue(size);
            this.writer.WriteEndAttribute();
            var value = this.GetBinHexValue(padByte);
            for (int i = 0; i < size; i++)
            {
                this.writer.WriteString(value);
            }
            this.WriteEndFieldElement();
            return;
        }

        /// <summary>
        /// Closes this <see cref="PartitionLogger"/>
        /// </summary>
        public void Close()
        {
            if (this.closed)
            {
                return;
            }
            // After a failed state check the stack no longer matches the document, so the writer
            // is closed without unwinding and the failure is reported by throwing.
            if (this.error)
            {
                this.closed = true;
                this.writer.Close();
                throw new InvalidOperationException();
            }
            this.writer.Flush();
            // Unwinds the open elements from the top. A context with a close method is closed by
            // calling it, which writes the end tag and pops. A context without one, the root Start
            // or a composite field, is only popped. The loop ends once the Start context has been
            // popped, leaving the stack empty.
            while (this.contextStack.Count > 0)
            {
                var context = this.contextStack.Peek();
                if (context.WriteEndElement != null)
                {
                    context.WriteEndElement();
                }
                else
                {
                    this.contextStack.Pop();
                }
            }
            this.closed = true;
            this.writer.Close();
            return;
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Maps one nibble to an uppercase hex digit: 0xA7 gives A for the upper nibble and 7 for
        /// the lower.
        /// </summary>
        private char GetBinHexValue(byte value, bool upperNibble)
        {
            const string hex = "0123456789ABCDEF";

            if (upperNibble)
            {
                return hex[value >> 4];
            }
            else
            {
                return hex[value & 0x0f];
            }
        }

        /// <summary>
        /// Two-digit uppercase hex for a byte, so 0x0F gives 0F.
        /// </summary>
        private string GetBinHexValue(byte value)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}",
                this.GetBinHexValue(value, true), this.GetBinHexValue(value, false));
        }

        /// <summary>
        /// Byte size of a primitive, chosen by type code. Char counts as 2 bytes, and any type not
        /// listed, such as Decimal or String, yields 0.
        /// </summary>
        private int GetPrimitiveTypeSize(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Byte: return 1;
                case TypeCode.SByte: return 1;
                case TypeCode.Int16: return 2;
                case TypeCode.UInt16: return 2;
                case TypeCode.Int32: return 4;
                case TypeCode.UInt32: return 4;
                case TypeCode.Int64: return 8;
                case TypeCode.UInt64: return 8;
                case TypeCode.Char: return 2;
                case TypeCode.Single: return 4;
                case TypeCode.Double: return 8;
                case TypeCode.Boolean: return 1;
                default: return 0;
            }
        }

        private int GetPrimitiveTypeSize(Type typeObj)
        {
            return this.GetPrimitiveTypeSize(Type.GetTypeCode(typeObj));
        }

        private bool IsIntegerType(Type typeObj)
        {
            TypeCode typeCode;
            return this.IsIntegerType(typeObj, out typeCode);
        }

        /// <summary>
        /// True only for the eight signed and unsigned integer codes from 8 to 64 bits; Boolean and
        /// Char are excluded.
        /// </summary>
        private bool IsIntegerType(Type typeObj, out TypeCode typeCode)
        {
            typeCode = Type.GetTypeCode(typeObj);
            switch (typeCode)
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return true;
                default:
                    return false;
            }
        }

        private void WriteMaskElement(object mask, int bitOffset, int bits)
        {
            Type type = mask.GetType();
            if (!this.IsIntegerType(type))
            {
                throw new InvalidOperationException();
            }
            this.writer.WriteStartElement("Mask");
            this.writer.WriteStartAttribute("bitOffset");
            this.writer.WriteValue(bitOffset);
            this.writer.WriteEndAttribute();
            this.writer.WriteStartAttribute("bits");
            writer.WriteValue(bits);
            writer.WriteEndAttribute();
            var bytes = this.GetBytesForPrimitiveType(mask, type);
            this.writer.WriteBinHex(bytes, 0, bytes.Length);
            this.writer.WriteFullEndElement();
            return;
        }

        /// <summary>
        /// Gets the bytes of a boxed primitive through BitConverter, in machine byte order. Byte
        /// and SByte are first widened to short, so they yield two bytes: sbyte -1 gives FF FF. The
        /// casts are unboxing conversions, so value must box exactly the type that valueType names.
        /// Any other type throws NotSupportedException.
        /// </summary>
        private byte[] GetBytesForPrimitiveType(object value, Type valueType)
        {
            switch (Type.GetTypeCode(valueType))
            {
                case TypeCode.Boolean:
                    return BitConverter.GetBytes((bool)value);
                case TypeCode.Byte:
                    return BitConverter.GetBytes((short)(byte)value);
                case TypeCode.SByte:
                    return BitConverter.GetBytes((short)(sbyte)value);
                case TypeCode.Int16:
                    return BitConverter.GetBytes((short)value);
                case TypeCode.UInt16:
                    return BitConverter.GetBytes((ushort)value);
                case TypeCode.Int32:
                    return BitConverter.GetBytes((int)value);
                case TypeCode.UInt32:
                    return BitConverter.GetBytes((uint)value);
                case TypeCode.Int64:
                    return BitConverter.GetBytes((long)value);
                case TypeCode.UInt64:
                    return BitConverter.GetBytes((ulong)value);
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Header, ItemData, Area and ListEntry hold fields directly; CompositeField lets
        /// WriteItemReferenceField nest its Type and Id fields.
        /// </summary>
        private void InitValidWriteStatesForFieldsArray()
        {
            this.validWriteStatesForFields = new WriteState[]
                {
                    WriteState.Header,
                    WriteState.ItemData,
                    WriteState.Area,
                    WriteState.ListEntry,
                    WriteState.CompositeField
                };
            return;
        }

        /// <summary>
        /// UTF-8 output with an XML declaration and indentation; CloseOutput false leaves a
        /// caller's stream open after Close.
        /// </summary>
        private XmlWriterSettings CreateDefaultSettings()
        {
            return new XmlWriterSettings
            {
                Encoding = System.Text.Encoding.UTF8,
                OmitXmlDeclaration = false,
                Indent = true,
                CloseOutput = false,
            };
        }

        /// <summary>
        /// Seeds the stack with the root Start context at offset zero and with no close method.
        /// Partitions begin from this context, and Close pops it last.
        /// </summary>
        private void CreateStack()
        {
            this.contextStack = new Stack<WriteStateContext>();
            var context = new WriteStateContext(WriteState.Start);
            this.contextStack.Push(context);
            return;
        }

        private void CreateWriter(Stream output, XmlWriterSettings settings)
        {
            if (settings != null)
            {
                this.writer = XmlWriter.Create(output, settings);
            }
            else
            {
                this.writer = XmlWriter.Create(output, this.CreateDefaultSettings());
            }
            return;
        }

        private void CreateWriter(string fileName, XmlWriterSettings settings)
        {
            if (settings != null)
            {
                this.writer = XmlWriter.Create(fileName, settings);
            }
            else
            {
                this.writer = XmlWriter.Create(fileName, this.CreateDefaultSettings());
            }
            return;
        }

        /// <summary>
        /// Single-state check. It records the error before throwing so that Close can see it.
        /// </summary>
        private void ValidateExpectedWriteState(WriteState validState)
        {
            if (this.WriteState != validState)
            {
                this.error = true;
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Passes if the current state matches any listed state; an empty list always fails.
        /// </summary>
        private void ValidateExpectedWriteState(params WriteState[] validStates)
        {
            var currentState = this.WriteState;
            foreach (var state in validStates)
            {
                if (currentState == state)
                {
                    return;
                }
            }
            this.error = true;
            throw new InvalidOperationException();
        }

        private void ValidateOffset(long offset)
        {
            return;
        }

        /// <summary>
        /// Shared start for container elements. It checks the state, then writes the tag with a
        /// name attribute, which is empty when name is null. Next it writes the offset relative to
        /// the current top context. Last it pushes a context holding the absolute offset, so nested
        /// elements measure their offsets from it.
        /// </summary>
        private void WriteStartElement(string element, string name, long offset, WriteEndElementDelegate writeEndElementDelegate, WriteState newState, params WriteState[] validStates)
        {
            this.ValidateOffset(offset);
            this.ValidateExpectedWriteState(validStates);
            var context = this.contextStack.Peek();
            this.writer.WriteStartElement(element);
            if (name != null)
            {
                this.writer.WriteAttributeString("name", name);
            }
            else
            {
                this.writer.WriteAttributeString("name", string.Empty);
            }

            this.writer.WriteStartAttribute("offset");
            this.writer.WriteValue(offset - context.Offset);
            this.writer.WriteEndAttribute();

            context = new WriteStateContext(newState, offset, writeEndElementDelegate);
            this.contextStack.Push(context);
            return;
        }

        /// <summary>
        /// Checks that the element being closed is on top, writes an explicit end tag and pops. It
        /// then checks that the parent now on top is one the element may sit in. If that second
        /// check fails, the tag has already been written and popped, and only the error flag
        /// records the failure.
        /// </summary>
        private void WriteEndElement(WriteState currentWriteState, params WriteState[] validWriteStatesAfterPop)
        {
            this.ValidateExpectedWriteState(currentWriteState);
            this.writer.WriteFullEndElement();
            this.contextStack.Pop();
            this.ValidateExpectedWriteState(validWriteStatesAfterPop);
            return;
        }

        /// <summary>
        /// Starts a leaf field element without pushing a context, so the state is unchanged and
        /// WriteEndFieldElement checks the same list. Unlike container elements, a null name leaves
        /// out the name attribute. The offset is relative to the enclosing container.
        /// </summary>
        private void WriteStartFieldElement(string element, string name, long offset, int size)
        {
            this.ValidateOffset(offset);
            this.ValidateExpectedWriteState(this.validWriteStatesForFields);
            var context = this.contextStack.Peek();
            this.writer.WriteStartElement(element);
            if (name != null)
            {
                this.writer.WriteAttributeString("name", name);
            }
            this.writer.WriteStartAttribute("offset");
            this.writer.WriteValue(offset - context.Offset);
            this.writer.WriteEndAttribute();
            this.writer.WriteStartAttribute("size");
            this.writer.WriteValue(size);
            this.writer.WriteEndAttribute();
            return;
        }

        private void WriteEndFieldElement()
        {
            this.ValidateExpectedWriteState(this.validWriteStatesForFields);
            this.writer.WriteFullEndElement();
            return;
        }

        /// <summary>
        /// The element name comes from the value's type, String, and chars is the character count,
        /// independent of the byte size. For left justification terminator must have a value, since
        /// .Value is read. A NUL terminator is written as the two characters backslash and zero,
        /// and NULs inside the value are rewritten the same way.
        /// </summary>
        private void WriteStringField(string name, long offset, int size, string encoding, string justification, char? terminator, string value)
        {
            this.WriteStartFieldElement(value.GetType().Name, name, offset, size);
            this.writer.WriteAttributeString("encoding", encoding);
            this.writer.WriteStartAttribute("chars");
            this.writer.WriteValue(value.Length);
            this.writer.WriteEndAttribute();
            this.writer.WriteAttributeString("justification", justification);
            if (justification == "left")
            {
                // Setting terminator xml attribute
                if (terminator.Value == '\0')
                {
                    this.writer.WriteAttributeString("terminator", "\\0");
                }
                else
                {
                    this.writer.WriteAttributeString("terminator", string.Format(CultureInfo.InvariantCulture, "{0}",
                        terminator.Value));
                }
            }

            this.writer.WriteString(value.Replace("\0", "\\0"));
            this.WriteEndFieldElement();
            return;
        }

        #endregion
    }
}
