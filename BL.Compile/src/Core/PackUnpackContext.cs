/*
 * Bundles what a pack or unpack run shares: the CRC generator, one I/O provider per partition
 * type, byte order, checksum flag, product family and codeplug.
 */
namespace BL.Compile.Core
{
	using System.Collections.Generic;							
    using BL.Compile.Core.Ish;
    using BL.Compile.Core.Ish.Layouts;
    using BL.Compile.Interface;
    using BL.Compile.Interface.DataContract;

	internal class PackUnpackContext
	{
        internal Crc16Generator crcGenerator;
        internal Dictionary<PartitionType, IIOProvider> ioProviders;
        internal bool isBigEndian;
        internal bool validateChecksum;
        internal Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily;
        internal Codeplug codeplug;

		/// <summary>
		/// Picks the provider registered for the type's partition type; a missing key throws
		/// KeyNotFoundException, and a provider of another class yields null.
		/// </summary>
		internal PartitionIOProvider GetPartitionReaderWriterPair(IshType ishType)
		{
            return ioProviders[ishType.Partition.PartitionType] as PartitionIOProvider;
		}
	}
}
