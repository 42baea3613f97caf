using System;
using System.Runtime.Serialization;

namespace IACustomException
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public sealed class IAErrorCodeAttributes : Attribute
	{

		public IAErrorCodeAttributes()
		{
			Retriable = false;
		}
		public IAErrorCodeAttributes(bool retriable)
		{
			Retriable = retriable;
		}
		/// <summary>
		/// Checks whether the error is Retriable
		/// </summary>
		public bool Retriable
		{
			get;
			set;
		}
	}

	[DataContract]
	public enum IACommonErrorCode : int
	{
		[EnumMember]
		/// <summary>
		/// Generic Error
		/// </summary>
		GenericError = 1,
        


		/// <summary>
		/// Exceptions in Session and Subscription Layer
		/// </summary>

		#region Exceptions in SessionLayer
		#region SslExceptions
		/// <summary>
		/// Session Layer - Unknown error in SSl layer.
		/// [No: 1050]
		/// </summary>
		[EnumMember]
		SSL_Unknown = 1050,

		/// <summary>
		/// Session Layer - Invalid IP Address 
		/// [No: 1051]
		/// </summary>
		[EnumMember]
		SSL_InvalidIP,

		[EnumMember]
		SSL_InvalidSubscriptionType,

		/// <summary>
		/// Session Layer - Unhandled exception .
		/// [No: 1053]
		/// </summary>
		[EnumMember]
		SSL_UnhandledLinkMgrException,

		/// <summary>
		/// Session Layer - Listener Thread Failed
		/// [No: 1054]
		/// </summary>
		[EnumMember]
		SSL_ListenerThreadFailed,

		/// <summary>
		/// Session Layer - internal error during running the client side TSL.
		/// [No: 1055]
		/// </summary>
		[EnumMember]
		SSL_TLSClientInternalFailure,

		/// <summary>
		/// Session Layer - Server side TLS thread failed.
		/// [No: 1056]
		/// </summary>
		[EnumMember]
		SSL_TLSServerThreadFailed,

		/// <summary>
		/// Session Layer - internal error during running the server side TSL.
		/// [No: 1057]
		/// </summary>
		[EnumMember]
		SSL_TLSServerInternalfailure,

		/// <summary>
		/// Session Layer - UDP Client Connection or Server socket port is out of range.
		/// [No: 1058]
		/// </summary>
		[EnumMember]
		SSL_UDPPortOutOfRange,

		/// <summary>
		/// Session Layer - TCP Client Connection or Server socket port is out of range.
		/// [No: 1059]
		/// </summary>
		[EnumMember]
		SSL_TCPPortOutOfRange,

		/// <summary>
		/// Session Layer - could not be parsed because of missing parameter or non matching syntax.
		/// [No: 1060]
		/// </summary>
		[EnumMember]
		SSL_MessageCouldNotBeParsed,

		/// <summary>
		/// Session Layer - Invalid message, no header is found at the beginning of the message, or message too short.
		/// [No: 1061]
		/// </summary>
		[EnumMember]
		SSL_MessageInvalidFormat,


		/// <summary>
		/// Session Layer - Incomplete notification, since there is no payload or port information.
		/// [No: 1062]
		/// </summary>
		[EnumMember]
		SSL_IncompleteNotify,


		/// <summary>
		/// Session Layer - Parameters like Handle , Event or port are not in the range 
		/// [No: 1063]
		/// </summary>
		[EnumMember]
		SSL_NotiyfyParametersOutOfRange,

        /// <summary>
        /// SSL Session layer - Native error/system level
        /// [No: 1064]
        /// </summary>
        [EnumMember]
        SSL_NativeError,
        #endregion

        #region LinkException

        /// <summary>
        /// Link - unable to open UDP socket as port is already taken.
        /// [No: 1065]
        /// </summary>
        [EnumMember]
		SSL_LE_UnableToOpenSocket,

		/// <summary>
		/// Link - UPP Argument exception
		/// [No: 1066]
		/// </summary>
		[EnumMember]
		SSL_LE_UDPArgumentException,

		/// <summary>
		/// Link - Server under Test is not responding, closing the Link.
		/// [No: 1067]
		/// </summary>
		[EnumMember]
		SSL_LE_PNServerNotResponding,

		/// <summary>
		/// Link - TCP or UDP conncection to PN server is lost.
		/// [No: 1068]
		/// </summary>
		[EnumMember]
		SSL_LE_Disconnected,

		/// <summary>
		/// Link - Shuting down of the active link, due to missed confirmation of the disconnecting
		/// request by the PN server.
		/// [No: 1069]
		/// </summary>
		[EnumMember]
		SSL_LE_LinkShutdownFail,


		#endregion


		#region Protocol mapping layer
		/// <summary>
		/// Protocol Layer - TLS Protocol failed
		/// [No: 1070]
		/// </summary>
		[EnumMember]
		SSL_PE_TLSProtocolFailed,


		/// <summary>
		/// Protocol Layer -  Sending UDP data failed after 3 consecutive retries.
		/// [No: 1071]
		/// </summary>
		[EnumMember]
		SSL_PE_UDPDataSendFail,


		/// <summary>
		/// Protocol Layer -  More than two error responses to notification requests.
		/// [No: 1072]
		/// </summary>
		[EnumMember]
		SSL_PE_UDPPackageError,
        

        /// <summary>
		/// Protocol Layer -  Timeout waiting for notification response by third party.
		/// [No: 1073] 
		/// </summary>
		[EnumMember]
		SSL_PE_PackageTimeout,

		
		/// <summary>
		/// Protocol Layer -  TLS :  Mutual authentication failed. An error occurred trying to send a message 
		/// that would identify the client to the server.
		/// [No: 1074]
		/// </summary>
		[EnumMember]
		SSL_PE_MutualAuthenticationFail,


		/// <summary>
		/// Protocol Layer -  SSL Package Exception
		/// An error occurred trying to negotiate the cipher strength.
		/// [No: 1075]
		/// </summary>
		[EnumMember]
		SSL_PE_CipherStrengthFail,


		/// <summary>
		/// Protocol Layer -  An error occurred trying to negotiate the cipher attributes.
		/// [No: 1076]
		/// </summary>
		[EnumMember]
		SSL_PE_AESCipherFail,


		/// <summary>
		/// Protocol Layer -  Received an out of sequence TLS handshake message
		/// An error occured trying to negotiate the cipher attributes.
		/// [No: 1077]
		/// </summary>
		[EnumMember]
		SSL_PE_InvalidHandshakeSequence,


		/// <summary>
		/// Protocol Layer -  Connection terminated by the server.
		/// A fatal alert alert was received in order to terminate the connection.
		/// [No: 1078]
		/// </summary>
		[EnumMember]
		SSL_PE_ConnectionTerminatedByServer,

		/// <summary>
		/// Protocol Layer -  Connection terminated by the client.
		/// A fatal alert alert was received in order to terminate the connection.
		/// [No: 1079]
		/// </summary>
		[EnumMember]
		SSL_PE_ConnectionTerminatedByClient,


		/// <summary>
		/// Client Certificates Validations
		/// </summary>
		[EnumMember]
		SSL_CE_CertificateExpired,
        /// <summary>
        /// Certificate is not yet active TC_DateTimeFuture
        /// </summary>
		[EnumMember]
		SSL_CE_CertificateNotYetActive, 
        /// <summary>
        /// Protocol Layer -  ASN.1 Certificate.CertificateRevocation
        /// [No: 1082] – Certificate is revoked – TC_Revoked
        /// </summary>
		[EnumMember]
		SSL_CE_CertificateRevoked,
        /// <summary>
        /// Protocol Layer -  ASN.1 Certificate.CertificateSignature – Signature algorithm is incorrect
        /// [No: 1083]
        /// </summary>
		[EnumMember]
		SSL_CE_EncryptionFailed,
        /// <summary>
        /// Protocol Layer -  Asn.1 Certificate Request
        /// [1084]
        /// </summary>
		[EnumMember]
		SSL_CE_ClientCertificateRequestDenied,
        /// <summary>
        /// Protocol Layer -  Asn.1 Certificate Validation
        /// message may have invalid phrase
        /// </summary>
		[EnumMember]
		SSL_CE_InvalidPhrase,
        /// <summary>
        /// Server could not be determined with any public KEy
        /// </summary>
		[EnumMember]
		SSL_CE_PublicKeyError,
        /// <summary>
        /// Certificate is not yet signed
        /// </summary>
		[EnumMember]
        SSL_CE_CertificateNotSigned,
        /// <summary>
        /// DF Parameters-a required parameter in the pre_master_secret packet
        /// </summary>
        [EnumMember]
        SSL_CE_DHNotFound,
        /// <summary>
        /// Private key of the server could not be verified
        /// </summary>
		[EnumMember]
		SSL_CE_PrivateKeyGenError,

		#endregion
		#endregion

		#region SSLMangrComp names of the codes above
		/// <summary>
		/// TLS listener failed; the watcher raises it as [No: 1069]
		/// </summary>
		Ssl_SSLListenerError = SSL_LE_LinkShutdownFail,

		/// <summary>
		/// TLS connection not established or wrong protocol; the worker raises it as [No: 1070]
		/// </summary>
		Ssl_SSLConnectionNotEstablished = SSL_PE_TLSProtocolFailed,

		/// <summary>
		/// Peer not mutually authenticated; the worker raises it as [No: 1074]
		/// </summary>
		Ssl_MutuallyAuthenticatationError = SSL_PE_MutualAuthenticationFail,

		/// <summary>
		/// Cipher strength below 256 bits; the worker raises it as [No: 1075]
		/// </summary>
		Ssl_SSLUnsupportedCipherSuite = SSL_PE_CipherStrengthFail,

		/// <summary>
		/// Peer certificate expired; the watcher raises it as [No: 1080]
		/// </summary>
		Ssl_CertSignatureFailure = SSL_CE_CertificateExpired,

		/// <summary>
		/// Peer certificate not yet valid; the watcher raises it as [No: 1081]
		/// </summary>
		Ssl_UnableToDecryptCertSigantures = SSL_CE_CertificateNotYetActive,

		/// <summary>
		/// Self-signed peer certificate not among the CAs; the watcher raises it as [No: 1087]
		/// </summary>
		Ssl_UnableToGetCertIssue = SSL_CE_CertificateNotSigned,
		#endregion

		#region SSLMangrComp link and TLS client errors
		/// <summary>
		/// Invalid IP address of the PN server.
		/// [No: 1090]
		/// </summary>
		[EnumMember]
		IA_NW_INVALID_IP_ADDRESS = 1090,

		/// <summary>
		/// Socket failure while sending to the PN server.
		/// [No: 1091]
		/// </summary>
		[EnumMember]
		IA_NW_SOCKET_FAILURE,

		/// <summary>
		/// Subscription with the PN server failed.
		/// [No: 1092]
		/// </summary>
		[EnumMember]
		IA_PN_SUBSCRIPTION_FAILED,

		/// <summary>
		/// Write on a TLS client that is not connected.
		/// [No: 1093]
		/// </summary>
		[EnumMember]
		MessageWriteException,

		/// <summary>
		/// Write on the TLS client of the watcher failed.
		/// [No: 1094]
		/// </summary>
		[EnumMember]
		TLSMessageWriteException,

		/// <summary>
		/// TLS client: the connection is not mutually authenticated.
		/// [No: 1095]
		/// </summary>
		[EnumMember]
		TLSDualModeNotUsedException,

		/// <summary>
		/// TLS client: TLS 1.2 was not negotiated.
		/// [No: 1096]
		/// </summary>
		[EnumMember]
		TLS1NotEnabledException,

		/// <summary>
		/// TLS client: the cipher strength is below 256 bits.
		/// [No: 1097]
		/// </summary>
		[EnumMember]
		TLS256BitNotEnabledException,

		/// <summary>
		/// TLS client: the cipher is not AES-256.
		/// [No: 1098]
		/// </summary>
		[EnumMember]
		TLSAESNotEnabledException,

		/// <summary>
		/// TLS client: the server certificate is not yet valid.
		/// [No: 1099]
		/// </summary>
		[EnumMember]
		TLSCertificateVerificationException1,

		/// <summary>
		/// TLS client: the server certificate has expired.
		/// [No: 1100]
		/// </summary>
		[EnumMember]
		TLSCertificateVerificationException2,

		/// <summary>
		/// TLS client: the self-signed server certificate is not among the CAs.
		/// [No: 1101]
		/// </summary>
		[EnumMember]
		TLSCertificateVerificationException3,

		/// <summary>
		/// TLS client: the connection failed.
		/// [No: 1102]
		/// </summary>
		[EnumMember]
		TLSConnectionGenericException,

		/// <summary>
		/// UDP: invalid argument (address or port).
		/// [No: 1103]
		/// </summary>
		[EnumMember]
		Udp_ArgumentError,

		/// <summary>
		/// UDP: socket error.
		/// [No: 1104]
		/// </summary>
		[EnumMember]
		Udp_SocketError,

		/// <summary>
		/// UDP: sending failed.
		/// [No: 1105]
		/// </summary>
		[EnumMember]
		Udp_ErrorWriteData,

		/// <summary>
		/// UDP: a received packet could not be handled.
		/// [No: 1106]
		/// </summary>
		[EnumMember]
		Udp_PacketInvalid,

		/// <summary>
		/// UDP: no answer within the timeout.
		/// [No: 1107]
		/// </summary>
		[EnumMember]
		Udp_TimeoutError,
		#endregion
	}
}
