// Stand-in for the outside library AcpUtility: AcpSecurity.CalculateCheckSum, the checksum that ASKLib stores
// with each system key permission record. SHA-256 over the fields, each length-prefixed so that no two field
// lists give the same input.
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AcpUtility
{
    public static class AcpSecurity
    {
        /// <summary>
        /// Calculates the checksum of the given fields (a null field counts as empty)
        /// </summary>
        public static byte[] CalculateCheckSum(string[] fields)
        {
            using (MemoryStream data = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(data, Encoding.UTF8))
            {
                foreach (string field in fields ?? new string[0])
                {
                    writer.Write(field ?? string.Empty);
                }

                writer.Flush();

                using (SHA256 sha = SHA256.Create())
                {
                    return sha.ComputeHash(data.ToArray());
                }
            }
        }
    }
}
