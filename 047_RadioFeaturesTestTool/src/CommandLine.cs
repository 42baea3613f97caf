// Stand-in for the command line cruncher runner of the host program: a cruncher job (version, read, write, create)
// talks to a radio, which is not rebuilt here. It loads the job's cruncher file, then refuses the radio step.
using System;
using System.IO;
using Pritatro.CommonCPS.Common.CommonUtility;
using Pritatro.CommonCPS.Server.EntityModel;

namespace RadioFeatures.TestTool
{
    public class CommandLine
    {
        #region private member
        private readonly string arguments;
        private readonly int timeoutSeconds;
        private readonly Action<string> output;
        #endregion

        public CommandLine(string arguments, int timeoutSeconds, Action<string> output)
        {
            this.arguments = arguments;
            this.timeoutSeconds = timeoutSeconds;
            this.output = output;
        }

        #region public method
        /// <summary>
        /// Runs the job on its cruncher file; wait: return only when the job is done.
        /// </summary>
        public void Do(CruncherWorkObject work, bool wait)
        {
            if (!File.Exists(work.filePath))
            {
                throw new FileNotFoundException("No cruncher file", work.filePath);
            }
            CruncherData cruncherData = ObjectSeralizeUtility.DeserializeFromFile<CruncherData>(work.filePath);
            if (output != null)
            {
                output(string.Format("{0} {1} {2}", work.cmdType, work.filePath, arguments));
            }
            throw new NotSupportedException(string.Format("The {0} job needs a radio (timeout {1} s): none is connected.", work.cmdType, timeoutSeconds));
        }
        #endregion
    }
}
