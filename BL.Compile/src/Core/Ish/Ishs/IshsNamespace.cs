namespace BL.Compile.Core.Ish.Ishs
{
    /// <summary>
    /// The ISH item factories import this namespace and use none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class IshsNamespace
    {
    }
}
