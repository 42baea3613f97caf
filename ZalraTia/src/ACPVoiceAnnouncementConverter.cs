/*
 * Turns 16-bit 8 kHz mono WAV recordings of up to three seconds into AMR-compressed .mva voice
 * announcement files, writes already-compressed announcement data out as .mva files, and decodes
 * .mva files back to WAV. Each public async method claims a static SynchronizationContext slot
 * that admits one request at a time, checks its arguments, stores the delegates and overwrite
 * option in shared fields, and starts a worker thread. The worker walks its list, settles name
 * clashes by the overwrite option, and calls DeflateFile for each entry. It marshals prompts and
 * progress back with Send, posts completion with Post, and then frees the slot.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;

using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace ZalraTia
{
    /// <summary>
    /// Pairs one input name with the ACPInflateDeflateCodes outcome of converting it; each progress
    /// report wraps one of these.
    /// </summary>
    public class ACPVoiceAnnouncementResult
    {
        string filename;
        ACPInflateDeflateCodes code;
        internal ACPVoiceAnnouncementResult(string file, ACPInflateDeflateCodes fileResult)
        {
            filename = file;
            code = fileResult;
        }

        internal string FileName { get { return filename;} }
        internal ACPInflateDeflateCodes Code { get { return code;} }
    }

    /// <summary>
    /// Handed to the completion delegate through Post once a worker run ends, whether every entry
    /// was processed, the run was cancelled or the input list could not be read.
    /// </summary>
    public class ACPVoiceAnnoucementCompleted
    {
        int totalFilesConverted;
        int totalFilesInError;
        bool wasCanceled;
        List<ACPVoiceAnnouncementResult> fileResultList;
    }

    /// <summary>
    /// Built on the worker thread for each processed entry and handed to the progress delegate
    /// through Send; CurrentFileCount is 1-based, so the second of four entries reports 2 of 4.
    /// </summary>
    public class ACPVoiceAnnouncementProgress
    {
        ACPVoiceAnnouncementResult result;
        int totalFileCount;
        int currentFileCount;

        internal ACPVoiceAnnouncementProgress(string file, ACPInflateDeflateCodes code, int total, int current)
        {
            result = new ACPVoiceAnnouncementResult(file, code);
            totalFileCount = total;
            currentFileCount = current;
        }

        public string FileName { get { return result.FileName; } }
        public ACPInflateDeflateCodes Code { get { return result.Code; } }
        public int TotalFileCount { get { return totalFileCount;} }
        public int CurrentFileCount { get { return currentFileCount; } }
        
    }
    /// <summary>
    /// Handed to the prompt delegate when an output file already exists under
    /// PROMPT_BEFORE_OVERWRITE; the handler writes its answer into ActionToTake, and the worker
    /// reads it after Send returns.
    /// </summary>
    public class ACPVoiceAnnouncementPromptRequest
    {
        private string filename;
        private ACPVoiceCompressPromptResponse action;

        internal ACPVoiceAnnouncementPromptRequest(string file)
        {
            filename = file;
            // Defaults to SKIP_FILE, so a prompt handler that leaves ActionToTake untouched makes
            // the worker skip the file rather than overwrite it.
            action = ACPVoiceCompressPromptResponse.SKIP_FILE;
        }

        internal string Filename { get { return filename; } }
        public ACPVoiceCompressPromptResponse ActionToTake
        {
            get { return action; }
            set { action = value; }
        }
    }
    public class ACPVoiceAnnouncementInflateDeflate
    {
        /// <summary>
        /// Longest WAV recording, in seconds, that DeflateFile accepts; at 8000 samples per second
        /// and 2 bytes per sample that is at most 48000 bytes of PCM data.
        /// </summary>
        private const double MAX_VOICE_ANNOUNCEMENT_SECONDS = 3.0;
        /// <summary>
        /// Used to give the input and output directories a trailing separator before names are
        /// appended, so a directory "out" and the name "a.mva" join with the separator between them
        /// instead of becoming "outa.mva".
        /// </summary>
        private static readonly string PATH_SEPARATOR = Path.DirectorySeparatorChar.ToString();

        #region Local Parameter Classes
        /// <summary>
        /// Worker argument for compression: either a whole directory, whose .wav list is found at
        /// run time (convertDirectory true), or an explicit list of names taken relative to
        /// InputDirectory.
        /// </summary>
        private class ACPVoiceAnnouncementCompressParam
        {
            public string InputDirectory;
            public string OutputDirectory;
            public List<string> filesToConvert;
            public bool convertDirectory;
            internal ACPVoiceAnnouncementCompressParam(string inputDirectory, string outputDirectory)
            {
                convertDirectory = true;
                InputDirectory = inputDirectory;
                OutputDirectory = outputDirectory;
            }

            internal ACPVoiceAnnouncementCompressParam(string[] files, string inputDirectory, string outputDirectory)
            {
                convertDirectory = false;
                InputDirectory = inputDirectory;
                OutputDirectory = outputDirectory;
                // The array is copied into a new list, so later changes to the caller's array do
                // not reach the worker; a null or empty array leaves filesToConvert null.
                if (files != null && files.Length > 0)
                {
                    filesToConvert = files.ToList();
                }
            }
        }

        /// <summary>
        /// Worker argument for writing already-compressed voice data; it keeps the caller's list
        /// object itself, so the worker iterates that same list.
        /// </summary>
        private class ACPVoiceAnnouncementDownloadParam
        {
            public string OutputDirectory;
            public List<ACPFentevexVoiceAnnouncementInfo> voiceDataToDownload;

            internal ACPVoiceAnnouncementDownloadParam(List<ACPFentevexVoiceAnnouncementInfo> voiceData, string outputDirectory)
            {
                OutputDirectory = outputDirectory;
                if (voiceData != null && voiceData.Count > 0)
                {
                    voiceDataToDownload = voiceData;
                }
            }
        }
        #endregion

        /// <summary>
        /// Static, so it is shared by every instance: while it is non-null any async call on any
        /// instance throws, and each worker sets it back to null when it finishes.
        /// </summary>
        private static SynchronizationContext requestingContext = null;

        /// <summary>
        /// Each read of InflateDeflate.AMR builds a new codec object, so this instance keeps one
        /// and uses it for all its WAV DeflateFile calls.
        /// </summary>
        IInflateDeflate codec;

        /// <summary>
        /// Set from the caller's thread by CancelCompressAudioFilesInDirectory and polled by the
        /// worker before each entry and again before each progress report.
        /// </summary>
        bool cancelRequestedCompress;

        ACPVoiceAnnouncementCompressProgress ProgressDelegate;
        ACPVoiceAnnouncementCompressCompleted CompressCompletedDelegate;
        ACPVoiceAnnouncementCompressAskUser AskUserDelegate;
        Thread compressionThread;

        /// <summary>
        /// Can change during a run: answering a prompt with OVERWRITE_ALL_FILES switches it, so
        /// later clashes in the same run overwrite without asking.
        /// </summary>
        ACPVoiceCompressOverwriteOptions overwriteType;
        public ACPVoiceAnnouncementInflateDeflate()
        {
            codec = InflateDeflate.AMR;
            cancelRequestedCompress = false;
            ProgressDelegate = null;
            AskUserDelegate = null;
            CompressCompletedDelegate = null;
            compressionThread = null;
            overwriteType = ACPVoiceCompressOverwriteOptions.PROMPT_BEFORE_OVERWRITE;
        }

        /// <summary>
        /// Refuses the call unless no request is running and the calling thread has a
        /// SynchronizationContext, then checks both directories and the delegates, stores the
        /// settings and starts a worker that converts every .wav file in inputDirectory. It returns
        /// as soon as the thread starts; all results arrive through the delegates on the captured
        /// context.
        /// </summary>
        public void CompressAudioFilesInDirectoryAsync(string inputDirectory, string outputDirectory,
            ACPVoiceCompressOverwriteOptions overwriteOption,
            ACPVoiceAnnouncementCompressProgress progressDelegate,
            ACPVoiceAnnouncementCompressAskUser userPromptDelegate,
            ACPVoiceAnnouncementCompressCompleted compressCompletedDelegate)
        {
            if (requestingContext == null)
            {
                requestingContext = SynchronizationContext.Current;
                // A thread with no context cannot be called back, so the request is refused;
                // requestingContext was set to that null value, leaving the slot free for a later
                // call.
                if (requestingContext == null)
                {
                    throw new InvalidOperationException("No Synchronization Context Found");
                }
            }
            else
            {
                throw new InvalidOperationException("This class can only handle 1 async request at a time");
            }
            try
            {
                if (!Directory.Exists(inputDirectory))
                {
                    throw new DirectoryNotFoundException("Input Directory: " + inputDirectory + " not found");
                }
                if (!Directory.Exists(outputDirectory))
                {
                    throw new DirectoryNotFoundException("Output Directory: " + outputDirectory + " not found");
                }

                if (compressCompletedDelegate == null)
                {
                    throw new ArgumentException("Completion delegate needs to be specified", "compressCompletedDelegate");
                }

                if (overwriteOption == ACPVoiceCompressOverwriteOptions.PROMPT_BEFORE_OVERWRITE && userPromptDelegate == null)
                {
                    throw new ArgumentException("The User Prompt delegate must be specified if the overwrite option is PROMPT_BEFORE_OVERWRITE");
                }

                // The shared fields are all set before Start, so the worker sees this run's
                // options and delegates; clearing the cancel flag keeps an earlier cancel from
                // stopping this run.
                overwriteType = overwriteOption;
                cancelRequestedCompress = false;
                ParameterizedThreadStart st = new ParameterizedThreadStart(CompressAudioFilesInDirectory);
                compressionThread = new Thread(st);
                ProgressDelegate = progressDelegate;
                CompressCompletedDelegate = compressCompletedDelegate;
                AskUserDelegate = userPromptDelegate;
            
                compressionThread.Start(new ACPVoiceAnnouncementCompressParam(inputDirectory, outputDirectory));
            }
            catch
            {
                // A failed check or a failed thread start frees the static slot before the
                // exception is rethrown, so the caller can try again.
                requestingContext = null;
                throw;
            }

        }

        /// <summary>
        /// Same flow as the directory overload, but converts only the given names, each read from
        /// inputDirectory, and refuses a null or empty array.
        /// </summary>
        public void CompressAudioFilesInDirectoryAsync(string[] filesToConvert, string inputDirectory, string outputDirectory,
                                                       ACPVoiceCompressOverwriteOptions overwriteOption,
                                                       ACPVoiceAnnouncementCompressProgress progressDelegate,
                                                       ACPVoiceAnnouncementCompressAskUser userPromptDelegate,
                                                       ACPVoiceAnnouncementCompressCompleted compressCompletedDelegate)
        {
            if (requestingContext == null)
            {
                requestingContext = SynchronizationContext.Current;
                if (requestingContext == null)
                {
                    throw new InvalidOperationException("No Synchronization Context Found");
                }
            }
            else
            {
                throw new InvalidOperationException("This class can only handle 1 async request at a time");
            }
            try
            {
                if (!Directory.Exists(inputDirectory))
                {
                    throw new DirectoryNotFoundException("Input Directory: " + inputDirectory + " not found");
                }
                if (!Directory.Exists(outputDirectory))
                {
                    throw new DirectoryNotFoundException("Output Directory: " + outputDirectory + " not found");
                }

                if (filesToConvert == null || filesToConvert.Length == 0)
                {
                    throw new ArgumentException("No files were selected for conversion.", "filesToConvert");
                }

                if (compressCompletedDelegate == null)
                {
                    throw new ArgumentException("Completion delegate needs to be specified", "compressCompletedDelegate");
                }

                if (overwriteOption == ACPVoiceCompressOverwriteOptions.PROMPT_BEFORE_OVERWRITE && userPromptDelegate == null)
                {
                    throw new ArgumentException("The User Prompt delegate must be specified if the overwrite option is PROMPT_BEFORE_OVERWRITE");
                }

                overwriteType = overwriteOption;
                cancelRequestedCompress = false;
                ParameterizedThreadStart st = new ParameterizedThreadStart(CompressAudioFilesInDirectory);
                compressionThread = new Thread(st);
                ProgressDelegate = progressDelegate;
                CompressCompletedDelegate = compressCompletedDelegate;
                AskUserDelegate = userPromptDelegate;

                compressionThread.Start(new ACPVoiceAnnouncementCompressParam(filesToConvert, inputDirectory, outputDirectory));
            }
            catch
            {
                requestingContext = null;
                throw;
            }
        }

        /// <summary>
        /// Writes each already-compressed entry of voiceDataList into outputDirectory as its
        /// FileName plus .mva, with the same slot, overwrite, progress and completion handling as
        /// the compression runs; no input directory is involved.
        /// </summary>
        public void DownloadVoiceDataToDirectoryAsync(List<ACPFentevexVoiceAnnouncementInfo> voiceDataList, string outputDirectory,
                                                       ACPVoiceCompressOverwriteOptions overwriteOption,
                                                       ACPVoiceAnnouncementCompressProgress progressDelegate,
                                                       ACPVoiceAnnouncementCompressAskUser userPromptDelegate,
                                                       ACPVoiceAnnouncementCompressCompleted compressCompletedDelegate)
        {
            if (requestingContext == null)
            {
                requestingContext = SynchronizationContext.Current;
                if (requestingContext == null)
                {
                    throw new InvalidOperationException("No Synchronization Context Found");
                }
            }
            else
            {
                throw new InvalidOperationException("This class can only handle 1 async request at a time");
            }
            try
            {
                if (!Directory.Exists(outputDirectory))
                {
                    throw new DirectoryNotFoundException("Output Directory: " + outputDirectory + " not found");
                }

                if (voiceDataList == null || voiceDataList.Count == 0)
                {
                    throw new ArgumentException("No voice data were selected for download.", "voiceDataList");
                }

                if (compressCompletedDelegate == null)
                {
                    throw new ArgumentException("Completion delegate needs to be specified", "compressCompletedDelegate");
                }

                if (overwriteOption == ACPVoiceCompressOverwriteOptions.PROMPT_BEFORE_OVERWRITE && userPromptDelegate == null)
                {
                    throw new ArgumentException("The User Prompt delegate must be specified if the overwrite option is PROMPT_BEFORE_OVERWRITE");
                }

                overwriteType = overwriteOption;
                cancelRequestedCompress = false;
                ParameterizedThreadStart st = new ParameterizedThreadStart(DownloadVoiceDataToDirectory);
                compressionThread = new Thread(st);
                ProgressDelegate = progressDelegate;
                CompressCompletedDelegate = compressCompletedDelegate;
                AskUserDelegate = userPromptDelegate;

                compressionThread.Start(new ACPVoiceAnnouncementDownloadParam(voiceDataList, outputDirectory));
            }
            catch
            {
                requestingContext = null;
                throw;
            }
        }

        /// <summary>
        /// Only raises the flag: the entry in progress finishes, its progress report is suppressed,
        /// and the worker then stops and still posts completion.
        /// </summary>
        public void CancelCompressAudioFilesInDirectory()
        {
            cancelRequestedCompress = true;
        }

        /// <summary>
        /// Worker body for both compression overloads. It gets the list of input names, then for
        /// each one decides whether to skip, prompt or overwrite, converts it with DeflateFile and
        /// reports progress; if listing the directory fails it posts completion without converting
        /// anything.
        /// </summary>
        void CompressAudioFilesInDirectory(object o)
        {
            List<String> filesInPcmFormat = null;
            int index;
            bool errorOcurred = false;
            ACPInflateDeflateCodes compressCode;
            string inFile;
            string outFile;
            string bareOutputFile;
            ACPVoiceAnnouncementCompressParam p;

            ACPInflateDeflateUtilities dirUtil = new ACPInflateDeflateUtilities();
            bool reportProgress = false;
            bool skipFile = false;
            
            // Read once per run, which is why the async methods store ProgressDelegate before
            // starting the thread.
            reportProgress = (ProgressDelegate != null);

            p = o as ACPVoiceAnnouncementCompressParam;
            if (p != null)
            {
                try
                {
                    if(p.convertDirectory)
                    {
                        // Yields bare names such as "hello.wav" without the directory; null means
                        // the directory could not be read.
                        filesInPcmFormat = dirUtil.GetAudioFileList(p.InputDirectory, "wav");
                        errorOcurred = (filesInPcmFormat == null);
                    }
                    else
                    {
                        filesInPcmFormat = p.filesToConvert;
                    }
                }
                catch
                {
                    errorOcurred = true;
                }

                if (!errorOcurred)
                {
                    // Prefixes to which each name is appended, so input "C:\in" becomes "C:\in\"
                    // and "hello.wav" is read from "C:\in\hello.wav".
                    inFile = p.InputDirectory.EndsWith(PATH_SEPARATOR) ? p.InputDirectory : p.InputDirectory + PATH_SEPARATOR;
                    outFile = p.OutputDirectory.EndsWith(PATH_SEPARATOR) ? p.OutputDirectory : p.OutputDirectory + PATH_SEPARATOR;

                    for (index = 0; index < filesInPcmFormat.Count; index++)
                    {
                        skipFile = false;
                        // Checked before each entry, so a cancel takes effect between files.
                        if (!cancelRequestedCompress)
                        {
                            // The output keeps the input's base name with a .mva extension, so
                            // "hello.wav" becomes "hello.mva".
                            bareOutputFile = Path.GetFileNameWithoutExtension(filesInPcmFormat[index]) + 
                                             ".mva";
                            try
                            {
                                if (File.Exists(outFile + bareOutputFile))
                                {
                                    if (overwriteType == ACPVoiceCompressOverwriteOptions.PROMPT_BEFORE_OVERWRITE)
                                    {
                                        ACPVoiceAnnouncementPromptRequest req = new ACPVoiceAnnouncementPromptRequest(bareOutputFile);
                                        // Send blocks until the prompt delegate has run on the
                                        // caller's context, so ActionToTake already holds the
                                        // answer on the next line.
                                        requestingContext.Send(DoPromptUser, req);
                                        if (req.ActionToTake == ACPVoiceCompressPromptResponse.SKIP_FILE)
                                        {
                                            skipFile = true;
                                        }
                                        else if (req.ActionToTake == ACPVoiceCompressPromptResponse.OVERWRITE_ALL_FILES)
                                        {
                                            // Later clashes in this run are overwritten without
                                            // prompting; any answer other than SKIP_FILE or
                                            // OVERWRITE_ALL_FILES leaves skipFile false and
                                            // overwrites only this file.
                                            overwriteType = ACPVoiceCompressOverwriteOptions.OVERWRITE_ALL_FILES;
                                        }
                                    }
                                    else if (overwriteType == ACPVoiceCompressOverwriteOptions.SKIP_SAME_FILENAME)
                                    {
                                        // SKIP_SAME_FILENAME never overwrites; an option other
                                        // than this one and PROMPT_BEFORE_OVERWRITE lets the
                                        // existing output be overwritten.
                                        skipFile = true;
                                    }
                                }

                                if (skipFile == false)
                                {
                                    compressCode = DeflateFile(inFile + filesInPcmFormat[index],
                                                               outFile + bareOutputFile);
                                }
                                else
                                {
                                    // A skipped file still gets a progress report, carrying this
                                    // code in place of a conversion result.
                                    compressCode = ACPInflateDeflateCodes.OUTPUT_VOICE_FILE_ALREADY_EXISTS;
                                }

                            // A cancel raised while this file was being converted suppresses its
                            // progress report, and the next loop pass then breaks.
                            if (!cancelRequestedCompress)
                            {
                                if (reportProgress)
                                {
                                    // Progress names the full input path and a 1-based count, so
                                    // the third of five files is reported as 3 of 5.
                                    requestingContext.Send(DoProgressCallback,
                                        new ACPVoiceAnnouncementProgress(
                                                                     inFile + filesInPcmFormat[index],
                                                                     compressCode,
                                                                     filesInPcmFormat.Count, 
                                                                     index + 1));
                                }
                            }
                            }
                            catch
                            {
                                // An exception anywhere in handling this entry ends the whole loop
                                // rather than moving on to the next file; completion is still
                                // posted below.
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Post queues the completion callback without waiting for it to run, and the
                    // worker goes straight on to clear requestingContext.
                    requestingContext.Post(DoCompleteCallback,
                                           new ACPVoiceAnnoucementCompleted());

                }
                else
                {
                    // Reached when the directory listing failed; the caller receives completion
                    // with no progress reports.
                    requestingContext.Post(DoCompleteCallback,
                                           new ACPVoiceAnnoucementCompleted());
                }
            }
            // Frees the single request slot; when o is not a compress parameter this is reached
            // with no completion posted.
            requestingContext = null;
        }

        /// <summary>
        /// Worker body for DownloadVoiceDataToDirectoryAsync. It mirrors
        /// CompressAudioFilesInDirectory but calls the DeflateFile overload that takes an
        /// announcement info, so no WAV is read and no codec runs.
        /// </summary>
        private void DownloadVoiceDataToDirectory(object o)
        {
            List<ACPFentevexVoiceAnnouncementInfo> voiceDataList = null;
            int index;
            bool errorOcurred = false;
            ACPInflateDeflateCodes compressCode;
            string outFile;
            String bareOutputFile;
            ACPVoiceAnnouncementDownloadParam p;

            ACPInflateDeflateUtilities dirUtil = new ACPInflateDeflateUtilities();
            bool reportProgress = false;
            bool skipFile = false;
            
            reportProgress = (ProgressDelegate != null);

            p = o as ACPVoiceAnnouncementDownloadParam;
            if (p != null)
            {
                try
                {
                    voiceDataList = p.voiceDataToDownload;
                }
                catch
                {
                    errorOcurred = true;
                }

                if (!errorOcurred)
                {
                    outFile = p.OutputDirectory.EndsWith(PATH_SEPARATOR) ? p.OutputDirectory : p.OutputDirectory + PATH_SEPARATOR;

                    for (index = 0; index < voiceDataList.Count; index++)
                    {
                        skipFile = false;
                        if (!cancelRequestedCompress)
                        {
                            // The output name is the entry's FileName with .mva appended, so
                            // "lobby" becomes "lobby.mva".
                            bareOutputFile = voiceDataList[index].FileName + ".mva";
                            try
                            {
                                if (File.Exists(outFile + bareOutputFile))
                                {
                                    if (overwriteType == ACPVoiceCompressOverwriteOptions.PROMPT_BEFORE_OVERWRITE)
                                    {
                                        ACPVoiceAnnouncementPromptRequest req = new ACPVoiceAnnouncementPromptRequest(bareOutputFile);
                                        requestingContext.Send(DoPromptUser, req);
                                        if (req.ActionToTake == ACPVoiceCompressPromptResponse.SKIP_FILE)
                                        {
                                            skipFile = true;
                                        }
                                        else if (req.ActionToTake == ACPVoiceCompressPromptResponse.OVERWRITE_ALL_FILES)
                                        {
                                            overwriteType = ACPVoiceCompressOverwriteOptions.OVERWRITE_ALL_FILES;
                                        }
                                    }
                                    else if (overwriteType == ACPVoiceCompressOverwriteOptions.SKIP_SAME_FILENAME)
                                    {
                                        skipFile = true;
                                    }
                                }

                                if (skipFile == false)
                                {
                                    // Writes the stored compressed bytes and compression settings
                                    // straight to the output path.
                                    compressCode = DeflateFile(voiceDataList[index],
                                                               outFile + bareOutputFile);
                                }
                                else
                                {
                                    compressCode = ACPInflateDeflateCodes.OUTPUT_VOICE_FILE_ALREADY_EXISTS;
                                }

                                if (!cancelRequestedCompress)
                                {
                                    if (reportProgress)
                                    {
                                        // Unlike the compression run, progress names the entry's
                                        // FileName rather than a full path.
                                        requestingContext.Send(DoProgressCallback,
                                                                new ACPVoiceAnnouncementProgress(
                                                                voiceDataList[index].FileName,
                                                                compressCode,
                                                                voiceDataList.Count,
                                                                index + 1));
                                    }
                                }
                            }
                            catch
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }

                    requestingContext.Post(DoCompleteCallback,
                                            new ACPVoiceAnnoucementCompleted());

                }
                else
                {
                    requestingContext.Post(DoCompleteCallback,
                                            new ACPVoiceAnnoucementCompleted());
                }
            }
            requestingContext = null;
        }
        /// <summary>
        /// Runs on the requesting context through Send, so ProgressDelegate executes on the
        /// caller's thread while the worker waits.
        /// </summary>
        void DoProgressCallback(object o)
        {
            ACPVoiceAnnouncementProgress p = o as ACPVoiceAnnouncementProgress;
            ProgressDelegate(p);
        }
        /// <summary>
        /// Runs on the requesting context through Send; the delegate answers by setting
        /// ActionToTake on the same request object the worker holds.
        /// </summary>
        void DoPromptUser(object o)
        {
            ACPVoiceAnnouncementPromptRequest p = o as ACPVoiceAnnouncementPromptRequest;
            AskUserDelegate(p);
        }

        /// <summary>
        /// Runs on the requesting context through Post; the async methods refuse to start without a
        /// completion delegate, so it is set here.
        /// </summary>
        void DoCompleteCallback(object o)
        {
            ACPVoiceAnnoucementCompleted p = o as ACPVoiceAnnoucementCompleted;
            CompressCompletedDelegate(p);
        }

        internal int CalculateTotalVoiceCodeplugUsage()
        {
            return 1;
        }

        int CalculateSingleFileCodeplugVoiceUsage()
        {
            return 1;
        }

        #region DeFlate Util Routines

        // Verify that the File exists
        // Open the file 
        // Make sure the file is correct format
        // Read the data from the WAV file into a memory buffer
        // Compress the WAV file's PCM data to a voice announcement file
        public ACPInflateDeflateCodes DeflateFile(string inFileName, string outFileName)
        {
            // Each check sets result to its own failure code, and later steps run only while
            // result still holds the success code, so the first failure found is the one returned.
            ACPInflateDeflateCodes result = ACPInflateDeflateCodes.VOICE_FILE_CONVERT_SUCCESS;
            WaveFile voiceFile = null;
            FileInfo voiceFInfo = null;

            try
            {
                // FileInfo's constructor throws on a malformed path, which becomes
                // INPUT_FILE_ERROR; a well-formed path to an absent file passes here and is caught
                // by the Exists check below.
                voiceFInfo = new FileInfo(inFileName);
            }
            catch
            {
                result = ACPInflateDeflateCodes.INPUT_FILE_ERROR;
            }

            if (result == ACPInflateDeflateCodes.VOICE_FILE_CONVERT_SUCCESS)
            {
                byte[] inData;
                byte[] outData;
                // Every WAV is encoded in MR102 mode, and that mode number is passed to
                // WriteVoiceAnnouncementFile alongside the AMR code.
                AMR_COMPRESSION_MODES amrMode = AMR_COMPRESSION_MODES.MR102;
                // Set by the codec to the number of compressed bytes it wrote into outData; only
                // that many bytes are written out.
                int outDataLen = 0;

                // The extension test ignores case, so "A.WAV" is accepted; any other extension
                // gives INPUT_FILE_FORMAT_ERROR without opening the file.
                if (voiceFInfo.Extension.ToLower() == ".wav")
                {
                    if (voiceFInfo.Exists)
                    {
                        voiceFile = new WaveFile();
                        try
                        {
                            voiceFile.LoadFromFile(inFileName);

                            // Only 16-bit, 8000 Hz, single-channel data with format tag 1 (plain
                            // PCM in the WAV format) lasting at most
                            // MAX_VOICE_ANNOUNCEMENT_SECONDS is accepted; a 44100 Hz stereo file
                            // or a 3.5-second clip gives INPUT_FILE_FORMAT_ERROR.
                            if (voiceFile.format.dwBitsPerSample == 16 &&
                                voiceFile.format.dwSamplesPerSec == 8000 &&
                                voiceFile.format.wChannels == 1 &&
                                voiceFile.format.wFormatTag == 1 &&
                                voiceFile.data.dSecLength <= MAX_VOICE_ANNOUNCEMENT_SECONDS)
                            {
                                //Get PCM Data
                                inData = voiceFile.GetDataChunkPCMData();
                                // A WAV with no sample data gives INPUT_FILE_SIZE_ERROR instead of
                                // producing an empty announcement.
                                if (inData != null && inData.Length > 0)
                                {
                                    // The output buffer is allocated with the same length as the PCM data
                                    outData = new byte[inData.Length];

                                    //Compress PCM
                                    if (codec.deflate_memoryInterface((int)amrMode, inData,
                                                                      inData.Length, outData,
                                                                      outData.Length,
                                                                      ref outDataLen) == 0)
                                    {
                                        //Create VoiceAnnouncementFile
                                        try
                                        {
                                            // Only the first outDataLen bytes of outData are
                                            // written; an exception other than
                                            // FentevexVoiceFileException falls through to the
                                            // catch-all below and gives UNKOWN_ERROR.
                                            ACPFentevexVoiceAnnouncementFileClass.WriteVoiceAnnouncementFile(outFileName,
                                                                             FentevexVoiceFileCompressionCode.AMR,
                                                                             (int)amrMode,
                                                                             outData,
                                                                             outDataLen);
                                        }
                                        catch(FentevexVoiceFileException)
                                        {
                                            result = ACPInflateDeflateCodes.OUTPUT_FILE_ERROR;
                                        }
                                    }
                                    else
                                    {
                                        // A non-zero return from the codec counts as failure, and
                                        // no output file is written.
                                        result = ACPInflateDeflateCodes.CODEC_ERROR;
                                    }
                                }
                                else
                                {
                                    result = ACPInflateDeflateCodes.INPUT_FILE_SIZE_ERROR;
                                }
                            }
                            else
                            {
                                result = ACPInflateDeflateCodes.INPUT_FILE_FORMAT_ERROR;
                            }
                        }
                        catch (WaveFileException)
                        {
                            // The specific handlers come before the catch-all so that a WAV parse
                            // failure maps to a format error and a permission failure to an input
                            // error.
                            result = ACPInflateDeflateCodes.INPUT_FILE_FORMAT_ERROR;
                        }
                        catch (UnauthorizedAccessException)
                        {
                            result = ACPInflateDeflateCodes.INPUT_FILE_ERROR;
                        }
                        catch
                        {
                            // Any other exception, including a DllNotFoundException raised when
                            // the native codec library is first called and cannot be loaded, is
                            // reported as a code rather than thrown.
                            result = ACPInflateDeflateCodes.UNKOWN_ERROR;
                        }
                    }
                    else
                    {
                        result = ACPInflateDeflateCodes.INPUT_FILE_DOES_NOT_EXIST;
                    }
                }
                else
                {
                    result = ACPInflateDeflateCodes.INPUT_FILE_FORMAT_ERROR;
                }
            }

            return result;
        }

        /// <summary>
        /// Writes data that is already compressed, with the compression code, parameter and length
        /// taken from vaInfo; no WAV input or codec is used. A FentevexVoiceFileException becomes
        /// OUTPUT_FILE_ERROR, while other exceptions reach the caller, where the worker's per-entry
        /// catch ends the run.
        /// </summary>
        public ACPInflateDeflateCodes DeflateFile(ACPFentevexVoiceAnnouncementInfo vaInfo, string outFileName)
        {
            ACPInflateDeflateCodes result = ACPInflateDeflateCodes.VOICE_FILE_CONVERT_SUCCESS;

            try
            {
                ACPFentevexVoiceAnnouncementFileClass.WriteVoiceAnnouncementFile(outFileName,
                                                                           vaInfo.CompressionCode,
                                                                           vaInfo.CompressionParam,
                                                                           vaInfo.CompressedData,
                                                                           vaInfo.CompressedDataLength);
            }
            catch (FentevexVoiceFileException)
            {
                result = ACPInflateDeflateCodes.OUTPUT_FILE_ERROR;
            }

            return result;
        }

        // Verify that the File exists
        // Open the voice file 
        // Make sure the file is correct format
        // Decompress the PCM data to memory buffer
        // Build a wave file from the PCM data
        // Close the file
        internal ACPInflateDeflateCodes InflateFile(string inFileName, string outFileName)
        {
            // Decodes an .mva file back into a WAV file, using the same first-failure-wins pattern
            // as DeflateFile.
            ACPInflateDeflateCodes result = ACPInflateDeflateCodes.VOICE_FILE_CONVERT_SUCCESS;
            byte[] pcmFinalData = null;
            int pcmFinalDataSize = 0;
            FileInfo voiceFInfo = null;
            ACPFentevexVoiceAnnouncementFileClass vaFile = null;
            // This local codec object shadows the instance field, so each call to this method gets
            // its own codec.
            IInflateDeflate codec = InflateDeflate.AMR;

            try
            {
                voiceFInfo = new FileInfo(inFileName);
            }
            catch
            {
                result = ACPInflateDeflateCodes.INPUT_FILE_ERROR;
            }

            if (result == ACPInflateDeflateCodes.VOICE_FILE_CONVERT_SUCCESS)
            {
                // Only .mva input is accepted, compared without regard to case.
                if (voiceFInfo.Extension.ToLower() == ".mva")
                {
                    if (voiceFInfo.Exists)
                    {
                        try
                        {
                            // A load failure signalled by FentevexVoiceFileException becomes
                            // INPUT_FILE_ERROR; any other exception from the load is not caught in
                            // this method and reaches the caller.
                            vaFile = ACPFentevexVoiceAnnouncementFileClass.LoadFromFile(inFileName);
                        }
                        catch (FentevexVoiceFileException)
                        {
                            result = ACPInflateDeflateCodes.INPUT_FILE_ERROR;
                        }

                        if (result == ACPInflateDeflateCodes.VOICE_FILE_CONVERT_SUCCESS)
                        {
                            // On our 3 second file, the most this can be is 64000 this number is a guarantee
                            try
                            {
                                if (vaFile != null)
                                {
                                    // Only AMR-compressed announcements can be decoded; any other
                                    // compression type gives INPUT_FILE_FORMAT_ERROR.
                                    if (vaFile.CompressionType == FentevexVoiceFileCompressionCode.AMR)
                                    {
                                        // Fixed decode buffer: 3 s × 8000 samples/s × 2 bytes =
                                        // 48000 bytes of PCM, which fits within the 64000
                                        // allocated.
                                        pcmFinalData = new byte[64000];

                                        // The codec returns 0 on success and reports in
                                        // pcmFinalDataSize how many PCM bytes it produced; only
                                        // that many go into the WAV file.
                                        if (codec.inflate_memoryInterface(vaFile.VoiceData,
                                                                          vaFile.VoiceData.Length,
                                                                          pcmFinalData,
                                                                          pcmFinalData.Length,
                                                                          ref pcmFinalDataSize) == 0)
                                        {
                                            WaveFile saveVoiceFile = new WaveFile();

                                            if (saveVoiceFile.ConvertPCMMemoryToWaveFile(pcmFinalData,
                                                                                         pcmFinalDataSize,
                                                                                         outFileName) == false)
                                            {
                                                // A failed WAV write deletes whatever was written,
                                                // so no partial output remains; errors while
                                                // deleting are ignored, and the result stays
                                                // OUTPUT_FILE_ERROR.
                                                result = ACPInflateDeflateCodes.OUTPUT_FILE_ERROR;
                                                try
                                                {
                                                    if (File.Exists(outFileName))
                                                    {
                                                        File.Delete(outFileName);
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }

                                            saveVoiceFile.Dispose();
                                        }
                                        else
                                        {
                                            result = ACPInflateDeflateCodes.CODEC_ERROR;
                                        }
                                    }
                                    else
                                    {
                                        result = ACPInflateDeflateCodes.INPUT_FILE_FORMAT_ERROR;
                                    }
                                }
                                else
                                {
                                    result = ACPInflateDeflateCodes.INPUT_FILE_ERROR;
                                }
                            }
                            catch
                            {
                                // Exceptions during decoding or WAV writing are reported as
                                // UNKOWN_ERROR instead of being thrown.
                                result = ACPInflateDeflateCodes.UNKOWN_ERROR;
                            }
                        }
                    }
                    else
                    {
                        result = ACPInflateDeflateCodes.INPUT_FILE_DOES_NOT_EXIST;
                    }
                }
                else
                {
                    result = ACPInflateDeflateCodes.INPUT_FILE_FORMAT_ERROR;
                }
            }

            return result;
        }
        #endregion

    }

    public class ACPInflateDeflateUtilities
    {
        /// <summary>
        /// Lists the files in directory whose names end in the given extension and returns their
        /// bare names, extension included, in sorted order; it returns null if the directory cannot
        /// be read.
        /// </summary>
        internal List<String> GetAudioFileList(string directory, string extension)
        {
            List<String> result = new List<string>();
            String[] fileList;

            // Group 1 captures everything after the last slash or backslash, so "C:\in\hello.wav"
            // yields "hello.wav" and group 2 would be "hello"; the extension is inserted into the
            // pattern as given and matched with case sensitivity.
            Regex re = new Regex(@".*[\\/]((.*)\." + extension + ")");
            try
            {
                fileList = Directory.GetFiles(directory, "*."+ extension);
                
                foreach (string file in fileList)
                {
                    Match m = re.Match(file);
                    // A successful match always has three groups (the whole match plus two
                    // captures), so this check passes every path the pattern matches.
                    if (m.Success && m.Groups.Count == 3)
                    {
                        result.Add(m.Groups[1].Value);
                    }
                }
                // Sorted with the default string comparison, and the compression worker converts
                // the files in this order.
                result.Sort();
            }
            catch
            {
                // Any failure, such as an absent or unreadable directory, yields null, which the
                // compression worker treats as a listing error.
                result = null;
            }
            return result;
        }
    }
    
    /// <summary>
    /// Interface to the voice compression library
    /// </summary>
    sealed class InflateDeflate
    {
        /// <summary>
        /// Returns a new AMRInflateDeflate on every read, so a caller that wants to reuse one codec
        /// must keep the returned object.
        /// </summary>
        internal static IInflateDeflate AMR
        {
            get
            {
                return new AMRInflateDeflate();
            }
        }
         
        /// <summary>
        /// The private constructor means the class is used only through its static property.
        /// </summary>
        private InflateDeflate()
        {
        }

        /// <summary>
        /// Passes each call straight through to a native entry point in ACPVoiceCompressionLib.dll
        /// without checks of its own; callers supply buffer lengths and treat a return of 0 as
        /// success.
        /// </summary>
        sealed class AMRInflateDeflate : IInflateDeflate, IDisposable
        {
            private bool disposed = false;
            /// <summary>
            /// CharSet.Unicode makes the path arguments of the file entry points marshal as UTF-16
            /// strings.
            /// </summary>
            [DllImport("ACPVoiceCompressionLib.dll", EntryPoint = "DeflateMain_FileInterface", CharSet = CharSet.Unicode)]
            static private extern int DeflateMain_FileInterface(int mode, string speech_file, string bitstream_file);

            /// <summary>
            /// The byte arrays are passed to native code as pointers with separate sizes, and the
            /// number of bytes written comes back through the ref parameter; the DLL is loaded on
            /// the first call into it.
            /// </summary>
            [DllImport("ACPVoiceCompressionLib.dll", EntryPoint = "DeflateMain_MemoryInterface")]
            static private extern int DeflateMain_MemoryInterface(int mode, byte[] speech_stream, int speech_size, byte[] bitstream_stream, int bitstream_size, ref int bitstream_length);

            [DllImport("ACPVoiceCompressionLib.dll", EntryPoint = "InflateMain_FileInterface", CharSet = CharSet.Unicode)]
            static private extern int InflateMain_FileInterface(string bitstream_file, string speech_file);

            [DllImport("ACPVoiceCompressionLib.dll", EntryPoint = "InflateMain_MemoryInterface")]
            static private extern int InflateMain_MemoryInterface(byte[] bitstream_stream, int bitstream_size, byte[] speech_stream, int speech_size, ref int speech_stream_length);

            public int deflate_fileInterface(int mode, string speech_file, string bitstream_file)
            {

                return DeflateMain_FileInterface(mode, speech_file, bitstream_file);
            }

            public int deflate_memoryInterface(int mode, byte[] speech_stream, int speech_size,
                                               byte[] bitstream_stream, int bitstream_size, ref int bitstream_length)
            {
                return DeflateMain_MemoryInterface(mode, speech_stream, speech_size, bitstream_stream,
                                                       bitstream_size, ref bitstream_length);
            }

            public int inflate_fileInterface(string bitstream_file, string speech_file)
            {
                return InflateMain_FileInterface(bitstream_file, speech_file);
            }

            public int inflate_memoryInterface(byte[] bitstream_stream, int bitstream_size, byte[] speech_stream, int speech_size, ref int speech_stream_length)
            {
                return InflateMain_MemoryInterface(bitstream_stream, bitstream_size, speech_stream, speech_size, ref speech_stream_length);
            }
            
            // Dispose() calls Dispose(true)
            public void Dispose() 
            {
                 Dispose(true);
                 // This object will be cleaned up by the Dispose method.
                 // Therefore, you should call GC.SupressFinalize to
                 // take this object off the finalization queue 
                 // and prevent finalization code for this object
                 // from executing a second time.
                 GC.SuppressFinalize(this);
            }

            ~AMRInflateDeflate() 
            {
                // Finalizer calls Dispose(false)
                Dispose(false);
            }
        
            // The Dispose(bool disposing) executes in two distinct scenarios.
            // If disposing equals true, the method has been called directly
            // or indirectly by a user's code. Managed and unmanaged resources
            // can be disposed.
            // If disposing equals false, the method has been called by the 
            // runtime from inside the finalizer and you should not reference 
            // other objects. Only unmanaged resources can be disposed.
            private void Dispose(bool disposing) 
            {
                // Check to see if Dispose has already been called.
                if(!this.disposed) 
                {
                    // The object holds nothing but this flag, so disposing only records that it
                    // happened, and repeated calls change nothing.
                    this.disposed = true;
                }
            }
        }

    }    
        
    
}
