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

        /// <summary>
        /// The kind of metadata resource that holds a set's structure: the configuration ("Configs") is a fixed size
        /// table, every other set a var sized one.
        /// </summary>
        public static MetaDataType GetMetaDataType(string setName)
        {
            return setName == "Configs" ? MetaDataType.FixedSizeTable : MetaDataType.VarSizedTable;
        }
    }
}
