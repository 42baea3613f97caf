namespace BL.Constructor.ModelTiering.Engine.Repository
{
    /// <summary>
    /// The MVO layer imports this namespace and uses none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class RepositoryNamespace
    {
    }
}
