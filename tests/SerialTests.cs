/*
 * Exercises each way the program sends a QR frame to a display over the serial port. Start
 * rewrites the port, chunk size and delay settings and restarts the program. Deliver adds the
 * display kind and options, shows a QR through DisplayQR or qrGenerateTest, and collects the files
 * the device kept after the last number seen before sending. The tests then check the bytes:
 * RGB565 and bottom-up 16-bit frames, JPEGs announced by a header, text commands, chunked writes,
 * and frames handed to the console tool.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using QrDisplayPaymentGateway;
using QrDisplayPaymentGateway.Class;
using Xunit;
using ZXing;

// The display port is the program's end of the socat pty pair that tests/run opens; the stand-in
// device on the other end keeps each burst it receives as a numbered file in serial/received.
[Collection("Global")]
public class SerialTests : IDisposable
{
    /// <summary>
    /// The serial folder holds the port link, and the device writes what it receives into the
    /// received subfolder.
    /// </summary>
    static readonly string Serial = Path.Combine(Application.StartupPath, "serial");
    static readonly string Received = Path.Combine(Serial, "received");

    static void Start(string chunkSize = "2000", string delay = "10")
    {
        // Line one is the port path and line two the baud rate.
        File.WriteAllLines(Path.Combine(Application.StartupPath, "SerialPort.txt"), new[] { Path.Combine(Serial, "port"), "115200" });
        File.WriteAllText(Path.Combine(Application.StartupPath, "storage", "chunkSize.txt"), chunkSize);
        File.WriteAllText(Path.Combine(Application.StartupPath, "storage", "delayinmillisecond.txt"), delay);
        Program.Start();
    }

    /// <summary>
    /// Restarts with the default chunk size and delay after each test, so changed settings do not
    /// leak into the next test.
    /// </summary>
    public void Dispose() => Start();

    const string Qr = "upi://pay?pa=shop@bank&pn=Acme&am=5.00&cu=INR&tr=ORD1";

    /// <summary>
    /// Starts the program with display kind `kind` on the stand-in device's port, shows the QR
    /// through `flow` (DisplayQR or qrGenerateTest) and returns the files the device kept once
    /// `count` have come.
    /// </summary>
    static string[] Deliver(string flow, string kind, int count, string atqr = "", bool portrait = false, string callconsoletype = "")
    {
        var files = new Dictionary<string, string> { { "DisplayType.txt", kind }, { "playaudio.txt", "false" }, { "qrimagesize.txt", "-1" }, { "storage/amazonbg.txt", "false" },
            { "atqr.txt", atqr }, { "portrait.txt", portrait.ToString() }, { "callconsoletype.txt", callconsoletype }, { "chunk.txt", "1-999999,0.2,5000" } };
        foreach (var file in files) File.WriteAllText(Path.Combine(Application.StartupPath, file.Key), file.Value);
        Start();
        // The option files are deleted once Start has read them, so later restarts run without
        // them.
        foreach (string option in new[] { "atqr.txt", "portrait.txt", "callconsoletype.txt", "chunk.txt" }) File.Delete(Path.Combine(Application.StartupPath, option));
        foreach (Form window in new Form[] { Global.mainform, Global.busy21 }) window.Show();
        // This is the highest file number before sending, so only files numbered above it belong
        // to this delivery.
        int after = Last();
        var display = new DisPlayQR { vpa = "shop@bank" };
        string shown = flow == "qrGenerateTest"
            ? display.qrGenerateTest("5.00", "ORD1", "INV1", "MNO1", "QRID1", Qr, "a13", false, "shop@bank").GetAwaiter().GetResult()
            : display.DisplayQR(Qr, "ORD1", "INV1", "MNO1", "QRID1", "5.00", false).GetAwaiter().GetResult();
        Assert.Equal(Qr, shown);
        return Arrived(after, count);
    }

    static string Text(string file) => Encoding.UTF8.GetString(File.ReadAllBytes(file));

    /// <summary>
    /// Device file names begin with a five-digit counter: a name starting 00012 gives 12.
    /// </summary>
    static int Number(string file) => int.Parse(Path.GetFileName(file).Substring(0, 5));

    // The files the device has kept so far.
    static string[] Kept() => Directory.GetFiles(Received).Where(f => char.IsDigit(Path.GetFileName(f)[0]) && !f.EndsWith(".part")).ToArray();

    static int Last() => Kept().Select(Number).DefaultIfEmpty(0).Max();

    // The files the device kept after number `after`, once `count` have come and 300 ms passed.
    static string[] Arrived(int after, int count)
    {
        // The loop polls up to 100 times at 100 ms, about 10 seconds. The pause after it lets any
        // surplus file land, so exact-count assertions can catch it.
        for (int i = 0; i < 100 && Kept().Count(f => Number(f) > after) < count; i++)
            Thread.Sleep(100);
        Thread.Sleep(300);
        return Kept().Where(f => Number(f) > after).OrderBy(f => f).ToArray();
    }

    static bool WaitFor(string reply)
    {
        // Polls readserialdata every 10 ms for up to 5 seconds.
        for (int i = 0; i < 500; i++, Thread.Sleep(10))
            if (Global.f.readserialdata.Contains(reply)) return true;
        return false;
    }

    [Fact]
    public void Rgb565PacksTheFrameTopRowFirstHighByteFirst()
    {
        Start();
        using (Bitmap frame = new Bitmap(240, 320))
        {
            frame.SetPixel(0, 0, Color.Red);
            frame.SetPixel(239, 0, Color.White);
            frame.SetPixel(0, 319, Color.FromArgb(0, 0, 255));
            frame.SetPixel(239, 319, Color.FromArgb(0, 255, 0));
            byte[] bytes = Global.f.RGB565(frame);
            // A 240×320 frame at two bytes a pixel is 153600 bytes, so each row is 480 bytes.
            Assert.Equal(240 * 320 * 2, bytes.Length);
            Assert.Equal(new byte[] { 0xF8, 0x00 }, bytes.Take(2));
            // Pixel (239, 0) sits at offset 239×2 = 478 and (0, 319) at 319×480, which shows that
            // rows run top to bottom.
            Assert.Equal(new byte[] { 0xFF, 0xFF }, bytes.Skip(478).Take(2));
            Assert.Equal(new byte[] { 0x00, 0x1F }, bytes.Skip(319 * 480).Take(2));
            Assert.Equal(new byte[] { 0x07, 0xE0 }, bytes.Skip(bytes.Length - 2));
        }
    }

    [Fact]
    public void WriteWithChunkReachesTheDeviceInPiecesOfChunkSize()
    {
        // Pieces are 100 bytes with 300 ms between them, so the device sees each piece as a
        // separate burst.
        Start("100", "300");
        DisPlayQR display = new DisPlayQR();
        Assert.True(display.checkPort(false));
        display.Open(false);
        byte[] data = Enumerable.Range(0, 250).Select(i => (byte)i).ToArray();
        int after = Last();

        SendByte.WriteWithChunk(data);

        string[] files = Arrived(after, 3);
        // The 250 bytes split into 100, 100 and 50, and the pieces join back into the original
        // data.
        Assert.Equal(new long[] { 100, 100, 50 }, files.Select(f => new FileInfo(f).Length));
        Assert.Equal(data, files.SelectMany(File.ReadAllBytes));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void DeviceRepliesReachReadserialdataForEitherPortClass(int serialType)
    {
        Start();
        // Each serialType value must route the device's replies into readserialdata.
        Global.f.serialType = serialType;
        Global.f.displayType = "Serial COM Port(Phaze4)";
        new DisPlayQR().Open(false);
        int after = Last();

        // Clearing before each send makes the wait match only the reply to that send.
        Global.f.readserialdata = "";
        // The header announces a 3-byte JPEG, and the device answers okjpg before the file itself
        // is sent.
        SendByte.WriteWithoutNewLine("MSG#{\"timestamp\":1,\"ledcontrol\":\"GREEN\",\"jpg_size\":3}\r\n");
        Assert.True(WaitFor("okjpg"), "no acknowledgement of the header");
        Global.f.readserialdata = "";
        SendByte.WriteWithChunk(new byte[] { 1, 2, 3 });
        Assert.True(WaitFor("true"), "no reply to the file");

        // The device kept both the header and the file, and the .jpg holds exactly the three
        // bytes.
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Arrived(after, 2).Single(f => f.EndsWith(".jpg"))));
    }

    [Fact]
    public void MissingSerialPortFileGivesCom1WhichCheckPortRefusesHere()
    {
        // With no SerialPort.txt, Start writes COM1 at 115200 and loads that baud rate.
        File.Delete(Path.Combine(Application.StartupPath, "SerialPort.txt"));
        Program.Start();
        Assert.Equal(new[] { "COM1", "115200" }, File.ReadAllLines(Path.Combine(Application.StartupPath, "SerialPort.txt")));
        Assert.Equal(115200, MySerial.baudRate);
        // checkPort reports false for COM1 on the test machine.
        Assert.False(new DisPlayQR().checkPort(false));
    }

    [Fact]
    public void ConsoleCallHandsTheFileToTheToolThatWritesItToThePort()
    {
        Start();
        byte[] data = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
        // The file is written where ConsoleCall is told to read it: qr.bin in the start folder.
        File.WriteAllBytes(Application.StartupPath + "\\qr.bin", data);
        int after = Last();

        // The arguments are the loaded port and baud rate, the file, the send type chunk and two
        // numbers. The tool writes the file to the port, and it reaches the device as three
        // bursts.
        new ConsoleCall().start(MySerial.portName, MySerial.baudRate.ToString(), Application.StartupPath + "\\qr.bin", "chunk", 300, 1000);

        string[] files = Arrived(after, 3);
        Assert.Equal(3, files.Length);
        Assert.Equal(data, files.SelectMany(File.ReadAllBytes));
    }

    // Both frames are 5-6-5 bits a pixel, high byte first; the QR's top-left finder ring is black.
    [Theory]
    [InlineData("DisplayQR", "Serial COM Port(Phaze4)", null)]
    [InlineData("DisplayQR", "USB VirtualCom", "AT+QR=1")]
    [InlineData("qrGenerateTest", "Serial COM Port(Phaze4)", null)]
    [InlineData("qrGenerateTest", "AT", "AT+QR=1")]
    public void RawFrameKindsSendTheBottomUpBmp16FrameThenTheAtCommand(string flow, string kind, string atqr)
    {
        byte[] sent = Deliver(flow, kind, 1, atqr: atqr).SelectMany(File.ReadAllBytes).ToArray();

        // A 320×480 frame is 307200 bytes. An AT command adds its own length plus two newline
        // characters.
        Assert.Equal(320 * 480 * 2, sent.Length - (atqr == null ? 0 : atqr.Length + 2));
        // Bottom-up rows put pixel (x, y) at ((479 − y) × 320 + x) × 2. Pixel (50, 210) falls on
        // the black finder ring and (50, 269) is white.
        Assert.Equal(new byte[] { 0, 0 }, sent.Skip(((479 - 210) * 320 + 50) * 2).Take(2));
        Assert.Equal(new byte[] { 0xFF, 0xFF }, sent.Skip(((479 - 269) * 320 + 50) * 2).Take(2));
        // Whatever follows the frame is the AT command with two newlines, or nothing when no
        // atqr.txt was written.
        Assert.Equal(atqr == null ? "" : atqr + "\n\n", Encoding.ASCII.GetString(sent, 307200, sent.Length - 307200));
    }

    [Theory]
    [InlineData("DisplayQR", "soundbox")]
    [InlineData("qrGenerateTest", "3.2")]
    public void SmallPanelKindsSendTheTopDownRgb565Frame(string flow, string kind)
    {
        byte[] sent = Deliver(flow, kind, 1).SelectMany(File.ReadAllBytes).ToArray();

        Assert.Equal(240 * 320 * 2, sent.Length);
        // Top-down rows put (38, 140) at (140 × 240 + 38) × 2, which is black, and (38, 179) is
        // white.
        Assert.Equal(new byte[] { 0, 0 }, sent.Skip((140 * 240 + 38) * 2).Take(2));
        Assert.Equal(new byte[] { 0xFF, 0xFF }, sent.Skip((179 * 240 + 38) * 2).Take(2));
    }

    [Theory]
    [InlineData("DisplayQR", "i2c", false, 320, 480)]
    [InlineData("DisplayQR", "view on browser", false, 800, 480)]
    [InlineData("DisplayQR", "view on browser", true, 480, 800)]
    [InlineData("qrGenerateTest", "wifi", false, 320, 480)]
    [InlineData("qrGenerateTest", "a13", false, 800, 480)]
    [InlineData("qrGenerateTest", "a13", true, 480, 800)]
    public void JpegKindsAnnounceTheFileAndSendItOnceAcknowledged(string flow, string kind, bool portrait, int width, int height)
    {
        // JPEG kinds produce two files: a header naming the JPEG's size, then the JPEG itself.
        string[] files = Deliver(flow, kind, 2, portrait: portrait);

        Assert.Equal(2, files.Length);
        byte[] jpeg = File.ReadAllBytes(files[1]);
        Assert.Contains(jpeg.Length.ToString(), Text(files[0]));
        using (Bitmap image = new Bitmap(new MemoryStream(jpeg)))
        {
            // The image size depends on kind and orientation: 320×480 for i2c and wifi, 800×480
            // for the browser view and a13, and swapped when portrait is set.
            Assert.Equal(new Size(width, height), image.Size);
            Assert.Equal(Qr, new BarcodeReader { Options = { TryHarder = true } }.Decode(image)?.Text);
        }
    }

    [Fact]
    public void UnacknowledgedJpegHeaderIsAllThatIsSent()
    {
        // With the noack file present, the header is not acknowledged, so the JPEG is never sent.
        File.WriteAllText(Path.Combine(Received, "noack"), "");
        try
        {
            string[] files = Deliver("qrGenerateTest", "wifi", 1);

            Assert.Contains("\"jpg_size\":", Text(files.Single()));
        }
        finally
        {
            File.Delete(Path.Combine(Received, "noack"));
        }
    }

    [Theory]
    [InlineData("DisplayQR", "USB VP3300")]
    [InlineData("qrGenerateTest", "Text")]
    public void TextKindsSendQrAmountAndVpaAsOneCommand(string flow, string kind)
    {
        string sent = Text(Deliver(flow, kind, 1).Single());

        // The port's default ASCII encoding turns the rupee sign drawn before the amount into "?".
        Assert.StartsWith("QR#" + Qr + "#", sent);
        // The command is QR#, the link, #, the amount after the rupee sign, # and the VPA, ending
        // with a newline.
        Assert.EndsWith("5.00#shop@bank\n", sent);
    }

    // The one chunk entry gives "chunk" 5000-byte pieces 200 ms apart; another type sends the file whole.
    [Theory]
    [InlineData("DisplayQR", "ESC/POS", "chunk", 2)]
    [InlineData("qrGenerateTest", "Console", "ESCPOS", 1)]
    public void EscPosKindsHandTheCompressedFrameToTheConsoleTool(string flow, string kind, string type, int pieces)
    {
        string[] files = Deliver(flow, kind, pieces, callconsoletype: type);

        // The file handed to the console tool must be the compressed bottom-up 16-bit form of
        // preImage, and the device must receive it unchanged.
        byte[] expected = new ImageCompressor().CompressAndSaveImage(Global.f.ToBmp16(DisPlayQR.preImage));
        Assert.Equal(expected, File.ReadAllBytes(Path.Combine(Application.StartupPath, "qr.bin")));
        Assert.Equal(expected, files.SelectMany(File.ReadAllBytes));
        Assert.Equal(pieces, files.Length);
    }
}
