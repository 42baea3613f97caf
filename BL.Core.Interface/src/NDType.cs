namespace BL.Core.Interface
{
    /// <summary>
    /// The kind of a node, as the document's XML exports name it (Type="RecSet", Type="Record").
    /// </summary>
    public enum NDType
    {
        RecSet,
        Record
    }
}
