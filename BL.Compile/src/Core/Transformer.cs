namespace BL.Compile.Core
{
    using BL.Compile.Core.Interface;
    using BL.Compile.Interface;
    
    /// <summary>
    /// Defines a transformer that performs package and unpackage operations
    /// for all items of a codeplug.
    /// </summary>
    public class Transformer
    {
        #region fields
        
        /// <summary>
        /// Holds the byte order.
        /// </summary>
        protected bool isBigEndian = true;

        /// <summary>
        /// Holds the calculate checksum flag.
        /// </summary>
        protected bool validateChecksum = true;

        /// <summary>
        /// Holds the current context, she is the information publisher
        /// </summary>
        protected IContextHelper contextHelper;

        #endregion
    }
}
