// Stand-in for the outside library Pritatro.CommonCPS.Server.Common: CSecure, which reads the info (an XML document) of a
// firmware (.lmx) or codeplug (.pak) upgrade package file. The real files keep it encrypted; this stand-in reads its own
// plain form only: the file's text (UTF-8) is the info XML. It decrypts nothing.
using System.IO;
using System.Text;

namespace Pritatro.CommonCPS.Server.Common
{
    public static class CSecure
    {
        /// <summary>
        /// The info XML of the upgrade package file at <paramref name="filePath"/>.
        /// </summary>
        public static string RetrieveUpdateInfo(string filePath)
        {
            return File.ReadAllText(filePath, Encoding.UTF8);
        }
    }
}
