/*
 * Creates an "in" and an "out" folder under the given folder, writes two sine WAVs, then runs the
 * converter synchronously (WAV to .mva and back) and asynchronously (voice data from memory, then
 * the whole "in" folder). Each asynchronous call's completion callback sets one shared
 * ManualResetEvent that Main blocks on before going on, so the steps run strictly in order.
 * AfterWorkerContext is installed as the synchronization context before the first asynchronous
 * call. Finally three files are handed to SimpleAudioPlayer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ZalraTia;
using ZalraTia.SimplePlayer;

namespace ZalraTiaExample
{
    /// <summary>
    /// Makes two 8 kHz mono WAV files in a folder (first argument, default "voice-example"), then checks one,
    /// converts it to a voice announcement file (.mva) and back, reads the .mva, writes its data again from
    /// memory, converts the folder in the background and plays a WAV, an AMR and an .mva file.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Stands in for a UI thread's context: a posted callback runs once the posting worker thread has ended.
        /// </summary>
        class AfterWorkerContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                // The posting thread is captured here; the pool work item joins it first, so d
                // runs only after that thread has ended.
                Thread worker = Thread.CurrentThread;
                ThreadPool.QueueUserWorkItem(_ => { worker.Join(); d(state); });
            }
        }

        static int Main(string[] args)
        {
            string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "voice-example");
            string inDir = Path.Combine(folder, "in"), outDir = Path.Combine(folder, "out");
            Directory.CreateDirectory(inDir);
            Directory.CreateDirectory(outDir);

            string wav = Path.Combine(inDir, "tone.wav");
            // tone.wav is 440 Hz for 1.5 s (12000 samples) and chirp.wav 660 Hz for 1.0 s (8000
            // samples); only tone.wav is checked and converted on its own.
            MakeWav(wav, 440, 1.5);
            MakeWav(Path.Combine(inDir, "chirp.wav"), 660, 1.0);

            WaveFile wave = new WaveFile();
            wave.LoadFromFile(wav);
            Console.WriteLine("WAV {0}: {1} Hz, {2} bit, {3} channel(s), {4} samples, {5:0.00} s", wav,
                wave.format.dwSamplesPerSec, wave.format.dwBitsPerSample, wave.format.wChannels,
                wave.data.dwNumSamples, wave.data.dSecLength);

            ACPVoiceAnnouncementInflateDeflate converter = new ACPVoiceAnnouncementInflateDeflate();
            string mva = Path.Combine(outDir, "tone.mva");
            Console.WriteLine("WAV to .mva: {0}", converter.DeflateFile(wav, mva));

            ACPFentevexVoiceAnnouncementFileClass va = ACPFentevexVoiceAnnouncementFileClass.LoadFromFile(mva);
            Console.WriteLine(".mva {0}: {1} mode {2}, {3} data bytes, {4} ms, CRC32 {5:X8}", mva, va.CompressionType,
                va.CompressionParam, va.VoiceData.Length, va.VoiceDurationMS, va.CheckSum32);

            string back = Path.Combine(outDir, "tone-back.wav");
            Console.WriteLine(".mva to WAV: {0}", converter.InflateFile(mva, back));
            WaveFile backWave = new WaveFile();
            backWave.LoadFromFile(back);
            // Compare with the 12000 samples of tone.wav to see what the round trip through .mva
            // kept.
            Console.WriteLine("WAV {0}: {1} samples", back, backWave.data.dwNumSamples);

            SynchronizationContext.SetSynchronizationContext(new AfterWorkerContext());
            ManualResetEvent done = new ManualResetEvent(false);
            ACPVoiceAnnouncementCompressProgress progress = p =>
                Console.WriteLine("  {0}/{1} {2}: {3}", p.CurrentFileCount, p.TotalFileCount, p.FileName, p.Code);

            // Reuses the loaded .mva's compression settings and data under the name "tone-copy",
            // so the CRC32 printed afterwards can be compared with that of tone.mva.
            ACPFentevexVoiceAnnouncementInfo info = new ACPFentevexVoiceAnnouncementInfo("tone-copy",
                va.CompressionType, va.CompressionParam, va.VoiceData, va.VoiceData.Length);
            Console.WriteLine("Voice data from memory to {0}:", outDir);
            converter.DownloadVoiceDataToDirectoryAsync(new List<ACPFentevexVoiceAnnouncementInfo> { info }, outDir,
                ACPVoiceCompressOverwriteOptions.OVERWRITE_ALL_FILES, progress, null, c => done.Set());
            done.WaitOne();
            Console.WriteLine("  CRC32 {0:X8}", ACPFentevexVoiceAnnouncementFileClass.LoadFromFile(
                Path.Combine(outDir, "tone-copy.mva")).CheckSum32);

            // The event stays set after the first run; without Reset the next WaitOne would return
            // at once.
            done.Reset();
            Console.WriteLine("Folder {0} to {1} in the background:", inDir, outDir);
            // Both WAVs in "in" are converted into "out", overwriting; progress prints count,
            // total, name and code for each file.
            converter.CompressAudioFilesInDirectoryAsync(inDir, outDir,
                ACPVoiceCompressOverwriteOptions.OVERWRITE_ALL_FILES, progress, null, c => done.Set());
            done.WaitOne();
            Console.WriteLine("  completed");

            string amr = Path.Combine(outDir, "tone.amr");
            // The .mva's voice data bytes are saved under an .amr extension, giving the player a
            // third kind of file.
            File.WriteAllBytes(amr, va.VoiceData);
            SimpleAudioPlayer player = new SimpleAudioPlayer();
            foreach (string file in new[] { wav, amr, mva })
            {
                Console.WriteLine("Play {0}: {1}", file, player.PlayAudio(file) ? "started" : "failed");
            }
            return 0;
        }

        /// <summary>
        /// Writes a sine tone as 16-bit 8 kHz mono PCM through the library's own WAV writer.
        /// </summary>
        static void MakeWav(string file, double hz, double seconds)
        {
            // 8000 samples per second, two bytes each: 1.5 s gives 12000 samples and 24000 bytes.
            int samples = (int)(8000 * seconds);
            byte[] pcm = new byte[samples * 2];
            for (int i = 0; i < samples; i++)
            {
                // Amplitude 8000 against the 32767 maximum of a short; sample i takes phase
                // 2π·hz·i/8000.
                short s = (short)(8000 * Math.Sin(2 * Math.PI * hz * i / 8000));
                // Little-endian: low byte first, then the high byte from an arithmetic shift that
                // keeps the sign.
                pcm[2 * i] = (byte)s;
                pcm[2 * i + 1] = (byte)(s >> 8);
            }
            new WaveFile().ConvertPCMMemoryToWaveFile(pcm, pcm.Length, file);
        }
    }
}
