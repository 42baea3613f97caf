using System;
using System.IO;
using System.Reflection;

namespace ZalraTia
{
    /// <summary>
    /// Reads RIFF/WAVE files into their chunks and wraps raw PCM in new wave files.
    /// </summary>
    public class WaveFile
    {
        /// <summary>
        /// Cap on PCM bytes held in memory. At the accepted format's 16000 bytes per second, this
        /// is 12 seconds of audio.
        /// </summary>
        const int MAX_CHUNK_DATA_SIZE = 192000;

        public riffChunk maindata = null;
        public fmtChunk format = null;
        public factChunk fact = null;
        public dataChunk data = null;

        //-----------------------------------------------------------------------------------
        internal void LoadFromFile(string filename)
        {
            // Parses and checks a wave file, keeping the chunk headers and where the samples
            // start, but not the samples themselves. A format other than 16-bit, 8000 Hz, mono PCM
            // throws WaveFileException.
            string groupName;

            WaveFileReader reader = null;

            try
            {
                reader = new WaveFileReader(filename);
                //ReadMainFileHeader and set the reader position pointer to beginning of first chunk
                ReadMainFileHeader(reader);
                maindata.FileName = filename;
                // dwFileLength already includes the 8-byte RIFF header, so this runs up to the end
                // of the file.
                while (reader.GetPosition() < maindata.dwFileLength)
                {
                    //Get all sub-chunks
                    groupName = reader.GetChunkName();
                    if (groupName == "fmt ")
                    {
                        //"fmt " group ID found
                        ReadFormatHeader(reader);
                        // The format is checked as soon as the fmt chunk is read. A file with
                        // several faults reports only the first, in this order: bits, rate,
                        // channels, tag.
                        if (format.dwBitsPerSample != 16)
                            throw new WaveFileException(WaveFileExceptionCodes.WRONG_BITS_PER_SAMPLE);
                        if (format.dwSamplesPerSec != 8000)
                            throw new WaveFileException(WaveFileExceptionCodes.WRONG_SAMPLE_RATE);
                        if (format.wChannels != 1)
                            throw new WaveFileException(WaveFileExceptionCodes.WRONG_NUMBER_OF_CHANNELS);
                        if (format.wFormatTag != 1)
                            throw new WaveFileException(WaveFileExceptionCodes.WRONG_DATA_FORMAT);
                        //If the (position pointer + size of the chunk) equals the file length then stop reading the file further
                        if (reader.GetPosition() == maindata.dwFileLength)
                        {
                            break;
                        }
                    }
                    else if (groupName == "fact")
                    {
                        //"fact" group ID found
                        ReadFactHeader(reader);
                        //If the (position pointer + size of the chunk) equals the file length then stop reading the file further
                        if (reader.GetPosition() + fact.dwChunkSize == maindata.dwFileLength)
                        {
                            break;
                        }
                    }
                    else if (groupName == "data")
                    {
                        //"data" group ID found
                        ReadDataHeader(reader, false);
                        //If the (position pointer + size of the chunk) equals the file length then stop reading the file further.
                        //This should be the last chunk
                        if (reader.GetPosition() + data.dwChunkSize == maindata.dwFileLength)
                        {
                            break;
                        }
                    }
                    else
                    {
                        //Position the pointer to the next chunk
                        reader.AdvanceToNext();
                        continue;
                    }
                }
            }
            catch (Exception exception)
            {
                // The same exception is rethrown, so callers see WaveFileException codes and also
                // errors from opening the file.
                WaveFilePreserveStackTrace(exception);
                throw;
            }
            finally
            {
                // Fields filled before a failure keep their values. After an exception, maindata
                // and format may describe a partly read file, including a rejected format.
                if (reader != null) reader.Dispose();
                reader = null;
            }
        }

        //-----------------------------------------------------------------------------------
        internal bool ConvertPCMMemoryToWaveFile(byte[] input_PcmData, int input_PcmDataLength, string out_WavFilename)
        {
            // Any exception becomes false, and the output file may then be left partly written.
            bool success = true;

            long pcmFileSize = 0;
            long startChunkPos = 0;

            // These are fixed to the format LoadFromFile accepts, so files written here load back.
            int m_bits = 16;	    // resolution (8 or 16)
            int m_channels = 1;     // channels (1 or 2)
            long m_samplingRate = 8000;	// sampling rate

            WaveFileWriter outputfile = null;
            try
            {
                outputfile = new WaveFileWriter(out_WavFilename);

                pcmFileSize = input_PcmDataLength;

                //write file type "RIFF"
                outputfile.WriteString("RIFF");
                //mark current position as chunk start position
                startChunkPos = outputfile.GetPosition();
                //write "RIFF" chunk's size (is unknown at this stage)
                outputfile.WriteUInt32(0);
                //Write type
                outputfile.WriteString("WAVE");
                //Write format chunk
                outputfile.WriteString("fmt ");
                outputfile.GetPosition();
                // Size of a plain PCM fmt body: 2+2+4+4+2+2 = 16 bytes.
                outputfile.WriteUInt32(16); //format chunk data start at position 16 from format chunk start position
                outputfile.WriteUInt16(1); //PCM
                outputfile.WriteUInt16((ushort)m_channels); //no of channels
                outputfile.WriteUInt32((uint)m_samplingRate); //sampling rate
                // 1 * 8000 * 16 / 8 = 16000 bytes per second.
                outputfile.WriteUInt32((uint)(m_channels * m_samplingRate * m_bits / 8)); //byte rate
                // 1 * 16 / 8 = 2 bytes per sample frame.
                outputfile.WriteUInt16((ushort)(m_channels * m_bits / 8)); //Block align
                outputfile.WriteUInt16((ushort)m_bits); //Bits per sample
                outputfile.Flush();

                //Write data chunk
                outputfile.WriteString("data");
                //Write the chunk size = pcmFileSize;
                outputfile.WriteUInt32((uint)pcmFileSize);
                outputfile.Write(input_PcmData, 0, (int)pcmFileSize);
                outputfile.Flush();


                // The RIFF size leaves out the 8 bytes of "RIFF" and the size field. With 1000 PCM
                // bytes the file is 44 + 1000 = 1044 bytes, and the size written is 1036.
                long endChunkPos = outputfile.GetPosition() - (startChunkPos + 4);

                //rewind to the chunk size position to write an updated chunk size
                outputfile.SetPosition(startChunkPos);
                //Write the actual "RIFF" chunk size;
                outputfile.WriteUInt32((uint)endChunkPos);
            }
            catch
            {
                success = false;
            }

            if (outputfile != null)
            {
                // Runs after both success and failure, so the output is closed either way.
                outputfile.Dispose();
            }

            return success;
        }

        //-----------------------------------------------------------------------------------
        internal bool ConvertPCMFileToWaveFile(string input_PcmFilename, string out_WavFilename)
        {
            // Wraps a raw PCM file in a wave header, with the same fixed format as the memory
            // variant.
            FileStream inpFileStream = null;

            long pcmFileSize = 0;

            long startChunkPos = 0;
            long readLen;
            int len;
            int defaultPacketSize = 1024;
            int readSize = 0;

            byte[] packet = new byte[defaultPacketSize];

            int m_bits = 16;	    // resolution (8 or 16)
            int m_channels = 1;     // channels (1 or 2)
            long m_samplingRate = 8000;	// sampling rate

            // These are opened without any catch block. A missing input or an unwritable output
            // throws to the caller, where the memory variant would return false.
            WaveFileWriter outputfile = null;
            try
            {
            inpFileStream = new System.IO.FileStream(input_PcmFilename, System.IO.FileMode.Open);
            outputfile = new WaveFileWriter(out_WavFilename);

            pcmFileSize = inpFileStream.Length;

            //write file type "RIFF"
            outputfile.WriteString("RIFF");
            //mark current position as chunk start position
            startChunkPos = outputfile.GetPosition();
            //write "RIFF" chunk's size (is unknown at this stage)
            outputfile.WriteUInt32(0);
            //Write type
            outputfile.WriteString("WAVE");
            //Write format chunk
            outputfile.WriteString("fmt ");
            outputfile.GetPosition();
            outputfile.WriteUInt32(16); //format chunk data start at position 16 from format chunk start position
            outputfile.WriteUInt16(1); //PCM
            outputfile.WriteUInt16((ushort)m_channels); //no of channels
            outputfile.WriteUInt32((uint)m_samplingRate); //sampling rate
            outputfile.WriteUInt32((uint)(m_channels * m_samplingRate * m_bits / 8)); //byte rate
            outputfile.WriteUInt16((ushort)(m_channels * m_bits / 8)); //Block align
            outputfile.WriteUInt16((ushort)m_bits); //Bits per sample
            outputfile.Flush();

            //Write data chunk
            outputfile.WriteString("data");
            //Write the chunk size = pcmFileSize;
            outputfile.WriteUInt32((uint)pcmFileSize);

            readLen = 0;
            // Copies in packets of at most 1024 bytes. A read that returns fewer bytes than asked
            // ends the copy.
            while (readLen < pcmFileSize)
            {
                readSize = (int)(pcmFileSize - readLen);
                if (readSize > packet.Length)
                {
                    readSize = packet.Length;
                }
                len = (int)inpFileStream.Read(packet, 0, readSize);

                if (len != readSize)
                {
                    //bad data
                    break;
                }

                outputfile.Write(packet, 0, len);
                readLen += len;
            }

            // Only a complete copy gets its RIFF size patched. Otherwise the header keeps the 0
            // written above.
            if (readLen == pcmFileSize)
            {
                outputfile.Flush();
                long endChunkPos = outputfile.GetPosition() - (startChunkPos + 4);

                //rewind to the chunk size position to write an updated chunk size
                outputfile.SetPosition(startChunkPos);
                //Write the actual "RIFF" chunk size;
                outputfile.WriteUInt32((uint)endChunkPos);

            }
            }
            finally
            {
            if (inpFileStream != null)
            {
                inpFileStream.Close();
                inpFileStream = null;
            }

            if (outputfile != null)
            {
                outputfile.Dispose();
            }
            }

            return true;
        }

        //-----------------------------------------------------------------------------------
        
        internal int WriteDataChunkToStream(System.IO.Stream s)
        {
            // Returns the number of PCM bytes written to s. It returns 0 when there is no data
            // chunk, when a read falls short, or when an exception occurs; on 0, s may already
            // hold some of the bytes.
            int bytesRead = 0;
            int temp = 0;
            int size = 0;

            if (data != null)
            {
                if (data.pcmData != null)
                {
                    s.Write(data.pcmData, 0, data.pcmData.Length);
                    size = data.pcmData.Length;
                }
                else if (data.lFilePosition != 0)
                {
                    WaveFileReader reader = null;
                    byte[] packet = new byte[1024];

                    try
                    {

                        // The file is reopened by the name LoadFromFile stored, so it must still
                        // exist and be unchanged.
                        reader = new WaveFileReader(maindata.FileName);
                        reader.SetPosition(data.lFilePosition);

                        size = 0;
                        while (size < data.dwChunkSize)
                        {
                            bytesRead = (int)(data.dwChunkSize - size);
                            if (bytesRead > 1024)
                            {
                                bytesRead = packet.Length;
                            }

                            temp = reader.Read(packet, 0, bytesRead);
                            if (temp != bytesRead)
                            {
                                //bad Data
                                break;
                            }

                            s.Write(packet, 0, temp);
                            size += temp;
                        }

                        // The stream is flushed only after a full copy.
                        if (size != data.dwChunkSize)
                        {
                            size = 0;
                        }
                        else
                        {
                            s.Flush();
                        }
                    }
                    catch
                    {
                        size = 0;
                    }
                    finally
                    {
                        if (reader != null) reader.Dispose();
                    }
                }
            }

            return size;
        }

        //-----------------------------------------------------------------------------------
        internal byte[] GetDataChunkPCMData()
        {
            // Returns the stored PCM array itself, not a copy, when there is one. Otherwise it
            // reads the chunk from the file on every call without keeping it. Returns null when no
            // data chunk is known.
            byte[] pcmbuffer = null;

            if (data != null)
            {
                if (data.pcmData != null)
                {
                    pcmbuffer = data.pcmData;
                }
                else if (data.lFilePosition != 0)
                {
                    WaveFileReader reader = null;

                    try
                    {

                        reader = new WaveFileReader(maindata.FileName);

                        // Larger chunks can't be fetched whole here, but WriteDataChunkToStream
                        // copies them without this cap.
                        if (data.dwChunkSize > MAX_CHUNK_DATA_SIZE)
                        {
                            throw new WaveFileException(WaveFileExceptionCodes.CHUNK_DATA_TOO_LARGE);
                        }

                        //allocate memory
                        pcmbuffer = new byte[data.dwChunkSize];

                        reader.SetPosition(data.lFilePosition);
                        reader.Read(pcmbuffer, 0, (int)data.dwChunkSize);
                    }
                    catch (Exception exception)
                    {
                        WaveFilePreserveStackTrace(exception);
                        throw;
                    }
                    finally
                    {
                        if (reader != null) reader.Dispose();
                        reader = null;
                    }
                }
            }

            return pcmbuffer;
        }

        //-----------------------------------------------------------------------------------
        internal void ReadMainFileHeader(WaveFileReader reader)
        {
            // Expects the reader at offset 0 and leaves it at offset 12, the first sub-chunk.
            maindata = new riffChunk();

            //
            //try to read the file header
            //
            try
            {
                //
                //read the main header of the wav/adpcm file - should contain RIFF and WAVE
                //
                maindata.sGroupID = new string(reader.ReadChars(4));
                // The stored size counts from after itself. Adding the 8 bytes of "RIFF" and the
                // size field gives the full file length, e.g. 1036 + 8 = 1044.
                maindata.dwFileLength = reader.ReadUInt32() + 8;
                maindata.sRiffType = new string(reader.ReadChars(4));
            }
            catch
            {
                // Any read failure, such as a file shorter than 12 bytes, is reported as
                // UNKNOWN_FILE_FORMAT.
                throw new WaveFileException(WaveFileExceptionCodes.UNKNOWN_FILE_FORMAT);
            }

            // Sanity checking if we read the main wave header - we need to confirm that the file has RIFF and WAVE in it
            if (maindata.sGroupID != "RIFF" || maindata.sRiffType != "WAVE")
            {
                throw new WaveFileException(WaveFileExceptionCodes.UNKNOWN_FILE_FORMAT);
            }
        }

        //-----------------------------------------------------------------------------------
        internal void ReadFormatHeader(WaveFileReader reader)
        {
            // Expects the reader just past the "fmt " ID.
            format = new fmtChunk();

            try
            {
                //
                //read the fmt_ chunk - should come right afer the wave header, starting at position 12
                //
                format.sChunkID = "fmt ";
                format.dwChunkSize = reader.ReadUInt32();

                // the format chunk is actually 16 bytes long, that is 16 bytes from after the data
                // chunk size element in the chunk.
                // hChunk->dwSize holds the size of the whole chunk - not just the format bit, so since
                // we already know it is 16, we will skip the rest of the element now
                long startPos = reader.GetPosition();

                format.wFormatTag = reader.ReadUInt16();
                format.wChannels = reader.ReadUInt16();
                format.dwSamplesPerSec = reader.ReadUInt32();
                format.dwAvgBytesPerSec = reader.ReadUInt32();
                format.wBlockAlign = reader.ReadUInt16();
                format.dwBitsPerSample = reader.ReadUInt16();

                long endPos = reader.GetPosition();
                long chunkReadBytes = endPos - startPos;
                // A larger chunk carries extra bytes after the 16 read here; with a size of 18,
                // the last 2 are skipped. A size below 16 moves the reader back to where the chunk
                // claims to end.
                if (chunkReadBytes != format.dwChunkSize)
                {
                    reader.SetPosition(startPos + format.dwChunkSize);
                }
            }
            catch
            {
                // The original exception is dropped, so every read failure becomes
                // MALFORMED_WAV_FILE.
                throw new WaveFileException(WaveFileExceptionCodes.MALFORMED_WAV_FILE);
            }
        }

        //-----------------------------------------------------------------------------------
        internal void ReadFactHeader(WaveFileReader reader)
        {
            // The sample count read here replaces the computed one in ReadDataHeader, but only
            // when fact comes before data.
            fact = new factChunk();

            try
            {
                fact.sChunkID = "fact";
                fact.dwChunkSize = reader.ReadUInt32();

                long startPos = reader.GetPosition();

                fact.dwNumSamples = reader.ReadUInt32();

                long endPos = reader.GetPosition();
                long chunkReadBytes = endPos - startPos;
                if (chunkReadBytes != fact.dwChunkSize)
                {
                    reader.SetPosition(startPos + fact.dwChunkSize);
                }
            }
            catch
            {
                throw new WaveFileException(WaveFileExceptionCodes.MALFORMED_WAV_FILE);
            }
        }

        //-----------------------------------------------------------------------------------
        internal void ReadDataHeader(WaveFileReader reader, bool storePCMData)
        {
            // The sample count and duration below come from the fmt chunk, so a data chunk before
            // fmt is rejected.
            if (format == null)
            {
                throw new WaveFileException(WaveFileExceptionCodes.MALFORMED_WAV_FILE);
            }

            data = new dataChunk();

            try
            {
                data.sChunkID = "data";
                data.dwChunkSize = reader.ReadUInt32();
                // Offset of the first sample, used later to read the samples by file name.
                data.lFilePosition = reader.GetPosition();

                long startPos = reader.GetPosition();
                // When true, the samples are loaded into memory, capped at MAX_CHUNK_DATA_SIZE
                // bytes.
                if (storePCMData)
                {
                    if (data.dwChunkSize > MAX_CHUNK_DATA_SIZE)
                    {
                        throw new WaveFileException(WaveFileExceptionCodes.CHUNK_DATA_TOO_LARGE);
                    }
                    data.pcmData = new byte[data.dwChunkSize];
                    if (data.pcmData != null)
                    {
                        reader.Read(data.pcmData, 0, (int)data.dwChunkSize);
                    }
                }
                else
                {
                    data.pcmData = null;
                }

                if (fact != null)
                    data.dwNumSamples = fact.dwNumSamples;
                else
                    data.dwNumSamples = data.dwChunkSize / ((format.dwBitsPerSample / 8) * format.wChannels);

                //Size of the data in minutes
                data.dwMinLength = data.dwChunkSize / format.dwAvgBytesPerSec / 60;
                //Size of the data in seconds
                data.dSecLength = ((double)data.dwChunkSize / (double)format.dwAvgBytesPerSec) - (data.dwMinLength * 60);

                long endPos = reader.GetPosition();
                long chunkReadBytes = endPos - startPos;
                // When the samples were not loaded, this moves the reader past them to the next
                // chunk.
                if (chunkReadBytes != data.dwChunkSize)
                {
                    reader.SetPosition(startPos + data.dwChunkSize);
                }
            }
            catch (WaveFileException wae)
            {
                WaveFilePreserveStackTrace(wae);
                throw;
            }
            catch
            {
                throw new WaveFileException(WaveFileExceptionCodes.MALFORMED_WAV_FILE);
            }
        }

        /// <summary>
        /// Calls a non-public Exception method through reflection. If the runtime lacks it, or the
        /// call fails, nothing happens and no error escapes.
        /// </summary>
        private static void WaveFilePreserveStackTrace(Exception exception)
        {
            try
            {
                MethodInfo preserveStackTrace = typeof(Exception).GetMethod("InternalPreserveStackTrace", BindingFlags.Instance | BindingFlags.NonPublic);
                if (preserveStackTrace != null)
                {
                    preserveStackTrace.Invoke(exception, null);
                }
            }
            catch
            {
            }
        }

        //-----------------------------------------------------------------------------------
        public void Dispose()
        {
        }
    }
}
