/*
 * Adapts a half-byte-per-character codec to System.Text.Encoding, so two characters share one
 * byte. One encoder and one decoder are built up front and reused by the array-based overrides.
 * Each override first copies the current StartNibble onto them, so a change to StartNibble takes
 * effect on the next call. GetEncoder and GetDecoder instead return new instances seeded with the
 * current setting. The bchEncoding flag picks the codec mode and the reported names.
 */
using System;
using System.Text;
using BL.Compile.Core.Ish.Layouts;

namespace BL.Compile.Core.Encodings
{
	public class BinaryCodedCharEncoding : Encoding
	{
		private bool bchEncoding;

		private BinaryCodedCharEncoder encoder;
		private BinaryCodedCharDecoder decoder;
		/// <summary>
		/// Defaults to the upper nibble, and the constructor pushes this default onto both shared
		/// instances.
		/// </summary>
		private Nibble startNibble = Nibble.UPPER;

		public BinaryCodedCharEncoding(bool bchEncoding)
		{
			this.encoder = new BinaryCodedCharEncoder(bchEncoding);
			this.decoder = new BinaryCodedCharDecoder(bchEncoding);
			this.bchEncoding = bchEncoding;

			this.encoder.StartNibble = startNibble;
			this.decoder.StartNibble = startNibble;
		}

		public Nibble StartNibble
		{
			get { return this.startNibble; }
			// Only stores the value; the shared encoder and decoder pick it up when the next Get…
			// override runs.
			set { this.startNibble = value; }
		}

		public bool BchEncoding
		{
			get { return this.bchEncoding; }
		}

		public override int GetByteCount(char[] chars, int index, int count)
		{
            this.encoder.StartNibble = this.StartNibble;
			// flush: true tells the encoder no more input follows, so a trailing odd character is
			// completed within this call rather than held back.
			return this.encoder.GetByteCount(chars, index, count, flush: true);
		}

		public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
		{
		    this.encoder.StartNibble = this.StartNibble;
			return this.encoder.GetBytes(chars, charIndex, charCount, bytes, byteIndex, flush: true);
		}

		public override int GetCharCount(byte[] bytes, int index, int count)
		{
		    this.decoder.StartNibble = this.StartNibble;
			return this.decoder.GetCharCount(bytes, index, count);
		}

		public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
		{
		    this.decoder.StartNibble = this.StartNibble;
			return this.decoder.GetChars(bytes, byteIndex, byteCount, chars, charIndex);
		}

		public override int GetMaxByteCount(int charCount)
		{
			if (charCount < 0)
			{
				throw new ArgumentOutOfRangeException("charCount");
			}

			// Two characters fit in one byte, rounded up: 5 chars gives ceil(2.5) = 3 bytes, and 0
			// gives 0.
			return (int)Math.Ceiling(charCount / 2d);
		}

		public override int GetMaxCharCount(int byteCount)
		{
			if (byteCount < 0)
			{
				throw new ArgumentOutOfRangeException("byteCount");
			}

			// Each byte yields at most two characters, so 3 bytes decode to at most 6 chars.
			return 2 * byteCount;
		}

		public override string EncodingName
		{
			get { return this.bchEncoding ? "BCH" : "BCD"; }
		}

		public override string BodyName
		{
			get { return this.bchEncoding ? "bch" : "bcd"; }
		}

		public override string HeaderName
		{
			get { return this.BodyName; }
		}

		public override string WebName
		{
			get { return this.BodyName; }
		}

		public override Encoder GetEncoder()
		{
			// A new instance keeps its own state apart from the shared encoder used by GetBytes.
			return new BinaryCodedCharEncoder(this.bchEncoding) { StartNibble = this.startNibble };
		}

		public override Decoder GetDecoder()
		{
			return new BinaryCodedCharDecoder(this.bchEncoding) { StartNibble = this.startNibble };
		}
	}
}
