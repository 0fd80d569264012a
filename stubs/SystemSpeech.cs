// Stand-in for System.Speech (Mono does not ship it): the audio format enums, and a speech
// synthesizer with only the members the program calls. Speech is made by Debian's espeak-ng;
// audio-stream output is converted with NAudio to the format asked for.
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace System.Speech.AudioFormat
{
    public enum AudioBitsPerSample { Eight = 8, Sixteen = 16 }

    public enum AudioChannel { Mono = 1, Stereo = 2 }

    public class SpeechAudioFormatInfo
    {
        public SpeechAudioFormatInfo(int samplesPerSecond, AudioBitsPerSample bitsPerSample, AudioChannel channel)
        {
            SamplesPerSecond = samplesPerSecond;
            BitsPerSample = (int)bitsPerSample;
            ChannelCount = (int)channel;
        }

        public int SamplesPerSecond { get; }
        public int BitsPerSample { get; }
        public int ChannelCount { get; }
    }
}

namespace System.Speech.Synthesis
{
    using System.Speech.AudioFormat;

    /// <summary>
    /// Only NotSet is defined here; the System.Speech enum also has Male, Female and Neutral.
    /// </summary>
    public enum VoiceGender { NotSet }

    public enum VoiceAge { NotSet }

    public class SpeechSynthesizer : IDisposable
    {
        private string voice = "en";
        private Stream output;
        private SpeechAudioFormatInfo format;

        /// <summary>Picks the espeak-ng voice of the culture's language.</summary>
        public void SelectVoiceByHints(VoiceGender gender, VoiceAge age, int voiceAlternate, CultureInfo culture)
        {
            // Gender, age and voiceAlternate are ignored here, unlike System.Speech, which uses
            // them to pick an installed voice.
            voice = culture.TwoLetterISOLanguageName;
        }

        /// <summary>Raw PCM in the given format, no header, goes to the stream.</summary>
        public void SetOutputToAudioStream(Stream audioDestination, SpeechAudioFormatInfo formatInfo)
        {
            output = audioDestination;
            format = formatInfo;
        }

        public void SetOutputToDefaultAudioDevice()
        {
            output = null;
        }

        public void SpeakAsync(string textToSpeak)
        {
            // Each call starts its own task, so calls are not queued in order as System.Speech's
            // SpeakAsync does.
            Task.Run(() => Speak(textToSpeak));
        }

        public void Speak(string textToSpeak)
        {
            string textFile = Path.GetTempFileName(), wavFile = textFile + ".wav";
            try
            {
                File.WriteAllText(textFile, textToSpeak);
                string args = "-v " + voice + " -f \"" + textFile + "\"" + (output == null ? "" : " -w \"" + wavFile + "\"");
                using (Process p = Process.Start(new ProcessStartInfo("espeak-ng", args) { UseShellExecute = false }))
                {
                    p.WaitForExit();
                    if (p.ExitCode != 0) throw new InvalidOperationException("espeak-ng exited with " + p.ExitCode);
                }
                if (output != null) WriteConverted(wavFile);
            }
            finally
            {
                File.Delete(textFile);
                File.Delete(wavFile);
            }
        }

        private void WriteConverted(string wavFile)
        {
            using (WaveFileReader reader = new WaveFileReader(wavFile))
            {
                ISampleProvider samples = reader.ToSampleProvider();
                if (format.ChannelCount == 2) samples = samples.ToStereo();
                samples = new WdlResamplingSampleProvider(samples, format.SamplesPerSecond);
                float[] buffer = new float[4096];
                int n;
                while ((n = samples.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < n; i++)
                    {
                        float s = Math.Max(-1f, Math.Min(1f, buffer[i]));
                        if (format.BitsPerSample == 8)
                        {
                            output.WriteByte((byte)(s * 127 + 128));
                        }
                        else
                        {
                            short v = (short)(s * short.MaxValue);
                            output.WriteByte((byte)v);
                            output.WriteByte((byte)(v >> 8));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releases nothing here; System.Speech frees the synthesizer's resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
