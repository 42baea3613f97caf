namespace BL.Compile.Core.Ish
{
    /// <summary>
    /// Specifies structure type of ISH item.
    /// </summary>
    public enum ItemStructureType
    {
        /// <summary>
        /// Composite item.
        /// </summary>
        Composite = 0,

        /// <summary>
        /// List header item.
        /// </summary>
        ListHeader = 1,

        /// <summary>
        /// List listlet item.
        /// </summary>
        ListListlet = 2
    }
}
