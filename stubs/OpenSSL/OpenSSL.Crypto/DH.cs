// Stand-in for the outside library's OpenSSL.Crypto.DH: Diffie-Hellman parameters for the server side of TLS.
// The BCL's SslStream takes no DH parameters (the platform picks the key exchange), so they are read and kept
// but have no effect on the handshake.
using System.Text;
using OpenSSL.Core;

namespace OpenSSL.Crypto
{
    public class DH
    {
        private readonly string parametersPem;

        private DH(string pem)
        {
            parametersPem = pem;
        }

        public static DH FromParametersPEM(BIO bio)
        {
            return new DH(Encoding.ASCII.GetString(bio.Data));
        }
    }
}
