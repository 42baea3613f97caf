/*
 * Compression codes from a WAVE format chunk as 16-bit values. Unknown is zero and Experimental is
 * 0xFFFF.
 */
namespace BL.PackageProcessor.PCR
{
    internal enum WavCompressionCodeEnum : ushort
    {
        Unknown = 0x00,
        PCM = 0x01,
        MS_ADPCM = 0x02,
        G711_ALaw = 0x06,
        G711_MuLaw = 0x07,
        IMA_ADPCM = 0x11,
        ITU_G732_ADPCM = 0x14,
        GSM610 = 0x31,
        ITU_G721_ADPCM = 0x40,
        MPEG = 0x50,
        Experimental = 0xFFFF,
    }
}
