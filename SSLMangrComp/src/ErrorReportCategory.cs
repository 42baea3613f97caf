namespace SSLMangrComp
{
    // Category of an ErrorReport raised by the connection layer, in the numbering of ErrorCategory
    public enum ErrorReportCategory
    {
        General = ErrorCategory.InternalError,
        Network = ErrorCategory.LinkEstablishmentError,
        Security = ErrorCategory.CertificateError
    }
}
