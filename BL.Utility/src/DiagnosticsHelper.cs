using System.Diagnostics;

namespace BL.Utility
{
    /// <summary>
    /// Diagnostic text for the logs.
    /// </summary>
    public static class DiagnosticsHelper
    {
        /// <summary>
        /// The call stack of the caller, one frame a line.
        /// </summary>
        public static string OutputCallStack()
        {
            return new StackTrace(1, true).ToString();
        }
    }
}
