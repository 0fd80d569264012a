/*
 * Runs the program's QR display paths end to end. Each test writes the settings of one display
 * kind through Start, calls one DisPlayQR entry point, then checks what left the program: the
 * request or JPEG the test device stored in Device, the MQTT message caught by mosquitto_sub, or
 * the image left in a window's pictureBox1. The helpers share that folder, the settings files
 * under Application.StartupPath and the Global windows, so Start runs first in every test. Drawn
 * codes are read back with ZXing and must decode to Qr.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using QrDisplayFree.Forms;
using QrDisplayPaymentGateway;
using QrDisplayPaymentGateway.Class;
using Xunit;
using ZXing;

/// <summary>
/// The customer display flows as the program joins them, delivering to the HTTP display device
/// stand-in (stubs/display_device.py) and to mosquitto, both started by tests/run.
/// </summary>
[Collection("Global")]
public class DisplayTests
{
    /// <summary>
    /// The UPI string every flow receives; decoded images, query fields and MQTT payloads are all
    /// compared with it.
    /// </summary>
    const string Qr = "upi://pay?pa=shop@bank&pn=Acme&am=5.00&cu=INR&tr=ORD1";
    /// <summary>
    /// The test device writes what it receives here: *.request files holding the request text, and
    /// uploaded images as *-*.jpeg, which Requests and Upload read.
    /// </summary>
    static readonly string Device = Path.Combine(Path.GetTempPath(), "qrdisplay", "device");

    /// <summary>Writes the settings files of one display kind, then starts the program.</summary>
    static void Start(string kind, string imagesize = "-1")
    {
        // All of these files are rewritten on every Start, so a kind or size cap set by one test
        // does not carry over to the next.
        string dir = Application.StartupPath;
        // qrimagesize.txt takes the imagesize argument. The default of -1 gives the uncapped
        // upload, while UploadIsReencodedUntilItFitsTheSizeCap passes 12 and expects a JPEG of at
        // most 12 × 1024 bytes.
        var files = new Dictionary<string, string>
        {
            { "DisplayType.txt", kind }, { @"storage\wifijpgapi.txt", "http://127.0.0.1:18080/wifi\n" },
            { @"storage\wifijpgapi1.txt", "http://127.0.0.1:18080/wifi1" }, { @"storage\amazonbg.txt", "false" },
            { "AndroidApi.txt", "http://127.0.0.1:18080/" }, { "domain.txt", "127.0.0.1" }, { "port.txt", "1883" },
            { "user.txt", "display" }, { "pass.txt", "display-pass" }, { "topic.txt", "qrdisplay/test" },
            { "CompanyName.txt", "Acme Stores" }, { "ShopName.txt", "Counter 1" }, { "playaudio.txt", "false" },
            { "qrimagesize.txt", imagesize }
        };
        Directory.CreateDirectory(Path.Combine(dir, "storage"));
        // The keys use Windows backslashes, which become forward slashes so the same names work as
        // paths on this host.
        foreach (var file in files) File.WriteAllText(Path.Combine(dir, file.Key.Replace('\\', '/')), file.Value);
        // A null kind still writes DisplayType.txt, because WriteAllText treats null as empty, and
        // then deletes it. The program therefore starts with no display kind, the case
        // MissingDisplayKindAsksForItAndSavesTheChoice needs.
        if (kind == null) File.Delete(Path.Combine(dir, "DisplayType.txt"));
        // The random-background folders are optional: without them the fixed backgrounds are drawn.
        foreach (string folder in new[] { "qrbg_800x480_tallato", "qrbg_600x800" })
            if (Directory.Exists(Path.Combine(dir, "Resources", folder))) Directory.Delete(Path.Combine(dir, "Resources", folder), true);
        // The program starts only after the files are written. The main form is shown because the
        // flows draw on its pictureBox1.
        Program.Start();
        Global.mainform.Show();
        // Device is cleared after startup, so the Empty and Single asserts count only what the
        // test itself caused.
        foreach (string old in Directory.GetFiles(Device)) File.Delete(old);
    }

    /// <summary>
    /// The order id is passed with spaces around it. The tests expect the result to be Qr when a
    /// kind is set and empty when the kind must be asked for.
    /// </summary>
    static string Show(string amount = "5.00") =>
        new DisPlayQR().DisplayQR(Qr, " ORD1 ", "INV1", "MNO1", "QRID1", amount, false).GetAwaiter().GetResult();

    /// <summary>
    /// TryHarder makes ZXing search harder, since the code sits inside a drawn layout. Decode gives
    /// null when it finds no code, and ?.Text passes that null on.
    /// </summary>
    static string Decode(Image image) => new BarcodeReader { Options = { TryHarder = true } }.Decode((Bitmap)image)?.Text;

    /// <summary>
    /// Gives one string per request the device received; the tests call Single on it to require
    /// exactly one.
    /// </summary>
    static string[] Requests() => Directory.GetFiles(Device, "*.request").Select(File.ReadAllText).ToArray();

    /// <summary>
    /// Single throws unless exactly one upload was stored. The file is read into memory first, so
    /// the Bitmap does not keep the file open.
    /// </summary>
    static Bitmap Upload() => new Bitmap(new MemoryStream(File.ReadAllBytes(Directory.GetFiles(Device, "*-*.jpeg").Single())));

    [Fact]
    public void AndroidKindShowsThePreviewAndSendsNothing()
    {
        Start("android");

        Assert.Equal(Qr, Show());

        Assert.Equal(new Size(320, 480), Global.mainform.pictureBox1.Image.Size);
        Assert.Equal(Qr, Decode(Global.mainform.pictureBox1.Image));
        Assert.Same(Global.mainform.pictureBox1.Image, DisPlayQR.preImage);
        // Nothing may reach the device: this kind only shows the preview locally.
        Assert.Empty(Directory.GetFiles(Device));
    }

    [Fact]
    public void StoredDqrLayoutIsDrawnInsteadOfTheLocalOne()
    {
        Start("android");
        string banner = Path.Combine(Application.StartupPath, "dqr-banner.png");
        using (var image = new Bitmap(10, 10))
        {
            using (var g = Graphics.FromImage(image)) g.Clear(Color.Red);
            image.Save(banner);
        }
        // Old layout rows are cleared so the two rows inserted below are the only layout. The
        // finally block removes them, so later tests draw the local layout again.
        Database.Execute("DELETE FROM DqrMatrixTbl");
        Database.InsertDQRTbl("", "banner", "Counter", "false", "400", "600", "false", "0", "0", "", "", "", "", "", "", "b", "b.png", banner, "", "", "", "", "", "", "", "");
        Database.InsertDQRTbl("", "table", "Counter", "true", "300", "300", "true", "0", "200", "", "DejaVu Sans", "#000000", "30", "20", "40", "t", "", "", "", "", "", "", "", "", "", "");
        try
        {
            Assert.Equal(Qr, Show());
            Color corner = DisPlayQR.preImage.GetPixel(2, 2);
            // A red corner (R above 200, G below 200) shows that the stored banner was drawn
            // instead of the local background. The colour text is the failure message.
            Assert.True(corner.R > 200 && corner.G < 200, corner.ToString());
            Assert.Equal(Qr, Decode(DisPlayQR.preImage));
        }
        finally
        {
            Database.Execute("DELETE FROM DqrMatrixTbl");
        }
    }

    [Theory]
    [InlineData("aglient", "/wifi//data/images", 320, 480)]
    [InlineData("lcd2422", "/wifi1//data/images", 800, 480)]
    [InlineData("multiple", "/wifi1//data/images", 480, 800)]
    public void HttpKindsUploadTheQrJpegToTheirDevice(string kind, string path, int width, int height)
    {
        Start(kind);

        Show();

        // Exactly one request must arrive, a POST to the kind's path, and the stored request line
        // ends in a newline.
        Assert.StartsWith("POST " + path + "\n", Requests().Single());
        using (Bitmap jpeg = Upload())
        {
            Assert.Equal(new Size(width, height), jpeg.Size);
            Assert.Equal(Qr, Decode(jpeg));
        }
        // The local preview has the same size as the upload.
        Assert.Equal(new Size(width, height), Global.mainform.pictureBox1.Image.Size);
    }

    [Fact]
    public void UploadIsReencodedUntilItFitsTheSizeCap()
    {
        Start("aglient");
        Show();
        // This is the upload size with the default -1, before any cap.
        long uncapped = Directory.GetFiles(Device, "*-*.jpeg").Select(f => new FileInfo(f).Length).Single();

        // Restarts with a 12 KB cap. Start clears Device again, so the next Single sees only the
        // capped upload.
        Start("aglient", "12");
        Show();

        long capped = Directory.GetFiles(Device, "*-*.jpeg").Select(f => new FileInfo(f).Length).Single();
        // This proves the cap had work to do, so the next assert does not pass trivially.
        Assert.True(uncapped > 12 * 1024, "uncapped " + uncapped);
        Assert.True(capped <= 12 * 1024, "capped " + capped);
        // The re-encoded JPEG must still decode to Qr.
        using (Bitmap jpeg = Upload()) Assert.Equal(Qr, Decode(jpeg));
    }

    [Fact]
    public void RpiKindGetsTheTemplateFilledWithQrAmountCompanyAndShop()
    {
        Start("rpi wiringb virtual");

        // The amount has spaces around it; the query must carry it trimmed.
        Show(" 5.00 ");

        string request = Requests().Single();
        Assert.StartsWith("GET /v2/scanqr/sound?", request);
        // The stored text begins with a request line such as GET /v2/scanqr/sound?qrstring=….
        // Splitting on space and newline gives the target, and the part after ? is parsed as the
        // query.
        NameValueCollection query = HttpUtility.ParseQueryString(request.Split(' ', '\n')[1].Split('?')[1]);
        Assert.Equal(Qr, query["qrstring"]);
        Assert.Equal("5.00", query["amount"]);
        Assert.Equal("Acme Stores", query["companyname"]);
        Assert.Equal("Counter 1", query["shopname"]);
    }

    /// <summary>
    /// Subscribes to the display topic, runs show once the subscription stands and returns the
    /// first message published to it.
    /// </summary>
    internal static JObject Published(System.Action show)
    {
        // stdbuf -oL line-buffers mosquitto_sub's output so each line arrives when printed. -C 1
        // exits after one message, -W 30 after 30 seconds, and -d prints the SUBACK and received
        // PUBLISH lines read below.
        var sub = new ProcessStartInfo("stdbuf", "-oL mosquitto_sub -h 127.0.0.1 -u display -P display-pass -t qrdisplay/test -C 1 -W 30 -d")
        {
            UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8
        };
        using (Process process = Process.Start(sub))
        {
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("SUBACK")) { }
            // show runs only after SUBACK. Without that wait, a message published at once could
            // arrive before the subscription and be missed.
            show();
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("received PUBLISH")) { }
            // With -d the payload is printed on the line after received PUBLISH.
            return JObject.Parse(process.StandardOutput.ReadLine());
        }
    }

    [Theory]
    [InlineData("mqtt", "5.00", "₹5.00")]
    [InlineData("mqtt pi", "Rs 125.50 INR", "₹125.50")]
    [InlineData("mqtt", "0.00", "Rs.0.00")]
    public void MqttKindsPublishTheQrWithTheAmountAsDrawn(string kind, string amount, string shown)
    {
        Start(kind);

        JObject payload = Published(() => Show(amount));

        Assert.Equal(Qr, (string)payload["qrstring"]);
        // As the inline data shows, 5.00 is sent as ₹5.00, Rs 125.50 INR is reduced to ₹125.50,
        // and 0.00 becomes Rs.0.00.
        Assert.Equal(shown, (string)payload["amount"]);
        Assert.Equal("Acme Stores", (string)payload["companyname"]);
        Assert.Equal("Counter 1", (string)payload["shopname"]);
    }

    /// <summary>Waits for an open window that matches and returns it.</summary>
    internal static Form WaitForm(System.Func<Form, bool> match)
    {
        // Polls 300 times, 50 ms apart, about 15 seconds in all.
        for (int i = 0; i < 300; i++)
        {
            try
            {
                // Application.OpenForms can change while the UI thread opens or closes windows, so
                // an exception from enumerating it is ignored and the next poll retries.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => match(f) && f.Visible);
                if (form != null) return form;
            }
            catch { }
            Thread.Sleep(50);
        }
        throw new System.TimeoutException();
    }

    [Fact]
    public void MissingDisplayKindAsksForItAndSavesTheChoice()
    {
        Start(null);
        // Plays the user on a second thread, because Show holds the test thread until the dialog
        // is answered.
        var user = new Thread(() =>
        {
            // The first extra window that is neither MainForm nor SetDisplay is closed, then the
            // SetDisplay dialog is awaited.
            Form box = WaitForm(f => !(f is MainForm) && !(f is SetDisplay));
            box.Invoke((MethodInvoker)box.Close);
            SetDisplay dialog = (SetDisplay)WaitForm(f => f is SetDisplay);
            // The controls are changed through Invoke, on the window's own thread, as WinForms
            // requires.
            dialog.Invoke((MethodInvoker)(() =>
            {
                dialog.cmbDisplay.SelectedItem = "aglient";
                dialog.cmbPort.Text = "/dev/ttyS5";
                dialog.cmbBaud.Text = "9600";
                dialog.btnSave.PerformClick();
            }));
        });
        user.Start();

        // With no kind set, DisplayQR returns an empty string even though a choice is then saved.
        Assert.Equal("", Show());

        user.Join();
        Assert.Equal("aglient", Global.f.displayType);
        Assert.Equal("aglient", File.ReadAllText(Path.Combine(Application.StartupPath, "DisplayType.txt")));
        // The port and baud rate are saved as two lines and also applied to the serial classes.
        Assert.Equal(new[] { "/dev/ttyS5", "9600" }, File.ReadAllLines(Path.Combine(Application.StartupPath, "SerialPort.txt")));
        Assert.Equal("/dev/ttyS5", MySerial.portName);
        Assert.Equal(9600, MySerialCore.baudRate);
        Assert.True(Global.f.checkqrload);
        Assert.Empty(Directory.GetFiles(Device));
    }

    static string Generate(string from, string amount = "5.00")
    {
        // The three other windows are shown so they can hold a preview; which one gets it depends
        // on the from name.
        foreach (Form window in new Form[] { Global.busy21, Global.busy21Cash, Global.petPooja }) window.Show();
        return new DisPlayQR().qrGenerateTest(amount, " ORD1 ", "INV1", "MNO1", "QRID1", Qr, from, false).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Maps a window name from the inline data to that form's preview image.
    /// </summary>
    static Image Preview(string window) =>
        new Dictionary<string, MainForm> { { "main", Global.mainform }, { "busy21", Global.busy21 }, { "busy21Cash", Global.busy21Cash }, { "petPooja", Global.petPooja } }[window].pictureBox1.Image;

    [Theory]
    [InlineData("a13", "busy21")]
    [InlineData("a13cash", "busy21Cash")]
    [InlineData("petpooja", "petPooja")]
    public void ScreenKindPreviewsOnlyOnTheWindowFromNames(string from, string window)
    {
        Start("screen");

        Assert.Equal(Qr, Generate(from));

        Assert.Equal(new Size(320, 480), Preview(window).Size);
        Assert.Equal(Qr, Decode(Preview(window)));
        Assert.Same(Preview(window), DisPlayQR.preImage);
        // Only the window named by from may hold an image; the main form's stays null too.
        Assert.Equal(1, new[] { "main", "busy21", "busy21Cash", "petPooja" }.Count(w => Preview(w) != null));
        Assert.Empty(Directory.GetFiles(Device));
    }

    [Theory]
    [InlineData("android", "/wifi//data/images", 320, 480)]
    [InlineData("a13pro", "/wifi1//data/images", 800, 480)]
    [InlineData("qr450", "/wifi1//data/images", 480, 800)]
    public void GenerateTestHttpKindsUploadTheQrJpeg(string kind, string path, int width, int height)
    {
        Start(kind);

        Generate("a13");

        Assert.StartsWith("POST " + path + "\n", Requests().Single());
        using (Bitmap jpeg = Upload())
        {
            Assert.Equal(new Size(width, height), jpeg.Size);
            Assert.Equal(Qr, Decode(jpeg));
        }
    }

    [Fact]
    public void GenerateTestApiKindGetsTheQueryFilledWithQrAmountOrderCompanyAndShop()
    {
        Start("api");
        // The api URL already ends in ?. It is rewritten after Start, so ReadAndroidApi is called
        // to load it again.
        File.WriteAllText(Path.Combine(Application.StartupPath, "AndroidApi.txt"), "http://127.0.0.1:18080/api?");
        Global.f.ReadAndroidApi();

        Generate("a13", " 5.00 ");

        string request = Requests().Single();
        // qrstring comes first in the query, and orderid must be ORD1, the padded order id
        // trimmed.
        Assert.StartsWith("GET /api?qrstring=", request);
        NameValueCollection query = HttpUtility.ParseQueryString(request.Split(' ', '\n')[1].Split('?')[1]);
        Assert.Equal(Qr, query["qrstring"]);
        Assert.Equal("5.00", query["amount"]);
        Assert.Equal("ORD1", query["orderid"]);
        Assert.Equal("Acme Stores", query["companyname"]);
        Assert.Equal("Counter 1", query["shopname"]);
    }

    [Fact]
    public void GenerateTestMqttKindPublishesTheQrWithTheAmountAsDrawn()
    {
        Start("mqttqr");

        JObject payload = Published(() => Generate("a13", "Rs 125.50 INR"));

        Assert.Equal(Qr, (string)payload["qrstring"]);
        // The same amount rule as the mqtt kinds: Rs 125.50 INR is sent as ₹125.50.
        Assert.Equal("₹125.50", (string)payload["amount"]);
        Assert.Equal("Acme Stores", (string)payload["companyname"]);
    }

    [Theory]
    [InlineData("generateQR", "main")]
    [InlineData("PlutusCashImg", "busy21Cash")]
    [InlineData("PetPoojaImg", "petPooja")]
    [InlineData("generateQR_Test", "busy21")]
    public void GetQrV3ShowsTheDisplayImageOnTheWindowFromNames(string from, string window)
    {
        Start("screen");
        // images is relative to the current directory. It is rebuilt holding a 50 × 50 banner.png
        // and a 123 × 77 shopdisplay.png with one red pixel at (5, 5).
        if (Directory.Exists("images")) Directory.Delete("images", true);
        Directory.CreateDirectory("images");
        using (var other = new Bitmap(50, 50)) other.Save("images/banner.png");
        using (var display = new Bitmap(123, 77))
        {
            display.SetPixel(5, 5, Color.Red);
            display.Save("images/shopdisplay.png");
        }

        // getQR_V3 returns an empty string. The checks below show that shopdisplay.png, not
        // banner.png, reached the window named by from: it is 123 × 77 and has the red pixel.
        Assert.Equal("", new DisPlayQR().getQR_V3("5.00", "ORD1", "INV1", "MNO1", "QRID1", Qr, from, false).GetAwaiter().GetResult());

        Assert.Equal(new Size(123, 77), Preview(window).Size);
        Assert.Equal(Color.Red.ToArgb(), ((Bitmap)Preview(window)).GetPixel(5, 5).ToArgb());
        Assert.Equal(1, new[] { "main", "busy21", "busy21Cash", "petPooja" }.Count(w => Preview(w) != null));
    }
}
