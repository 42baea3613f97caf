/*
 * Reads, writes and checks a binary voice announcement container made of four parts: an ASCII
 * signature, a fixed header of little-endian integers, the compressed audio bytes, and a trailing
 * CRC-32. WriteVoiceAnnouncementFile writes the header with placeholders, appends the data and
 * checksum, then seeks back to fill in the offsets and the header checksum. LoadFromFile reads
 * that header and jumps to the data offset. It requires both stored checksums and a freshly
 * computed CRC-32 to agree, then derives the playing time. GetVoiceAnnouncementInfo reads only the
 * header, and the static constructor builds the CRC lookup table that all of them rely on.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;

namespace ZalraTia
{
    public class ACPFentevexVoiceAnnouncementFileClass
    {
        /// <summary>
        /// Position of the version field; files written by WriteVoiceAnnouncementFile put 27 here
        /// (11 signature bytes plus four 4-byte header integers).
        /// </summary>
        int headerOffset;
        /// <summary>
        /// Byte span of version, compression type, parameter and header checksum, which is 4 + 1 +
        /// 4 + 4 = 13 in files written here.
        /// </summary>
        int headerLength;
        /// <summary>
        /// Where the compressed data begins, 27 + 13 = 40 in files written here; LoadFromFile seeks
        /// to it rather than assuming the data follows the header directly.
        /// </summary>
        int dataOffset;
        /// <summary>
        /// Count of compressed bytes; LoadFromFile reads exactly this many and fails if fewer are
        /// available.
        /// </summary>
        int dataLength;

        /// <summary>
        /// Compared with the first 11 bytes read as ASCII; the writer emits it one byte per char
        /// because its BinaryWriter uses ASCII encoding.
        /// </summary>
        static string fileSignature = "PRITATRO VA";
        /// <summary>
        /// Loads need a data length strictly below this, so a header claiming 64000 or more bytes
        /// is treated as malformed before any buffer is allocated.
        /// </summary>
        static int maxInputFileDataSize = 64000;

        int voiceAnnouncementVersion = 0;
        byte[] voiceData = null;
        public string filename;

        // fields
        int voiceDurationMS = 0;
        /// <summary>
        /// Taken from a single header byte cast straight to the enum, with no range check.
        /// </summary>
        FentevexVoiceFileCompressionCode compressionType;
        /// <summary>
        /// Selects the frame size in calculateDuration; it is stored as read and not otherwise
        /// validated.
        /// </summary>
        int compressionParameter;
        /// <summary>
        /// Checksum from the header; LoadFromFile keeps the object only when the trailing copy and
        /// the recomputed CRC both equal it.
        /// </summary>
        uint crc32;

        internal int VoiceDurationMS
        {
            get { return voiceDurationMS; }
        }

        /// <summary>
        /// Estimates playing time as 20 ms per whole frame, with the frame size chosen by
        /// compressionParameter. Only AMR data can yield a nonzero result; an unlisted parameter,
        /// or data no longer than the 6-byte header, gives 0. Example: 646 data bytes with
        /// parameter 7 give (646 - 6) / 32 = 20 frames, so 400 ms; a partial trailing frame is
        /// dropped by integer division.
        /// </summary>
        private int calculateDuration()
        {
            int frameTimeMS = 20;
            int framebits = 0;
            int voiceDataLength = 0;
            int framecount = 0;

            if (compressionType == FentevexVoiceFileCompressionCode.AMR)
            {
                voiceDataLength = voiceData.Length - 6; // remove 6 bytes of header info
                frameTimeMS = 20;
                switch (compressionParameter)
                {
                    case 0: // 0x00
                        framebits = 13 * 8;
                        break;
                    case 1: // 0x01
                        framebits = 14 * 8;
                        break;
                    case 2: // 0x02
                        framebits = 16 * 8;
                        break;
                    case 3: // 0x03
                        framebits = 18 * 8;
                        break;
                    case 4: // 0x04
                        framebits = 20 * 8;
                        break;
                    case 5: // 0x05
                        framebits = 21 * 8;
                        break;
                    case 6: // 0x06
                        framebits = 27 * 8;
                        break;
                    case 7: // 0x07
                        framebits = 32 * 8;
                        break;
                }
            }

            // Guards against a negative length when the data is shorter than the header, and
            // against division by zero when no frame size was chosen.
            if ((voiceDataLength > 0) && (framebits > 0))
            {
                // framebits holds bits, so dividing by 8 recovers the byte size set in the switch.
                framecount = voiceDataLength / (framebits / 8);
            }

            return frameTimeMS * framecount;
        }

        /// <summary>
        /// Fills the 256-entry table for the reflected CRC-32 polynomial: each byte value is
        /// shifted right eight times, XORing in the polynomial whenever the bit shifted out is 1.
        /// Example: 0x80 reaches 1 after seven zero bits, and the eighth step gives 0 ^ 0xEDB88320,
        /// so entry 128 is the polynomial itself, while entry 0 stays 0.
        /// </summary>
        static ACPFentevexVoiceAnnouncementFileClass()
        {
            uint temp = 0;
            crc32Table = new uint[256];
            int i, j;
            for (i = 0; i < 256; i++)
            {
                temp = (uint)i;
                for (j = 8; j > 0; j--)
                {
                    if ((temp & 1) > 0)
                    {
                        temp = (uint)((temp >> 1) ^ CRC32_POLYNOMIAL);
                    }
                    else
                    {
                        temp >>= 1;
                    }
                }
                crc32Table[i] = temp;
            }
        }
        /// <summary>
        /// Private so instances come only from LoadFromFile, which fills the fields once the
        /// signature matches.
        /// </summary>
        private ACPFentevexVoiceAnnouncementFileClass()
        {
            voiceData = null;
        }

        public byte[] VoiceData
        {
            get { return voiceData; }
        }
        internal int VoiceAnnouncementVersion
        {
            get { return voiceAnnouncementVersion; }
        }

        public FentevexVoiceFileCompressionCode CompressionType
        {
            get { return compressionType; }
        }

        public int CompressionParam
        {
            get { return compressionParameter; }
        }

        internal string LoadedFilename
        {
            get { return filename; }
        }

        public uint CheckSum32
        {
            get { return crc32; }
        }

        /// <summary>
        /// Public wrapper around CalculateCRC32 that turns any argument error (null buffer,
        /// negative or out-of-range index or count) into a result of 0 instead of an exception.
        /// </summary>
        public static uint CalculateHashcode(byte[] voiceData, int index, int count)
        {
            uint crc = 0;
            try
            {
                crc = CalculateCRC32(voiceData, index, count);
            }
            catch
            {
                crc = 0;
            }
            return crc;
        }

        /// <summary>
        /// Returns null when the signature does not match. It throws VOICE_FILE_OPEN_ERROR for a
        /// null or missing path, and MALFORMED_VOICE_FILE for a too-large length, a short data read
        /// or a checksum mismatch. Any other failure, such as a truncated header, becomes
        /// VOICE_FILE_EXCEPTION carrying the original message.
        /// </summary>
        public static ACPFentevexVoiceAnnouncementFileClass LoadFromFile(string filename)
        {
            ACPFentevexVoiceAnnouncementFileClass voiceAnnouncement = null;
            byte[] tempBytes;
            FileStream fStream = null;
            BinaryReader bReader = null;
            uint crc = 0;

            if ((filename != null) && File.Exists(filename))
            {
                try
                {
                    fStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                    bReader = new BinaryReader(fStream);

                    tempBytes = new byte[fileSignature.Length];
                    // If the file is shorter than the signature, the unread tail stays zero and
                    // the comparison below fails, so the method returns null rather than throwing.
                    bReader.Read(tempBytes, 0, fileSignature.Length);

                    string signature = Encoding.ASCII.GetString(tempBytes, 0, tempBytes.Length);

                    if (signature == fileSignature)
                    {
                        voiceAnnouncement = new ACPFentevexVoiceAnnouncementFileClass();
                        voiceAnnouncement.filename = filename;

                        // These reads must follow the write order in WriteVoiceAnnouncementFile
                        // exactly: four offsets and lengths, version, one compression byte,
                        // parameter, checksum.
                        voiceAnnouncement.headerOffset = bReader.ReadInt32();
                        voiceAnnouncement.headerLength = bReader.ReadInt32();
                        voiceAnnouncement.dataOffset = bReader.ReadInt32();
                        voiceAnnouncement.dataLength = bReader.ReadInt32();

                        voiceAnnouncement.voiceAnnouncementVersion = bReader.ReadInt32();
                        voiceAnnouncement.compressionType = (FentevexVoiceFileCompressionCode)bReader.ReadByte();
                        voiceAnnouncement.compressionParameter = bReader.ReadInt32();
                        voiceAnnouncement.crc32 = bReader.ReadUInt32();

                        bReader.BaseStream.Seek(voiceAnnouncement.dataOffset, SeekOrigin.Begin);

                        if (voiceAnnouncement.dataLength < maxInputFileDataSize)
                        {
                            voiceAnnouncement.voiceData = new byte[voiceAnnouncement.dataLength];
                            if (bReader.Read(voiceAnnouncement.voiceData, 0, voiceAnnouncement.dataLength) != voiceAnnouncement.dataLength)
                            {
                                throw new FentevexVoiceFileException("", FentevexVoiceAnnouncmentFileExceptionCodes.MALFORMED_VOICE_FILE);
                            }

                            // The writer stores the checksum twice, in the header and right after
                            // the data; both copies must match before the data is even hashed.
                            crc = bReader.ReadUInt32();
                            if (crc != voiceAnnouncement.crc32)
                            {
                                throw new FentevexVoiceFileException("", FentevexVoiceAnnouncmentFileExceptionCodes.MALFORMED_VOICE_FILE);
                            }

                            // The catch below also catches the mismatch thrown just above, so
                            // every failure here, including a CRC argument error, surfaces as
                            // MALFORMED_VOICE_FILE.
                            try
                            {
                                crc = CalculateCRC32(voiceAnnouncement.voiceData, 0, voiceAnnouncement.dataLength);
                                if (crc != voiceAnnouncement.crc32)
                                {
                                    throw new FentevexVoiceFileException("", FentevexVoiceAnnouncmentFileExceptionCodes.MALFORMED_VOICE_FILE);
                                }
                            }
                            catch
                            {
                                throw new FentevexVoiceFileException("", FentevexVoiceAnnouncmentFileExceptionCodes.MALFORMED_VOICE_FILE);
                            }

                            // Duration is computed only after the data has passed every length and
                            // checksum check.
                            voiceAnnouncement.voiceDurationMS = voiceAnnouncement.calculateDuration();
                        }
                        else
                        {
                            throw new FentevexVoiceFileException("", FentevexVoiceAnnouncmentFileExceptionCodes.MALFORMED_VOICE_FILE);
                        }
                    }
                }
                catch (FentevexVoiceFileException ex)
                {
                    // Length and checksum errors are rethrown unchanged after trying to keep their
                    // original stack trace; everything else falls to the wrapping catch below.
                    VoiceAnnouncementPreserveStackTrace(ex);
                    throw;
                }
                catch (Exception exp)
                {
                    throw new FentevexVoiceFileException(exp.Message, FentevexVoiceAnnouncmentFileExceptionCodes.VOICE_FILE_EXCEPTION);
                }
                finally
                {
                    if (bReader != null)
                    {
                        // Closing the reader also closes the FileStream beneath it.
                        bReader.Close();
                    }
                }
            }
            else
            { 
                throw new FentevexVoiceFileException("", FentevexVoiceAnnouncmentFileExceptionCodes.VOICE_FILE_OPEN_ERROR);
            }
            return voiceAnnouncement;
        }

        /// <summary>
        /// Reads only the header, never the data or trailing checksum, so a file with corrupt data
        /// still yields info. Any failure, including a short file, a wrong signature, or a null or
        /// missing path, gives null instead of an exception.
        /// </summary>
        internal static ACPFentevexVoiceAnnouncementInfo GetVoiceAnnouncementInfo(string filename)
        {
            ACPFentevexVoiceAnnouncementInfo retInfo = null;
            byte[] tempBytes;
            FileStream fStream = null;
            BinaryReader bReader = null;

            FentevexVoiceFileCompressionCode ct;
            int cParam;

            if ((filename != null) && File.Exists(filename))
            {
                try
                {
                    fStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                    bReader = new BinaryReader(fStream);

                    tempBytes = new byte[fileSignature.Length];
                    bReader.Read(tempBytes, 0, fileSignature.Length);

                    string signature = Encoding.ASCII.GetString(tempBytes, 0, tempBytes.Length);

                    if (signature == fileSignature)
                    {
                        bReader.BaseStream.Seek(12, SeekOrigin.Current); // skip the offset and length values

                        // The fourth header integer, the data length.
                        int len = bReader.ReadInt32();

                        // Read to advance past the version field so the following reads line up.
                        int ver = bReader.ReadInt32();

                        ct = (FentevexVoiceFileCompressionCode)bReader.ReadByte();
                        cParam = bReader.ReadInt32();
                        uint crc = bReader.ReadUInt32();

                        retInfo = new ACPFentevexVoiceAnnouncementInfo(filename, ct, cParam, len, crc);
                    }
                }
                catch
                {
                    retInfo = null;
                }
                finally
                {
                    if (bReader != null)
                    {
                        bReader.Close();
                    }
                }
            }
            return retInfo;
        }

        /// <summary>
        /// Returns false without touching the file when the length exceeds the array or the CRC
        /// cannot be computed (null data, negative length). It throws VOICE_FILE_OPEN_ERROR if the
        /// file cannot be created. On a write failure it deletes the partial file and throws
        /// VOICE_FILE_EXCEPTION. With a null filename and valid data, nothing is written and true
        /// is returned.
        /// </summary>
        internal static bool WriteVoiceAnnouncementFile(string filename,
            FentevexVoiceFileCompressionCode compressionType,
            int compressionParam,
            byte[] compressedData,
            int compressedDataLength)
        {
            BinaryWriter bWriter = null;
            bool deleteFile = false;
            int headerStart, dataStart, dataEnd;
            uint crc = 0;

            // A length beyond the array is rejected here; a null array passes this test but makes
            // the CRC call below throw, which also sets deleteFile.
            if ((compressedData != null) && (compressedDataLength > compressedData.Length))
            {
                deleteFile = true;
            }

            if (!deleteFile)
            {
                try
                {
                    // Computed before the file is opened, so bad input never creates or truncates
                    // a file at that path.
                    crc = CalculateCRC32(compressedData, 0, compressedDataLength);
                }
                catch
                {
                    deleteFile = true;
                }
            }

            if ((filename != null) && (!deleteFile))
            {
                try
                {
                    bWriter = new BinaryWriter(new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None), Encoding.ASCII);
                }
                catch
                {
                    throw new FentevexVoiceFileException("", FentevexVoiceAnnouncmentFileExceptionCodes.VOICE_FILE_OPEN_ERROR);
                }
                try
                {
                    bWriter.Write(fileSignature.ToCharArray());  // write signature

                    // headerStart is 11 here, right after the 11 signature bytes.
                    headerStart = (int)bWriter.BaseStream.Position;
                    bWriter.Write((int)0); // gonna write next at this position...
                    bWriter.Write((int)0); // ...so write placeholder
                    bWriter.Write((int)0); // placeholder for data file byte offset
                    bWriter.Write(compressedDataLength); // length of our data in bytes

                    // dataStart marks the version field at position 27 and becomes headerOffset.
                    dataStart = (int)bWriter.BaseStream.Position;

                    bWriter.Write((int)1);   // write version
                    bWriter.Write((byte)compressionType);  // write compression type
                    bWriter.Write(compressionParam);  // write parameter for voice file

                    // crcPos is 36; its zero placeholder is replaced by the real checksum at the
                    // end.
                    int crcPos = (int)bWriter.BaseStream.Position;
                    bWriter.Write((int)0);

                    // dataEnd, position 40, is where the compressed bytes start, and it becomes
                    // dataOffset.
                    dataEnd = (int)bWriter.BaseStream.Position;

                    bWriter.Write(compressedData, 0, compressedDataLength);  // write the compressed data
                    bWriter.Write(crc);

                    // Seeking back overwrites the first three placeholders with headerOffset,
                    // headerLength and dataOffset (27, 13 and 40 for any input); the fourth
                    // integer already holds the data length.
                    bWriter.Seek(headerStart, SeekOrigin.Begin);

                    bWriter.Write(dataStart);
                    bWriter.Write(dataEnd - dataStart);
                    bWriter.Write(dataEnd);

                    bWriter.Seek(crcPos, SeekOrigin.Begin);
                    bWriter.Write(crc);
                }
                catch
                {
                    deleteFile = true;
                    throw new FentevexVoiceFileException("", FentevexVoiceAnnouncmentFileExceptionCodes.VOICE_FILE_EXCEPTION);
                }
                finally
                {
                    if (bWriter != null)
                    {
                        bWriter.Close();
                    }
                    // Only the write-failure path reaches here with deleteFile set, since earlier
                    // failures skip this whole block; a failed delete is ignored so the caller
                    // sees the thrown exception.
                    if (deleteFile == true)
                    {
                        try
                        {
                            File.Delete(filename);
                        }
                        catch { }
                    }
                }
            }
            return !deleteFile;
        }
        static uint[] crc32Table;
        const uint CRC32_POLYNOMIAL = 0xEDB88320;

        /// <summary>
        /// Table-driven CRC-32: it starts at 0xFFFFFFFF, folds each byte in through the table, and
        /// inverts at the end; the ASCII bytes of "123456789" give 0xCBF43926. A null buffer, a
        /// negative index or count, or a range past the end throws before any byte is read.
        /// </summary>
        static uint CalculateCRC32(byte[] buffer, int index, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (index < 0) throw new ArgumentOutOfRangeException();
            if (count < 0) throw new ArgumentOutOfRangeException();
            if (count > (buffer.Length - index)) throw new ArgumentOutOfRangeException();

            uint crc32Result;
            crc32Result = 0xFFFFFFFF;
            int finalOffset = index + count;
            for (int i = index; i < finalOffset; i++)
            {
                // The low byte of the running value XOR the next input byte picks the table entry,
                // which is XORed into the running value shifted right by eight.
                crc32Result = ((crc32Result) >> 8) ^ crc32Table[(buffer[i]) ^ ((crc32Result) & 0x000000FF)];
            }
            return crc32Result ^ 0xFFFFFFFF;
        }

        /// <summary>
        /// Looks up the non-public InternalPreserveStackTrace method on Exception by reflection and
        /// calls it on the given exception; if the method is absent or the call fails, nothing
        /// happens.
        /// </summary>
        static void VoiceAnnouncementPreserveStackTrace(Exception exception)
        {
            try
            {
                MethodInfo preserveStackTrace = typeof(Exception).GetMethod("InternalPreserveStackTrace",
                            BindingFlags.Instance | BindingFlags.NonPublic);
                if (preserveStackTrace != null)
                {
                    preserveStackTrace.Invoke(exception, null);
                }
            }
            catch { }
        }
    }
}
