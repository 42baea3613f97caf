// Stand-in for the outside library's OpenSSL.X509.X509List: the local certificates offered in a handshake.
using System.Collections.Generic;

namespace OpenSSL.X509
{
    public class X509List : List<X509Certificate>
    {
    }
}
