/*
 * Plain data holders for the parts of a RIFF WAVE file (RIFF header, format, fact and data chunks)
 * plus an exception type. They have public fields and no logic, so every value depends on the code
 * that fills them.
 */
using System;

namespace ZalraTia
{
    public class riffChunk
    {
        public string FileName;
        public string sGroupID;
        public UInt32 dwFileLength;
        public string sRiffType;
    }

    public class fmtChunk
    {
        public string sChunkID;
        public UInt32 dwChunkSize;
        public UInt16 wFormatTag;
        public UInt16 wChannels;
        public UInt32 dwSamplesPerSec;
        public UInt32 dwAvgBytesPerSec;
        public UInt16 wBlockAlign;
        public UInt32 dwBitsPerSample;
    }

    public class factChunk
    {
        public string sChunkID;
        public UInt32 dwChunkSize;
        public UInt32 dwNumSamples;
    }

    public class dataChunk
    {
        public string sChunkID;
        public UInt32 dwChunkSize;
        public Int64 lFilePosition;

        public UInt32 dwMinLength;
        public double dSecLength;
        public UInt32 dwNumSamples;
        public byte[] pcmData;
    }

    /// <summary>
    /// Carries only a WaveFileExceptionCodes value; no message is passed, so Message is the base
    /// default.
    /// </summary>
    public class WaveFileException : System.Exception
    {
        public readonly WaveFileExceptionCodes ExceptionCode;

        public WaveFileException(WaveFileExceptionCodes code)
        {
            ExceptionCode = code;
        }
    }
}
