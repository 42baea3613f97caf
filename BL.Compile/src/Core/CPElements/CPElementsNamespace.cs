namespace BL.Compile.Core.CPElements
{
    /// <summary>
    /// The CP visitors import this namespace and use none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class CPElementsNamespace
    {
    }
}
