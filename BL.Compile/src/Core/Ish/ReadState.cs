using System.IO;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Utility;
using BL.Compile.Interface;


namespace BL.Compile.Core.Ish
{
    /// <summary>
    /// Specifies read state of stream.
    /// </summary>    
    public enum ReadState
    {
        /// <summary>
        /// Stream is in initial state.
        /// </summary>
        Initial,

        /// <summary>
        /// Stream is in interactive state.
        /// </summary>
        Interactive,

        /// <summary>
        /// Stream is in error state.
        /// </summary>
        Error,

        /// <summary>
        /// Stream is in end of stream state.
        /// </summary>
        EndOfStream,

        /// <summary>
        /// Stream is in closed state.
        /// </summary>
        Closed
    }
}
