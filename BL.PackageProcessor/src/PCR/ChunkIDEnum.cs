/*
 * Chunk identifiers for the RIFF/WAVE container, each held as one 32-bit unsigned value so that a
 * four-byte chunk tag can be compared in one step.
 */
namespace BL.PackageProcessor.PCR
{
    internal enum ChunkIDEnum : uint
    {
        eRIFF = 0x46464952,
        eFormat = 0x20746D66,
        eData = 0x61746164,
        eFact = 0x74636166,
        eWaveList = 0x6C766177,
        eSilent = 0x746E6C73,
        eCue = 0x20657563,
        ePlayList = 0x74736C70,
        eList = 0x7473696C,
        eLable = 0x6C62616C,
        eNote = 0x65746F6E,
        eLabledText = 0x7478746C,
        eSampler = 0x6C706D73,
        eInstrument = 0x74736E69,
    }
}
