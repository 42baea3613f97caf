// Stand-in for the outside library Pritatro.CommonCPS.Common.CommonUtility: the AES helper's default key, which a
// device info carries as the ESN of a radio that has none of its own. The value is the stand-in's own.
namespace Pritatro.CommonCPS.Common.CommonUtility
{
    public static class AESCryptoUtil
    {
        /// <summary>The default cipher key (128 bits, hex).</summary>
        public const string CIPHER_DEF_KEY = "00000000000000000000000000000000";
    }
}
