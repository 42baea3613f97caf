// Stand-in for the outside library's OpenSSL.X509.X509Certificate: a certificate (with its private key when read
// from PKCS#12), held as a System.Security.Cryptography.X509Certificates.X509Certificate2.
using System;
using OpenSSL.Core;
using Bcl = System.Security.Cryptography.X509Certificates;

namespace OpenSSL.X509
{
    public class X509Certificate : IDisposable
    {
        internal Bcl.X509Certificate2 Certificate { get; private set; }

        internal X509Certificate(Bcl.X509Certificate2 certificate)
        {
            Certificate = certificate;
        }

        public static X509Certificate FromDER(BIO bio)
        {
            return new X509Certificate(new Bcl.X509Certificate2(bio.Data));
        }

        public static X509Certificate FromPKCS12(BIO bio, string password)
        {
            return new X509Certificate(new Bcl.X509Certificate2(bio.Data, password, Bcl.X509KeyStorageFlags.Exportable));
        }

        public string PEM
        {
            get
            {
                // The Base64 lines here are 76 characters long and split by CRLF, while OpenSSL's
                // PEM output uses 64-character lines.
                return "-----BEGIN CERTIFICATE-----\n"
                    + Convert.ToBase64String(Certificate.RawData, Base64FormattingOptions.InsertLineBreaks)
                    + "\n-----END CERTIFICATE-----\n";
            }
        }

        public X509Name Issuer
        {
            get { return new X509Name(Certificate.IssuerName); }
        }

        public void Dispose()
        {
            Certificate.Reset();
        }
    }
}
