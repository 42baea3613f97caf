namespace BL.Compile.Interface.CPElements
{
    /// <summary>
    /// The engine's CP visitors import this namespace and use none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class CPElementsNamespace
    {
    }
}
