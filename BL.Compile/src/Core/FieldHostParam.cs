namespace BL.Compile.Core
{
    using BL.Compile.Interface;
    using BL.Compile.Interface.DataContract;

    /// <summary>
    /// Used to transfer parameter from data
    /// </summary>
    public class FieldHostParam
    {
        /// <summary>
        /// Gets or sets the host block.
        /// </summary>
        /// <value>The host block.</value>
        public ICPBlockType Block { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data host block is
        /// listEntry block
        /// </summary>
        /// <value><c>true</c> if this instance is listEntry block;
        /// otherwise, <c>false</c>.</value>
        public bool IsListEntry { get; set; }

    }
}
