namespace BL.Compile.Core.Metadata
{
    /// <summary>
    /// IshItemCollection and others import this namespace and use none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class MetadataNamespace
    {
    }
}
