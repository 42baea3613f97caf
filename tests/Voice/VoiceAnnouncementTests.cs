/*
 * Exercises the ZalraTia converter on WAV and .mva files written into a fresh temporary folder per
 * test instance, which Dispose removes with everything in it. MakeWav builds the input audio and
 * returns its samples so a round trip can be compared against them. RunInBackground starts each
 * asynchronous job under AfterWorkerContext and blocks until the job's completion callback signals
 * a ManualResetEvent. The tests cover single-file deflate and inflate, CRC and format rejection,
 * folder and in-memory batch jobs, and how the one converter instance handles a failed or
 * overlapping request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;
using ZalraTia;

namespace Security.Tests.Voice
{
    /// <summary>
    /// ZalraTia's jobs on WAV and .mva files that the tests make, through the AMR codec stand-in.
    /// </summary>
    public class VoiceAnnouncementTests : IDisposable
    {
        /// <summary>
        /// A Guid-named folder per test class instance, so that tests running side by side never
        /// share files.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "voice-" + Guid.NewGuid().ToString("N"));
        readonly ACPVoiceAnnouncementInflateDeflate converter = new ACPVoiceAnnouncementInflateDeflate();

        public VoiceAnnouncementTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Recursive delete removes the in and out subfolders and every converted file.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void WavToMvaAndBackKeepsDurationSamplesAndSound()
        {
            string wav = Path.Combine(folder, "tone.wav"), mva = Path.Combine(folder, "tone.mva");
            // 12000 samples at 8000 Hz give 1.5 s, which is where the 1500 ms duration and the 1.5
            // s length checked below come from.
            short[] original = MakeWav(wav, 8000, 12000);

            Assert.Equal(ACPInflateDeflateCodes.VOICE_FILE_CONVERT_SUCCESS, converter.DeflateFile(wav, mva));
            var va = ACPFentevexVoiceAnnouncementFileClass.LoadFromFile(mva);
            Assert.Equal(FentevexVoiceFileCompressionCode.AMR, va.CompressionType);
            Assert.Equal((int)AMR_COMPRESSION_MODES.MR102, va.CompressionParam);
            Assert.Equal(1500, va.VoiceDurationMS);

            string back = Path.Combine(folder, "back.wav");
            Assert.Equal(ACPInflateDeflateCodes.VOICE_FILE_CONVERT_SUCCESS, converter.InflateFile(mva, back));
            var wave = new WaveFile();
            wave.LoadFromFile(back);
            Assert.Equal(12000u, wave.data.dwNumSamples);
            Assert.Equal(1.5, wave.data.dSecLength);

            // Lossy, with a short codec delay: the best-aligned decoded signal must still follow the original.
            byte[] pcm = wave.GetDataChunkPCMData();
            double best = 0;
            // Tries lags 0 to 199 samples to absorb the codec delay and keeps the best normalised
            // correlation. The window 1000 to 10999 avoids both ends, and its largest index, 10999
            // + 199 = 11198, stays inside the 12000 decoded samples.
            for (int lag = 0; lag < 200; lag++)
            {
                double xy = 0, xx = 0, yy = 0;
                for (int i = 1000; i < 11000; i++)
                {
                    double x = original[i], y = BitConverter.ToInt16(pcm, 2 * (i + lag));
                    xy += x * y; xx += x * x; yy += y * y;
                }
                // xy divided by the square root of xx·yy is the cosine similarity of the two
                // windows; the added 1 keeps the division defined if a window is all zero.
                best = Math.Max(best, xy / Math.Sqrt(xx * yy + 1));
            }
            Assert.True(best > 0.9, "correlation " + best);
        }

        [Fact]
        public void CorruptedMvaIsRefusedByItsCrc()
        {
            string wav = Path.Combine(folder, "tone.wav"), mva = Path.Combine(folder, "tone.mva");
            MakeWav(wav, 8000, 8000);
            Assert.Equal(ACPInflateDeflateCodes.VOICE_FILE_CONVERT_SUCCESS, converter.DeflateFile(wav, mva));
            byte[] bytes = File.ReadAllBytes(mva);
            // Flips one bit in the middle byte, so the stored checksum no longer matches the
            // content.
            bytes[bytes.Length / 2] ^= 0x10;
            File.WriteAllBytes(mva, bytes);

            var ex = Assert.Throws<FentevexVoiceFileException>(() => ACPFentevexVoiceAnnouncementFileClass.LoadFromFile(mva));
            Assert.Equal(FentevexVoiceAnnouncmentFileExceptionCodes.MALFORMED_VOICE_FILE, ex.ExceptionCode);
            // Inflating the same file reports INPUT_FILE_ERROR as a result code instead of
            // throwing.
            Assert.Equal(ACPInflateDeflateCodes.INPUT_FILE_ERROR, converter.InflateFile(mva, Path.Combine(folder, "back.wav")));
        }

        [Fact]
        public void WavOfWrongFormatIsRefusedWithItsResultCode()
        {
            string wav = Path.Combine(folder, "wide.wav"), mva = Path.Combine(folder, "wide.mva");
            // A 16000 Hz WAV is the wrong format; the converter must return a code for it and must
            // not create the output file.
            MakeWav(wav, 16000, 16000);

            var ex = Assert.Throws<WaveFileException>(() => new WaveFile().LoadFromFile(wav));
            Assert.Equal(WaveFileExceptionCodes.WRONG_SAMPLE_RATE, ex.ExceptionCode);
            Assert.Equal(ACPInflateDeflateCodes.INPUT_FILE_FORMAT_ERROR, converter.DeflateFile(wav, mva));
            Assert.False(File.Exists(mva));
        }

        [Fact]
        public void FolderOfTwoWavsIsConvertedInTheBackground()
        {
            string inDir = Directory.CreateDirectory(Path.Combine(folder, "in")).FullName;
            string outDir = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;
            MakeWav(Path.Combine(inDir, "b.wav"), 8000, 8000);
            // b.wav is written first, but the expected progress lists a.wav as the first of two
            // files. 4000 and 8000 samples at 8000 Hz give the 500 ms and 1000 ms durations
            // checked below.
            MakeWav(Path.Combine(inDir, "a.wav"), 8000, 4000);
            var progress = new List<string>();

            bool completed = RunInBackground(done => converter.CompressAudioFilesInDirectoryAsync(inDir, outDir,
                ACPVoiceCompressOverwriteOptions.OVERWRITE_ALL_FILES,
                p => progress.Add(string.Format("{0}/{1} {2} {3}", p.CurrentFileCount, p.TotalFileCount, Path.GetFileName(p.FileName), p.Code)),
                null, c => done.Set()));

            Assert.True(completed);
            Assert.Equal(new[] { "1/2 a.wav VOICE_FILE_CONVERT_SUCCESS", "2/2 b.wav VOICE_FILE_CONVERT_SUCCESS" }, progress);
            Assert.Equal(500, ACPFentevexVoiceAnnouncementFileClass.LoadFromFile(Path.Combine(outDir, "a.mva")).VoiceDurationMS);
            Assert.Equal(1000, ACPFentevexVoiceAnnouncementFileClass.LoadFromFile(Path.Combine(outDir, "b.mva")).VoiceDurationMS);
        }

        [Fact]
        public void MissingInputFolderLeavesTheConverterFreeForTheNextJob()
        {
            string outDir = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;
            // A missing input folder throws straight out of the start call, so done is never
            // awaited.
            Assert.Throws<DirectoryNotFoundException>(() => RunInBackground(done => converter.CompressAudioFilesInDirectoryAsync(
                Path.Combine(folder, "missing"), outDir, ACPVoiceCompressOverwriteOptions.OVERWRITE_ALL_FILES, null, null, c => done.Set())));

            // The same converter must then accept a new job. The input folder holds only the out
            // subfolder, so the job finishes at once and the test only checks that it completes.
            Assert.True(RunInBackground(done => converter.CompressAudioFilesInDirectoryAsync(folder, outDir,
                ACPVoiceCompressOverwriteOptions.OVERWRITE_ALL_FILES, null, null, c => done.Set())));
        }

        [Fact]
        public void SecondRequestWhileAConversionRunsLeavesItToFinish()
        {
            MakeWav(Path.Combine(folder, "tone.wav"), 8000, 8000);
            // An existing tone.mva makes PROMPT_BEFORE_OVERWRITE call the prompt callback for
            // tone.wav.
            File.WriteAllText(Path.Combine(folder, "tone.mva"), "");
            Exception second = null;

            bool completed = RunInBackground(done => converter.CompressAudioFilesInDirectoryAsync(new[] { "tone.wav" }, folder, folder,
                ACPVoiceCompressOverwriteOptions.PROMPT_BEFORE_OVERWRITE, null, request =>
                {
                    // Starting a second job from inside the prompt, while the first is still
                    // running, is expected to throw InvalidOperationException, which
                    // Record.Exception captures instead of letting it escape the callback.
                    second = Record.Exception(() => converter.CompressAudioFilesInDirectoryAsync(new[] { "tone.wav" }, folder, folder,
                        ACPVoiceCompressOverwriteOptions.OVERWRITE_ALL_FILES, null, null, c => { }));
                    // Answering the prompt with overwrite lets the first job finish and replace
                    // the empty file with a 1000 ms announcement.
                    request.ActionToTake = ACPVoiceCompressPromptResponse.OVERWRITE_FILE;
                }, c => done.Set()));

            Assert.True(completed);
            Assert.IsType<InvalidOperationException>(second);
            Assert.Equal(1000, ACPFentevexVoiceAnnouncementFileClass.LoadFromFile(Path.Combine(folder, "tone.mva")).VoiceDurationMS);
        }

        [Fact]
        public void VoiceDataInMemoryIsWrittenToMvaFilesInTheBackground()
        {
            string wav = Path.Combine(folder, "tone.wav"), mva = Path.Combine(folder, "tone.mva");
            MakeWav(wav, 8000, 8000);
            converter.DeflateFile(wav, mva);
            var va = ACPFentevexVoiceAnnouncementFileClass.LoadFromFile(mva);
            // Reuses the compression type, parameter and voice data read from a real file; the
            // name "copy" becomes copy.mva in the output folder.
            var info = new ACPFentevexVoiceAnnouncementInfo("copy", va.CompressionType, va.CompressionParam, va.VoiceData, va.VoiceData.Length);
            string outDir = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;

            bool completed = RunInBackground(done => converter.DownloadVoiceDataToDirectoryAsync(
                new List<ACPFentevexVoiceAnnouncementInfo> { info }, outDir,
                ACPVoiceCompressOverwriteOptions.OVERWRITE_ALL_FILES, null, null, c => done.Set()));

            Assert.True(completed);
            var copy = ACPFentevexVoiceAnnouncementFileClass.LoadFromFile(Path.Combine(outDir, "copy.mva"));
            // Equal checksums and voice bytes show the in-memory data was written without change.
            Assert.Equal(va.CheckSum32, copy.CheckSum32);
            Assert.Equal(va.VoiceData, copy.VoiceData);
        }

        /// <summary>
        /// Stands in for a UI thread's context: a posted callback runs once the posting worker thread has ended.
        /// </summary>
        class AfterWorkerContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                // Captures the worker thread that posts the callback; the pool thread waits for
                // that worker to end before running it, so completion callbacks run only after the
                // job's thread has exited.
                Thread worker = Thread.CurrentThread;
                ThreadPool.QueueUserWorkItem(_ => { worker.Join(); d(state); });
            }
        }

        static bool RunInBackground(Action<ManualResetEvent> start)
        {
            var previous = SynchronizationContext.Current;
            // Installed on the calling thread only for the start call, and restored in finally so
            // later tests on this thread keep their previous context.
            SynchronizationContext.SetSynchronizationContext(new AfterWorkerContext());
            try
            {
                using (var done = new ManualResetEvent(false))
                {
                    start(done);
                    // Gives false if the completion callback has not set done within 30 s;
                    // exceptions thrown by start propagate to the caller.
                    return done.WaitOne(TimeSpan.FromSeconds(30));
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>
        /// Writes a 16-bit mono PCM WAV of two mixed tones and returns its samples.
        /// </summary>
        static short[] MakeWav(string file, int rate, int samples)
        {
            var pcm = new short[samples];
            using (var w = new BinaryWriter(File.Create(file)))
            {
                // The RIFF size is 36 plus the data bytes: 4 for "WAVE", 24 for the fmt chunk with
                // its header, and 8 for the data chunk header.
                w.Write("RIFF".ToCharArray()); w.Write(36 + samples * 2); w.Write("WAVEfmt ".ToCharArray());
                // A 16-byte fmt chunk for PCM format 1 with one channel; the byte rate is rate × 2
                // because each sample is 2 bytes.
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2);
                w.Write((short)2); w.Write((short)16); w.Write("data".ToCharArray()); w.Write(samples * 2);
                for (int i = 0; i < samples; i++)
                {
                    // A 440 Hz and a 1250 Hz sine with peak amplitudes 6000 and 3000, so the sum
                    // never exceeds 9000 and fits in a short.
                    pcm[i] = (short)(6000 * Math.Sin(2 * Math.PI * 440 * i / rate) + 3000 * Math.Sin(2 * Math.PI * 1250 * i / rate));
                    w.Write(pcm[i]);
                }
            }
            return pcm;
        }

        [Fact]
        public void WavWithATinyDataChunkKeepsItsSamples()
        {
            // After the fmt chunk, 16 bytes remain: as many as the fmt chunk's own size.
            string wav = Path.Combine(folder, "tiny.wav");
            // 4 samples give an 8-byte data body, which with the 8-byte data chunk header makes 16
            // bytes.
            MakeWav(wav, 8000, 4);

            var wave = new WaveFile();
            wave.LoadFromFile(wav);
            Assert.Equal(4u, wave.data.dwNumSamples);
        }

        [Fact]
        public void PcmFileIsClosedWhenItsWaveFileCannotBeWritten()
        {
            string pcm = Path.Combine(folder, "tone.pcm");
            // 100 zero bytes of raw PCM, used as the input for the conversion below.
            File.WriteAllBytes(pcm, new byte[100]);

            // The output path's folder does not exist, so writing the wave file fails with an
            // IOException.
            Assert.ThrowsAny<IOException>(() => new WaveFile().ConvertPCMFileToWaveFile(pcm, Path.Combine(folder, "missing", "tone.wav")));
            // Opening with FileShare.None succeeds only if the converter has released its handle
            // on the PCM file; otherwise this throws and the test fails.
            using (new FileStream(pcm, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
        }
    }
}
