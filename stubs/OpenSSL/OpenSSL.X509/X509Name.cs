// Stand-in for the outside library's OpenSSL.X509.X509Name: a distinguished name, compared as
// System.Security.Cryptography.X509Certificates.X500DistinguishedName in its one-line form.
using System;
using System.Security.Cryptography.X509Certificates;

namespace OpenSSL.X509
{
    public class X509Name : IDisposable
    {
        private readonly string name;

        public X509Name(string str) : this(new X500DistinguishedName(str))
        {
        }

        internal X509Name(X500DistinguishedName distinguishedName)
        {
            name = distinguishedName.Name;
        }

        public int CompareTo(X509Name other)
        {
            return string.Compare(name, other.name, StringComparison.OrdinalIgnoreCase);
        }

        public void Dispose()
        {
        }
    }
}
