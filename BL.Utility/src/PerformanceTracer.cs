using System.Diagnostics;
using System.Globalization;

namespace BL.Utility
{
    /// <summary>
    /// Times one run of a named piece of work and writes the time to the "Performance_Logger" log.
    /// </summary>
    public class PerformanceTracer
    {
        private readonly string name;

        private readonly Stopwatch watch = new Stopwatch();

        public PerformanceTracer(string name)
        {
            this.name = name;
        }

        #region public method
        public void StartWatch()
        {
            watch.Restart();
        }

        /// <summary>
        /// Stops the watch and logs the time since StartWatch.
        /// </summary>
        public void StopWatch()
        {
            watch.Stop();
            LogManager.GetLogger("Performance_Logger").Debug(string.Format(CultureInfo.InvariantCulture, "{0}: {1} ms", name, watch.ElapsedMilliseconds));
        }
        #endregion
    }
}
