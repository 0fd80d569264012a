using System.Globalization;
using System.IO;
using System.Speech.AudioFormat;
using System.Speech.Synthesis;
using System.Windows.Forms;
using NAudio.Lame;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using RestSharp;

namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Turns a voice prompt into MP3 bytes, locally or through the text-to-MP3 service, with the
    /// audio settings MainModule reads.
    /// </summary>
    public class TextToMp3
    {
        /// <summary>
        /// With usetexttomp3api the text and voice language go to the texttomp3api service, which
        /// answers with the MP3. Otherwise the text is spoken in the mp3config speech format,
        /// resampled to its sample rate and channels as 16-bit PCM and encoded with its LAME
        /// preset. savewav and savemp3 keep the files as voice\name_orderid.wav and .mp3.
        /// </summary>
        public byte[] ConvertTextToMp3(string name, string orderid, string text, bool savewav, bool savemp3)
        {
            MainModule f = Global.f;
            string path = Application.StartupPath + "\\voice\\" + name + "_" + orderid;
            if (savewav || savemp3)
            {
                Directory.CreateDirectory(Application.StartupPath + "\\voice");
            }
            if (f.usemp3api)
            {
                RestClient client = new RestClient(f.texttomp3api);
                client.Timeout = 10000;
                RestRequest request = new RestRequest(Method.GET);
                request.AddParameter("text", text);
                request.AddParameter("lang", f.voicelang);
                IRestResponse response = client.Execute(request);
                if (!response.IsSuccessful)
                {
                    return null;
                }
                byte[] data = response.RawBytes;
                if (savemp3)
                {
                    File.WriteAllBytes(path + ".mp3", data);
                }
                return data;
            }

            MemoryStream speech = new MemoryStream();
            using (SpeechSynthesizer synthesizer = new SpeechSynthesizer())
            {
                synthesizer.SelectVoiceByHints(VoiceGender.NotSet, VoiceAge.NotSet, 0, new CultureInfo(f.voicelang.Trim()));
                synthesizer.SetOutputToAudioStream(speech, new SpeechAudioFormatInfo(f.samplesPerSecond, f.audioBitsPerSample, f.audioChannel));
                synthesizer.Speak(text);
            }
            speech.Position = 0;
            ISampleProvider samples = new RawSourceWaveStream(speech, new WaveFormat(f.samplesPerSecond, (int)f.audioBitsPerSample, (int)f.audioChannel)).ToSampleProvider();
            if (samples.WaveFormat.Channels != f.channels)
            {
                samples = f.channels == 1 ? samples.ToMono() : samples.ToStereo();
            }
            IWaveProvider pcm = new WdlResamplingSampleProvider(samples, f.sampleRate).ToWaveProvider16();

            MemoryStream mp3 = new MemoryStream();
            using (Stream output = savemp3 ? new MultiStreamWriter(mp3, File.Create(path + ".mp3")) : (Stream)mp3)
            using (LameMP3FileWriter writer = new LameMP3FileWriter(output, pcm.WaveFormat, f.lAMEPresetValue))
            using (WaveFileWriter wavWriter = savewav ? new WaveFileWriter(path + ".wav", pcm.WaveFormat) : null)
            {
                byte[] buffer = new byte[pcm.WaveFormat.AverageBytesPerSecond];
                int read;
                while ((read = pcm.Read(buffer, 0, buffer.Length)) > 0)
                {
                    writer.Write(buffer, 0, read);
                    wavWriter?.Write(buffer, 0, read);
                }
            }
            return mp3.ToArray();
        }
    }
}
