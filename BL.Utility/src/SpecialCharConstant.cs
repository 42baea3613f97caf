namespace BL.Utility
{
    /// <summary>
    /// Characters with a meaning of their own in BL paths.
    /// </summary>
    public static class SpecialCharConstant
    {
        /// <summary>
        /// Separates the nodes of a path ("/Set[2]/Field").
        /// </summary>
        public const char CHAR_SLASH = '/';
    }
}
