// Stand-in for the outside library's OpenSSL.X509.X509Chain: the trusted CA certificates, read from PEM text.
// Verify checks a peer certificate against them with System.Security.Cryptography.X509Certificates.X509Chain and
// answers in the OpenSSL verify codes that the validation handlers take.
using System;
using System.Collections.Generic;
using System.Linq;
using Bcl = System.Security.Cryptography.X509Certificates;

namespace OpenSSL.X509
{
    public class X509Chain : List<X509Certificate>
    {
        private const string PemBegin = "-----BEGIN CERTIFICATE-----";
        private const string PemEnd = "-----END CERTIFICATE-----";

        public X509Chain(string pem)
        {
            int start = pem.IndexOf(PemBegin, StringComparison.Ordinal);
            while (start >= 0)
            {
                int end = pem.IndexOf(PemEnd, start, StringComparison.Ordinal);
                string body = pem.Substring(start + PemBegin.Length, end - start - PemBegin.Length);
                Add(new X509Certificate(new Bcl.X509Certificate2(Convert.FromBase64String(body))));
                start = pem.IndexOf(PemBegin, end, StringComparison.Ordinal);
            }
        }

        internal static VerifyResult Verify(Bcl.X509Certificate2 peer, X509Chain trusted)
        {
            bool selfSigned = peer.SubjectName.Name == peer.IssuerName.Name;
            if (trusted == null || trusted.Count == 0)
            {
                return selfSigned ? VerifyResult.X509_V_ERR_DEPTH_ZERO_SELF_SIGNED_CERT : VerifyResult.X509_V_ERR_UNABLE_TO_GET_ISSUER_CERT_LOCALLY;
            }

            using (var chain = new Bcl.X509Chain())
            {
                // Revocation is never consulted in this check, so none of the CRL codes of
                // VerifyResult ever come from it.
                chain.ChainPolicy.RevocationMode = Bcl.X509RevocationMode.NoCheck;
                chain.ChainPolicy.VerificationFlags = Bcl.X509VerificationFlags.AllowUnknownCertificateAuthority;
                foreach (X509Certificate ca in trusted)
                {
                    chain.ChainPolicy.ExtraStore.Add(ca.Certificate);
                }
                chain.Build(peer);

                Bcl.X509Certificate2 top = chain.ChainElements[chain.ChainElements.Count - 1].Certificate;
                if (!trusted.Any(ca => ca.Certificate.RawData.SequenceEqual(top.RawData)))
                {
                    if (chain.ChainElements.Count == 1 && selfSigned)
                        return VerifyResult.X509_V_ERR_DEPTH_ZERO_SELF_SIGNED_CERT;
                    if (top.SubjectName.Name == top.IssuerName.Name)
                        return VerifyResult.X509_V_ERR_SELF_SIGNED_CERT_IN_CHAIN;
                    return VerifyResult.X509_V_ERR_UNABLE_TO_GET_ISSUER_CERT_LOCALLY;
                }

                foreach (Bcl.X509ChainElement element in chain.ChainElements)
                {
                    foreach (Bcl.X509ChainStatus status in element.ChainElementStatus)
                    {
                        if (status.Status == Bcl.X509ChainStatusFlags.NoError || status.Status == Bcl.X509ChainStatusFlags.UntrustedRoot)
                            continue;
                        if (status.Status == Bcl.X509ChainStatusFlags.NotTimeValid)
                            return element.Certificate.NotBefore > DateTime.Now ? VerifyResult.X509_V_ERR_CERT_NOT_YET_VALID : VerifyResult.X509_V_ERR_CERT_HAS_EXPIRED;
                        // Every other chain status, a bad signature for one, becomes
                        // X509_V_ERR_CERT_UNTRUSTED, where OpenSSL would report a code for that
                        // particular cause.
                        return VerifyResult.X509_V_ERR_CERT_UNTRUSTED;
                    }
                }
                return VerifyResult.X509_V_OK;
            }
        }
    }
}
