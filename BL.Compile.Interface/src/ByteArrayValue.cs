/*
 * Wraps a memory stream that can be grown and printed as hex.
 */
using System.IO;
using BL.Utility;

namespace BL.Compile.Interface
{
    public class ByteArrayValue
    {
        public MemoryStream Data { get; set; }

        public override string ToString()
        {
            return "MemoryStream(" + DataCvt.ConvertByteArrayToHexString(Data.ToArray()) + ")";
        }

        public void AppendData(ByteArrayValue newData)
        {
            // Seek to the end so the new bytes follow the existing ones instead of overwriting
            // them.
            Data.Position = Data.Length;
            newData.Data.WriteTo(Data);
        }
    }
}
