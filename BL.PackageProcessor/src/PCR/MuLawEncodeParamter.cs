namespace BL.PackageProcessor.PCR
{
    /// <summary>
    /// Backed by uint, so a cast yields the 32-bit value directly; the only member is 1.
    /// </summary>
    internal enum MuLawEncodeParamter : uint
    {
        eMono_8K_8Bits = 0x00000001,    // 8K 8 bit Mono file      
    }
}
