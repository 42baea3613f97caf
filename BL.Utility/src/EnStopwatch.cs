using System.Diagnostics;

namespace BL.Utility
{
    /// <summary>
    /// A stopwatch that keeps the time of its last Start-Stop run.
    /// </summary>
    public class EnStopwatch
    {
        private readonly Stopwatch watch = new Stopwatch();

        #region public method
        public void Start()
        {
            watch.Restart();
        }

        public void Stop()
        {
            watch.Stop();
            LastData = watch.ElapsedMilliseconds;
        }
        #endregion

        /// <summary>
        /// Milliseconds of the last run.
        /// </summary>
        public long LastData { get; private set; }
    }
}
