namespace BL.Compile.Core.DiffLib
{
    /// <summary>
    /// The engine's visitors import this namespace and use none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class DiffLibNamespace
    {
    }
}
