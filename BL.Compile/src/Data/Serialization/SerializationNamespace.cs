namespace BL.Compile.Data.Serialization
{
    /// <summary>
    /// The CP layout classes (CPL*) import this namespace and use none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class SerializationNamespace
    {
    }
}
