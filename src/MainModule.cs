/*
 * Loads the settings of a payment display from small text files in the application folder into the
 * public fields of MainModule, and also picks a hardware address to identify the machine and packs
 * bitmaps into 16-bit RGB565 byte frames. Most Read methods follow one pattern: they read their
 * file, write a default file when it is missing, and fall back to a fixed value when parsing or
 * I/O fails. A field keeps its language default (zero, false or null) until its Read method has
 * run. ReadMp3Config turns its text values into NAudio and speech enums through
 * SetWaveFormatEncoding and SetLAMEPreset.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Data.SQLite;
using Http_Listener;
using System.Media;
using System.Drawing;
using NAudio.Wave;
using System.Windows.Forms.VisualStyles;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.Security.Cryptography;
using System.Speech.Synthesis;
using Newtonsoft.Json;
using RestSharp;
using AxACTIVELOCK1884Lib;
using Razorpay.Api;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using Razorpay;
using System.Management;
using System.Runtime.Remoting.Messaging;
using PaytmChecksum;
using System.Web;
using System.Net.Http;
using System.Xml.Serialization;
using NAudio.Lame;
using NAudio.Lame.AudioEncoders;
using System.Speech.AudioFormat;
using ZXing;
using MQTTnet.Protocol;

namespace QrDisplayPaymentGateway
{
    public partial class MainModule
    {
        // Settings loaded by the Read* methods.
        public int samplesPerSecond, sampleRate, channels, averageBytesPerSecond, blockAlign, bitsPerSampleResampler, ResamplerQuality;
        /// <summary>
        /// These hold the raw lower-cased text from mp3config.txt. The typed values in the
        /// following fields are derived from this text, so a change made here has no effect unless
        /// the derivation is run again.
        /// </summary>
        public string bitsPerSample, channel, waveFormatEncoding, LAMEPreset;
        /// <summary>
        /// Set to Eight only when the bitsPerSample text is exactly "8"; any other text, including
        /// "16" or text that cannot be read, gives Sixteen.
        /// </summary>
        public AudioBitsPerSample audioBitsPerSample;
        public AudioChannel audioChannel;
        /// <summary>
        /// Set only through SetWaveFormatEncoding, which falls back to Pcm.
        /// </summary>
        public WaveFormatEncoding waveFormatEncodingValue;
        /// <summary>
        /// Set only through SetLAMEPreset, which falls back to VBR_100.
        /// </summary>
        public NAudio.Lame.LAMEPreset lAMEPresetValue;
        /// <summary>
        /// Each flag comes from its own file and is false when that file is missing or its text is
        /// not a boolean word.
        /// </summary>
        public bool texttomp3, savewav, savemp3, usemp3api, playaudio, mp3astext;
        public string texttomp3api, voicelang;
        /// <summary>
        /// These hold the untrimmed file text, not a parsed boolean. On the run that creates a
        /// missing file they stay null, and the "false" that was written only takes effect on the
        /// next read.
        /// </summary>
        public string statusCheck, onManuallyPaymentGateway, onqrreadisamountPaymentGateway, onqrreadPaymentGateway, onssPaymentGateway;
        /// <summary>
        /// paygtime defaults to 5, imagesize to -1, mp3size to 120 and r to 0 when their file is
        /// missing or unreadable.
        /// </summary>
        public int paygtime, imagesize, mp3size, r, g, b, chunkSize, delayinmillisecond;
        /// <summary>
        /// Filled from the first seven lines of cashfreesoftpos.txt, in this order. They stay null
        /// on the run that creates the file.
        /// </summary>
        public string cashfreesoftpos_cf_terminal_id, cashfreesoftpos_customer_email, cashfreesoftpos_customer_id, cashfreesoftpos_customer_phone,
            cashfreesoftpos_x_api_version, cashfreesoftpos_x_client_id, cashfreesoftpos_x_client_secret;
        public string wifijpgApi, wifijpgApi1, audioDriver = "xaudio2";
        public string amazon_Mid, amazon_Access, amazon_Secret, amazon_StoreId, sabPaisaQrUrl, sabPaisaStatusUrl;
        public string kioskApiKey, kioskApiUsername, kioskPosName;
        public string razorpayKey, razorpaySecret, razorpayName, razorpayCustomerId;
        public int razorpayQrExpireTime_Minute;
        /// <summary>
        /// Each log starts as the text of an empty JSON object rather than an empty string.
        /// </summary>
        public string statuslog = "{}", amazonlog = "{}", webhooklog = "{}", qrlog = "{}";
        public string onSuccess1, useamazonbackground, onWelcome1, onFail1, onPending1, onSuccess, onFail, onPending, findAndSelectVpaInSS;
        public string paytmmerchantKeyData, paytmclientId, paytmversion, paytmbusinessType, paytmmid, paytmposid, paytmchanelid;
        public string paysharp, paygmid, paygmerchantkeyid, paygauthenticationkey, paygauthenticationtoken, paymentgateway;
        public string[] adArray;
        public string qrreadisamount;
        public int sleepTime, autosetwelcometime, autosetwelcometime1, advertisementTime, advertisementTime1;
        public string amountstring, amountstringseperator, amountcashstring, amountcashstringseperator,
            welcomestring, welcomestringseperator, successstring, successstringseperator;
        public string displayType = "", companyName = "", shopName = "", welcomeText;
        public string mqtttopic, mqttpassword, mqttusername, mqttport, mqttdomain, androidApi, qrreadapi, ocrUrl, ocrGrammer;
        public int x1, x2, x3, x4, x5, x6, x7, x8, x11, x21, x31, x41, x51, x61, x71, x81;
        public bool sendDisplay, sendApi, sendCloud;
        public string SuccessGrammar, FailGrammar, BlockGrammar, UsedGrammar;

        // Helpers' state.
        public ICryptoTransform encryptor, decryptor;
        public System.Text.Encoding enc;
        /// <summary>
        /// The path is fixed when the object is built, from the folder the application started in.
        /// </summary>
        public string IP_FILE = Application.StartupPath + "\\ip.txt", reqlog = "";
        public System.Collections.Generic.List<string> ipList = new System.Collections.Generic.List<string>();

        // Shared state of the display flow.
        public readonly object lockscreen = new object(), _ConsoleLock = new object(), lockLog = new object();
        /// <summary>
        /// qrVoice may contain {{amount}}. chunk stays null when chunk.txt cannot be read, while an
        /// existing empty file gives an empty array.
        /// </summary>
        public string readserialdata = "", qrVoice, orderidQrString = Properties.Resources.AMOUNT_CAMEL_CASE, callconsoletype, atqr;
        public string[] chunk;
        public int serialType;
        public bool portrait, sendCheckjpeg, checkadflag, checkadflag1, checkqrload;
        /// <summary>
        /// Filled by ReadSerialPort. The name keeps "" if the file exists but its first line cannot
        /// be read.
        /// </summary>
        public string serialPortName = "";
        public int serialBaudRate;

        // Audio players of the central link (AudioProcessor).
        public WMPLib.WindowsMediaPlayer player;
        public DirectShowLib.IGraphBuilder graphBuilder;
        public DirectShowLib.IMediaControl mediaControl;
        public AudioFileReader audioFileReader;
        public WaveOutEvent waveOut;
        public string[] imageExtensions = new Class.VideoExtentions().imageExtensions;
        public MQTTnet.Client.MqttClient client1;
        public MQTTnet.MqttFactory mqttFactory1;


        /// <summary>
        /// Returns the physical address of the fastest interface whose address text has at least 12
        /// characters. Interfaces without an address give an empty string and are passed over. An
        /// exception thrown part-way keeps whatever address was chosen before it. When nothing
        /// qualifies, Utils.Utility.GlobalDeviceCode is returned instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetMacAddress()
        {
            String macAddr = string.Empty;

            try
            {
               
 
                // Starting below zero lets the first qualifying interface win even if it reports a
                // speed of 0.
                long maxSpeed = -1;
 
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    var tempMac = nic.GetPhysicalAddress().ToString();
                    // The comparison is strictly greater, so of two interfaces with the same speed
                    // the one enumerated first is kept.
                    if (nic.Speed > maxSpeed &&
                        !string.IsNullOrEmpty(tempMac) &&
                        tempMac.Length >= 12)
                    {
                        maxSpeed = nic.Speed;
                        macAddr = tempMac;
                    }
                }
            }
            catch
            {
            }

            // This covers both an empty enumeration and a failed one, so the caller never receives
            // an empty string unless GlobalDeviceCode is itself empty.
            if (string.IsNullOrWhiteSpace(macAddr))
            {
                macAddr = Utils.Utility.GlobalDeviceCode;
            }

            return macAddr;
        }

        /// <summary>
        /// The parse ignores case, so the lower-cased "pcm" read from the file still maps to Pcm.
        /// Enum.TryParse also accepts a numeric string and keeps its value as is; any other
        /// unparsable text gives Pcm.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetWaveFormatEncoding(string value)
        {
            try
            {
                if (Enum.TryParse(value, true, out WaveFormatEncoding parsedEncoding))
                {
                    waveFormatEncodingValue = parsedEncoding;
                }
                else
                {
                    waveFormatEncodingValue = WaveFormatEncoding.Pcm;
                }
            }
            catch
            {
                waveFormatEncodingValue = WaveFormatEncoding.Pcm;
            }
        }
        /// <summary>
        /// The parse ignores case, so "vbr_50" from the file maps to VBR_50. Unparsable text gives
        /// VBR_100, which differs from the VBR_50 written into a default mp3config.txt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLAMEPreset(string value)
        {
            try
            {
                if (Enum.TryParse(value, true, out NAudio.Lame.LAMEPreset parsedEncoding))
                {
                    lAMEPresetValue = parsedEncoding;
                }
                else
                {
                    lAMEPresetValue = NAudio.Lame.LAMEPreset.VBR_100;
                }
            }
            catch
            {
                lAMEPresetValue = NAudio.Lame.LAMEPreset.VBR_100;
            }
        }
        /// <summary>
        /// Each line is matched by its position, not by its key. The key prefix is only removed
        /// with Replace after lower-casing, so two swapped lines fail to parse and fall back to
        /// their defaults. Each value has its own try, so a short or damaged file still sets every
        /// line that does parse.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadMp3Config()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\mp3config.txt"))
                {
                    string[] s = File.ReadAllLines(Application.StartupPath + "\\mp3config.txt");


                    try
                    {
                        // For example, a first line of "SampleRate=22050" lower-cases to
                        // "samplerate=22050". It then has no "samplespersecond=" to remove, so
                        // Convert throws and the value becomes 16000. A first line of
                        // "SamplesPerSecond=22050" gives 22050.
                        samplesPerSecond = Convert.ToInt32(s[0].ToLower().Trim().Replace("samplespersecond=", "").Trim());
                    }
                    catch
                    {
                        samplesPerSecond = 16000;
                    }
                    try
                    {
                        bitsPerSample = s[1].ToLower().Trim().Replace("bitspersample=", "").Trim();
                    }
                    catch
                    {
                        bitsPerSample = "8";
                    }
                    // bitsPerSample cannot be null here, because either the try or the catch has
                    // assigned it.
                    if (bitsPerSample.ToLower().Trim() == "8".ToLower().Trim())
                    {
                        audioBitsPerSample = AudioBitsPerSample.Eight;
                    }
                    else
                    {
                        audioBitsPerSample = AudioBitsPerSample.Sixteen;
                    }
                    try
                    {
                        channel = s[2].ToLower().Trim().Replace("channel=", "").Trim();
                    }
                    catch
                    {
                        channel = "Mono";
                    }
                    // Only the text "stereo" in any case selects Stereo; an unreadable line falls
                    // back to "Mono" and so to Mono.
                    if (channel.ToLower().Trim() == "Stereo".ToLower().Trim())
                    {
                        audioChannel = AudioChannel.Stereo;
                    }
                    else
                    {
                        audioChannel = AudioChannel.Mono;
                    }
                    try
                    {
                        waveFormatEncoding = s[3].ToLower().Trim().Replace("waveformatencoding=", "").Trim();
                    }
                    catch
                    {
                        waveFormatEncoding = "Pcm";
                    }
                    // The text is already lower-case at this point, so the enum lookup depends on
                    // ignoring case.
                    SetWaveFormatEncoding(waveFormatEncoding);

                    try
                    {
                        sampleRate = Convert.ToInt32(s[4].ToLower().Trim().Replace("samplerate=", "").Trim());
                    }
                    catch
                    {
                        sampleRate = 16000;
                    }
                    try
                    {
                        channels = Convert.ToInt32(s[5].ToLower().Trim().Replace("channels=", "").Trim());
                    }
                    catch
                    {
                        channels = 1;
                    }
                    try
                    {
                        averageBytesPerSecond = Convert.ToInt32(s[6].ToLower().Trim().Replace("averagebytespersecond=", "").Trim());
                    }
                    catch
                    {
                        averageBytesPerSecond = 32000;
                    }
                    try
                    {
                        blockAlign = Convert.ToInt32(s[7].ToLower().Trim().Replace("blockalign=", "").Trim());
                    }
                    catch
                    {
                        blockAlign = 2;
                    }
                    try
                    {
                        bitsPerSampleResampler = Convert.ToInt32(s[8].ToLower().Trim().Replace("bitspersampleresampler=", "").Trim());
                    }
                    catch
                    {
                        bitsPerSampleResampler = 16;
                    }
                    try
                    {
                        ResamplerQuality = Convert.ToInt32(s[9].ToLower().Trim().Replace("resamplerquality=", "").Trim());
                    }
                    catch
                    {
                        ResamplerQuality = 60;
                    }
                    try
                    {
                        LAMEPreset = s[10].ToLower().Trim().Replace("lamepreset=", "").Trim();
                    }
                    catch
                    {
                        LAMEPreset = "VBR_50";
                    }
                    // An unknown preset name on this line becomes VBR_100 through SetLAMEPreset,
                    // even though the fallback text stored in LAMEPreset is "VBR_50".
                    SetLAMEPreset(LAMEPreset);
                }
                else
                {
                    // The file is created with defaults and then read back like an existing one.
                    string[] s = new string[11] {"samplespersecond=16000",
                                                                "bitspersample=8",
                                                                "channel=Mono",
                                                                "waveformatencoding=Pcm",
                                                                "samplerate=16000",
                                                                "channels=1",
                                                                "averagebytespersecond=32000",
                                                                "blockalign=2",
                                                                "bitspersampleresampler=16",
                                                                "resamplerquality=60",
                                                                "lamepreset=VBR_50" };
                    // Once the file exists, the recursive call takes the reading branch, so it
                    // recurses only once. If the write fails, the outer catch applies the defaults
                    // instead.
                    File.WriteAllLines(Application.StartupPath + "\\mp3config.txt", s);
                    ReadMp3Config();
                }
            }
            catch
            {
                // This path resets only the text and number fields. The enum fields and the two
                // Set calls are not redone here, so those fields keep their previous values.
                samplesPerSecond = 16000;
                bitsPerSample = "8";
                channel = "Mono";
                waveFormatEncoding = "Pcm";
                sampleRate = 16000;
                channels = 1;
                averageBytesPerSecond = 32000;
                blockAlign = 2;
                bitsPerSampleResampler = 16;
                ResamplerQuality = 60;
                LAMEPreset = "VBR_50"; 
            }
        }
        /// <summary>
        /// Convert.ToBoolean accepts only "true" or "false", in any case. Text such as "1" or "yes"
        /// throws and leaves texttomp3 false. The following flag readers work the same way on their
        /// own files.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readtexttomp3()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\texttomp3.txt"))
                {
                    string str = File.ReadAllText(Application.StartupPath + "\\texttomp3.txt");
                    texttomp3 = Convert.ToBoolean(str);
                }
                else
                {
                    texttomp3 = false;
                    File.WriteAllText(Application.StartupPath + "\\texttomp3.txt", "false");
                }
            }
            catch
            {
                texttomp3 = false;
            }
        }
        /// <summary>
        /// The whole file text is used as the URL without trimming, so a trailing line break stays
        /// part of it. Only empty or whitespace-only text is replaced by the built-in URL.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readtexttomp3api()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\texttomp3api.txt"))
                {
                    string str = File.ReadAllText(Application.StartupPath + "\\texttomp3api.txt");
                    texttomp3api = str;
                }
                else
                {
                    texttomp3api = "https://mp3service.example/texttomp3/getMp3.php";
                    File.WriteAllText(Application.StartupPath + "\\texttomp3api.txt", texttomp3api);
                }
            }
            catch
            {
                texttomp3api = "https://mp3service.example/texttomp3/getMp3.php";
            }

            if (string.IsNullOrWhiteSpace(texttomp3api)) {
                texttomp3api = "https://mp3service.example/texttomp3/getMp3.php";
            }
        }
        /// <summary>
        /// Same pattern as Readtexttomp3, reading savewav.txt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readsavewav()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\savewav.txt"))
                {
                    string str = File.ReadAllText(Application.StartupPath + "\\savewav.txt");
                    savewav = Convert.ToBoolean(str);
                }
                else
                {
                    savewav = false;
                    File.WriteAllText(Application.StartupPath + "\\savewav.txt", "false");
                }
            }
            catch
            {
                savewav = false;
            }
        }
        /// <summary>
        /// Same pattern as Readtexttomp3, reading savemp3.txt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readsavemp3()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\savemp3.txt"))
                {
                    string str = File.ReadAllText(Application.StartupPath + "\\savemp3.txt");
                    savemp3 = Convert.ToBoolean(str);
                }
                else
                {
                    savemp3 = false;
                    File.WriteAllText(Application.StartupPath + "\\savemp3.txt", "false");
                }
            }
            catch
            {
                savemp3 = false;
            }
        }
        /// <summary>
        /// The file name here is usetexttomp3api.txt, which differs from the field name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readusemp3api()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\usetexttomp3api.txt"))
                {
                    string str = File.ReadAllText(Application.StartupPath + "\\usetexttomp3api.txt");
                    usemp3api = Convert.ToBoolean(str);
                }
                else
                {
                    usemp3api = false;
                    File.WriteAllText(Application.StartupPath + "\\usetexttomp3api.txt", "false");
                }
            }
            catch
            {
                usemp3api = false;
            }
        }
        /// <summary>
        /// Same pattern as Readtexttomp3, reading playaudio.txt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readplayaudio()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\playaudio.txt"))
                {
                    string str = File.ReadAllText(Application.StartupPath + "\\playaudio.txt");
                    playaudio = Convert.ToBoolean(str);
                }
                else
                {
                    playaudio = false;
                    File.WriteAllText(Application.StartupPath + "\\playaudio.txt", "false");
                }
            }
            catch
            {
                playaudio = false;
            }
        }
        /// <summary>
        /// Same pattern as Readtexttomp3, reading mp3astext.txt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readmp3astext()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\mp3astext.txt"))
                {
                    string str = File.ReadAllText(Application.StartupPath + "\\mp3astext.txt");
                    mp3astext = Convert.ToBoolean(str);
                }
                else
                {
                    mp3astext = false;
                    File.WriteAllText(Application.StartupPath + "\\mp3astext.txt", "false");
                }
            }
            catch
            {
                mp3astext = false;
            }
        }
        /// <summary>
        /// The language tag is taken as raw file text, so a trailing line break stays part of it.
        /// It becomes "en-IN" when the file is missing or cannot be read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readvoicelang()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\voicelanguage.txt"))
                {
                    string str = File.ReadAllText(Application.StartupPath + "\\voicelanguage.txt");
                    voicelang = str;
                }
                else
                {
                    voicelang = "en-IN";
                    File.WriteAllText(Application.StartupPath + "\\voicelanguage.txt", "en-IN");
                }
            }
            catch
            {
                voicelang = "en-IN";
            }
        }
        /// <summary>
        /// Only creates voicelanguages.txt with four tags when it is missing; nothing here loads
        /// the list into a field. Any failure is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadvoicelangList()
        {
            try
            {
                if (!File.Exists(Application.StartupPath + "\\voicelanguages.txt"))
                {
                    string[] s1 = { "en-IN", "hi-IN", "ta-IN", "te-IN" };
                    File.WriteAllLines(Application.StartupPath + "\\voicelanguages.txt", s1);
                }
            }
            catch { }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadqrVoice()
        {
            try
            {
                // The voice prompt; {{amount}} is replaced by the amount to pay.
                if (File.Exists(Application.StartupPath + "\\qrvoice.txt"))
                {
                    // Read untrimmed; only {{amount}} is documented as a placeholder.
                    qrVoice = File.ReadAllText(Application.StartupPath + "\\qrvoice.txt");
                }
                else
                {
                    qrVoice = "Please pay {{amount}} rupees";
                    File.WriteAllText(Application.StartupPath + "\\qrvoice.txt", qrVoice);
                }
            }
            catch
            {
                qrVoice = "Please pay {{amount}} rupees";
            }
        }
        /// <summary>
        /// Sets a static field on Class.Transaction, so the value is shared by everything that
        /// reads that class, not only by this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadallowVoiceGenerate()
        {
            try
            {
                // Whether the amount of a new QR is also spoken on this machine.
                if (File.Exists(Application.StartupPath + "\\allowvoicegenerate.txt"))
                {
                    Class.Transaction.allowVoiceGenerate = Convert.ToBoolean(File.ReadAllText(Application.StartupPath + "\\allowvoicegenerate.txt"));
                }
                else
                {
                    Class.Transaction.allowVoiceGenerate = false;
                    File.WriteAllText(Application.StartupPath + "\\allowvoicegenerate.txt", "false");
                }
            }
            catch
            {
                Class.Transaction.allowVoiceGenerate = false;
            }
        }
        /// <summary>
        /// Works on a clone and disposes that clone, leaving the caller's bitmap untouched. The
        /// result has two bytes per pixel, high byte first, with rows written from the bottom row
        /// upward. For example, a 240x320 image gives 153600 bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ToBmp16(Bitmap bitmap1)
        {
            Bitmap bitmap = (Bitmap)bitmap1.Clone();
            byte[] bmp16 = new byte[bitmap.Width * bitmap.Height * 2];

            #region convert bitmap to byte[] - is 16-bits per pixel (R5 G6 B5)

            ushort color16, value1, value2;
            int k = 0;
            for (int j = 0; j < bitmap.Height; j++)
            {
                for (int i = 0; i < bitmap.Width; i++)
                {
                    //read RGB32 pixels from bitmap - input is in ARGB32 format
                    ushort r = (ushort)((bitmap.GetPixel(i, (bitmap.Height - j - 1)).R >> 3) & 31); // output = RGB16 format
                    // Green keeps 6 bits because RGB565 gives it one more bit than red and blue.
                    // For the pixel (255,128,0) this gives r=31, g=32 and b=0.
                    ushort g = (ushort)((bitmap.GetPixel(i, (bitmap.Height - j - 1)).G >> 2) & 63); // output = RGB16 format
                    ushort b = (ushort)((bitmap.GetPixel(i, (bitmap.Height - j - 1)).B >> 3) & 31); // output = RGB16 format

                    //for writing data into the Output Frame Buffer is RGB16 format - 5 bits of (R)red and (B)blue and 6 bits for (g)green
                    value1 = (ushort)(r << 11);
                    value2 = (ushort)(g << 5);
                    // Tracing the pixel (255,128,0): 31<<11 is 0xF800 and 32<<5 is 0x0400, so
                    // color16 is 0xFC00 and the bytes written are 0xFC then 0x00.
                    color16 = (ushort)(value1 | value2 | b);

                    //write the color to the image buffer
                    bmp16[k] = (byte)(color16 >> 8);
                    bmp16[k + 1] = (byte)color16;
                    k += 2;
                }
            }
            #endregion
            try
            {
                // A failed dispose is ignored so that the frame already built is still returned.
                bitmap.Dispose();
            }
            catch
            {

            }
            return bmp16;
        }
        /// <summary>
        /// Unlike the Read methods above it, this one has no try, so an I/O error reaches the
        /// caller. A missing file is created holding "false" and the field is left unchanged. The
        /// four methods that follow behave the same way on their own files.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadstatusCheck()
        {
            if (!File.Exists(Application.StartupPath + "\\statuscheck.txt"))
            {
                File.WriteAllText(Application.StartupPath + "\\statuscheck.txt", "false");
                return;
            }
            statusCheck = File.ReadAllText(Application.StartupPath + "\\statuscheck.txt");
        }
        /// <summary>
        /// Same pattern as ReadstatusCheck, reading onManuallyPaymentGateway.txt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadonManuallyPaymentGateway()
        {
            if (!File.Exists(Application.StartupPath + "\\onManuallyPaymentGateway.txt"))
            {
                File.WriteAllText(Application.StartupPath + "\\onManuallyPaymentGateway.txt", "false");
                return;
            }
            onManuallyPaymentGateway = File.ReadAllText(Application.StartupPath + "\\onManuallyPaymentGateway.txt");
        }
        /// <summary>
        /// Same pattern as ReadstatusCheck, reading onqrreadisamountPaymentGateway.txt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadonqrreadisamountPaymentGateway()
        {
            if (!File.Exists(Application.StartupPath + "\\onqrreadisamountPaymentGateway.txt"))
            {
                File.WriteAllText(Application.StartupPath + "\\onqrreadisamountPaymentGateway.txt", "false");
                return;
            }
            onqrreadisamountPaymentGateway = File.ReadAllText(Application.StartupPath + "\\onqrreadisamountPaymentGateway.txt");
        }
        /// <summary>
        /// Same pattern as ReadstatusCheck, reading onqrreadPaymentGateway.txt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadonqrreadPaymentGateway()
        {
            if (!File.Exists(Application.StartupPath + "\\onqrreadPaymentGateway.txt"))
            {
                File.WriteAllText(Application.StartupPath + "\\onqrreadPaymentGateway.txt", "false");
                return;
            }
            onqrreadPaymentGateway = File.ReadAllText(Application.StartupPath + "\\onqrreadPaymentGateway.txt");
        }
        /// <summary>
        /// Same pattern as ReadstatusCheck, reading onssPaymentGateway.txt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadonssPaymentGateway()
        {
            if (!File.Exists(Application.StartupPath + "\\onssPaymentGateway.txt"))
            {
                File.WriteAllText(Application.StartupPath + "\\onssPaymentGateway.txt", "false");
                return;
            }
            onssPaymentGateway = File.ReadAllText(Application.StartupPath + "\\onssPaymentGateway.txt");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadStatusTime()
        {
            try
            {
                // Setting 5 first means that the early return after creating the file, and an
                // empty file, both leave paygtime at 5.
                paygtime = 5;
                if (!File.Exists(Application.StartupPath + "\\config.txt"))
                {
                    string[] s = new string[1] { "5" };
                    File.WriteAllLines(Application.StartupPath + "\\config.txt", s);
                    return;
                }
                string[] s1 = File.ReadAllLines(Application.StartupPath + "\\config.txt");
                if (s1.Length != 0)
                {
                    try
                    {
                        // Only the first line is used. Int32 parsing allows surrounding spaces,
                        // but text such as "5s" throws and gives 5.
                        paygtime = Convert.ToInt32(s1[0].ToString());
                    }
                    catch
                    {
                        paygtime = 5;
                    }
                }

            }
            catch
            {
                paygtime = 5;
            }
        }
        /// <summary>
        /// Each field is read in its own try, so a three-line file sets the terminal id, email and
        /// customer id and leaves the other four untouched. A missing file is written as seven
        /// blank lines and "5", and the method returns without setting any field; that eighth line
        /// is not read here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadCashfreesoftpos()
        {
            try
            {
                if (!File.Exists(Application.StartupPath + "\\cashfreesoftpos.txt"))
                {
                    string[] s = { "", "", "", "", "", "", "", "5" };
                    File.WriteAllLines(Application.StartupPath + "\\cashfreesoftpos.txt", s);
                    return;
                }
                string[] s1 = File.ReadAllLines(Application.StartupPath + "\\cashfreesoftpos.txt");
                if (s1.Length != 0)
                {
                    try
                    {
                        cashfreesoftpos_cf_terminal_id = s1[0].ToString();
                    }
                    catch
                    {
                    }
                    try
                    {
                        cashfreesoftpos_customer_email = s1[1].ToString();
                    }
                    catch
                    {
                    }
                    try
                    {
                        cashfreesoftpos_customer_id = s1[2].ToString();
                    }
                    catch
                    {
                    }
                    try
                    {
                        cashfreesoftpos_customer_phone = s1[3].ToString();
                    }
                    catch
                    {
                    }
                    try
                    {
                        cashfreesoftpos_x_api_version = s1[4].ToString();
                    }
                    catch
                    {
                    }
                    try
                    {
                        cashfreesoftpos_x_client_id = s1[5].ToString();
                    }
                    catch
                    {
                    }
                    try
                    {
                        cashfreesoftpos_x_client_secret = s1[6].ToString();
                    }
                    catch
                    {
                    }
                }

            }
            catch
            {
            }
        }
        /// <summary>
        /// The whole file must parse as one integer. Surrounding white space such as a trailing
        /// line break is allowed by Int32 parsing. Anything else gives -1, which is also the value
        /// written into a new file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readimagesize()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\qrimagesize.txt"))
                {
                    string str = File.ReadAllText(Application.StartupPath + "\\qrimagesize.txt");
                    imagesize = Convert.ToInt32(str);
                }
                else
                {
                    imagesize = -1;
                    File.WriteAllText(Application.StartupPath + "\\qrimagesize.txt", "-1");
                }
            }
            catch
            {
                imagesize = -1;
            }
        }
        /// <summary>
        /// Same pattern as Readimagesize, with 120 as both the fallback and the value written into
        /// a new file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readmp3size()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\mp3size.txt"))
                {
                    string str = File.ReadAllText(Application.StartupPath + "\\mp3size.txt");
                    mp3size = Convert.ToInt32(str);
                }
                else
                {
                    mp3size = 120;
                    File.WriteAllText(Application.StartupPath + "\\mp3size.txt", "120");
                }
            }
            catch
            {
                mp3size = 120;
            }
        }
        /// <summary>
        /// Only the red component comes from qrcolor.txt, read as a single integer, with 0 as both
        /// the fallback and the value written into a new file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readcolorr()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\qrcolor.txt"))
                {
                    string str = File.ReadAllText(Application.StartupPath + "\\qrcolor.txt");
                    r = Convert.ToInt32(str);
                }
                else
                {
                    r = 0;
                    File.WriteAllText(Application.StartupPath + "\\qrcolor.txt", "0");
                }
            }
            catch
            {
                r = 0;
            }
        }





        /// <summary>The 240x320 frame as RGB565 bytes for the SOUNDBOX panel.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] RGB565(Bitmap bitmap)
        {
            // Two bytes a pixel, high byte first as in ToBmp16, but rows top-down: the panel
            // fills from its top-left corner.
            byte[] frame = new byte[bitmap.Width * bitmap.Height * 2];
            // Unlike ToBmp16, this reads the caller's bitmap directly, without cloning or
            // disposing it. The frame size follows the bitmap given, so a 240x320 frame gives
            // 153600 bytes.
            int k = 0;
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    // For white (255,255,255): 31<<11 | 63<<5 | 31 is 0xFFFF, so both bytes are
                    // 0xFF. For pure red (255,0,0) the bytes are 0xF8 then 0x00.
                    ushort color16 = (ushort)(((c.R >> 3) << 11) | ((c.G >> 2) << 5) | (c.B >> 3));
                    frame[k] = (byte)(color16 >> 8);
                    frame[k + 1] = (byte)color16;
                    k += 2;
                }
            }
            return frame;
        }

        /// <summary>
        /// The display's serial port: SerialPort.txt holds its name on the first line and the baud
        /// rate on the second. A missing file is written with COM1 at 115200.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadSerialPort()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\SerialPort.txt"))
                {
                    string[] lines = File.ReadAllLines(Application.StartupPath + "\\SerialPort.txt");
                    serialPortName = lines[0].Trim();
                    // A one-line file sets the name and then throws here, and the catch supplies
                    // 115200. An empty file throws on the line above, so the name keeps its
                    // previous value.
                    serialBaudRate = Convert.ToInt32(lines[1]);
                }
                else
                {
                    serialPortName = "COM1";
                    serialBaudRate = 115200;
                    File.WriteAllLines(Application.StartupPath + "\\SerialPort.txt", new[] { "COM1", "115200" });
                }
            }
            catch
            {
                // Only the baud rate gets a fallback here; the port name is not reset in this
                // path.
                serialBaudRate = 115200;
            }
        }
        /// <summary>
        /// Options of the serial display kinds, each in its own file next to the program: the
        /// port class (serialtype.txt, 1 for MySerialCore), the console tool type
        /// (callconsoletype.txt) and its chunk table (chunk.txt, a line per range), the command
        /// sent after a frame (atqr.txt) and the portrait layout (portrait.txt). A missing file
        /// leaves its option off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadSerialOptions()
        {
            // Each option sits in its own try, so one missing or bad file does not stop the rest
            // from loading. Unlike the other Read methods, nothing is written back when a file is
            // missing.
            try
            {
                // Non-numeric text, or a missing file, gives 0.
                serialType = Convert.ToInt32(File.ReadAllText(Application.StartupPath + "\\serialtype.txt"));
            }
            catch
            {
                serialType = 0;
            }
            try
            {
                callconsoletype = File.ReadAllText(Application.StartupPath + "\\callconsoletype.txt").Trim();
            }
            catch
            {
                callconsoletype = "";
            }
            try
            {
                // Each line of the file becomes one entry, kept untrimmed, and a missing file
                // gives null.
                chunk = File.ReadAllLines(Application.StartupPath + "\\chunk.txt");
            }
            catch
            {
                chunk = null;
            }
            try
            {
                atqr = File.ReadAllText(Application.StartupPath + "\\atqr.txt").Trim();
            }
            catch
            {
                atqr = "";
            }
            try
            {
                // Only "true" or "false" in any case parses; anything else, or a missing file,
                // gives false.
                portrait = Convert.ToBoolean(File.ReadAllText(Application.StartupPath + "\\portrait.txt"));
            }
            catch
            {
                portrait = false;
            }
        }
    }
}
