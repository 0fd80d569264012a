using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QrDisplayPaymentGateway;
using QrDisplayPaymentGateway.Class;
using Xunit;

// The display port is the program's end of the socat pty pair that tests/run opens; the stand-in
// device on the other end keeps each burst it receives as a numbered file in serial/received.
[Collection("Global")]
public class SerialTests : IDisposable
{
    static readonly string Serial = Path.Combine(Application.StartupPath, "serial");
    static readonly string Received = Path.Combine(Serial, "received");

    static void Start(string chunkSize = "2000", string delay = "10")
    {
        File.WriteAllLines(Path.Combine(Application.StartupPath, "SerialPort.txt"), new[] { Path.Combine(Serial, "port"), "115200" });
        File.WriteAllText(Path.Combine(Application.StartupPath, "storage", "chunkSize.txt"), chunkSize);
        File.WriteAllText(Path.Combine(Application.StartupPath, "storage", "delayinmillisecond.txt"), delay);
        Program.Start();
    }

    public void Dispose() => Start();

    static int Number(string file) => int.Parse(Path.GetFileName(file).Substring(0, 5));

    static int Last() => Directory.GetFiles(Received).Where(f => !f.EndsWith(".part")).Select(Number).DefaultIfEmpty(0).Max();

    // The files the device kept after number `after`, once `count` have come and 300 ms passed.
    static string[] Arrived(int after, int count)
    {
        for (int i = 0; i < 100 && Directory.GetFiles(Received).Count(f => !f.EndsWith(".part") && Number(f) > after) < count; i++)
            Thread.Sleep(100);
        Thread.Sleep(300);
        return Directory.GetFiles(Received).Where(f => !f.EndsWith(".part") && Number(f) > after).OrderBy(f => f).ToArray();
    }

    static bool WaitFor(string reply)
    {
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
            Assert.Equal(240 * 320 * 2, bytes.Length);
            Assert.Equal(new byte[] { 0xF8, 0x00 }, bytes.Take(2));
            Assert.Equal(new byte[] { 0xFF, 0xFF }, bytes.Skip(478).Take(2));
            Assert.Equal(new byte[] { 0x00, 0x1F }, bytes.Skip(319 * 480).Take(2));
            Assert.Equal(new byte[] { 0x07, 0xE0 }, bytes.Skip(bytes.Length - 2));
        }
    }

    [Fact]
    public void WriteWithChunkReachesTheDeviceInPiecesOfChunkSize()
    {
        Start("100", "300");
        DisPlayQR display = new DisPlayQR();
        Assert.True(display.checkPort(false));
        display.Open(false);
        byte[] data = Enumerable.Range(0, 250).Select(i => (byte)i).ToArray();
        int after = Last();

        SendByte.WriteWithChunk(data);

        string[] files = Arrived(after, 3);
        Assert.Equal(new long[] { 100, 100, 50 }, files.Select(f => new FileInfo(f).Length));
        Assert.Equal(data, files.SelectMany(File.ReadAllBytes));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void DeviceRepliesReachReadserialdataForEitherPortClass(int serialType)
    {
        Start();
        Global.f.serialType = serialType;
        Global.f.displayType = "Serial COM Port(Phaze4)";
        new DisPlayQR().Open(false);
        int after = Last();

        Global.f.readserialdata = "";
        SendByte.WriteWithoutNewLine("MSG#{\"timestamp\":1,\"ledcontrol\":\"GREEN\",\"jpg_size\":3}\r\n");
        Assert.True(WaitFor("okjpg"), "no acknowledgement of the header");
        Global.f.readserialdata = "";
        SendByte.WriteWithChunk(new byte[] { 1, 2, 3 });
        Assert.True(WaitFor("true"), "no reply to the file");

        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Arrived(after, 2).Single(f => f.EndsWith(".jpg"))));
    }

    [Fact]
    public void MissingSerialPortFileGivesCom1WhichCheckPortRefusesHere()
    {
        File.Delete(Path.Combine(Application.StartupPath, "SerialPort.txt"));
        Program.Start();
        Assert.Equal(new[] { "COM1", "115200" }, File.ReadAllLines(Path.Combine(Application.StartupPath, "SerialPort.txt")));
        Assert.Equal(115200, MySerial.baudRate);
        Assert.False(new DisPlayQR().checkPort(false));
    }

    [Fact]
    public void ConsoleCallHandsTheFileToTheToolThatWritesItToThePort()
    {
        Start();
        byte[] data = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
        File.WriteAllBytes(Application.StartupPath + "\\qr.bin", data);
        int after = Last();

        new ConsoleCall().start(MySerial.portName, MySerial.baudRate.ToString(), Application.StartupPath + "\\qr.bin", "chunk", 300, 1000);

        string[] files = Arrived(after, 3);
        Assert.Equal(3, files.Length);
        Assert.Equal(data, files.SelectMany(File.ReadAllBytes));
    }
}
