/*
 * Plays an audio file through one shared SoundPlayer after recognising its format from its first
 * 19 bytes. WAV files play directly, while AMR files are decoded to raw PCM in one temporary file
 * and wrapped as WAV in another. Files with the VF2 signature are inflated straight into the
 * temporary WAV file, and VF1 files are refused. Both temporary files are created once per player
 * and reused by every call, so each conversion overwrites the last, and the finalizer deletes
 * them.
 */
using System.Media;
using System.IO;
using System.Text;

namespace ZalraTia.SimplePlayer{
    /// <summary>
    /// Result of signature sniffing; UNKNOWN is kept whenever no check matches or the header is too
    /// short.
    /// </summary>
    enum ACPAUDIOFILETYPE
    { 
        AUDIO_FILE_WAV = 0,
        AUDIO_FILE_AMR_NB = 1,
        AUDIO_FILE_FENTEVEX_VF2 = 2,
        AUDIO_FILE_FENTEVEX_VF1 = 3,
        AUDIO_FILE_UNKNOWN = 4
    };

    class SimpleAudioPlayer{


        const string FENTEVEX_VF1_SIGNATURE = "PRITATRO VOICE FILE";
        /// <summary>
        /// Same text as the signature ACPFentevexVoiceAnnouncementFileClass reads and writes; its
        /// 11 characters differ from the first 11 of VF1, so the two checks cannot both match.
        /// </summary>
        const string FENTEVEX_VF2_SIGNATURE = "PRITATRO VA";
        /// <summary>
        /// Six bytes ending in a line feed, compared against bytes 0 to 5.
        /// </summary>
        const string AMR_NB_SIGNATURE = "#!AMR\u000A";
        const string RIFF_SIGNATURE = "RIFF";
        const string WAV_SIGNATURE = "WAVE";

        SoundPlayer sp;
        string tempPcmFile = "";
        string tempWavFile = "";

        
        /// <summary>
        /// Path.GetTempFileName creates both files, empty, at construction, before any playback.
        /// </summary>
        internal SimpleAudioPlayer()
        {
            sp = new SoundPlayer();
            tempPcmFile = Path.GetTempFileName();
            tempWavFile = Path.GetTempFileName();
        }

        /// <summary>
        /// Stops playback and removes both temporary files; any error, such as a file still in use,
        /// is ignored.
        /// </summary>
        ~SimpleAudioPlayer()
        {
            try
            {
                sp.Stop();
                File.Delete(tempPcmFile);
                File.Delete(tempWavFile);
            }
            catch{}

        }

        /// <summary>
        /// Stops whatever is playing, then returns true only when playback started; every exception
        /// is swallowed and reported as false.
        /// </summary>
        internal bool PlayAudio(string AudioFile){

            bool bStatus = false;

            try
            {
                sp.Stop();
                if(StartPlayAudio(AudioFile) == ACPSimpleAudioPlayerCompleteCodes.AUDIO_PLAYBACK_STARTED)
                {
                    bStatus = true;
                }
            }
            catch { 
                
            };

            return bStatus;
        } 

        /// <summary>
        /// Returns AUDIO_PLAYBACK_STARTED on success and AUDIO_PLAYBACK_FILE_WRONG_FORMAT for VF1
        /// files. Every other failure, including an unreadable file or an unrecognised format,
        /// gives AUDIO_PLAYBACK_FILE_OTHER.
        /// </summary>
        ACPSimpleAudioPlayerCompleteCodes StartPlayAudio(string filename ){

            ACPSimpleAudioPlayerCompleteCodes retCode = ACPSimpleAudioPlayerCompleteCodes.AUDIO_PLAYBACK_FILE_OTHER;
            byte[] signatureBytes;
            ACPAUDIOFILETYPE fileType = ACPAUDIOFILETYPE.AUDIO_FILE_UNKNOWN;
            bool bError = false;

            try
            {
                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);

                // 19 bytes covers the longest signature, VF1; a shorter file returns fewer bytes,
                // and GetAudioFileType then falls back to UNKNOWN.
                signatureBytes = br.ReadBytes(19);
                // The stream is closed before the player or the decoders open the same file.
                br.Close();

                fileType = GetAudioFileType(signatureBytes);

                if (fileType == ACPAUDIOFILETYPE.AUDIO_FILE_WAV)
                {
                    sp.SoundLocation = filename;
                    sp.Load();
                    try
                    {                        
                        sp.Play();
                    }
                    catch
                    {
                        bError = true;
                    }

                }
                else if (fileType == ACPAUDIOFILETYPE.AUDIO_FILE_AMR_NB)
                {
                    IInflateDeflate f = InflateDeflate.AMR;
                    // Decoded PCM goes to tempPcmFile, which is then wrapped with a WAV header
                    // into tempWavFile, the file actually played.
                    f.inflate_fileInterface(filename, tempPcmFile);

                    WaveFile wFile = new WaveFile();
                    wFile.ConvertPCMFileToWaveFile(tempPcmFile, tempWavFile);
                    sp.SoundLocation = tempWavFile;
                    sp.Load();
                    try{
                        sp.Play();
                    }
                    catch
                    {
                        bError = true;
                    }

                }
                else if (fileType == ACPAUDIOFILETYPE.AUDIO_FILE_FENTEVEX_VF1)
                {
                    // not supported
                    retCode = ACPSimpleAudioPlayerCompleteCodes.AUDIO_PLAYBACK_FILE_WRONG_FORMAT;
                    bError = true;
                }
                else if (fileType == ACPAUDIOFILETYPE.AUDIO_FILE_FENTEVEX_VF2)
                {
                    ACPVoiceAnnouncementInflateDeflate zipper = new ACPVoiceAnnouncementInflateDeflate();
                    // Only VOICE_FILE_CONVERT_SUCCESS leads to playback; any other result is an
                    // error.
                    if (zipper.InflateFile(filename, tempWavFile) == ACPInflateDeflateCodes.VOICE_FILE_CONVERT_SUCCESS)
                    {
                        sp.SoundLocation = tempWavFile;
                        sp.Load();
                        try
                        {
                            sp.Play();
                        }
                        catch
                        {
                            bError = true;
                        }
                    }
                    else{
                        bError = true;
                    }
                }
                else
                {
                    bError = true;
                }
            }
            catch
            {
                bError = true; ;
            }


            // WRONG_FORMAT set on the VF1 branch survives; every other error collapses to
            // FILE_OTHER.
            if (bError==false)
            {
                retCode = ACPSimpleAudioPlayerCompleteCodes.AUDIO_PLAYBACK_STARTED;
            } 
            else if (retCode != ACPSimpleAudioPlayerCompleteCodes.AUDIO_PLAYBACK_FILE_WRONG_FORMAT){
                retCode = ACPSimpleAudioPlayerCompleteCodes.AUDIO_PLAYBACK_FILE_OTHER;
            }

            return retCode;
        }

        /// <summary>
        /// Tests RIFF/WAVE first, then AMR, VF2 and VF1, by comparing ASCII text at fixed offsets.
        /// Example: a 10-byte file that is neither RIFF nor AMR makes the 11-character VF2
        /// comparison read past the array; the exception is swallowed and UNKNOWN is returned.
        /// </summary>
        ACPAUDIOFILETYPE GetAudioFileType(byte[] signature)
        {
            ACPAUDIOFILETYPE retVal = ACPAUDIOFILETYPE.AUDIO_FILE_UNKNOWN;

            try
            {
                if (Encoding.ASCII.GetString(signature, 0, 4) == RIFF_SIGNATURE)
                {
                    // Bytes 4 to 7 hold the RIFF size, so the format tag sits at offset 8; a RIFF
                    // file of another type stays UNKNOWN because the later checks are in else
                    // branches.
                    if (Encoding.ASCII.GetString(signature, 8, 4) == WAV_SIGNATURE)
                    {
                        retVal = ACPAUDIOFILETYPE.AUDIO_FILE_WAV;
                    }
                }
                else if (Encoding.ASCII.GetString(signature, 0, 6) == AMR_NB_SIGNATURE)
                {
                    retVal = ACPAUDIOFILETYPE.AUDIO_FILE_AMR_NB;
                }
                else if (Encoding.ASCII.GetString(signature, 0, FENTEVEX_VF2_SIGNATURE.Length) == FENTEVEX_VF2_SIGNATURE)
                {
                    retVal = ACPAUDIOFILETYPE.AUDIO_FILE_FENTEVEX_VF2;
                }
                else if (Encoding.ASCII.GetString(signature, 0, FENTEVEX_VF1_SIGNATURE.Length) == FENTEVEX_VF1_SIGNATURE)
                {
                    retVal = ACPAUDIOFILETYPE.AUDIO_FILE_FENTEVEX_VF1;
                }
            }
            catch { }

            return retVal;
        }

        bool LoadFile(string filename){
            return true;
        }
    }
}
