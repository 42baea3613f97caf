/*
 * Lists outcomes of starting audio playback: one started value, then three kinds of failure.
 */
namespace ZalraTia.SimplePlayer
{
    public enum ACPSimpleAudioPlayerCompleteCodes
    {
        AUDIO_PLAYBACK_STARTED,
        AUDIO_PLAYBACK_FILE_WRONG_FORMAT,
        AUDIO_PLAYBACK_FILE_MISSING,
        AUDIO_PLAYBACK_FILE_OTHER
    };
}
