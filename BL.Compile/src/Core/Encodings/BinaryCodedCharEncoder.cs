using BL.Compile.Core.Ish.Layouts;
using CommonError = Pritatro.Common.CustomException;
using System;
using System.Text;

namespace BL.Compile.Core.Encodings
{
    public class BinaryCodedCharEncoder : System.Text.Encoder
    {
        private Nibble startNibble;
        private bool bchEncode;

        public BinaryCodedCharEncoder(bool bchEncode)
        {
            this.bchEncode = bchEncode;
        }

        public Nibble StartNibble
        {
            get
            {
                return this.startNibble;
            }
            set
            {
                this.startNibble = value;
            }
        }

        public bool BchEncode
        {
            get
            {
                return this.bchEncode;
            }
        }

        /// <summary>
        /// Calculates how many bytes would result from encoding.
        /// </summary>
        /// <param name="chars">An array containing a sequence of characters to be encoded.</param>
        /// <param name="index">The address of the first character to be encoded.</param>
        /// <param name="count">The number of characters to be encoded.</param>
        /// <param name="flush">Whether to ready the encoder for a new sequence, after calculating the count.</param>
        /// <returns>The number of bytes calculated.</returns>
        public override int GetByteCount(char[] chars, int index, int count, bool flush)
        {
            // Validate input parameters
            if (chars == null)
                throw new ArgumentNullException("chars");

            if (index < 0 || index > chars.Length - 1)
                throw new ArgumentOutOfRangeException("index");

            if (count > chars.Length - index)
                throw new ArgumentOutOfRangeException("count");

            int byteCount = 0;

            bool isHighNibble = this.startNibble != Nibble.Low;
            for (int i = index; i < index + count; i++)
            {
                this.Validate(chars[i]);

                if (isHighNibble || (i == index && this.startNibble == Nibble.Low)) byteCount++;

                isHighNibble = !isHighNibble;
            }

            // Return byte count
            return byteCount;
        }

        /// <summary>
        /// Encodes a set of characters into a sequence of bytes.
        /// </summary>
        /// <param name="chars">An array containing the characters to be encoded.</param>
        /// <param name="charIndex">An index of the first character to be encoded.</param>
        /// <param name="charCount">The number of characters to be encoded.</param>
        /// <param name="bytes">The byte array to hold the encoded bytes.</param>
        /// <param name="byteIndex">An index of the position in the array to put the encoded bytes.</param>
        /// <param name="flush">Should the encoder reset its internal state after the encoding is complete.</param>
        /// <returns>The number of bytes written.</returns>
        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex, bool flush)
        {
            // Validate input parameters
            if (chars == null)
                throw new ArgumentNullException("chars");

            if (charIndex < 0 || charIndex > chars.Length - 1)
                throw new ArgumentOutOfRangeException("charIndex");

            if (charCount > chars.Length - charIndex)
                throw new ArgumentOutOfRangeException("count");

            if (bytes == null)
                throw new ArgumentNullException("chars");

            if (byteIndex < 0 || byteIndex > bytes.Length - 1)
                throw new ArgumentOutOfRangeException("charIndex");

            int byteCount = 0;

            byte charValue;
            byte partialByte = 0;

            int dstIndex = byteIndex;
            int srcIndex = charIndex;

            // Deal with odd initial nibble gap (when needed)
            if (this.startNibble == Nibble.Low)
            {
                charValue = this.GetBinaryCodedValue(chars[srcIndex]);
                bytes[dstIndex] = charValue;
                byteCount++;

                srcIndex++;
                dstIndex++;
            }

            // Encode complete bytes
            int last = charIndex + charCount - 1;
            bool isHigh = true;
            while (srcIndex <= last)
            {
                charValue = this.GetBinaryCodedValue(chars[srcIndex]);

                if (isHigh)
                {
                    partialByte = (byte)(charValue << 4);
                    bytes[dstIndex] = partialByte;

                    byteCount++;
                }
                else
                {
                    partialByte |= (byte)charValue;
                    bytes[dstIndex] = partialByte;
                    dstIndex++;
                }

                srcIndex++;
                isHigh = !isHigh;
            }

            return byteCount;
        }

        private byte GetBinaryCodedValue(char charValue)
        {
            byte value;

            if (charValue >= '0' && charValue <= '9')
            {
                // 0 - 9 is encoded the same
                value = (byte)(charValue - '0');
            }
            else if (charValue >= 'a' && charValue <= 'f')
            {
                value = (byte)(charValue - 'a' + 10);
            }
            else if (charValue >= 'A' && charValue <= 'F')
            {
                value = (byte)(charValue - 'A' + 10);
            }
            else
            {
                // 0000 Binary Coded Space
                throw new EncoderFallbackException();
            }

            return value;
        }

        private byte GetNibble(byte value, Nibble nibble)
        {
            if (nibble == Nibble.High)
            {
                return (byte)((value >> 4) & 15);
            }
            else
            {
                return (byte)(value & 15);
            }
        }

        private void Validate(char charValue)
        {
            if (charValue >= '0' && charValue <= '9')
            {
                // 0000 through 1001
                return;
            }
            else if (charValue >= 'a' && charValue <= 'f')
            {
                // 1010 through 1111
                return;
            }
            else if (charValue >= 'A' && charValue <= 'F')
            {
                // 1010 through 1111
                return;
            }
            else
            {
                // 0000 Binary Coded Space
                throw new EncoderFallbackException();
            }
        }
    }
}
