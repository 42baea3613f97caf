namespace BL.Compile.Core.Ish.BLDB
{
    /// <summary>
    /// The engine's visitors import this namespace and use none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class BLDBNamespace
    {
    }
}
