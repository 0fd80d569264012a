/*
 * Checks how the program handles messages pushed over the central TMS websocket link. The
 * constructor gives each test a fresh link with key1, and a random id keeps its rows and files
 * apart from other tests. Send posts an action to the server's /send endpoint, which forwards it
 * down the link; Settle, a wait on the result screen or a database read shows when it was handled.
 * The tests cover connecting, the settings window, transaction and SoftPOS results on pending
 * rows, and downloads of ads, audio and DQR layout images.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using QrDisplayPaymentGateway;
using QrDisplayPaymentGateway.Class;
using QrDisplayPaymentGateway.Forms;
using Xunit;

/// <summary>
/// The central TMS link through WebSocketProcessor.start against the server stand-in
/// (stubs/central_server.py on 127.0.0.1:18082, started by tests/run).
/// </summary>
[Collection("Global")]
public class TmsTests : IDisposable
{
    const string Server = "127.0.0.1:18082";
    /// <summary>
    /// The id is eight hex characters from a new GUID. xUnit creates an instance per test, so each
    /// test has its own id.
    /// </summary>
    readonly string id = Guid.NewGuid().ToString("N").Substring(0, 8);

    public TmsTests()
    {
        if (Global.f == null) Program.Start();
        Connect("key1");
        Wait(() => WebSocketProcessor.IsConnected);
    }

    public void Dispose()
    {
        // Stopping the link after each test lets the next constructor connect anew.
        WebSocketProcessor.Stop();
    }

    static void Connect(string key)
    {
        // Clearing the log first means that waits on its text see only this connection's entries.
        WebSocketProcessor.RgOffline_Log = "";
        WebSocketProcessor.start(Server + "/socket.ashx", "Shop", key, "POS1");
    }

    static void Wait(Func<bool> done)
    {
        // The deadline is twenty seconds, and the failure message carries the link log to show
        // what the program received.
        DateTime until = DateTime.Now.AddSeconds(20);
        while (!done())
        {
            Assert.True(DateTime.Now < until, "timed out; link log: " + WebSocketProcessor.RgOffline_Log);
            // DoEvents lets handlers that run on the UI thread finish while the test thread waits.
            Application.DoEvents();
            Thread.Sleep(50);
        }
    }

    static void Send(string action, object msg = null, object extra = null)
    {
        // The properties of extra become top-level fields beside Action. msg is serialized into
        // Msg as a JSON string, and Msg is empty when there is no msg.
        var o = Newtonsoft.Json.Linq.JObject.FromObject(extra ?? new { });
        o["Action"] = action;
        o["Msg"] = msg == null ? "" : JsonConvert.SerializeObject(msg);
        using (var web = new WebClient()) web.UploadString("http://" + Server + "/send", o.ToString());
    }

    /// <summary>Sends an updatefile marker and waits for it: the messages before it are handled.</summary>
    void Settle()
    {
        // The marker is unique to this test, so a marker from another test cannot end the wait.
        Send("updatefile", "done " + id);
        Wait(() => WebSocketProcessor.RgOffline_Log.Contains("done " + id));
    }

    static string Serve(string name, byte[] data)
    {
        // PUT stores the bytes on the server under /files/name, and the returned URL is what the
        // program is told to download.
        using (var web = new WebClient()) web.UploadData("http://" + Server + "/files/" + name, "PUT", data);
        return "http://" + Server + "/files/" + name;
    }

    static byte[] Png(Color color)
    {
        // A 4×4 PNG of one colour, so the bytes the program saved can be compared with the served
        // file.
        using (var bitmap = new Bitmap(4, 4))
        using (var stream = new MemoryStream())
        {
            using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(color);
            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            return stream.ToArray();
        }
    }

    static DataTable Query(string sql, params object[] values)
    {
        Database.Select("SELECT 1");
        using (var con = new SQLiteConnection("Data Source=" + Database.FilePath))
        using (var cmd = new SQLiteCommand(sql, con))
        {
            con.Open();
            // Values bind to @p0, @p1 and so on, in argument order.
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
            var table = new DataTable();
            new SQLiteDataAdapter(cmd).Fill(table);
            return table;
        }
    }

    static void AddPendingRow(string localId, string tokenId, string orderId)
    {
        // Inserts a pending row with amount 12.50 and leaves utr, response and status_response out
        // of the column list, for the handlers to fill.
        Query("INSERT INTO YesBankLiveAmazonTransTBL (local_transaction_id, token_id, order_id, paid_amount, amount, PaymentType, transaction_id, rrn, Token, created_date) "
            + "VALUES (@p0, @p1, @p2, '12.50', '12.50', 'UPI', 'TX1', '', 'T1', '2024-01-01')", localId, tokenId, orderId);
    }

    static DataRow Row(string table, string tokenId)
    {
        // SingleOrDefault gives null when no row matches and throws if the token id appears twice.
        return Query("SELECT * FROM " + table + " WHERE token_id = @p0", tokenId).Rows.Cast<DataRow>().SingleOrDefault();
    }

    static void ClearScreen()
    {
        // Clearing the picture lets WaitForResultScreen tell a new result screen from an old one.
        Global.mainform.pictureBox1.Image = null;
    }

    static Color WaitForResultScreen()
    {
        Wait(() => Global.mainform.pictureBox1.Image != null);
        // The pixel at (2, 2) gives the screen's colour: SeaGreen for success and Firebrick for
        // failure in the tests below.
        return ((Bitmap)Global.mainform.pictureBox1.Image).GetPixel(2, 2);
    }

    [Fact]
    public void ConnectIsAcceptedWithAKeyAndRefusedWithout()
    {
        Assert.True(WebSocketProcessor.IsOpen);
        Assert.Equal("Open", WebSocketProcessor.ConnectedStatus);

        WebSocketProcessor.Stop();
        Connect("");
        // Without a key the log still records the connect, but the link ends up neither connected
        // nor open.
        Wait(() => WebSocketProcessor.RgOffline_Log.Contains("Success Connect"));
        Assert.False(WebSocketProcessor.IsConnected);
        Assert.False(WebSocketProcessor.IsOpen);
    }

    [Fact]
    public void CentralTmsWindowOpenedFromTheMainWindowSavesItsSettingsAndConnects()
    {
        WebSocketProcessor.Stop();
        string url = "ws://" + Server + "/socket.ashx";
        var main = new MainForm();
        main.Show();
        main.btnCentralTMS.PerformClick();
        CentralTMS tms = Application.OpenForms.OfType<CentralTMS>().Single();
        // Finds a control by name through all nested containers and casts it to the wanted type.
        T Find<T>(Form form, string name) => (T)(object)form.Controls.Find(name, true)[0];
        Find<TextBox>(tms, "txtRgOffUrl").Text = url;
        Find<TextBox>(tms, "txtRgOffUser").Text = "Shop";
        Find<TextBox>(tms, "txtRgOffKey").Text = "key1";
        Find<TextBox>(tms, "textBox1").Text = "POS1";
        Find<Button>(tms, "btnRgOffStart").PerformClick();

        Wait(() => WebSocketProcessor.IsConnected);
        // WsConfig.dat holds the URL, user, key, a False flag and the POS id, one per line.
        Assert.Equal(new[] { url, "Shop", "key1", "False", "POS1" }, File.ReadAllLines(Path.Combine(Application.StartupPath, "AppConfig", "WsConfig.dat")));
        tms.Close();
        var again = new CentralTMS();
        again.Show();
        // A new CentralTMS window loads the saved URL back from the file.
        Assert.Equal(url, Find<TextBox>(again, "txtRgOffUrl").Text);
        again.Close();
        main.Close();
    }

    [Fact]
    public void TransStatusSuccessUpdatesThePendingRowClosesItsCheckWindowAndShowsSuccess()
    {
        AddPendingRow("ord-" + id, "tok-" + id, "ORD-" + id);
        var check = new CheckStatus("ORD-" + id);
        check.Show();
        ClearScreen();

        // The result is matched to the row whose order_id equals sellerOrderId.
        Send("trans_status", new { sellerOrderId = "ORD-" + id, status = new { status = "SUCCESS" }, transactionDate = 1700000000000, transactionUtr = "UTR" + id });

        Assert.Equal(Color.SeaGreen.ToArgb(), WaitForResultScreen().ToArgb());
        DataRow row = Row("YesBankLiveAmazonTransTBL", "tok-" + id);
        Assert.Equal("UTR" + id, row["utr"]);
        Assert.Contains("UTR" + id, (string)row["response"]);
        // A final status leaves status_response empty; the interim-status test shows that only
        // interim states fill it.
        Assert.Equal(DBNull.Value, row["status_response"]);
        Wait(() => check.IsDisposed);
    }

    [Fact]
    public void FailureIsRecordedOnThePendingRowAndShowsFailure()
    {
        AddPendingRow("ord-" + id, "tok-" + id, "ORD-" + id);
        ClearScreen();

        Send("trans_status", new { sellerOrderId = "ORD-" + id, status = new { status = "FAILED" }, transactionDate = 1700000000000, transactionUtr = "UTR" + id });

        Assert.Equal(Color.Firebrick.ToArgb(), WaitForResultScreen().ToArgb());
        DataRow failed = Row("YesBankLiveAmazonTransTBL", "tok-" + id);
        Assert.Equal("ORD-" + id, failed["order_id"]);
        Assert.Contains("FAILED", (string)failed["response"]);

        // A SoftPOS failure lands on the row of its payment id too.
        AddPendingRow("cf-" + id, "sp-" + id, "SP-" + id);
        ClearScreen();
        Send("softpos_status", new { data = new { order = new { order_id = "SP-" + id }, payment = new { cf_payment_id = "cf-" + id, payment_status = "FAILED" } } });
        Assert.Equal(Color.Firebrick.ToArgb(), WaitForResultScreen().ToArgb());
        Assert.Contains("FAILED", (string)Row("YesBankLiveAmazonTransTBL", "sp-" + id)["response"]);
    }

    [Fact]
    public void InterimStatusIsKeptAsResponseOnlyAndUnknownOrderChangesNothing()
    {
        AddPendingRow("ord-" + id, "tok-" + id, "ORD-" + id);
        ClearScreen();
        // The row count is taken before the messages, to show that the unknown order inserts
        // nothing.
        int rows = Query("SELECT * FROM YesBankLiveAmazonTransTBL").Rows.Count;

        Send("trans_status", new { sellerOrderId = "ORD-" + id, status = new { status = "PGC" }, transactionDate = 1700000000000, transactionUtr = "" });
        Send("trans_status", new { sellerOrderId = "NONE-" + id, status = new { status = "SUCCESS" }, transactionDate = 1700000000000, transactionUtr = "U" });
        // Settle waits until both messages are handled, since neither one changes the screen to
        // wait on.
        Settle();

        DataRow row = Row("YesBankLiveAmazonTransTBL", "tok-" + id);
        Assert.Contains("PGC", (string)row["status_response"]);
        Assert.Equal(DBNull.Value, row["response"]);
        Assert.Equal(rows, Query("SELECT * FROM YesBankLiveAmazonTransTBL").Rows.Count);
        Assert.Null(Global.mainform.pictureBox1.Image);
    }

    [Fact]
    public void SoftPosSuccessStoresTheCardPaymentClosesItsWaitingWindowAndShowsSuccess()
    {
        string dir = Application.StartupPath;
        // The Cashfree SoftPOS settings and the android display kind are reloaded directly, so Pay
        // creates its order through that gateway.
        File.WriteAllLines(Path.Combine(dir, "cashfreesoftpos.txt"), new[] { "T3", "c@example.com", "cust3", "9999999999", "2023-08-01", "client3", "secret3", "5" });
        File.WriteAllText(Path.Combine(dir, "storage", "paymentgateway.txt"), "cashfreesoftpos");
        File.WriteAllText(Path.Combine(dir, "DisplayType.txt"), "android");
        Global.f.ReadCashfreesoftpos(); Global.f.Readpaymentgateway(); Global.f.ReadDisplayType();
        Global.mainform.Show();
        Global.mainform.txtAmount.Text = "19.99";
        Global.mainform.Pay().GetAwaiter().GetResult();
        CheckStatus waiting = Application.OpenForms.OfType<CheckStatus>().Last();
        // The newest row is this payment. Its token_id is the order id sent in the message below,
        // and its local_transaction_id becomes cf_payment_id.
        DataRow row = Query("SELECT * FROM YesBankLiveAmazonTransTBL ORDER BY id DESC LIMIT 1").Rows[0];
        string sentOrderId = (string)row["token_id"];
        ClearScreen();

        Send("softpos_status", new
        {
            data = new
            {
                order = new { order_id = sentOrderId },
                payment = new
                {
                    cf_payment_id = row["local_transaction_id"], payment_status = "SUCCESS", payment_time = "2024-05-06T10:11:12",
                    bank_reference = "BANK" + id, payment_method = new { upi = new { upi_id = "payer@upi" } }
                }
            }
        });

        Assert.Equal(Color.SeaGreen.ToArgb(), WaitForResultScreen().ToArgb());
        Wait(() => waiting.IsDisposed);
        row = Row("YesBankLiveAmazonTransTBL", sentOrderId);
        Assert.Equal("BANK" + id, row["utr"]);
        Assert.Equal("payer@upi", row["rrn"]);
        Assert.Equal(sentOrderId, row["order_id"]);
        // bank_reference is stored as utr and the payer's UPI id as rrn. payment_time is stored in
        // the current culture's DateTime.ToString form.
        Assert.Equal(new DateTime(2024, 5, 6, 10, 11, 12).ToString(), row["created_date"]);
    }

    [Fact]
    public void ImagesAreDownloadedInPositionOrderAndBecomeTheAdvertisementList()
    {
        string first = Serve("first-" + id + ".png", Png(Color.Blue));
        string second = Serve("second-" + id + ".png", Png(Color.Yellow));
        // Nulling adArray lets the wait detect when the new list arrives.
        Global.f.adArray = null;

        // The images are listed second first, and the stored list follows Position, not message
        // order.
        Send("images", null, new { Images = new[] { new { Path = second, Position = 2 }, new { Path = first, Position = 1 } } });

        Wait(() => Global.f.adArray != null);
        // Files are saved under the file names in their URLs; splitting on backslash takes that
        // name from the saved path.
        Assert.Equal(new[] { "first-" + id + ".png", "second-" + id + ".png" }, Global.f.adArray.Select(p => p.Split('\\').Last()));
        Assert.Equal(Png(Color.Blue), File.ReadAllBytes(Global.f.adArray[0]));
        // Reading the advertisements again from disk finds the same two images.
        Global.f.ReadAdvertisement();
        Assert.Equal(2, Global.f.adArray.Length);
    }

    [Fact]
    public void AudiosAreDownloadedOnceWhileTheSizeMatches()
    {
        string url = Serve("tone-" + id + ".mp3", new byte[] { 1, 2, 3 });
        string saved = Path.Combine(Application.StartupPath, "Assets", "Audios", "tone-" + id + ".mp3");

        Send("audios", null, new { Audios = new[] { new { DownloadPath = url, FileSize = 3 } } });
        Settle();
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(saved));

        // The server's copy changes to different bytes of the same length.
        Serve("tone-" + id + ".mp3", new byte[] { 4, 5, 6 });
        // A FileSize equal to the saved file's 3 bytes skips the download. 9 differs, so the file
        // is fetched again and then holds 4, 5, 6.
        Send("audios", null, new { Audios = new[] { new { DownloadPath = url, FileSize = 3 } } });
        Send("audios", null, new { Audios = new[] { new { DownloadPath = url, FileSize = 9 } } });
        Settle();
        Assert.Equal(new byte[] { 4, 5, 6 }, File.ReadAllBytes(saved));
    }

    [Fact]
    public void DqrMatrixReplacesTheLayoutRowsAndStoresImagesInTheirCategoryFolder()
    {
        // A row left from before, which the matrix message must replace.
        Database.InsertDQRTbl("old", "logo", "old", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
        string url = Serve("banner-" + id + ".png", Png(Color.Green));
        var image = new { FileName = "banner.png", Name = "Top", FilePath = url };

        Send("dqrmatrix", null, new
        {
            DqrInfo = new
            {
                CategoryData = new object[]
                {
                    new { CategoryName = "Banner", DQRName = "Main", AddQr = "true", ImageWidth = 300, ImageHeight = 100, FontSize = 12, ImageData = new[] { image } },
                    new { CategoryName = "unknown", DQRName = "Main", ImageData = new[] { image } }
                }
            }
        });
        Settle();

        // The unknown category is ignored, so only the Banner row remains.
        DataRow row = Query("SELECT * FROM DqrMatrixTbl").Rows.Cast<DataRow>().Single();
        Assert.Equal("Banner", row["CategoryName"]);
        // Numbers from the message are stored as text.
        Assert.Equal("300", row["ImageWidth"]);
        Assert.Equal("Top", row["Name"]);
        // The saved name comes from the URL, not from FileName, and the folder is the category
        // name followed by Images.
        string expected = Path.Combine(Application.StartupPath, "Images", "BannerImages", "banner-" + id + ".png");
        // SavePath uses backslashes, so replacing them lets it compare with the path built here.
        Assert.Equal(expected, ((string)row["SavePath"]).Replace('\\', '/'));
        Assert.Equal(Png(Color.Green), File.ReadAllBytes(expected));
    }
}
