namespace BL.Compile.Core.Ish.Xml.Adapters
{
    /// <summary>
    /// The field and list layouts import this namespace and use none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class AdaptersNamespace
    {
    }
}
