namespace BL.Operations.Utility
{
    /// <summary>
    /// One reference field whose referred record is not loaded: the referred record, its set, and whether that set is embedded
    /// </summary>
    public class ReferFieldInfo
    {
        public string ReferenceUUID { get; set; }

        public string ReferSetName { get; set; }

        public bool IsEmbeddedSet { get; set; }
    }
}
