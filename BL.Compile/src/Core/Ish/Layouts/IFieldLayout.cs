using System;
using System.Linq;
using BL.Compile.Core.Utility;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Ish.Fields;
using BL.Compile.Interface;


namespace BL.Compile.Core.Ish.Layouts
{
    /// <summary>
    /// Provides common properties for field layouts.
    /// </summary>
    public interface IFieldLayout : IChildLayout<DataAreaLayout>, ILayout
    {
        /// <summary>
        /// Gets type code.
        /// </summary>
        TypeCode Type { get; }

        /// <summary>
        /// Gets 0-based byte offset within data area.
        /// </summary>
        int Offset { get; }

        /// <summary>
        /// Gets justification.
        /// </summary>
        FieldJustification Justification { get; }

        /// <summary>
        /// Packs field to byte buffer stream.
        /// </summary>
        /// <param name="ioProvider">Partition IO provider.</param>
        /// <param name="logHelper">Log helper.</param>
        /// <param name="value">Value to pack.</param>
        /// <param name="dataAreaBaseOffset">Base offset of data area.</param>
        void Pack(PartitionIOProvider ioProvider, LogHelper logHelper, object value,
            long dataAreaBaseOffset);

        /// <summary>
        /// Unpacks field from byte buffer stream.
        /// </summary>
        /// <param name="reader">Byte buffer stream reader.</param>
        /// <param name="unpackedFields">Collection of unpacked fields.</param>
        /// <param name="baseOffset">Base offset.</param>
        void Unpack(ByteBufferStreamReader reader, FieldCollection unpackedFields, 
            int baseOffset);
    }
}
