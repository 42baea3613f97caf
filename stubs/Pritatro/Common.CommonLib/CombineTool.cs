// Stand-in for the outside library Pritatro.Common.CommonLib: the "PBA plus" file, several byte arrays in one (a
// PBA and the device info of the radio it came from). This stand-in's form: the ASCII mark "PBAPLUS", then the
// count of parts and each part as a length and its bytes (little-endian Int32s). A part that holds an object is
// the object in the binary formatter's form.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace Pritatro.Common.CommonLib
{
    public static class CombineTool
    {
        private static readonly byte[] Mark = Encoding.ASCII.GetBytes("PBAPLUS");

        /// <summary>True when the data is a combined file of this form.</summary>
        public static bool IsPbaPlus_enhanced(byte[] data)
        {
            if (data == null || data.Length < Mark.Length + 4)
                return false;
            for (int i = 0; i < Mark.Length; i++)
            {
                if (data[i] != Mark[i])
                    return false;
            }
            return true;
        }

        /// <summary>The parts of a combined file, in their order.</summary>
        public static List<byte[]> Decode(byte[] data)
        {
            if (!IsPbaPlus_enhanced(data))
                throw new InvalidDataException("Not a combined PBA file.");

            List<byte[]> parts = new List<byte[]>();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data, Mark.Length, data.Length - Mark.Length)))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    int length = reader.ReadInt32();
                    byte[] part = reader.ReadBytes(length);
                    if (part.Length != length)
                        throw new InvalidDataException("The combined PBA file is cut short.");
                    parts.Add(part);
                }
            }
            return parts;
        }

        /// <summary>A combined file of a PBA and the device info of its radio, in that order.</summary>
        public static byte[] Encode(byte[] pba, Communication.CommonUtil.DeviceInfo deviceInfo)
        {
            byte[] deviceInfoBytes;
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, deviceInfo);
                deviceInfoBytes = stream.ToArray();
            }
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(Mark);
                writer.Write(2);
                foreach (byte[] part in new[] { pba, deviceInfoBytes })
                {
                    writer.Write(part.Length);
                    writer.Write(part);
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>The object that a part holds.</summary>
        public static object ByteArrayToObject(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
