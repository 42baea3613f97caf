namespace BL.Utility
{
    /// <summary>
    /// Constants the operations share
    /// </summary>
    public static class CommonConsts
    {
        /// <summary>
        /// Every application option, as a radio is written with all of them on; the product lines' metadata names none
        /// </summary>
        public static readonly string[] AllAppOptions = new string[0];
    }
}
