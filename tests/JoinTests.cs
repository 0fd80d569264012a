/*
 * Runs a whole payment from the main window. Pay sends the amount to the Paytm gateway, and the
 * display receives the QR as a JPEG upload. A pending row is stored, and a CheckStatus window
 * waits until a trans_status message over the central link closes it. Two more tests cover the
 * case where no display kind is set and the case where the gateway fails.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using System.Windows.Forms;
using QrDisplayPaymentGateway;
using QrDisplayPaymentGateway.Class;
using QrDisplayPaymentGateway.Forms;
using Xunit;
using ZXing;

/// <summary>
/// The main window's amount and button, through the gateway stand-in to the HTTP display
/// stand-in.
/// </summary>
[Collection("Global")]
public class JoinTests
{
    /// <summary>
    /// Folder holding the JPEG uploads that the display receives. The constructor empties it before
    /// each test.
    /// </summary>
    static readonly string Device = Path.Combine(Path.GetTempPath(), "qrdisplay", "device");

    public JoinTests()
    {
        string dir = Application.StartupPath;
        File.WriteAllLines(Path.Combine(dir, "storage", "paytm.txt"), new[] { "merchantkey", "C1", "v1", "UPI_QR_CODE", "MID42", "POS7", "EDC", "0" });
        File.WriteAllText(Path.Combine(dir, "storage", "paymentgateway.txt"), "paytm");
        File.WriteAllText(Path.Combine(dir, "storage", "wifijpgapi.txt"), "http://127.0.0.1:18080/wifi");
        File.WriteAllText(Path.Combine(dir, "storage", "amazonbg.txt"), "false");
        File.WriteAllText(Path.Combine(dir, "DisplayType.txt"), "aglient");
        File.WriteAllText(Path.Combine(dir, "playaudio.txt"), "false");
        // These files turn off audio and the Amazon background and choose the aglient display kind
        // before Program.Start reads them.
        File.WriteAllText(Path.Combine(dir, "qrimagesize.txt"), "-1");
        Program.Start();
        Global.mainform.Show();
        // Removing uploads from earlier tests lets Single() and the counts below see only this
        // test's files.
        foreach (string old in Directory.GetFiles(Device)) File.Delete(old);
    }

    [Fact]
    public void AmountGoesThroughTheGatewayToTheDisplayAndWaitsForTheOrder()
    {
        Global.mainform.txtAmount.Text = "99.99";
        Global.mainform.Pay().GetAwaiter().GetResult();

        var upload = new System.Drawing.Bitmap(Directory.GetFiles(Device, "*-*.jpeg").Single());
        string qr = new BarcodeReader { Options = { TryHarder = true } }.Decode(upload).Text;
        Assert.StartsWith("upi://pay?pa=MID42@paytm", qr);
        Assert.Contains("am=99.99&", qr);
        CheckStatus waiting = Application.OpenForms.OfType<CheckStatus>().Last();
        // The order id is concatenated into the SQL. The row stores the id lowercased as
        // local_transaction_id and the paid amount as text.
        var row = Database.Select("SELECT * FROM YesBankLiveAmazonTransTBL WHERE order_id = '" + waiting.orderId + "'").Rows[0];
        Assert.Equal(waiting.orderId.ToLower(), row["local_transaction_id"]);
        Assert.Equal("99.99", row["paid_amount"]);

        // The central server's result for the order closes the waiting window and shows success.
        WebSocketProcessor.start("127.0.0.1:18082/socket.ashx", "Shop", "key1", "POS1");
        try
        {
            Until(() => WebSocketProcessor.IsConnected);
            string msg = JsonConvert.SerializeObject(new { sellerOrderId = waiting.orderId, status = new { status = "SUCCESS" }, transactionDate = 1700000000000, transactionUtr = "UTR77" });
            using (var web = new WebClient()) web.UploadString("http://127.0.0.1:18082/send", JsonConvert.SerializeObject(new { Action = "trans_status", Msg = msg }));
            // Both must hold: the waiting window is disposed, and a second JPEG has reached the
            // display.
            Until(() => waiting.IsDisposed && Directory.GetFiles(Device, "*-*.jpeg").Length == 2);
        }
        finally
        {
            // Stopping in finally keeps a live link from carrying into later tests, even when a
            // wait fails.
            WebSocketProcessor.Stop();
        }
        Assert.Equal("UTR77", Database.Select("SELECT utr FROM YesBankLiveAmazonTransTBL WHERE order_id = '" + waiting.orderId + "'").Rows[0][0]);
    }

    static void Until(System.Func<bool> done)
    {
        // Polls up to 400 times, 50 ms apart, which is about 20 seconds. DoEvents lets window
        // messages and UI-thread callbacks run while the test thread waits.
        for (int i = 0; i < 400 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }
        Assert.True(done());
    }

    [Fact]
    public void NoDisplayKindOpensNoWaitingWindow()
    {
        File.Delete(Path.Combine(Application.StartupPath, "DisplayType.txt"));
        Program.Start();
        int waiting = Application.OpenForms.OfType<CheckStatus>().Count();
        // Pay blocks on modal windows, so a second thread closes them through Invoke on the UI
        // thread: first the message box, then the SetDisplay dialog.
        var user = new Thread(() =>
        {
            Form box = DisplayTests.WaitForm(f => !(f is MainForm || f is QrDisplayFree.Forms.SetDisplay || f is CheckStatus));
            box.Invoke((MethodInvoker)box.Close);
            Form dialog = DisplayTests.WaitForm(f => f is QrDisplayFree.Forms.SetDisplay);
            dialog.Invoke((MethodInvoker)dialog.Close);
        });
        user.Start();
        Global.mainform.txtAmount.Text = "5.00";
        Global.mainform.Pay().GetAwaiter().GetResult();

        user.Join();
        // Comparing with the count taken before Pay ignores any CheckStatus windows left open by
        // earlier tests.
        Assert.Equal(waiting, Application.OpenForms.OfType<CheckStatus>().Count());
    }

    [Fact]
    public void GatewayFailureShowsItsMessageAndSendsNothing()
    {
        // An empty amount makes the gateway fail. The label shows the gateway's message, and
        // nothing reaches the display.
        Global.mainform.txtAmount.Text = "";
        Global.mainform.Pay().GetAwaiter().GetResult();

        Assert.Equal("Could not generate QR.", Global.mainform.lbldisplaymsg.Text);
        Assert.Empty(Directory.GetFiles(Device));
        Assert.Empty(Application.OpenForms.OfType<CheckStatus>());
    }
}
