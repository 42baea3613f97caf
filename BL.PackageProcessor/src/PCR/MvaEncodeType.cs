/*
 * Encoding type codes stored in a single byte, one value per supported encoding.
 */
namespace BL.PackageProcessor.PCR
{
    internal enum MvaEncodeType : byte
    {
        eARM = 0x01,
        eMuLaw = 0x02
    }
}
