using System.IO;

namespace ZalraTia
{
    // Returned by Compress, raised whenever an exception occurs because of a file access problem
    public enum FentevexVoiceAnnouncmentFileExceptionCodes
    {
        UNKNOWN_FILE_FORMAT,
        MALFORMED_VOICE_FILE,
        VOICE_FILE_NAME_TOO_LONG,
        VOICE_FILE_OPEN_ERROR,
        VOICE_FILE_EXCEPTION
    }

    // File type (PCM, AMR, ...)
    public enum FentevexVoiceFileCompressionCode : byte 
    {
        /// <summary>
        /// Stored as a byte: PCM is 0 and AMR is 1, so the member order matters.
        /// </summary>
        PCM,
        AMR,
        Unsupported
    };
}
