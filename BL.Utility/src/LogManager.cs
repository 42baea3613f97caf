using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;

namespace BL.Utility
{
    /// <summary>
    /// Hands out the named loggers of the BL ("Core_Logger", "Exception_Logger", ...).
    /// </summary>
    public static class LogManager
    {
        private static readonly ConcurrentDictionary<string, Logger> loggers = new ConcurrentDictionary<string, Logger>();

        #region public method
        /// <summary>
        /// The logger of that name; one instance per name.
        /// </summary>
        public static Logger GetLogger(string name)
        {
            return loggers.GetOrAdd(name ?? string.Empty, n => new Logger(n));
        }
        #endregion
    }

    /// <summary>
    /// A named logger: each entry goes to the trace listeners as "time [level] name: text".
    /// </summary>
    public class Logger
    {
        internal Logger(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        #region public method
        public void Debug(string format, params object[] args)
        {
            Write("Debug", null, format, args);
        }

        public void Error(string format, params object[] args)
        {
            Write("Error", null, format, args);
        }

        public void Error(Exception exception, string format, params object[] args)
        {
            Write("Error", exception, format, args);
        }
        #endregion

        #region private method
        private void Write(string level, Exception exception, string format, object[] args)
        {
            string text = (args == null || args.Length == 0) ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            if (exception != null)
            {
                text += Environment.NewLine + exception;
            }

            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}",
                DateTime.Now, level, Name, text));
            if (level == "Error")
            {
                MemoryErrorLog.Instance.Add(Name + ": " + text);
            }
        }
        #endregion
    }
}
