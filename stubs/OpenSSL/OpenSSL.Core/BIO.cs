// Stand-in for the outside library's OpenSSL.Core.BIO: a memory buffer that certificates and parameters are read from.
namespace OpenSSL.Core
{
    public class BIO
    {
        internal byte[] Data { get; private set; }

        public BIO(byte[] buf)
        {
            Data = buf;
        }
    }
}
