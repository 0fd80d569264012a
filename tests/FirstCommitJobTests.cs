/*
 * Checks three helpers once the shared program is running: the QR log switch, the bottom-up,
 * high-byte-first 16-bit bitmap packing, and the canonical request string used to sign gateway
 * calls, including an order's expiry and payment modes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QrDisplayPaymentGateway;
using QrDisplayPaymentGateway.Class;
using Xunit;

[Collection("Global")]
public class FirstCommitJobTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the program starts only if no earlier test in
    /// the shared collection has started it.
    /// </summary>
    public FirstCommitJobTests()
    {
        if (Global.f == null) Program.Start();
    }

    [Fact]
    public void QrLogIsWrittenOnlyWhenItsSwitchSaysTrue()
    {
        string folder = Path.Combine(Application.StartupPath, "QRlogs");
        // Deleting the folder first means the next assertion shows that this call wrote nothing.
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Global.f.qrlog = "false";
        Writer.QRLog("first");
        Assert.False(Directory.Exists(folder));

        // A leading space, a capital T and a trailing newline still turn the log on, so the file
        // under QRlogs holds the second message.
        Global.f.qrlog = " True\n";
        Writer.QRLog("second");
        Assert.Contains("second", File.ReadAllText(Directory.GetFiles(folder)[0]));
    }

    [Fact]
    public void ToBmp16PacksRgb565BigEndianBottomRowFirst()
    {
        using (Bitmap bitmap = new Bitmap(2, 2))
        {
            bitmap.SetPixel(0, 0, Color.Red);
            bitmap.SetPixel(1, 0, Color.White);
            bitmap.SetPixel(0, 1, Color.FromArgb(0, 0, 255));
            bitmap.SetPixel(1, 1, Color.FromArgb(0, 255, 0));
            byte[] bytes = Global.f.ToBmp16(bitmap);
            // Rows come out bottom row first, each pixel as RGB565 with the high byte first. Row 1
            // gives blue 0x001F and green 0x07E0, then row 0 gives red 0xF800 and white 0xFFFF.
            Assert.Equal(new byte[] { 0x00, 0x1F, 0x07, 0xE0, 0xF8, 0x00, 0xFF, 0xFF }, bytes);
        }
    }

    [Fact]
    public void CanonicalRequestSortsEscapesAndBlanksIsMobilePayment()
    {
        var headers = new Dictionary<string, object> { { "x-b", "2" }, { "x-a", "a b" } };
        var payload = new Dictionary<string, object> { { "isMobilePayment", "yes" }, { "amount", "1.00" } };
        // For POST the query line is empty. The headers follow, sorted by name, with the space
        // escaped as %20. The body is the payload sorted, with isMobilePayment's value blanked.
        Assert.Equal("POST\n/v1/qr\n\nx-a=a%20b&x-b=2\namount=1.00&isMobilePayment=",
            DQRGenerator.GetCanonicalRequest("POST", "/v1/qr", payload, headers));
        // For GET the payload moves to the query line and the body line stays empty.
        Assert.Equal("GET\n/v1/qr\namount=1.00&isMobilePayment=\nx-a=a%20b&x-b=2\n",
            DQRGenerator.GetCanonicalRequest("GET", "/v1/qr", payload, headers));

        // The order's QR expires five minutes from now, and its payment modes are signed by value.
        var order = DQRGenerator.DQRGenertorParams("ORD1", "S1", "1.00", "M1");
        double minutes = (System.DateTimeOffset.Parse((string)order["expiryTime"]) - System.DateTimeOffset.UtcNow).TotalMinutes;
        Assert.InRange(minutes, 4, 5);
        Assert.Contains("&paymentMode=UPI&", DQRGenerator.GetCanonicalRequest("POST", "/v1/qr", order, headers));
    }
}
