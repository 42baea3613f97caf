/*
 * Defines the error codes exposed to COM callers and the struct that carries one of them in a
 * report. Apart from NoError, codes sit in hundred-blocks from 1xx to 5xx: general, parsing and
 * file errors, then socket and link errors, then protocol and transport errors, then certificate
 * and key errors, then argument, socket-exception and subscription failures.
 */
using System.Runtime.InteropServices;

namespace SSLMangrComp
{
    [ComVisible(true)]
    public enum ErrorID
    {
        /// <summary>
        /// Zero is the only code outside the hundred-blocks, and it is also the default value of
        /// any ErrorID variable.
        /// </summary>
        NoError = 0,

        Unknown = 101,
        InvalidIP = 102,
        InvalidSubscriptionType = 103,
        UnhandledLinkMgrException = 104,
        ListenerThreadFailed = 105,
        TLSClientInternalFailure = 106,
        TLSServerThreadFailed = 107,
        TLSServerInternalfailure = 108,
        UDPPortOutOfRange = 109,
        TCPPortOutOfRange = 110,
        MessageCouldNotBeParsed = 111,
        MessageInvalidFormat = 112,
        IncompleteNotify = 113,
        NotiyfyParametersOutOfRange = 114,
        NativeError = 115,
        CouldNotOpenFile = 116,
        InvalidPathString = 117,

        UnableToOpenSocket = 201,
        UDPArgumentException = 202,
        PNServerNotResponding = 203,
        Disconnected = 204,
        LinkShutdownFail =205,

        TLSProtocolFailed = 301,
        UDPDataSendFail = 302,
        UDPPackageError = 303,
        PackageTimeout = 304,
        MutualAuthenticationFail = 305,
        CipherStrengthFail = 306,
        AESCipherFail = 307,
        InvalidHandshakeSequence = 308,
        ConnectionTerminatedByServer = 309,
        ConnectionTerminatedByClient = 310,


        CertificateExpired = 401,
        CertificateNotYetActive = 402,
        CertificateRevoked = 403,
        EncryptionFailed = 404,
        ClientCertificateRequestDenied = 405,
        InvalidPhrase = 406,
        PublicKeyError = 407,
        CertificateNotSigned = 408,
        DHNotFound = 409,
        PrivateKeyGenError = 410,

        ArgumentException = 501,
        SocketException = 502,
        General_SubscribeFailure = 503,
        ConnMgr_Prepare_Failure = 504,
        ConnMgr_Subscribe_Failure = 505,
        ConnMgr_Subscripe_Timeout = 506
    }

    [ComVisible(true)]
    public struct ErrorReport
    {
        public uint ErrCat;
        /// <summary>
        /// Stored as uint rather than as the enum, so an ErrorID is cast when placed here;
        /// PackageTimeout, for example, is stored as 304.
        /// </summary>
        public uint ErrorID;
    };
}
