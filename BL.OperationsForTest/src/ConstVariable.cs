namespace BL.OperationsForTest
{
    /// <summary>
    /// Constants of the test operations
    /// </summary>
    public static class ConstVariable
    {
        /// <summary>
        /// The local file a document is saved to, by product line
        /// </summary>
        public const string LocalXmlFileFormat = "{0}_Configuration.xml";
    }
}
