using System;
using System.Collections.Generic;

namespace BL.Utility
{
    /// <summary>
    /// Keeps in memory the errors the BL loggers write, until they are retrieved
    /// </summary>
    public class MemoryErrorLog
    {
        private static readonly MemoryErrorLog instance = new MemoryErrorLog();
        private readonly List<string> errors = new List<string>();

        public static MemoryErrorLog Instance
        {
            get { return instance; }
        }

        internal void Add(string error)
        {
            lock (errors)
            {
                errors.Add(error);
            }
        }

        /// <summary>
        /// The errors written since the last call, one a line
        /// </summary>
        public string RetrieveErrorMessage()
        {
            lock (errors)
            {
                string text = string.Join(Environment.NewLine, errors);
                errors.Clear();
                return text;
            }
        }
    }
}
