using System.Collections.Generic;
using System.Diagnostics;
using BL.Core.Interface;
using BL.Core.Service;
using Client.Controller;

namespace ASTRO.RadioFeatures.TestCaseHelper
{
    /// <summary>
    /// Records what the user does to the host's document between InitRecord and EndRecord: the steps that the BL
    /// writes to its "Recording_Logger" while the document logs user input (one C# statement each, between
    /// &lt;Code&gt; and &lt;/Code&gt;), and the document as it was, to compare with as it is.
    /// </summary>
    public static class RecordingLog
    {
        #region private member
        private const string RecordingLogger = "Recording_Logger: ";
        private static readonly List<string> steps = new List<string>();
        private static StepListener listener;
        private static IBLDocument recordedDocument;
        private static DocumentBackUpResult backUp;
        #endregion

        #region public method
        public static void InitRecord()
        {
            EndRecord();
            IPureUIController host = PureUIControllerSingleTon.Instance;
            recordedDocument = host == null ? null : host.BLDocument;
            if (recordedDocument != null)
                backUp = DocumentFactorySingleTon.Factory.DoBackUpDocument(recordedDocument);

            listener = new StepListener();
            Trace.Listeners.Add(listener);
        }

        /// <summary>
        /// The steps recorded since InitRecord.
        /// </summary>
        public static IList<string> RecordedSteps
        {
            get { return steps.AsReadOnly(); }
        }

        /// <summary>
        /// What changed in the recorded document since InitRecord; empty when there was none.
        /// </summary>
        public static IList<CompareResult> GetCompareResult()
        {
            if (recordedDocument == null || backUp == null)
                return new List<CompareResult>();
            return DocumentFactorySingleTon.Factory.CmpDocumentWithBackUpData(recordedDocument, backUp);
        }

        public static void EndRecord()
        {
            if (listener != null)
                Trace.Listeners.Remove(listener);
            listener = null;
            if (backUp != null)
                backUp.Clear();
            backUp = null;
            recordedDocument = null;
        }
        #endregion

        #region private class
        private class StepListener : TraceListener
        {
            private string pending = string.Empty;

            public override void Write(string message)
            {
                pending += message;
            }

            public override void WriteLine(string message)
            {
                string line = pending + message;
                pending = string.Empty;
                int logger = line.IndexOf(RecordingLogger, System.StringComparison.Ordinal);
                if (logger < 0)
                    return;

                string step = line.Substring(logger + RecordingLogger.Length).Replace("<Code>", string.Empty).Replace("</Code>", string.Empty).Trim();
                if (step.Length > 0)
                    steps.Add(step);
            }
        }
        #endregion
    }
}
