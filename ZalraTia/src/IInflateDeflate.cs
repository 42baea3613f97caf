/*
 * Declares a disposable codec that inflates a bitstream into speech and deflates speech into a
 * bitstream, between byte buffers or between named files.
 */
using System;

namespace ZalraTia
{
    public interface IInflateDeflate : IDisposable
    {
        /// <summary>
        /// The ref argument lets the implementation report a length back to the caller.
        /// </summary>
        int inflate_memoryInterface(byte[] bitstream_stream, int bitstream_size, byte[] speech_stream, int speech_size, ref int speech_stream_length);

        int deflate_memoryInterface(int mode, byte[] speech_stream, int speech_size, byte[] bitstream_stream, int bitstream_size, ref int bitstream_length);

        int inflate_fileInterface(string bitstream_file, string speech_file);

        int deflate_fileInterface(int mode, string speech_file, string bitstream_file);
    };
}
