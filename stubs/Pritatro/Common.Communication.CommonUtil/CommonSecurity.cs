// Stand-in for the outside library Pritatro.Common.Communication.CommonUtil: the radio password hashes (through the BCL's
// MD5). A hash keeps its algorithm and salt beside the digest, "algorithm$salt$digest", so it can be checked again.
// The outside library's hidden passwords are not rebuilt: the stand-in knows none, so every password is checked.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Pritatro.Common.Communication.CommonUtil
{
    public static class CommonSecurity
    {
        public enum ENUM_AlgorithmUsed : uint
        {
            MD5 = 1
        }

        public static string ComputeHash(string password, string salt, uint algorithmId)
        {
            if ((ENUM_AlgorithmUsed)algorithmId != ENUM_AlgorithmUsed.MD5)
            {
                throw new NotSupportedException("Password hash algorithm " + algorithmId.ToString(CultureInfo.InvariantCulture));
            }
            using (MD5 md5 = MD5.Create())
            {
                byte[] digest = md5.ComputeHash(Encoding.UTF8.GetBytes((salt ?? string.Empty) + password));
                return string.Join("$", algorithmId.ToString(CultureInfo.InvariantCulture), salt ?? string.Empty,
                    BitConverter.ToString(digest).Replace("-", string.Empty));
            }
        }

        public static bool VerifyPasswordHash(string password, string passwordHash)
        {
            string[] parts = (passwordHash ?? string.Empty).Split('$');
            uint algorithmId;
            if (parts.Length != 3 || !uint.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out algorithmId))
            {
                return false;
            }
            return string.Equals(ComputeHash(password ?? string.Empty, parts[1], algorithmId), passwordHash, StringComparison.Ordinal);
        }

        /// <summary>
        /// Whether the password is the hidden password of the radio with that serial number: the stand-in knows none.
        /// </summary>
        public static bool isHiddenPwd(string password, string serialNumber)
        {
            return false;
        }
    }
}
