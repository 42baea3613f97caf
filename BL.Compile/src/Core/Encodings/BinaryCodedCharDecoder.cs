/*
 * Converts packed binary-coded bytes into characters, two 4-bit nibbles per byte, high nibble
 * first, each mapped to a digit from "0123456789ABCDEF". GetCharCount and GetChars walk the input
 * the same way, so the count one returns matches the number of chars the other writes. A settable
 * StartNibble lets decoding begin at the low half of the first byte. The bchDecode flag chosen at
 * construction sets which nibble values are accepted.
 */
using BL.Compile.Core.Ish.Layouts;
using System;
using System.Text;

namespace BL.Compile.Core.Encodings
{
    public class BinaryCodedCharDecoder : System.Text.Decoder
    {
        /// <summary>
        /// GetCharCount and GetChars read this but never reset it, so a value set through
        /// StartNibble applies to every later call until it is changed.
        /// </summary>
        private Nibble startNibble;
        /// <summary>
        /// When true, all nibble values 0–15 map to characters. When false, only 0–9 are allowed
        /// and anything higher throws in Validate.
        /// </summary>
        private bool bchDecode;

        public BinaryCodedCharDecoder(bool bchDecode)
        {
            this.bchDecode = bchDecode;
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

        public bool BchDecode
        {
            get
            {
                return this.bchDecode;
            }
        }

        /// <summary>
        /// Counts two chars per byte, or one for the first byte when StartNibble is Low. Each
        /// nibble is validated as it is counted, so bad data fails here before GetChars runs. For
        /// example, bytes {0x12, 0x34} give 4 chars with High and 3 with Low.
        /// </summary>
        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            // Validate input parameters
            if (bytes == null)
                throw new ArgumentNullException("bytes");

            if (index < 0 || index > bytes.Length - 1)
                throw new ArgumentOutOfRangeException("index");

            if (count > bytes.Length - index)
                throw new ArgumentOutOfRangeException("count");

            int charCount = 0;

            int index2 = index;

            byte byteValue;

            // Account for the possible odd byte
            if (this.startNibble == Nibble.Low)
            {
                // With a Low start, the first byte gives only its low nibble, and the loop below
                // continues from the next byte.
                byteValue = this.GetNibble(bytes[index2], Nibble.Low);
                this.Validate(byteValue);

                charCount++;
                index2++;
            }

            // The loop bound is fixed by index and count, not by index2, so the Low-start byte is
            // not read a second time.
            int last = index + count - 1;

            // Account for the rest of the bytes
            for (int i = index2; i <= last; i++)
            {
                // High nibble 
                byteValue = this.GetNibble(bytes[i], Nibble.High);
                this.Validate(byteValue);
                charCount++;

                // Low nibble 
                byteValue = this.GetNibble(bytes[i], Nibble.Low);
                this.Validate(byteValue);
                charCount++;
            }

            // Return char count
            return charCount;
        }

        /// <summary>
        /// Writes characters from charIndex onward, in the same order that GetCharCount counts
        /// them. The chars array needs room for that count starting at charIndex. Invalid nibbles
        /// throw from GetBinaryCodedChar.
        /// </summary>
        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            if (bytes == null)
                throw new ArgumentNullException("chars");

            if (byteIndex < 0 || byteIndex > bytes.Length - 1)
                throw new ArgumentOutOfRangeException("charIndex");

            if (chars == null)
                throw new ArgumentNullException("chars");

            if (charIndex < 0 || charIndex > chars.Length - 1)
                throw new ArgumentOutOfRangeException("charIndex");

            int charCount = 0;
            int srcIndex = byteIndex;
            int dstIndex = charIndex;

            byte byteValue;

            // Account for the possible odd byte
            if (this.startNibble == Nibble.Low)
            {
                byteValue = this.GetNibble(bytes[srcIndex], Nibble.Low);
                chars[dstIndex] = this.GetBinaryCodedChar(byteValue);
                charCount++;

                srcIndex++;
                dstIndex++;
            }

            int last = byteIndex + byteCount - 1;

            // Account for the rest of the bytes
            for (int i = srcIndex; i <= last; i++)
            {
                // High nibble 
                byteValue = this.GetNibble(bytes[i], Nibble.High);
                chars[dstIndex] = this.GetBinaryCodedChar(byteValue);
                charCount++;
                dstIndex++;

                // Low nibble 
                byteValue = this.GetNibble(bytes[i], Nibble.Low);
                chars[dstIndex] = this.GetBinaryCodedChar(byteValue);
                charCount++;
                dstIndex++;
            }

            // Return char count
            return charCount;
        }

        private char GetBinaryCodedChar(byte byteValue)
        {
            Validate(byteValue);

            // After validation, the nibble selects a hex digit. For example, 11 gives 'B' in BCH
            // mode and throws in the other mode.
            return "0123456789ABCDEF"[byteValue];
        }

        /// <summary>
        /// For 0x3C, High gives (0x3C &gt;&gt; 4) &amp; 15 = 3 and Low gives 0x3C &amp; 15 = 12.
        /// </summary>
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

        /// <summary>
        /// GetNibble masks every value to 0–15, so in BCH mode every nibble passes this check. In
        /// the other mode, values 10–15 throw EncoderFallbackException.
        /// </summary>
        private void Validate(byte byteValue)
        {
            if (this.bchDecode)
            {
                if (byteValue > 15)
                {
                    // 0000 B 1111
                    throw new EncoderFallbackException();
                }
            }
            else
            {
                if (byteValue > 9)
                {
                    // 0000 B 1001
                    throw new EncoderFallbackException();
                }
            }
        }
    }
}
