namespace BL.Utility
{
    /// <summary>
    /// The fields that every record carries, whatever its set.
    /// </summary>
    public static class SetCommonFieldConst
    {
        public const string SetName = "SetName";
        public const string Comments = "Comments";
        public const string LastModifiedDate = "LastModifiedDate";

        /// <summary>
        /// True for SetName, Comments and LastModifiedDate.
        /// </summary>
        public static bool IsCommonField(string fieldName)
        {
            return fieldName == SetName || fieldName == Comments || fieldName == LastModifiedDate;
        }
    }
}
