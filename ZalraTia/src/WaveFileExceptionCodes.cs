namespace ZalraTia
{
    // Returned by Compress, raised whenever an exception occurs because of a malformed wave file
    public enum WaveFileExceptionCodes
    {
        /// <summary>
        /// WaveFile raises these, and a file failing several checks reports only the first.
        /// </summary>
        UNKNOWN_FILE_FORMAT,
        MALFORMED_WAV_FILE,
        WRONG_NUMBER_OF_CHANNELS,
        WRONG_SAMPLE_RATE,
        WRONG_BITS_PER_SAMPLE,
        WRONG_FORMAT_TAG,
        WRONG_DATA_FORMAT,
        CHUNK_DATA_TOO_LARGE
    };
}
