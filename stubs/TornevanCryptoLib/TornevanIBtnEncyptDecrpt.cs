// Stand-in for the outside library TornevanCryptoLib: TornevanIBtnEncyptDecrpt, the cipher of the iButton
// authorisation file MAPF.0. MelbeTia needs the cipher text to be as long as the plain text (52 bytes in a
// 58-byte file), so this is AES-128 in counter mode (the BCL's AES makes the key stream). The key is this
// stand-in's own, made from its name; it is not the maker's.
using System;
using System.Security.Cryptography;
using System.Text;

namespace TornevanCryptoLib
{
    public class TornevanIBtnEncyptDecrpt
    {
        private static readonly byte[] key = DeriveKey("TornevanCryptoLib stand-in iButton key");

        /// <summary>
        /// Encrypts the given data; the result has the same length
        /// </summary>
        public void Encrypt(byte[] plain, out byte[] crypted)
        {
            crypted = Transform(plain);
        }

        /// <summary>
        /// Decrypts data made by Encrypt; the result has the same length
        /// </summary>
        public void Decrypt(byte[] crypted, out byte[] plain)
        {
            plain = Transform(crypted);
        }

        private static byte[] Transform(byte[] input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            byte[] output = new byte[input.Length];
            byte[] counter = new byte[16];
            byte[] stream = new byte[16];

            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                aes.Key = key;

                using (ICryptoTransform enc = aes.CreateEncryptor())
                {
                    for (int i = 0; i < input.Length; i++)
                    {
                        if (i % 16 == 0)
                        {
                            BitConverter.GetBytes((long)(i / 16)).CopyTo(counter, 0);
                            enc.TransformBlock(counter, 0, 16, stream, 0);
                        }

                        output[i] = (byte)(input[i] ^ stream[i % 16]);
                    }
                }
            }

            return output;
        }

        private static byte[] DeriveKey(string label)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(label));
                byte[] k = new byte[16];
                Array.Copy(hash, k, 16);
                return k;
            }
        }
    }
}
