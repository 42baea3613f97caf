namespace BL.Compile.Core.CPHandler
{
    /// <summary>
    /// A handler of the blocks (ISH items) of one CP layout standard; the ISH writer reaches its item
    /// logic through <see cref="IISHItemHandler"/>.
    /// </summary>
    interface IBlockHandler : ICPHandler
    {
    }
}
