namespace BL.Utility
{
    /// <summary>
    /// The category of test the process runs for; None when it runs normally.
    /// </summary>
    public enum TestCategory
    {
        None,
        ATT,
        Minimal,
        NoSpellCheckChanes
    }

    /// <summary>
    /// Process-wide constants and settings of the BL.
    /// </summary>
    public static class GlobalConst
    {
        /// <summary>
        /// The category of test the process runs for.
        /// </summary>
        public static TestCategory TestCategories { get; set; }
    }
}
