namespace BL.Compile.Core.Ish.Collections.ListItems
{
    /// <summary>
    /// IshItemCollection and others import this namespace and use none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class ListItemsNamespace
    {
    }
}
