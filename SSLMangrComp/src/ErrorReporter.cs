using System;

namespace SSLMangrComp
{
    /// <summary>
    /// This Class records the errors encountered.
    /// It is designed as a Singleton. See Design Patterns: Elements of Reusable Object-Oriented Software,
    /// by the "Gang of Four" for a complete definition of Singleton.
    /// </summary>
    public sealed class ErrorReporter
    {
        #region Private
        /// <summary>
        /// ErrorReport Structure
        /// @see   ErrorReport
        /// </summary>
        private ErrorReport m_ErrorReport;

        private ReportOnError_CallBack ERcb;  //Callback delegate to send errors outside

        /// <summary>
        /// Hidden constructor.
        /// Kept private so that the derived classes doesn't initialize it
        /// Since this is a singelton class,to get the Error Report object, use the Instance property
        /// @see Instance
        /// </summary>
        private ErrorReporter()
        {
            ResetErrorReport();
        }
        #endregion

        /// <summary>
        /// @remarks
        /// Property for instance.
        /// One property defined for this class should be used in order to instantiate the class
        /// @return Instance
        /// </summary>
        public static ErrorReporter Instance
        {
            get
            {
                return ERInstance;
            }
        }

        #region Public Members
        /// <summary>
        /// @remarks
        /// Sets the report category
        /// </summary>
        public void SetErrorReportCategory(ErrorCategory ec)
        {
            m_ErrorReport.ErrCat = (UInt32)ec;
        }

        /// <summary>
        /// @remarks
        /// Sets the report ID
        /// </summary>
        public void SetErrorReportId(ErrorID ei)
        {
            m_ErrorReport.ErrorID = (UInt32)ei;
        }

        /// <summary>
        /// @remarks
        /// Sets the error report structure values to NoErorr and NoError category
        /// This function has been added to ensure the error message is cleared
        /// before submitting a new request.
        /// </summary>
        public void ResetErrorReport()
        {
            m_ErrorReport.ErrCat = (UInt32)ErrorCategory.NoError;
            m_ErrorReport.ErrorID = (UInt32)ErrorID.NoError;
        }

        /// <summary>
        /// @remarks
        /// Returns the error report category
        /// </summary>
        public UInt32 ReportCategory
        {
            get
            {
                return m_ErrorReport.ErrCat;
            }
        }

        /// <summary>
        /// @remarks
        /// Returns the error report ID
        /// </summary>
        public UInt32 ReportId
        {
            get
            {
                return m_ErrorReport.ErrorID;
            }
        }

        /// <summary>
        /// @remarks
        /// Stores the given callback and sends the report of error to it when an error is set
        /// </summary>
        public void SendReportOnError(ReportOnError_CallBack Rcb)
        {
            if (Rcb != null)
            {
                ERcb = Rcb;
            }

            if (m_ErrorReport.ErrorID != (UInt32)ErrorID.NoError)
            {
                CallErrorRepCallback(ref m_ErrorReport);
            }
        }

        /// <summary>
        /// @remarks
        /// Callback to report Error Report.
        /// </summary>
        public void CallErrorRepCallback(ref ErrorReport ErrorRep)
        {
            if (ERcb != null)
            {
                ERcb(ref ErrorRep);
            }
        }

        #endregion Public Members

        private static readonly ErrorReporter ERInstance = new ErrorReporter();
    }
}
