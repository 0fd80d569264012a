/*
 * Tests turning prompt text into MP3 speech and sending the spoken prompt to an HTTP display while
 * a QR is shown. The constructor and each test write settings files into the startup folder, and
 * each test then calls Program.Start so the app reads them. Dispose switches voice off again.
 * Seconds measures an MP3 by walking its frames, and ShowWithVoice runs one DisplayQR and returns
 * what the device stub recorded, sorted by file name.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using NAudio.Wave;
using QrDisplayPaymentGateway;
using QrDisplayPaymentGateway.Class;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, which matters because they all rewrite the
/// same settings files and Global state.
/// </summary>
[Collection("Global")]
public class VoiceTests : IDisposable
{
    const string ShortText = "Please pay 5 rupees";
    const string LongText = "Please pay 5 rupees and 50 paise at the counter, thank you for shopping with us";

    /// <summary>
    /// Every settings file is resolved against the application's startup folder, where the app
    /// reads them.
    /// </summary>
    static string Setting(string name) => Path.Combine(Application.StartupPath, name);

    public VoiceTests()
    {
        // Speech at 22050 Hz, 8 bits, resampled to 16000 Hz for the MP3.
        File.WriteAllLines(Setting("mp3config.txt"), new[] { "samplespersecond=22050", "bitspersample=8",
            "channel=Mono", "waveformatencoding=Pcm", "samplerate=16000", "channels=1", "averagebytespersecond=32000",
            "blockalign=2", "bitspersampleresampler=16", "resamplerquality=60", "lamepreset=VBR_50" });
        // Only used when usetexttomp3api.txt is true; it points at a local stub on port 18081.
        File.WriteAllText(Setting("texttomp3api.txt"), "http://127.0.0.1:18081/texttomp3/getMp3.php");
    }

    // Voice off again, so that no other test's display run takes a voice path.
    public void Dispose()
    {
        File.WriteAllText(Setting("playaudio.txt"), "false");
        File.WriteAllText(Setting("allowvoicegenerate.txt"), "false");
    }

    // Walks the MP3 frames; gives the length in seconds and the sample rate of the frames.
    static double Seconds(byte[] mp3, out int sampleRate)
    {
        // The first two bytes must carry the frame sync bits, so a text error body or a leading
        // tag fails here with a clear message.
        Assert.True(mp3[0] == 0xFF && (mp3[1] & 0xE0) == 0xE0, "no MP3 frame header at the start");
        double seconds = 0;
        sampleRate = 0;
        using (MemoryStream stream = new MemoryStream(mp3))
        {
            // LoadFromStream returns null at the end of the stream, which ends the loop.
            for (Mp3Frame frame; (frame = Mp3Frame.LoadFromStream(stream)) != null;)
            {
                // Each frame adds SampleCount / SampleRate seconds; for example, 576 samples at
                // 16000 Hz add 0.036 s.
                seconds += (double)frame.SampleCount / frame.SampleRate;
                // Only the last frame's rate is kept, since all frames are expected to share one
                // rate.
                sampleRate = frame.SampleRate;
            }
        }
        return seconds;
    }

    /// <summary>
    /// The local encoder resamples to 16000 Hz as the mp3config asks, while the API path is
    /// expected to return 22050 Hz.
    /// </summary>
    [Theory]
    [InlineData(false, 16000)]
    [InlineData(true, 22050)]
    public void ConvertTextToMp3GivesAnMp3ThatLastsLongerForLongerText(bool useApi, int sampleRate)
    {
        File.WriteAllText(Setting("usetexttomp3api.txt"), useApi.ToString());
        // Start comes after the setting is written so that the new value is picked up.
        Program.Start();

        byte[] shortMp3 = new TextToMp3().ConvertTextToMp3("Amount", "o1", ShortText, false, false);
        byte[] longMp3 = new TextToMp3().ConvertTextToMp3("Amount", "o2", LongText, false, false);

        double shortSeconds = Seconds(shortMp3, out int shortRate), longSeconds = Seconds(longMp3, out int longRate);
        Assert.Equal(sampleRate, shortRate);
        Assert.Equal(sampleRate, longRate);
        Assert.InRange(shortSeconds, 0.8, 4);
        // Length grows with the text, so the long prompt must last over two seconds more than the
        // short one.
        Assert.True(longSeconds > shortSeconds + 2, shortSeconds + " s, then " + longSeconds + " s");
    }

    [Fact]
    public void SavedFilesHoldTheReturnedMp3AndItsWav()
    {
        File.WriteAllText(Setting("usetexttomp3api.txt"), "false");
        Program.Start();

        // With both flags set, the result is also saved as voice/Amount_o3.mp3 and .wav, named
        // from the kind and order.
        byte[] mp3 = new TextToMp3().ConvertTextToMp3("Amount", "o3", ShortText, true, true);

        Assert.Equal(mp3, File.ReadAllBytes(Setting("voice/Amount_o3.mp3")));
        using (WaveFileReader wav = new WaveFileReader(Setting("voice/Amount_o3.wav")))
        {
            Assert.Equal(16000, wav.WaveFormat.SampleRate);
            // The MP3 may run up to 0.2 s longer than the WAV because of encoder padding, but it
            // is never shorter.
            Assert.InRange(Seconds(mp3, out _) - wav.TotalTime.TotalSeconds, 0, 0.2);
        }
    }

    [Fact]
    public void EnsureSizeLimitKeepsTheStartWithinTheCap()
    {
        byte[] data = new byte[5000];
        for (int i = 0; i < data.Length; i++) data[i] = (byte)i;

        byte[] capped = new DisPlayQR().EnsureSizeLimit(data, 1024);

        Assert.Equal(1024, capped.Length);
        // With a cap of 1024, the first 1024 bytes are kept, so byte 1023 still holds 1023 mod
        // 256.
        Assert.Equal(data[1023], capped[1023]);
        // When the data already fits the cap, the same array comes back, not a copy.
        Assert.Same(data, new DisPlayQR().EnsureSizeLimit(data, 5000));
    }

    /// <summary>
    /// The device stub writes each request it receives here as a file.
    /// </summary>
    static readonly string Device = Path.Combine(Path.GetTempPath(), "qrdisplay", "device");

    /// <summary>
    /// Shows a 5.00 QR on an HTTP display kind (stubs/display_device.py) with playaudio on and
    /// the voice mode given, and returns what the device got, by file name.
    /// </summary>
    static string[] ShowWithVoice(string kind, bool texttomp3, bool mp3astext)
    {
        File.WriteAllText(Setting("DisplayType.txt"), kind);
        File.WriteAllText(Setting("storage/wifijpgapi.txt"), "http://127.0.0.1:18080/wifi");
        File.WriteAllText(Setting("storage/wifijpgapi1.txt"), "http://127.0.0.1:18080/wifi1");
        File.WriteAllText(Setting("storage/amazonbg.txt"), "false");
        File.WriteAllText(Setting("qrimagesize.txt"), "-1");
        File.WriteAllText(Setting("usetexttomp3api.txt"), "false");
        File.WriteAllText(Setting("voicelanguage.txt"), "en-IN");
        // An 8 here caps the uploaded MP3 at 8 × 1024 bytes, as the upload test checks.
        File.WriteAllText(Setting("mp3size.txt"), "8");
        File.WriteAllText(Setting("playaudio.txt"), "true");
        File.WriteAllText(Setting("texttomp3.txt"), texttomp3.ToString());
        File.WriteAllText(Setting("mp3astext.txt"), mp3astext.ToString());
        Program.Start();
        Global.mainform.Show();
        // Earlier captures are cleared so the returned indices refer only to this run.
        foreach (string old in Directory.GetFiles(Device)) File.Delete(old);

        new DisPlayQR().DisplayQR("upi://pay?pa=shop@bank&am=5.00&tr=ORD1", " ORD1 ", "INV1", "MNO1", "QRID1", "5.00", false).GetAwaiter().GetResult();

        return Directory.GetFiles(Device).OrderBy(f => f).ToArray();
    }

    [Fact]
    public void DisplayQrUploadsTheMp3OfThePromptWithTheAmountCappedAtMp3size()
    {
        // The amount is also spoken here; with no sound card that must not stop the upload.
        File.WriteAllText(Setting("allowvoicegenerate.txt"), "true");

        string[] got = ShowWithVoice("aglient", true, false);

        // In name order, file 2 holds the MP3 upload's request line and file 3 its body.
        Assert.StartsWith("POST /wifi//data/mp3\n", File.ReadAllText(got[2]));
        byte[] upload = File.ReadAllBytes(got[3]);
        Assert.EndsWith(".mp3", got[3]);
        // The amount as drawn fills the prompt; the whole MP3 is longer than 8 KB, so its start is sent.
        byte[] mp3 = new TextToMp3().ConvertTextToMp3("Amount", "ORD1", "Please pay ₹5.00 rupees", false, false);
        // This guards that truncation really happened; otherwise the comparison below would prove
        // nothing about the cap.
        Assert.True(mp3.Length > 8 * 1024 && Seconds(mp3, out _) > 1, mp3.Length + " bytes");
        Assert.Equal(mp3.Take(8 * 1024), upload);
    }

    [Fact]
    public void DisplayQrSendsThePromptWithTheAmountAsText()
    {
        string[] got = ShowWithVoice("lcd2422", false, true);

        string request = File.ReadAllText(got.Last());
        Assert.StartsWith("GET /wifi1//data/voice?", request);
        // Splitting on space and newline isolates the request target, and its part after '?' is
        // the query.
        NameValueCollection query = HttpUtility.ParseQueryString(request.Split(' ', '\n')[1].Split('?')[1]);
        Assert.Equal("Please pay ₹5.00 rupees", query["text"]);
        Assert.Equal("en-IN", query["lang"]);
    }
}
