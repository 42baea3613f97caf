using System;
using ZalraTia.SimplePlayer;

namespace ZalraTia
{
    // Callback Type for async update progress
    public delegate void ACPVoiceAnnouncementCompressProgress(ACPVoiceAnnouncementProgress progress);

    // Callback type for async compress completed
    public delegate void ACPVoiceAnnouncementCompressCompleted(ACPVoiceAnnoucementCompleted result);

    // Callback type for user prompt user action
    public delegate void ACPVoiceAnnouncementCompressAskUser(ACPVoiceAnnouncementPromptRequest request);

    // Possible users choices
    public enum ACPVoiceCompressPromptResponse 
    {
        /// <summary>
        /// Declaration order fixes the values: OVERWRITE_ALL_FILES is 2 here but 0 in
        /// ACPVoiceCompressOverwriteOptions, so don't cast between the two.
        /// </summary>
        OVERWRITE_FILE,
        SKIP_FILE,
        OVERWRITE_ALL_FILES
    }

    // AMR (Adaptive multi rate) codes
    public enum AMR_COMPRESSION_MODES
    {
        /// <summary>
        /// Values run 0 for MR475 through 8 for MRDTX in declaration order. Inserting or reordering
        /// members changes every stored or passed value.
        /// </summary>
        MR475,
        MR515,
        MR59,
        MR67,
        MR74,
        MR795,
        MR102,
        MR122,
        MRDTX
    }

    // Options to take on exisitng output files
    public enum ACPVoiceCompressOverwriteOptions 
    {
        OVERWRITE_ALL_FILES,
        PROMPT_BEFORE_OVERWRITE,
        SKIP_SAME_FILENAME
    }

    // Exception codes raised by Inflate - Deflate
    public enum ACPInflateDeflateCodes
    {
        /// <summary>
        /// Success is value 0, and every later member is an error.
        /// </summary>
        VOICE_FILE_CONVERT_SUCCESS,
        INPUT_FILE_FORMAT_ERROR,
        INPUT_FILE_SIZE_ERROR,
	    INPUT_FILE_DOES_NOT_EXIST,
	    INPUT_FILE_ERROR,
        INPUT_DIRECTORY_ERROR,
        OUTPUT_DIRECTORY_ERROR,
        OUTPUT_FILE_ERROR,
        CODEC_ERROR,
	    OUTPUT_VOICE_FILE_ALREADY_EXISTS,
	    UNKOWN_ERROR
    }

}
