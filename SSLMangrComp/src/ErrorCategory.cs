/*
 * COM-visible integer error categories spaced in hundreds, from NoError at 0 up to Interface at
 * 500.
 */
using System.Runtime.Serialization.Json;
using System.Runtime.InteropServices;

namespace SSLMangrComp
{
    [ComVisible(true)]
    public enum ErrorCategory:int
    {
        NoError = 0,
        InternalError = 100,
        LinkEstablishmentError =200,
        ProtocolError =300,
        CertificateError = 400,
        Interface = 500
    }
}
