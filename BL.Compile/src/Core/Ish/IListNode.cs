using BL.Compile.Interface;

namespace BL.Compile.Core.Ish
{
    /// <summary>
    /// Provides node information.
    /// </summary>
    public interface IListNode
    {
        /// <summary>
        /// Gets ISH item name of next node.
        /// </summary>
        IshItemName Next { get; }

        /// <summary>
        /// Gets instance of data area which contains list entries.
        /// </summary>
        DataArea Entries { get; }

        /// <summary>
        /// Gets count of list entries.
        /// </summary>
        int Count { get; }
    }
}
