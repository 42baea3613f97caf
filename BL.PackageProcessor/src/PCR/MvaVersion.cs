/*
 * Version codes held as a uint, with two named values starting at 1.
 */
namespace BL.PackageProcessor.PCR
{
    internal enum MvaVersion : uint
    {
        eMackinaw = 0x01,
        eParadise2 = 0x02,
    }
}
