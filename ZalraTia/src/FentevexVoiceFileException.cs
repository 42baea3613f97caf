/*
 * An exception that carries a read-only FentevexVoiceAnnouncmentFileExceptionCodes value next to
 * its message; DeflateFile and InflateFile catch it.
 */
using System;

namespace ZalraTia
{
    public class FentevexVoiceFileException : Exception
    {
        public readonly FentevexVoiceAnnouncmentFileExceptionCodes ExceptionCode;
        internal FentevexVoiceFileException(string message, FentevexVoiceAnnouncmentFileExceptionCodes code)
            : base(message)
        {
            ExceptionCode = code;
        }
    }
}
