using System.Collections.Generic;

namespace BL.Compile.Interface.DataContract
{
    /// <summary>
    /// Context shared across a BL Writer Call
    /// </summary>
    public class CPWriterContext
    {
        /// <summary>
        /// The IO providers, keyed by partition type.
        /// </summary>
        public Dictionary<PartitionType, IIOProvider> IOProviders { get; set; }
    }
}
