/*
 * Records which constraint methods run on which nodes between a start call and a stop call,
 * through one shared instance exposed by ConsACCSingleTon; each entry pairs a node's FullRelPath
 * with the method name.
 */
using System.Collections.Generic;

using BL.Core.Interface;
namespace BL.Core
{
    public static class ConsACCSingleTon
    {
        private readonly static ConsACC factory = new ConsACC();
        public static ConsACC Factory
        {
            get { return factory; }
        }
    }

    public class ConsACC
    {
        private IList<string[]> accConsLog = new List<string[]>();
        private bool logConsAcc;

        public void ConsAccStart()
        { 
            this.logConsAcc = true;
            accConsLog.Clear();
            accConsLog = new List<string[]>();
        }

        /// <summary>
        /// Does nothing unless ConsAccStart has run and ConsAccStopAndRetrieveLastLog has not run
        /// since.
        /// </summary>
        internal void LogConsACC(INode node, ConsMethodInfo consMethod)
        {
            if (!logConsAcc)
            {
                return;
            }
            accConsLog.Add(BuildConsName(node, consMethod));
        }

        public IList<string[]> ConsAccStopAndRetrieveLastLog()
        {
            this.logConsAcc = false;
            // The caller gets its own list, so a later ConsAccStart clearing the log does not
            // empty it.
            return new List<string[]>(accConsLog);
        }

        private string[] BuildConsName(INode sourceNode, ConsMethodInfo method)
        {
            return new string[] { sourceNode.FullRelPath, method.MethodName };
        }
    }
}
