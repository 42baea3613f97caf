// Stand-in for the outside library's OpenSSL.SslStream: a TLS stream over a socket stream, client or server side,
// with the peer certificate checked against the given CA chain. The handshake and the record layer are
// System.Net.Security.SslStream's. What the BCL does not let a caller choose, the cipher list (SetCipherList),
// the strength class (SslStrength) and the DH parameters, is accepted and has no effect: the platform picks them.
// Under Mono the BCL stream does not report the negotiated cipher, so it is read from Mono's own TLS API.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using OpenSSL.Crypto;
using OpenSSL.X509;
using Bcl = System.Security.Cryptography.X509Certificates;
using BclSecurity = System.Net.Security;
using BclAuthentication = System.Security.Authentication;

namespace OpenSSL
{
    public enum SslProtocols
    {
        None = 0,
        Tls = 1,
        Tls12 = 2
    }

    public enum SslStrength
    {
        High = 4,
        All = 7
    }

    public enum CipherAlgorithmType
    {
        None = 0,
        // AES with a 256-bit key (the BCL does not tell the block mode)
        Aes256Ctr = 1
    }

    public delegate bool RemoteCertificateValidationHandler(object sender, X509Certificate cert, X509Chain chain, int depth, VerifyResult result);

    public delegate X509Certificate LocalCertificateSelectionHandler(object sender, string targetHost, X509List localCerts, X509Certificate remoteCert, string[] acceptableIssuers);

    public class SslStream
    {
        private readonly BclSecurity.SslStream stream;
        private readonly RemoteCertificateValidationHandler remoteValidation;
        private readonly LocalCertificateSelectionHandler localSelection;
        private X509Chain trustedCertificates;
        private X509List localCertificates = new X509List();
        private X509Certificate serverCertificate;
        private string cipherList;

        public SslStream(Stream stream, bool ownStream, RemoteCertificateValidationHandler remoteCertificateValidationHandler, LocalCertificateSelectionHandler localCertificateSelectionHandler)
        {
            remoteValidation = remoteCertificateValidationHandler;
            localSelection = localCertificateSelectionHandler;
            this.stream = new BclSecurity.SslStream(stream, !ownStream, ValidateRemote, SelectLocal);
        }

        public void SetCipherList(string list)
        {
            cipherList = list;
        }

        public void AuthenticateAsClient(string targetHost, X509List certificates, X509Chain caCertificates, SslProtocols enabledSslProtocols, SslStrength sslStrength, bool checkCertificateRevocation)
        {
            localCertificates = certificates ?? new X509List();
            trustedCertificates = caCertificates;
            var offered = new Bcl.X509CertificateCollection(localCertificates.Select(c => (Bcl.X509Certificate)c.Certificate).ToArray());
            stream.AuthenticateAsClient(targetHost, offered, ToBcl(enabledSslProtocols), checkCertificateRevocation);
        }

        public void AuthenticateAsServer(X509Certificate serverCertificate, bool clientCertificateRequired, X509Chain caCertificates, SslProtocols enabledSslProtocols, SslStrength sslStrength, bool checkCertificateRevocation, DH dh)
        {
            trustedCertificates = caCertificates;
            this.serverCertificate = serverCertificate;
            stream.AuthenticateAsServer(serverCertificate.Certificate, clientCertificateRequired, ToBcl(enabledSslProtocols), checkCertificateRevocation);
        }

        public bool IsMutuallyAuthenticated
        {
            get { return stream.IsMutuallyAuthenticated; }
        }

        public SslProtocols SslProtocol
        {
            get
            {
                switch (stream.SslProtocol)
                {
                    case BclAuthentication.SslProtocols.Tls: return SslProtocols.Tls;
                    case BclAuthentication.SslProtocols.Tls12: return SslProtocols.Tls12;
                    default: return SslProtocols.None;
                }
            }
        }

        public int CipherStrength
        {
            get
            {
                Match aes = Regex.Match(NegotiatedSuite() ?? string.Empty, "_AES_(\\d+)_");
                return aes.Success ? int.Parse(aes.Groups[1].Value) : stream.CipherStrength;
            }
        }

        public CipherAlgorithmType CipherAlgorithm
        {
            get
            {
                string suite = NegotiatedSuite();
                bool aes256 = suite != null ? suite.Contains("_AES_256_") : stream.CipherAlgorithm == BclAuthentication.CipherAlgorithmType.Aes256;
                return aes256 ? CipherAlgorithmType.Aes256Ctr : CipherAlgorithmType.None;
            }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            return stream.Read(buffer, offset, count);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            stream.Write(buffer, offset, count);
        }

        public void Close()
        {
            stream.Close();
        }

        private bool ValidateRemote(object sender, Bcl.X509Certificate certificate, Bcl.X509Chain chain, BclSecurity.SslPolicyErrors errors)
        {
            // no peer certificate, nothing to verify: the callers check IsMutuallyAuthenticated
            if (certificate == null)
                return true;
            var peer = new Bcl.X509Certificate2(certificate);
            VerifyResult result = X509Chain.Verify(peer, trustedCertificates);
            if (remoteValidation == null)
                return result == VerifyResult.X509_V_OK;
            return remoteValidation(this, new X509Certificate(peer), trustedCertificates, 0, result);
        }

        private Bcl.X509Certificate SelectLocal(object sender, string targetHost, Bcl.X509CertificateCollection offered, Bcl.X509Certificate remoteCertificate, string[] acceptableIssuers)
        {
            // the BCL asks for the server's own certificate too: the selection handler is for the client side only
            if (serverCertificate != null)
                return serverCertificate.Certificate;
            if (localSelection == null)
                return offered.Count > 0 ? offered[0] : null;
            X509Certificate remote = remoteCertificate == null ? null : new X509Certificate(new Bcl.X509Certificate2(remoteCertificate));
            X509Certificate selected = localSelection(this, targetHost, localCertificates, remote, acceptableIssuers ?? new string[0]);
            return selected == null ? null : selected.Certificate;
        }

        private static BclAuthentication.SslProtocols ToBcl(SslProtocols protocols)
        {
            return protocols == SslProtocols.Tls12 ? BclAuthentication.SslProtocols.Tls12 : BclAuthentication.SslProtocols.Tls;
        }

        // Name of the negotiated cipher suite from Mono's TLS API, null where that API is missing (.NET Framework)
        private string NegotiatedSuite()
        {
            Type factory = Type.GetType("Mono.Security.Interface.MonoTlsProviderFactory, Mono.Security");
            Type monoStream = Type.GetType("Mono.Security.Interface.IMonoSslStream, Mono.Security");
            if (factory == null || monoStream == null)
                return null;
            object mono = factory.GetMethod("GetMonoSslStream", new[] { typeof(BclSecurity.SslStream) }).Invoke(null, new object[] { stream });
            object info = mono == null ? null : monoStream.GetMethod("GetConnectionInfo").Invoke(mono, null);
            object suite = info == null ? null : info.GetType().GetProperty("CipherSuiteCode").GetValue(info, null);
            return suite == null ? null : suite.ToString();
        }
    }
}
