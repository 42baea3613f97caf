namespace BL.Compile.Core.Converters
{
    /// <summary>
    /// The engine's utilities import this namespace and use none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class ConvertersNamespace
    {
    }
}
