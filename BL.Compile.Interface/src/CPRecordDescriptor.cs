namespace BL.Compile.Interface
{
    /// <summary>
    /// the descriptor has record information and list entry information (may be null), and also provides methods to set/get data.
    /// </summary>
    public class CPRecordDescriptor
    {
        /// <summary>
        /// record information
        /// </summary>
        public ICPBlockType BlockType { get; set; }

        ///<summary>
        /// list entry information, if the entry data is not null, it is a list entry
        /// </summary>
        public bool IsListEntry { get; set; }

        /// <summary>
        /// record index in the same BlockType
        /// </summary>
        public int RecIndex
        {
            // Defaults to 0 when unset, which cannot be told apart from a real first index.
            get;
            set;
        }

        /// <summary>
        /// record index in the same list entry set
        /// </summary>
        public int EntryIndex
        {
            // Also defaults to 0 when unset.
            get;
            set;
        }
    }
}
