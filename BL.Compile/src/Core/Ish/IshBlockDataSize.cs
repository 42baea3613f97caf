namespace BL.Compile.Core.Ish
{
    /// <summary>
    /// Sizes, in bytes, of the fixed fields that lead an ISH item.
    /// </summary>
    public enum IshBlockHeaderDataSize
    {
        /// <summary>Type, id and size of every item.</summary>
        CompositeStandardFields = 6,

        /// <summary>Entry size, list capacity, list count, listlet capacity, header capacity, header count,
        /// first listlet type and id, header data area size.</summary>
        ListHeader = 18,

        /// <summary>Listlet count, next listlet type and id.</summary>
        ListListlet = 6
    }

    /// <summary>
    /// Sizes, in bytes, of the fields that close an ISH item.
    /// </summary>
    public enum IshBlockTailerDataSize
    {
        /// <summary>The CRC16.</summary>
        Standard = 2
    }
}
