/*
 * Draws a payment QR code into a screen image and sends it, sometimes with a spoken prompt, to the
 * display device chosen by the configured display type. The single method runs under a shared
 * screen lock. It aborts a running welcome-screen thread and waits for an advert flag to clear. It
 * then either takes a ready bitmap from DisPlayQR.DqrImage or draws the QR with ZXing onto a
 * background picture, scales the result to the device size and puts copies into the preview
 * picture boxes. The image goes out over HTTP uploads, serial handshakes, a GET request, an MQTT
 * publish or an external console call. The serial handshakes poll the shared
 * Global.f.readserialdata string and follow a fixed order: size header, "ok" reply, bytes,
 * acknowledgement, then audio.
 */
using Newtonsoft.Json;
using Razorpay.Api;
using RestSharp;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Diagnostics;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Protocol;
using MQTTnet.Server;
using MQTTnet.Extensions.ManagedClient;
using System.Management;
using System.Reflection;
using Microsoft.Win32;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Media;

#pragma warning disable 3016

namespace QrDisplayPaymentGateway.Class
{
    public partial class DisPlayQR
    {
        /// <summary>
        /// Builds and sends one payment screen and returns the QR text it used. The return value is
        /// "" when no display type is set or when qrString could not be read. from chooses which
        /// form's preview box gets the picture on the non-a13 displays. showMsg decides whether
        /// errors pop up message boxes and is passed on to Open and checkPort. vpa is used only in
        /// the Text display command. Exceptions raised after the first trims are caught and logged,
        /// so a failed send still returns qr.
        /// </summary>
        public async Task<string> qrGenerateTest(string amount, string orderid, string invoiceid, string mnoid, string qrcode_id, string qrString, string from, bool showMsg, string vpa = "")
        {
            // The whole body holds Global.f.lockscreen, so a second call blocks until the first
            // has finished drawing and sending. Nothing inside is awaited, so despite the async
            // signature every sleep, HTTP request, MQTT connect and serial wait below runs
            // synchronously on the calling thread while the lock is held.
            lock (Global.f.lockscreen)
            {
                // checkqrload is false while a QR is being prepared. It is set back to true on the
                // early return for a missing display type and after the finally block at the end.
                Global.f.checkqrload = false;
                try
                {
                    // The voice for the amount is started before anything is drawn, using amount
                    // exactly as passed in, not yet trimmed or reformatted. It runs only when
                    // Transaction.allowVoiceGenerate is set. Any exception from the voice service
                    // is swallowed, so a voice failure never stops the QR.
                    if (Transaction.allowVoiceGenerate == true)
                    {
                        VoiceService voiceService = new VoiceService();
                        voiceService.speechAsyncGenerate(amount, true);
                    }
                }
                catch { }
                try
                {
                    try
                    {
                        // A welcome-screen thread that is still alive is aborted before the QR is
                        // drawn. The abort runs under _ConsoleLock. ObjectDisposedException,
                        // ThreadAbortException and any other exception are ignored, so a thread
                        // that ended or was disposed in the meantime does not stop the render.
                        if (DisPlayQR.showWelcomeScreen != null && DisPlayQR.showWelcomeScreen.IsAlive == true)
                        {
                            lock (Global.f._ConsoleLock)
                            {
                                DisPlayQR.showWelcomeScreen.Abort();
                            }
                        }
                    }
                    catch (ObjectDisposedException) { }
                    catch (ThreadAbortException) { }
                    catch { }
                }
                catch (ObjectDisposedException)
                {

                }
                catch { }
                try
                {
                    try
                    {
                        // checkadflag is cleared first. The code then waits for checkadflag1 to
                        // drop, with a bounded wait so that a flag which stays set cannot hold the
                        // QR back indefinitely.
                        int waitCount = 0;
                        Global.f.checkadflag = false;
                        while (Global.f.checkadflag1 == true)
                        {
                            waitCount++;

                            // Each pass sleeps 50 ms. After 200 sleeps, about 10 seconds, the
                            // 201st pass clears checkadflag1 itself and leaves the loop. For
                            // example, if the flag clears after 1.2 seconds, the loop ends after
                            // about 24 sleeps.
                            if (waitCount <= 200)
                            {
                                Thread.Sleep(50);
                            }
                            else
                            {
                                Global.f.checkadflag1 = false;
                                break;
                            }
                        }
                    }
                    catch (ObjectDisposedException) { }
                    catch (ThreadAbortException) { }
                    catch { }
                }
                catch (ObjectDisposedException)
                {
                }
                catch { }
                // qr stays "" until qrString is copied further down. An exception before that
                // point therefore makes the method return "".
                string qr = "";
                // The image variables are declared outside the try blocks so the finally block at
                // the end can dispose whatever was loaded, even when drawing or sending throws.
                Image img = null, img2 = null;

                // These trims run before any exception handler is in place. orderid, invoiceid,
                // mnoid, qrcode_id and amount must therefore be non-null, or a
                // NullReferenceException leaves the method directly.
                orderid = orderid.Trim();
                invoiceid = invoiceid.Trim();
                mnoid = mnoid.Trim();
                qrcode_id = qrcode_id.Trim();
                amount = amount.Trim();
                // copyAmount keeps the trimmed amount as given. The drawing branches later
                // overwrite amount with a prefixed form such as "₹250.00" or "Rs.250.00", and
                // copyAmount is what the API display type sends.
                string copyAmount = amount.Trim();

                // img3 ends up pointing at the ZXing bitmap, img5 at the optional amount badge,
                // and graphics at the drawing surface of the background. The finally block
                // releases all three.
                Bitmap img3 = null, img5 = null;
                Graphics graphics = null;
                // companyname starts empty. Each drawing branch fills it with a default before
                // use: "Rs." in the first branch and "abc" in the others.
                string companyname = "";
                try
                {
                    try
                    {
                        // With no display type configured, the user is asked to choose one in the
                        // SetDisplay dialog. The method returns "" without drawing, and
                        // checkqrload is restored first so it does not stay false.
                        if (Global.f.displayType.Trim().ToLower() == "")
                        {
                            System.Windows.Forms.MessageBox.Show("Please Select your Display.");
                            QrDisplayFree.Forms.SetDisplay setDisplay = new QrDisplayFree.Forms.SetDisplay();
                            setDisplay.ShowDialog();
                            Global.f.checkqrload = true;
                            return "";
                        }

                        // If qrString is null, ToString throws here. The handlers at the end catch
                        // it, and the method returns "" because qr was never assigned.
                        qr = qrString.ToString();

                        try
                        {
                            // The display type picks one of four paths: this first branch covers
                            // every type except "a13", "a13pro" and "qr450"; the next two handle
                            // "a13pro" and "qr450"; and the final else can only be reached by
                            // "a13". Each comparison trims and lower-cases displayType, so "
                            // A13Pro " matches "a13pro".
                            if (Global.f.displayType.Trim().ToLower() != "a13" && Global.f.displayType.Trim().ToLower() != "a13pro" && Global.f.displayType.Trim().ToLower() != "qr450")
                            {
                                // label35 is cleared and the main form's preview is made visible
                                // while the other three forms' preview boxes are hidden. Each
                                // Invoke sits in its own try, so a form that was never created or
                                // is already closed only skips its own step.
                                try { Global.mainform.label35.Invoke((MethodInvoker)delegate { Global.mainform.label35.Text = ""; }); } catch { }
                                try { Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate { Global.mainform.pictureBox1.Visible = true; }); } catch { }
                                try { Global.petPooja.pictureBox1.Invoke((MethodInvoker)delegate { Global.petPooja.pictureBox1.Visible = false; }); } catch { }
                                try { Global.busy21.pictureBox1.Invoke((MethodInvoker)delegate { Global.busy21.pictureBox1.Visible = false; }); } catch { }
                                try { Global.busy21Cash.pictureBox1.Invoke((MethodInvoker)delegate { Global.busy21Cash.pictureBox1.Visible = false; }); } catch { }
                                Bitmap qrImgBmp = null;
                                // When DisPlayQR.DqrImage returns a bitmap, that bitmap is used
                                // unchanged and none of the drawing below runs. Only a null result
                                // makes this code draw the QR itself.
                                Bitmap DqrImg = DisPlayQR.DqrImage(Global.f.orderidQrString, qr, amount, orderid, "");
                                if (DqrImg == null)
                                {
                                    if (string.IsNullOrEmpty(companyname) == true)
                                    {
                                        // companyname is always "" at this point, so it becomes
                                        // "Rs.". That value is later used as the prefix of the
                                        // amount text when QR_Circle2.png is not used.
                                        companyname = "Rs.";
                                    }
                                    // The QR is 280 by 280 pixels with no quiet-zone margin, UTF-8
                                    // text without an ECI marker, and error-correction level H.
                                    // Level H keeps the code readable when part of it is covered,
                                    // which matters because the collect icon can be drawn over its
                                    // centre below.
                                    ZXing.BarcodeWriter barcodeWriter = new ZXing.BarcodeWriter
                                    {
                                        Options = new ZXing.QrCode.QrCodeEncodingOptions
                                        {
                                            DisableECI = true,
                                            CharacterSet = "UTF-8",
                                            Width = 280,
                                            Height = 280,
                                            Margin = 0,
                                            ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H
                                        },
                                        Format = ZXing.BarcodeFormat.QR_CODE
                                    };

                                    // qrimg is the only bitmap ZXing creates here. It is stored in
                                    // img3 in both background variants, so the finally block
                                    // disposes it.
                                    Bitmap qrimg = barcodeWriter.Write(qr);

                                    // The setting is read as text. Any value that trims and
                                    // lower-cases to "true" selects the alternative background
                                    // with the order line; every other value, including "True "
                                    // with trailing space, goes to the default layout.
                                    if (Global.f.useamazonbackground.ToString().Trim().ToLower() == "true")
                                    {

                                        string orderidNodeCheck = "";
                                        try
                                        {
                                            string orderidQr = qr.Trim().Replace("upi://pay?", "");
                                            var queryParameters = HttpUtility.ParseQueryString(new Uri("http://localhost/" + orderidQr).Query);
                                            orderidNodeCheck = queryParameters.Get("orderid");
                                            if (orderidNodeCheck == null)
                                            {
                                                orderidNodeCheck = "";
                                            }
                                        }
                                        catch
                                        {
                                            orderidNodeCheck = "";
                                        }

                                        // Transaction.font is shared state. Each drawing branch
                                        // replaces it with its own size (16, 47 or 20), so its
                                        // value after this method depends on the last branch that
                                        // ran.
                                        Transaction.font = new System.Drawing.Font("Arial", (float)16, FontStyle.Bold, GraphicsUnit.Pixel);

                                        // The background comes from the resource folder. If the
                                        // file is missing, Image.FromFile throws and the method
                                        // ends in the error handlers with no image sent. GDI+
                                        // keeps the file open until the image is disposed, which
                                        // the finally block does.
                                        img = Image.FromFile(Transaction.resource_folder + @"\" + "qrbg_800x480_amazonpay.png");
                                        img3 = qrimg;

                                        graphics = System.Drawing.Graphics.FromImage(img);
                                        // The QR is centred horizontally. The vertical position
                                        // reuses the horizontal margin and adds 35. Width and
                                        // height are passed as Height, Width, which is the same
                                        // value because the QR is square.
                                        graphics.DrawImage(img3, (img.Width - img3.Width) / 2, ((img.Width - img3.Width) / 2) + 35, img3.Height, img3.Width);

                                        if (!string.IsNullOrWhiteSpace(orderidNodeCheck))
                                        {
                                            // The order line is measured with the same font it is
                                            // drawn with. It is centred on the background width
                                            // and nudged 5 pixels right, at a fixed y of 337. For
                                            // example, a 200-pixel line on an 800-pixel background
                                            // starts at x 305.
                                            System.Drawing.Size ns = TextRenderer.MeasureText("OrderId : " + orderidNodeCheck, Transaction.font);
                                            Font font = Transaction.font;
                                            Brush brush = Brushes.Black;
                                            graphics.DrawString("OrderId : " + orderidNodeCheck, font, brush, (img.Size.Width - ns.Width) / 2 + 5, 337);
                                        }

                                    }
                                    else
                                    {

                                        // The default layout loads the plain background. The QR
                                        // goes 160 pixels lower than its horizontal margin,
                                        // leaving the top band for the amount.
                                        img = Image.FromFile(Transaction.resource_folder + @"\" + "qrbg_800x480.png");

                                        img3 = qrimg;

                                        // The amount badge is loaded only when its file exists and
                                        // the amount is neither "0.00" nor empty. For example,
                                        // "0.00" gives no badge, and the "Rs." text layout below
                                        // is used instead.
                                        if (System.IO.File.Exists(Transaction.resource_folder + @"\" + "QR_Circle2.png") == true &&
                                            amount != "0.00" && amount.ToString().Trim() != "")
                                        {
                                            img5 = (Bitmap)Image.FromFile(Transaction.resource_folder + @"\" + "QR_Circle2.png");
                                        }

                                        graphics = System.Drawing.Graphics.FromImage(img);
                                        // The QR top-left corner is ((W - 280) / 2, (W - 280) / 2
                                        // + 160) for a background W pixels wide. For W = 800 that
                                        // is (260, 420).
                                        graphics.DrawImage(img3, (img.Width - img3.Width) / 2, (((img.Width - img3.Width) / 2) + 160), img3.Height, img3.Width);

                                        string collectIcon = Transaction.resource_folder + @"\" + "QR_CollectIcon.png";
                                        if (System.IO.File.Exists(collectIcon) == true)
                                        {
                                            // The icon uses the same formula as the QR, so its
                                            // centre lands on the QR's centre, at (W / 2, W / 2 +
                                            // 160), whatever the icon's size. Width and height are
                                            // again passed swapped, so a non-square icon is drawn
                                            // with its sides exchanged.
                                            img2 = Image.FromFile(collectIcon);
                                            graphics.DrawImage(img2, (img.Width - img2.Width) / 2, (((img.Width - img2.Width) / 2) + 160), img2.Height, img2.Width);
                                        }
                                        // The amount font is 47 pixels, bold, and is stored in the
                                        // shared Transaction.font.
                                        Transaction.font = new System.Drawing.Font("Arial", (float)47, FontStyle.Bold, GraphicsUnit.Pixel);
                                        if (img5 != null)
                                        {
                                            // Only the first run of digits, with an optional
                                            // decimal part, is kept and prefixed with the rupee
                                            // sign. For example, "INR 250.00" becomes "₹250.00",
                                            // and text with no digits becomes just "₹".
                                            amount = "₹" + System.Text.RegularExpressions.Regex.Match(amount, @"\d+(\.\d+)?").Value;
                                            System.Drawing.Size ns = TextRenderer.MeasureText(amount, Transaction.font);
                                            // The badge and the amount text are centred as one
                                            // unit. The badge takes the left part and the text
                                            // starts right after it. For W = 800, text 200 wide
                                            // and badge 60 wide, the badge starts at x 270 + 8 =
                                            // 278 and the text at x 330, so 270 + 60 meets the
                                            // text exactly and the badge is shifted 8 pixels
                                            // right.
                                            graphics.DrawImage(img5, ((img.Size.Width - ns.Width - img5.Width) / 2) + 8, 73, img5.Width, img5.Height);
                                            Font font = Transaction.font;
                                            Brush brush = Brushes.Black;
                                            Font numberfont = new Font("Arial", (float)14, FontStyle.Regular);
                                            graphics.DrawString(amount, font, brush, (float)((img.Size.Width - ns.Width + img5.Width) / 2), 73);
                                            // mnoid is drawn in 14-point regular Arial at the
                                            // fixed point (10, 150), below the amount line.
                                            graphics.DrawString(mnoid, numberfont, brush, 10f, 150);
                                        }
                                        else
                                        {
                                            // Without the badge, the amount is prefixed with
                                            // companyname ("Rs." here) instead of the rupee sign
                                            // and centred on the full width.
                                            amount = companyname + System.Text.RegularExpressions.Regex.Match(amount, @"\d+(\.\d+)?").Value;

                                            // The amount text alone is centred on the full width.
                                            // For W = 800 and text 150 pixels wide it starts at x
                                            // 325, at the same y of 73 as the badge layout.
                                            System.Drawing.Size ns = TextRenderer.MeasureText(amount, Transaction.font);
                                            Font font = Transaction.font;
                                            Font numberfont = new Font("Arial", (float)14, FontStyle.Regular);
                                            Brush brush = Brushes.Black;
                                            graphics.DrawString(amount, font, brush, (float)((img.Size.Width - ns.Width) / 2), 73);
                                            graphics.DrawString(mnoid, numberfont, brush, 10f, 150);
                                        }
                                    }
                                    // The drawn background becomes the result. It is the same
                                    // object as img, so the finally block disposes it, while the
                                    // scaled copies made below stay valid.
                                    DqrImg = (Bitmap)img;
                                }

                                // From here on qrImgBmp is either DqrImage's bitmap or the freshly
                                // drawn background, and the rest of the branch treats both the
                                // same way.
                                qrImgBmp = DqrImg;

                                // A display type of "3.2" gets a 240 by 320 RGB565 image. Every
                                // other type in this branch gets a 320 by 480 image, scaled
                                // without keeping the aspect ratio.
                                if (Global.f.displayType.Trim().ToLower() != "3.2")
                                {
                                    // Two separate scaled copies are made. rtImage is encoded and
                                    // sent, then disposed. preImage is handed to the preview box
                                    // and left undisposed, because the control keeps drawing it.
                                    Bitmap rtImage = new Bitmap((Image)qrImgBmp, new Size(320, 480));
                                    Bitmap preImage = new Bitmap((Image)qrImgBmp, new Size(320, 480));

                                    try
                                    {
                                        // from chooses which form's preview box gets the image.
                                        // Values other than "a13", "a13cash" and "petpooja",
                                        // compared trimmed and lower-cased, update no box here.
                                        // Each Invoke runs on that control's UI thread, so a form
                                        // that is not open throws and the outer catch skips the
                                        // rest of this block, including the static copy.
                                        if (from.ToString().Trim().ToLower() == "a13")
                                        {
                                            Global.busy21.pictureBox1.Invoke((MethodInvoker)delegate
                                            {
                                                Global.busy21.pictureBox1.Image = preImage;
                                            });
                                        }
                                        else if (from.ToString().Trim().ToLower() == "a13cash")
                                        {
                                            Global.busy21Cash.pictureBox1.Invoke((MethodInvoker)delegate
                                            {
                                                Global.busy21Cash.pictureBox1.Image = preImage;
                                            });
                                        }
                                        else if (from.ToString().Trim().ToLower() == "petpooja")
                                        {
                                            Global.petPooja.pictureBox1.Invoke((MethodInvoker)delegate
                                            {
                                                Global.petPooja.pictureBox1.Image = preImage;
                                            });
                                        }
                                        try
                                        {
                                            // The latest preview is also kept in the static
                                            // DisPlayQR.preImage, where it replaces the previous
                                            // one.
                                            DisPlayQR.preImage = preImage;
                                        }
                                        catch { }
                                    }
                                    catch { }
                                    // These trims repeat the earlier ones. By now amount holds the
                                    // drawn form, such as "₹250.00" or "Rs.250.00", when this
                                    // method drew the image, or the plain value when DqrImage
                                    // supplied it. That is the text the voice and command steps
                                    // below use.
                                    orderid = orderid.Trim();
                                    invoiceid = invoiceid.Trim();
                                    mnoid = mnoid.Trim();
                                    qrcode_id = qrcode_id.Trim();
                                    amount = amount.Trim();

                                    // For "screen" nothing is sent anywhere. The preview boxes
                                    // updated above are the only output.
                                    if (Global.f.displayType.Trim().ToLower() == "screen")
                                    {
                                    }
                                    else if (Global.f.displayType.Trim().ToLower() == "android")
                                    {
                                        // The image is first encoded as a JPEG with the codec's
                                        // default settings. This result is sent when no size limit
                                        // is set or when it already fits.
                                        var compressedImageBytes = new byte[] { };
                                        using (MemoryStream ms = new MemoryStream())
                                        {
                                            rtImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                            compressedImageBytes = ms.ToArray();
                                        }

                                        // imagesize is a limit in kilobytes; zero or less means no
                                        // limit. For example, imagesize 30 gives a limit of 30720
                                        // bytes.
                                        if (Global.f.imagesize > 0)
                                        {
                                            int imgSize = Global.f.imagesize * 1024;
                                            long imagelength = compressedImageBytes.Length;

                                            if (imagelength > imgSize)
                                            {
                                                // When the first encoding is too large, the image is
                                                // re-encoded at quality 100, 95, 90 and so on. The
                                                // loop stops at the first result within the limit.
                                                // After the quality-5 pass the quality reaches 0 and
                                                // the loop ends anyway, so at most 20 encodings run
                                                // and the last one is sent even if it is still too
                                                // large.
                                                int quality = 100;

                                                do
                                                {
                                                    using (MemoryStream ms = new MemoryStream())
                                                    {
                                                        // The JPEG codec is found by comparing each codec's
                                                        // FormatID with the JPEG format GUID. The lookup is
                                                        // repeated on every pass of the loop.
                                                        ImageCodecInfo myImageEncoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault(enc => enc.FormatID == ImageFormat.Jpeg.Guid);
                                                        System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);

                                                        myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                                                        rtImage.Save(ms, myImageEncoder, myEncoderParameters);

                                                        compressedImageBytes = ms.ToArray();
                                                    }

                                                    quality -= 5;

                                                } while (compressedImageBytes.Length > imgSize && quality > 0);
                                            }
                                            else
                                            {
                                                compressedImageBytes = compressedImageBytes;
                                            }
                                        }
                                        else
                                        {
                                            compressedImageBytes = compressedImageBytes;
                                        }
                                        // The status label is cleared just before the upload. As
                                        // with the other Invoke calls, a closed main form only
                                        // skips this step.
                                        try { Global.mainform.label35.Invoke((MethodInvoker)delegate { Global.mainform.label35.Text = ""; }); } catch { }

                                        // The JPEG is posted as multipart form data in a field
                                        // named "image", to the wifijpgApi base address plus
                                        // "/data/images", with a 10-second timeout. The file name
                                        // is the current tick count, so each upload gets a new
                                        // name.
                                        var client2 = new RestSharp.RestClient(Global.f.wifijpgApi + "/data/images");
                                        client2.Timeout = 10000;

                                        RestSharp.RestRequest request2 = new RestRequest(RestSharp.Method.POST);
                                        request2.AlwaysMultipartFormData = true;
                                        request2.AddFile("image", compressedImageBytes, DateTime.Now.Ticks.ToString() + ".jpeg", "image/jpeg");
                                        // Execute returns the response instead of throwing on HTTP
                                        // or network errors. The response is not inspected, so a
                                        // failed upload still continues to the audio step.
                                        var response2 = client2.Execute(request2);

                                        try
                                        {
                                            // Audio runs only when playaudio is set, in one of
                                            // three modes. With both texttomp3 and mp3astext off,
                                            // the device is told to play its own prompt. With
                                            // mp3astext on, the text goes to the device, and this
                                            // mode wins even when texttomp3 is also on. Otherwise,
                                            // with only texttomp3 on, an MP3 is made here and
                                            // uploaded. Errors in any mode are swallowed.
                                            if (Global.f.playaudio == true)
                                            {
                                                if (Global.f.texttomp3 == false && Global.f.mp3astext == false)
                                                {
                                                    // A bare GET on "/data/voice" with no text asks the
                                                    // device for its default prompt. The 10-second
                                                    // timeout bounds how long the lock is held here.
                                                    var client3 = new RestSharp.RestClient(Global.f.wifijpgApi + "/data/voice");
                                                    client3.Timeout = 10000;

                                                    RestSharp.RestRequest request3 = new RestRequest(RestSharp.Method.GET);
                                                    var response3 = client3.Execute(request3);
                                                }
                                                else if (Global.f.mp3astext == true)
                                                {
                                                    if (string.IsNullOrWhiteSpace(Global.f.qrVoice) == false)
                                                    {
                                                        // Every "{{amount}}" in the qrVoice template is
                                                        // replaced, in any letter case, with the current
                                                        // amount. For example, "Please pay {{amount}}" with
                                                        // amount "₹250.00" becomes "Please pay ₹250.00". A
                                                        // blank template sends nothing.
                                                        string voice = System.Text.RegularExpressions.Regex.Replace(Global.f.qrVoice, "{{amount}}", amount, RegexOptions.IgnoreCase);

                                                        // voice is URL-encoded, so spaces or & in the prompt
                                                        // reach the device as text.
                                                        var client3 = new RestSharp.RestClient(Global.f.wifijpgApi + "/data/voice?text=" + HttpUtility.UrlEncode(voice) + "&lang=" + Global.f.voicelang);
                                                        client3.Timeout = 10000;

                                                        RestSharp.RestRequest request3 = new RestRequest(RestSharp.Method.GET);
                                                        var response3 = client3.Execute(request3);
                                                    }
                                                }
                                                else
                                                {
                                                    if (string.IsNullOrWhiteSpace(Global.f.qrVoice) == false)
                                                    {
                                                        string voice = System.Text.RegularExpressions.Regex.Replace(Global.f.qrVoice, "{{amount}}", amount, RegexOptions.IgnoreCase);
                                                        TextToMp3 textToMp3 = new TextToMp3();
                                                        // In this mode the MP3 is produced locally. A null
                                                        // or empty result skips the upload. Unlike the
                                                        // serial paths, this check does not require mp3size
                                                        // to be above zero.
                                                        var mp3Data = textToMp3.ConvertTextToMp3(Global.f.orderidQrString, orderid, voice, Global.f.savewav, Global.f.savemp3);
                                                        if (mp3Data != null && mp3Data.Length > 0)
                                                        {
                                                            // The limit handed to EnsureSizeLimit is mp3size
                                                            // kilobytes in bytes. For example, 64 becomes 65536.
                                                            mp3Data = EnsureSizeLimit(mp3Data, Global.f.mp3size * 1024);
                                                            var client3 = new RestSharp.RestClient(Global.f.wifijpgApi + "/data/mp3");
                                                            client3.Timeout = 10000;
                                                            RestSharp.RestRequest request3 = new RestRequest(RestSharp.Method.POST);
                                                            request3.AlwaysMultipartFormData = true;
                                                            request3.AddFile("/data/mp3", mp3Data, DateTime.Now.Ticks.ToString() + ".mp3", "audio/mpeg");
                                                            var response3 = client3.Execute(request3);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch { }
                                    }
                                    else if (Global.f.displayType.Trim().ToLower() == "wifi")
                                    {
                                        // The wifi type sends the same JPEG over the serial link
                                        // in a handshake, not over HTTP. It is encoded before the
                                        // port is opened.
                                        var compressedImageBytes = new byte[] { };
                                        using (MemoryStream ms = new MemoryStream())
                                        {
                                            rtImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                            compressedImageBytes = ms.ToArray();
                                        }

                                        // Open receives showMsg, so any messages about the port
                                        // follow the caller's choice.
                                        this.Open(showMsg);

                                        if (Global.f.imagesize > 0)
                                        {
                                            int imgSize = Global.f.imagesize * 1024;
                                            long imagelength = compressedImageBytes.Length;

                                            if (imagelength > imgSize)
                                            {
                                                int quality = 100;

                                                do
                                                {
                                                    using (MemoryStream ms = new MemoryStream())
                                                    {
                                                        ImageCodecInfo myImageEncoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault(enc => enc.FormatID == ImageFormat.Jpeg.Guid);
                                                        System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);

                                                        myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                                                        rtImage.Save(ms, myImageEncoder, myEncoderParameters);

                                                        compressedImageBytes = ms.ToArray();
                                                    }

                                                    quality -= 5;

                                                } while (compressedImageBytes.Length > imgSize && quality > 0);
                                            }
                                            else
                                            {
                                                compressedImageBytes = compressedImageBytes;
                                            }
                                        }
                                        else
                                        {
                                            compressedImageBytes = compressedImageBytes;
                                        }
                                        try { Global.mainform.label35.Invoke((MethodInvoker)delegate { Global.mainform.label35.Text = ""; }); } catch { }

                                        // The shared reply string is cleared before the header is
                                        // written. Only text that arrives after this point can
                                        // then satisfy the wait below.
                                        Global.f.readserialdata = "";
                                        // The header announces the JPEG's exact length before any
                                        // image bytes. For example, a 38211-byte image gives
                                        // MSG#{"timestamp":<ticks>,"ledcontrol":"GREEN","jpg_size":38211}
                                        // followed by CR LF.
                                        string cmd3 = "MSG#{\"timestamp\":" + DateTime.Now.Ticks.ToString() + ",\"ledcontrol\":\"GREEN\",\"jpg_size\":" + compressedImageBytes.Length.ToString() + "}\r\n";
                                        if (Global.f.serialType != 1)
                                        {
                                            SendByte.WriteWithoutNewLine(cmd3);
                                        }
                                        else
                                        {
                                            SendByte.WriteWithoutNewLine(cmd3);
                                        }
                                        bool flag3 = true;
                                        int j = 0;
                                        string str3 = "";
                                        // The code polls readserialdata up to 500 times, sleeping
                                        // 10 ms each time, so it waits about 5 seconds at least.
                                        // The last non-blank text seen is kept in str3.
                                        while (flag3)
                                        {
                                            if (j >= 500)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    string value = Global.f.readserialdata;
                                                    if (!string.IsNullOrWhiteSpace(value))
                                                    {
                                                        str3 = value;

                                                        // The reply is lower-cased and trimmed, and any
                                                        // reply containing "ok" counts, so "OK", "okjpg" and
                                                        // "OKJPG" all end the wait, with str3 set to "ok".
                                                        if (value.ToLower().ToString().Trim().Contains("okjpg") || value.ToLower().ToString().Trim().Contains("ok"))
                                                        {
                                                            str3 = "ok";
                                                            break;
                                                        }
                                                    }
                                                }
                                                catch (ObjectDisposedException)
                                                {
                                                }
                                                catch { }
                                                System.Threading.Thread.Sleep(10);
                                                j++;
                                            }
                                        }
                                        // The image bytes are sent only if the wait matched. On a
                                        // timeout, or on replies that never contain "ok", str3
                                        // holds the last text or "", and the image and audio steps
                                        // are both skipped.
                                        if (str3.ToLower().ToString().Trim() == "okjpg" || str3.ToLower().ToString().Trim() == "ok")
                                        {
                                            // sendCheckjpeg is true for the whole transfer. It is
                                            // reset after the inner try/catch, so it returns to
                                            // false even if sending throws.
                                            Global.f.sendCheckjpeg = true;
                                            try
                                            {
                                                Global.f.readserialdata = "";
                                                // readserialdata is cleared again so that the "ok"
                                                // from the header does not also count as the
                                                // acknowledgement for the image.
                                                SendByte.WriteWithChunk(compressedImageBytes);
                                                try
                                                {
                                                    // The code waits up to about 5 seconds for a reply
                                                    // containing "true" or "ok". The outcome is not
                                                    // checked, so the audio step follows whether or not
                                                    // the acknowledgement arrived.
                                                    bool flag4 = true;
                                                    int k = 0;
                                                    while (flag4)
                                                    {
                                                        if (k >= 500)
                                                        {
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                string value2 = Global.f.readserialdata;
                                                                if (!string.IsNullOrWhiteSpace(value2))
                                                                {
                                                                    if (value2.ToLower().ToString().Trim().Contains("true") || value2.ToLower().ToString().Trim().Contains("ok"))
                                                                    {
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                            catch (ObjectDisposedException)
                                                            {
                                                            }
                                                            catch { }
                                                            System.Threading.Thread.Sleep(10);
                                                            k++;
                                                        }
                                                    }
                                                }
                                                catch { }
                                                try
                                                {
                                                    if (Global.f.playaudio == true)
                                                    {
                                                        if (Global.f.texttomp3 == false)
                                                        {
                                                            // Without texttomp3, a single fixed voice command
                                                            // line is written and nothing is awaited afterwards.
                                                            // The mp3astext setting plays no part in this serial
                                                            // path.
                                                            SendByte.WriteWithoutNewLine("MSG#{\"t\":\"22e68ea0\",\"c\":\"voice\"}\r\n");
                                                        }
                                                        else
                                                        {
                                                            if (string.IsNullOrWhiteSpace(Global.f.qrVoice) == false)
                                                            {
                                                                string voice = System.Text.RegularExpressions.Regex.Replace(Global.f.qrVoice, "{{amount}}", amount, RegexOptions.IgnoreCase);

                                                                TextToMp3 textToMp3 = new TextToMp3();
                                                                var mp3Data = textToMp3.ConvertTextToMp3(Global.f.orderidQrString, orderid, voice, Global.f.savewav, Global.f.savemp3);

                                                                // Here the MP3 is sent only when one was produced
                                                                // and mp3size is above zero. A limit of zero skips
                                                                // the audio completely.
                                                                if (mp3Data != null && Global.f.mp3size > 0)
                                                                {
                                                                    mp3Data = EnsureSizeLimit(mp3Data, Global.f.mp3size * 1024);

                                                                    // The MP3 uses the same header, "ok" wait, bytes and
                                                                    // acknowledgement pattern as the image. The header
                                                                    // gives mp3_size as the length after
                                                                    // EnsureSizeLimit, so the device is told the exact
                                                                    // number of bytes that follow.
                                                                    Global.f.readserialdata = "";
                                                                    string cmd4 = "MSG#{\"timestamp\":" + DateTime.Now.Ticks.ToString() + ",\"t\":\"gTTSmp3\",\"c\":\"mp3data\",\"mp3_size\":" + mp3Data.Length.ToString() + "}\r\n";
                                                                    if (Global.f.serialType != 1)
                                                                    {
                                                                        SendByte.WriteWithoutNewLine(cmd4);
                                                                    }
                                                                    else
                                                                    {
                                                                        SendByte.WriteWithoutNewLine(cmd4);
                                                                    }
                                                                    bool flag4 = true;
                                                                    int m = 0;
                                                                    string str4 = "";
                                                                    // This wait works like the one after the image
                                                                    // header: about 5 seconds at most, and any reply
                                                                    // containing "ok" passes.
                                                                    while (flag4)
                                                                    {
                                                                        if (m >= 500)
                                                                        {
                                                                            break;
                                                                        }
                                                                        else
                                                                        {
                                                                            try
                                                                            {
                                                                                string value3 = Global.f.readserialdata;
                                                                                if (!string.IsNullOrWhiteSpace(value3))
                                                                                {
                                                                                    str4 = value3;

                                                                                    if (value3.ToLower().ToString().Trim().Contains("okjpg") || value3.ToLower().ToString().Trim().Contains("ok"))
                                                                                    {
                                                                                        str4 = "ok";
                                                                                        break;
                                                                                    }
                                                                                }
                                                                            }
                                                                            catch (ObjectDisposedException)
                                                                            {
                                                                            }
                                                                            catch { }
                                                                            System.Threading.Thread.Sleep(10);
                                                                            m++;
                                                                        }
                                                                    }
                                                                    // The MP3 bytes go out only after the header was
                                                                    // acknowledged, and readserialdata is cleared again
                                                                    // first so the header's "ok" cannot count as the
                                                                    // reply to the data.
                                                                    if (str4.ToLower().ToString().Trim() == "okjpg" || str4.ToLower().ToString().Trim() == "ok")
                                                                    {
                                                                        Global.f.readserialdata = "";
                                                                        SendByte.WriteWithChunk(mp3Data);

                                                                        bool flag5 = true;
                                                                        int n = 0;
                                                                        // The final acknowledgement wait is bounded at about
                                                                        // 5 seconds and its result is not used.
                                                                        while (flag5)
                                                                        {
                                                                            if (n >= 500)
                                                                            {
                                                                                break;
                                                                            }
                                                                            else
                                                                            {
                                                                                try
                                                                                {
                                                                                    string value2 = Global.f.readserialdata;
                                                                                    if (!string.IsNullOrWhiteSpace(value2))
                                                                                    {
                                                                                        if (value2.ToLower().ToString().Trim().Contains("true") || value2.ToLower().ToString().Trim().Contains("ok"))
                                                                                        {
                                                                                            break;
                                                                                        }
                                                                                    }
                                                                                }
                                                                                catch (ObjectDisposedException)
                                                                                {
                                                                                }
                                                                                catch { }
                                                                                System.Threading.Thread.Sleep(10);
                                                                                n++;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            catch { }
                                            // This reset sits inside the branch taken after a
                                            // successful header handshake, so sendCheckjpeg is
                                            // only ever changed when it was set to true above.
                                            Global.f.sendCheckjpeg = false;
                                        }
                                    }
                                    else if (Global.f.displayType.Trim().ToLower() == "api" || Global.f.displayType.Trim().ToLower() == "androidapi")
                                    {
                                        try
                                        {
                                            // The "api" and "androidapi" types send a GET request,
                                            // not an image. androidApi holds the base address, and
                                            // an empty value only shows a connection message when
                                            // showMsg is set.
                                            string mqtthost = Global.f.androidApi;
                                            if (mqtthost.ToString().Trim().ToLower() != "")
                                            {
                                                if (mqtthost.ToString().ToLower().Contains("https"))
                                                {
                                                    // An https base address switches the framework's
                                                    // ServicePointManager to TLS 1.2. The setting is
                                                    // process-wide, so it also applies to connections
                                                    // the program opens afterwards.
                                                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                                                }
                                                // The query template carries fixed parameters such
                                                // as minutes=5 and auth=payqr, with five
                                                // placeholders filled in below.
                                                string sPath = "?qrstring={{qrcode}}&amount={{amount}}&receipt=N0&orderid={{orderid}}&minutes=5&voiceOut=YES&vocalText=payment+received&companyname={{companyname}}&shopname={{shopname}}&qrdisplay=n2d2&paymentgateway=Evvatro&setorderstatus=0&auth=payqr";

                                                // Every "?" in the template is removed, so the query
                                                // starts with "qrstring=" and is appended directly
                                                // to androidApi. The configured base must therefore
                                                // end with the separator the server expects. For
                                                // example, ".../pay?" produces
                                                // ".../pay?qrstring=...".
                                                sPath = Regex.Replace(sPath, Regex.Escape("?"), "", RegexOptions.IgnoreCase);
                                                // The placeholders are replaced case-insensitively.
                                                // The QR text and order id are URL-encoded, but the
                                                // amount, company and shop values are inserted raw.
                                                // copyAmount is used, so the API gets the plain
                                                // number, not the "₹" form.
                                                sPath = Regex.Replace(sPath, Regex.Escape("{{qrcode}}"), HttpUtility.UrlEncode(qr.Trim()), RegexOptions.IgnoreCase);
                                                sPath = Regex.Replace(sPath, "{{amount}}", copyAmount.Trim(), RegexOptions.IgnoreCase);
                                                sPath = Regex.Replace(sPath, Regex.Escape("{{orderid}}"), HttpUtility.UrlEncode(orderid.Trim()), RegexOptions.IgnoreCase);
                                                try
                                                {
                                                    // A null companyName makes Trim throw, and the catch
                                                    // then removes the placeholder so the request still
                                                    // goes out with an empty value. shopName is handled
                                                    // the same way below.
                                                    sPath = Regex.Replace(sPath, Regex.Escape("{{companyname}}"), Global.f.companyName.Trim(), RegexOptions.IgnoreCase);
                                                }
                                                catch
                                                {
                                                    sPath = Regex.Replace(sPath, Regex.Escape("{{companyname}}"), "", RegexOptions.IgnoreCase);
                                                }
                                                try
                                                {
                                                    sPath = Regex.Replace(sPath, Regex.Escape("{{shopname}}"), Global.f.shopName.Trim(), RegexOptions.IgnoreCase);
                                                }
                                                catch
                                                {
                                                    sPath = Regex.Replace(sPath, Regex.Escape("{{shopname}}"), "", RegexOptions.IgnoreCase);
                                                }

                                                // The request has a 30-second timeout, longer than
                                                // the device uploads, and the caller's lock is held
                                                // for that time.
                                                var fclient = new RestSharp.RestClient(mqtthost + sPath);
                                                fclient.Timeout = 30000;
                                                RestSharp.RestRequest frequest = new RestRequest(RestSharp.Method.GET);
                                                RestSharp.IRestResponse fresponse = fclient.Execute(frequest);

                                                var content = fresponse.Content;
                                                try
                                                {
                                                    // The response body is joined with RestSharp's error
                                                    // message and exception, separated by "--", so
                                                    // network failures, which produce no body, are still
                                                    // visible in the log.
                                                    content = content + Environment.NewLine + fresponse.ErrorMessage + "--" + fresponse.ErrorException;
                                                }
                                                catch { }

                                                try
                                                {
                                                    // Each request result is appended with a timestamp
                                                    // through Writer.Write. Failures of the log writer
                                                    // are ignored.
                                                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + content);
                                                }
                                                catch { }
                                            }
                                            else
                                            {
                                                if (showMsg == true)
                                                {
                                                    System.Windows.Forms.MessageBox.Show("Please check payment device connection or restart software");
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Any exception in this branch is shown only when
                                            // showMsg is set. It is always logged with its
                                            // message, type and stack trace, and the method then
                                            // carries on to the finally block.
                                            if (showMsg == true)
                                            {
                                                System.Windows.Forms.MessageBox.Show(ex.Message);
                                            }
                                            try
                                            {
                                                Writer.Log(Environment.NewLine + DateTime.Now +
                                               Environment.NewLine + "Error: " + ex.Message.ToString() +
                                               Environment.NewLine + ex.GetType() +
                                               Environment.NewLine + ex.StackTrace.ToString());
                                            }
                                            catch { }
                                        }
                                    }
                                    else if (Global.f.displayType.Trim().ToLower() == "mqtt" || Global.f.displayType.Trim().ToLower() == "mqttqr")
                                    {
                                        // Each call builds new options with a fresh GUID client id
                                        // and a clean session. mqttport is converted with
                                        // Convert.ToInt32, so a non-numeric port throws here,
                                        // before the inner try, and ends in the method's outer
                                        // handlers.
                                        MqttClientOptions mqttOptions = new MqttClientOptionsBuilder()
                                            .WithClientId(Guid.NewGuid().ToString())
                                            .WithTcpServer(Global.f.mqttdomain, Convert.ToInt32(Global.f.mqttport))
                                            .WithCleanSession(true)
                                            .WithCredentials(Global.f.mqttusername, Global.f.mqttpassword)
                                            .Build();
                                        try
                                        {
                                            // The existing client1 is reused while it reports
                                            // IsConnected. Otherwise a new factory and client
                                            // replace the old ones and connect synchronously.
                                            // Connection errors are swallowed here.
                                            if (Global.f.client1 != null)
                                            {
                                                if (!Global.f.client1.IsConnected)
                                                {
                                                    Global.f.mqttFactory1 = new MqttFactory();
                                                    Global.f.client1 = Global.f.mqttFactory1.CreateMqttClient();
                                                    Global.f.client1.ConnectAsync(mqttOptions, CancellationToken.None).GetAwaiter().GetResult();
                                                }
                                            }
                                            else
                                            {
                                                Global.f.mqttFactory1 = new MqttFactory();
                                                Global.f.client1 = Global.f.mqttFactory1.CreateMqttClient();
                                                Global.f.client1.ConnectAsync(mqttOptions, CancellationToken.None).GetAwaiter().GetResult();
                                            }
                                        }
                                        catch { }

                                        // The payload is JSON built by joining strings. It carries
                                        // the QR text, the amount in its current form (for example
                                        // "Rs.250.00" when this method drew the image), and the
                                        // company and shop names.
                                        string payload = "{\"qrstring\":\"" + qr + "\",\"amount\":\"" + amount + "\",\"companyname\":\"" + Global.f.companyName + "\",\"shopname\":\"" + Global.f.shopName + "\"}";
                                        // The message goes to mqtttopic with QoS 1 (AtLeastOnce).
                                        MqttApplicationMessage message = new MqttApplicationMessageBuilder()
                                            .WithTopic(Global.f.mqtttopic)
                                            .WithPayload(payload)
                                            .WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce)
                                            .Build();
                                        // The publish is outside the connection try, so any
                                        // exception it raises reaches the method's outer handlers,
                                        // which show it when showMsg is set and log it.
                                        Global.f.client1.PublishAsync(message, default(CancellationToken)).GetAwaiter().GetResult();
                                    }
                                    else if (Global.f.displayType.Trim().ToLower() == "Text".ToLower())
                                    {
                                        // The Text type sends no image, only a text command, and
                                        // only when checkPort confirms the port.
                                        if (this.checkPort(showMsg))
                                        {
                                            this.Open(showMsg);
                                            // The command joins the parts with "#". For example,
                                            // QR text T, amount "Rs.250.00" and the default empty
                                            // vpa give "QR#T#Rs.250.00#", with nothing after the
                                            // last "#".
                                            SendByte.Write("QR#" + qr.Trim() + "#" + amount + "#" + vpa);
                                        }
                                    }
                                    else if (Global.f.displayType.Trim().ToLower() == "Console".ToLower())
                                    {
                                        // The Console type converts the image with ToBmp16,
                                        // compresses it, and hands it to ConsoleCall through a
                                        // file instead of writing it to the port here.
                                        if (this.checkPort(showMsg))
                                        {
                                            byte[] bmpBytes = Global.f.ToBmp16(rtImage);
                                            byte[] compressedBytes = new ImageCompressor().CompressAndSaveImage(bmpBytes);
                                            try
                                            {
                                                // serialType picks which serial wrapper is used: 1
                                                // selects MySerialCore, any other value MySerial.
                                                // The chosen port is closed and disposed if open,
                                                // and ConsoleCall.start is later given that
                                                // wrapper's port name and baud rate rather than the
                                                // port object.
                                                if (Global.f.serialType != 1)
                                                {
                                                    if (MySerial.comSerial != null && MySerial.comSerial.IsOpen)
                                                    {
                                                        try { MySerial.comSerial.Close(); } catch { }
                                                        try { MySerial.comSerial.Dispose(); } catch { }
                                                    }
                                                }
                                                else if (MySerialCore.comSerial != null && MySerialCore.comSerial.IsOpen)
                                                {
                                                    try { MySerialCore.comSerial.Close(); } catch { }
                                                    try { MySerialCore.comSerial.Dispose(); } catch { }
                                                }
                                            }
                                            catch { }
                                            // These defaults apply unless a chunk rule matches:
                                            // delay 2 and chunk size 1000.
                                            int delay = 2;
                                            int chunkSize = 1000;
                                            // Rules are read only when callconsoletype is "chunk",
                                            // compared exactly and case-sensitively, and the chunk
                                            // list is not empty.
                                            if (Global.f.callconsoletype == "chunk" && Global.f.chunk != null && Global.f.chunk.Length != 0)
                                            {
                                                try
                                                {
                                                    for (int c = 0; c < Global.f.chunk.Length; c++)
                                                    {
                                                        // Each rule has the form
                                                        // "min-max,seconds,chunkSize", and the first rule
                                                        // whose inclusive range contains the compressed
                                                        // length wins. For example, "0-20000,0.5,512" with
                                                        // 15000 bytes gives delay 500 and chunk size 512.
                                                        // Rules with fewer than three parts are skipped. A
                                                        // parse error ends the scan, and if it happens in
                                                        // the chunk size after the delay was already set,
                                                        // that delay is kept with chunk size 1000.
                                                        string[] parts = Global.f.chunk[c].Split(',');
                                                        if (parts.Length >= 3)
                                                        {
                                                            string[] range = parts[0].ToString().Split('-');
                                                            if (range.Length >= 2 && compressedBytes.Length >= Convert.ToInt32(range[0]) && compressedBytes.Length <= Convert.ToInt32(range[1]))
                                                            {
                                                                delay = Convert.ToInt32(Convert.ToDouble(parts[1].ToString()) * 1000d);
                                                                chunkSize = Convert.ToInt32(parts[2].ToString());
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                catch { }
                                            }
                                            // The compressed bytes are written to qr.bin in the
                                            // application folder, replacing the previous file each
                                            // time. That path is what ConsoleCall.start receives.
                                            File.WriteAllBytes(Application.StartupPath + @"\qr.bin", compressedBytes);
                                            ConsoleCall consoleCall = new ConsoleCall();
                                            if (Global.f.serialType != 1)
                                            {
                                                consoleCall.start(MySerial.portName, MySerial.baudRate.ToString(), Application.StartupPath + @"\qr.bin", Global.f.callconsoletype, delay, chunkSize);
                                            }
                                            else
                                            {
                                                consoleCall.start(MySerialCore.portName, MySerialCore.baudRate.ToString(), Application.StartupPath + @"\qr.bin", Global.f.callconsoletype, delay, chunkSize);
                                            }
                                            // The method pauses 100 ms after starting the console
                                            // call before it moves on to dispose rtImage.
                                            Thread.Sleep(100);
                                        }
                                    }
                                    else if (Global.f.displayType.Trim().ToLower() == "AT".ToLower())
                                    {
                                        // The AT type writes the 16-bit bitmap bytes. If the atqr
                                        // setting is not blank, it then waits 50 ms and sends that
                                        // setting followed by a newline.
                                        if (this.checkPort(showMsg))
                                        {
                                            this.Open(showMsg);
                                            SendByte.Write(Global.f.ToBmp16(rtImage));
                                            if (!string.IsNullOrWhiteSpace(Global.f.atqr))
                                            {
                                                Thread.Sleep(50);
                                                SendByte.Write(Global.f.atqr + Environment.NewLine);
                                            }
                                        }
                                    }
                                    else if (this.checkPort(showMsg))
                                    {
                                        // Any type not named above, for example an unrecognised
                                        // value, falls through to this branch. It writes the
                                        // 16-bit bitmap after checkPort and Open, the same as AT
                                        // without the extra command.
                                        this.Open(showMsg);
                                        SendByte.Write(Global.f.ToBmp16(rtImage));
                                    }
                                    // rtImage is disposed only after every send path in this
                                    // branch has finished with it. preImage is left alive for the
                                    // preview box.
                                    rtImage.Dispose();
                                }
                                else
                                {
                                    // The "3.2" type uses 240 by 320 copies: one for the preview
                                    // and one converted with RGB565 and written to the port.
                                    Bitmap rtImage = new Bitmap((Image)qrImgBmp, new Size(240, 320));
                                    Bitmap preImage = new Bitmap((Image)qrImgBmp, new Size(240, 320));

                                    try
                                    {
                                        if (from.ToString().Trim().ToLower() == "a13")
                                        {
                                            Global.busy21.pictureBox1.Invoke((MethodInvoker)delegate
                                            {
                                                Global.busy21.pictureBox1.Image = preImage;
                                            });
                                        }
                                        else if (from.ToString().Trim().ToLower() == "a13cash")
                                        {
                                            Global.busy21Cash.pictureBox1.Invoke((MethodInvoker)delegate
                                            {
                                                Global.busy21Cash.pictureBox1.Image = preImage;
                                            });
                                        }
                                        else if (from.ToString().Trim().ToLower() == "petpooja")
                                        {
                                            Global.petPooja.pictureBox1.Invoke((MethodInvoker)delegate
                                            {
                                                Global.petPooja.pictureBox1.Image = preImage;
                                            });
                                        }
                                        try
                                        {
                                            // As in the larger layout, the preview copy is also
                                            // kept in the static DisPlayQR.preImage.
                                            DisPlayQR.preImage = preImage;
                                        }
                                        catch { }
                                    }
                                    catch { }

                                    if (this.checkPort(showMsg))
                                    {
                                        this.Open(showMsg);
                                        // The RGB565 bytes are written only after checkPort
                                        // succeeds and Open runs. rtImage is not disposed in this
                                        // branch.
                                        SendByte.Write(Global.f.RGB565(rtImage));
                                    }
                                }

                            }

                            #region
                            else if (Global.f.displayType.Trim().ToLower() == "a13pro")
                            {
                                // For a13pro the main form's preview is shown and the other three
                                // are hidden. All four are then given the same preview image
                                // below.
                                try { Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate { Global.mainform.pictureBox1.Visible = true; }); } catch { }
                                try { Global.petPooja.pictureBox1.Invoke((MethodInvoker)delegate { Global.petPooja.pictureBox1.Visible = false; }); } catch { }
                                try { Global.busy21.pictureBox1.Invoke((MethodInvoker)delegate { Global.busy21.pictureBox1.Visible = false; }); } catch { }
                                try { Global.busy21Cash.pictureBox1.Invoke((MethodInvoker)delegate { Global.busy21Cash.pictureBox1.Visible = false; }); } catch { }
                                Bitmap qrImgBmp = null;
                                // As before, a non-null bitmap from DqrImage replaces all the
                                // drawing in this branch.
                                Bitmap DqrImg = DisPlayQR.DqrImage(Global.f.orderidQrString, qr, amount, orderid, "");
                                if (DqrImg == null)
                                {
                                    if (string.IsNullOrEmpty(companyname) == true)
                                    {
                                        companyname = "abc";
                                    }
                                    ZXing.BarcodeWriter barcodeWriter = new ZXing.BarcodeWriter
                                    {
                                        Options = new ZXing.QrCode.QrCodeEncodingOptions
                                        {
                                            DisableECI = true,
                                            CharacterSet = "UTF-8",
                                            Width = 280,
                                            Height = 280,
                                            Margin = 0,
                                            ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H
                                        },
                                        Format = ZXing.BarcodeFormat.QR_CODE
                                    };
                                    // The same 280-pixel, level-H QR is produced as in the first
                                    // branch.
                                    Bitmap qrimg = barcodeWriter.Write(qr);

                                    string file = "";
                                    // Backgrounds come from a folder in the resource directory.
                                    // VideoExtentions.IsImageFile, set up with the imageExtensions
                                    // setting, decides which files count as images.
                                    string imgFolder = Transaction.resource_folder + @"\" + "qrbg_800x480_tallato";
                                    VideoExtentions ve = new VideoExtentions();
                                    ve.imageExtensions = Global.f.imageExtensions;
                                    // A background is picked at random from the images in the
                                    // folder. If the folder is empty or missing, the fixed PNG is
                                    // used.
                                    string[] filePaths = (Directory.Exists(imgFolder) ? Directory.GetFiles(imgFolder, "*.*") : new string[0]).Where(ve.IsImageFile).ToArray();
                                    if (filePaths.Length > 0)
                                    {
                                        // A new Random is created on each call, so the background
                                        // can change from one QR to the next.
                                        Random rnd = new Random();
                                        file = filePaths[rnd.Next(filePaths.Length)];
                                    }
                                    else
                                    {
                                        file = Transaction.resource_folder + @"\" + "qrbg_800x480.png";
                                    }
                                    // This second check falls back to the fixed PNG if the chosen
                                    // path is blank.
                                    if (string.IsNullOrWhiteSpace(file))
                                    {
                                        file = Transaction.resource_folder + @"\" + "qrbg_800x480.png";
                                    }
                                    img = Image.FromFile(file);
                                    // The file image is scaled into a new 800 by 480 bitmap, and
                                    // the using block disposes the loaded original at once. This
                                    // releases the file that GDI+ keeps open and fixes the layout
                                    // size no matter what size the file is.
                                    using (Image loaded = img) img = new Bitmap(loaded, new Size(800, 480));

                                    img3 = qrimg;

                                    if (System.IO.File.Exists(Transaction.resource_folder + @"\" + "QR_Circle2.png") == true)
                                    {
                                        img5 = (Bitmap)Image.FromFile(Transaction.resource_folder + @"\" + "QR_Circle2.png");
                                    }

                                    graphics = System.Drawing.Graphics.FromImage(img);
                                    // The QR goes into the right-hand part of the 800-pixel
                                    // canvas. With W = 800 and a 280-pixel QR, x is (800 - 280 +
                                    // 480) / 2 = 500 and y is (800 - 280 - 480) / 2 + 130 = 150.
                                    graphics.DrawImage(img3, ((img.Width - img3.Width + 480) / 2), ((img.Width - img3.Width - 480) / 2) + 130, img3.Height, img3.Width);

                                    string collectIcon = Transaction.resource_folder + @"\" + "QR_CollectIcon.png";
                                    if (System.IO.File.Exists(collectIcon) == true)
                                    {
                                        img2 = Image.FromFile(collectIcon);
                                        // The icon uses the same offsets as the QR, so its centre
                                        // matches the QR's centre at (640, 290) on the 800 by 480
                                        // canvas.
                                        graphics.DrawImage(img2, ((img.Width - img2.Width + 480) / 2), ((img.Width - img2.Width - 480) / 2) + 130, img2.Height, img2.Width);
                                    }

                                    // This font has no unit, so its size of 20 is in points,
                                    // unlike the pixel sizes used in the first branch.
                                    Transaction.font = new System.Drawing.Font("Arial", (float)20, FontStyle.Bold);
                                    // The amount is reduced to its first number and prefixed with
                                    // the rupee sign. For example, "Rs 99.50" becomes "₹99.50".
                                    amount = "₹" + System.Text.RegularExpressions.Regex.Match(amount, @"\d+(\.\d+)?").Value;
                                    System.Drawing.Size aSize = TextRenderer.MeasureText(amount, Transaction.font);

                                    System.Drawing.Size bSize = TextRenderer.MeasureText("Scan QR Code to Pay", Transaction.font);
                                    Font font = Transaction.font;
                                    Font textfont = new Font("Arial", (float)14, FontStyle.Regular);
                                    // The text colour comes from the r, g and b settings.
                                    // Color.FromArgb throws if any of them is outside 0 to 255,
                                    // which sends the method to its error handlers.
                                    Brush brush = new SolidBrush(Color.FromArgb(Global.f.r, Global.f.g, Global.f.b));

                                    // Both lines are centred in the 320-pixel column that starts
                                    // at x 480, at y 23 and y 73. For example, a heading 200
                                    // pixels wide starts at x (320 - 200) / 2 + 480 = 540.
                                    graphics.DrawString("Scan QR Code to Pay", font, brush, (float)((320 - bSize.Width) / 2) + 480, 23);
                                    graphics.DrawString(amount, font, brush, (float)((320 - aSize.Width) / 2) + 480, 73);
                                    qrImgBmp = (Bitmap)img;
                                }
                                else
                                {
                                    qrImgBmp = DqrImg;
                                }


                                // a13pro shows preImage in all four preview boxes and encodes
                                // rtImage, so the UI thread and the encoder never share a bitmap.
                                Bitmap rtImage = new Bitmap((Image)qrImgBmp, new Size(800, 480));
                                Bitmap preImage = new Bitmap((Image)qrImgBmp, new Size(800, 480));
                                try
                                {
                                    // The same preImage object is given to all four preview boxes,
                                    // each in its own try, so a form that is not open skips only
                                    // its own update.
                                    Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
                                    {
                                        Global.mainform.pictureBox1.Image = preImage;
                                    });
                                }
                                catch { }
                                try
                                {
                                    Global.petPooja.pictureBox1.Invoke((MethodInvoker)delegate
                                    {
                                        Global.petPooja.pictureBox1.Image = preImage;
                                    });
                                }
                                catch { }
                                try
                                {
                                    Global.busy21.pictureBox1.Invoke((MethodInvoker)delegate
                                    {
                                        Global.busy21.pictureBox1.Image = preImage;
                                    });
                                }
                                catch { }
                                try
                                {
                                    Global.busy21Cash.pictureBox1.Invoke((MethodInvoker)delegate
                                    {
                                        Global.busy21Cash.pictureBox1.Image = preImage;
                                    });
                                }
                                catch { }

                                orderid = orderid.Trim();
                                invoiceid = invoiceid.Trim();
                                mnoid = mnoid.Trim();
                                qrcode_id = qrcode_id.Trim();
                                amount = amount.Trim();

                                // The JPEG is produced with the same size-limit loop as the
                                // android branch: quality steps down from 100 in steps of 5 until
                                // the result fits within imagesize kilobytes or the quality-5 pass
                                // has run.
                                var compressedImageBytes = new byte[] { };
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    rtImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                    compressedImageBytes = ms.ToArray();
                                }

                                if (Global.f.imagesize > 0)
                                {
                                    int imgSize = Global.f.imagesize * 1024;
                                    long imagelength = compressedImageBytes.Length;

                                    if (imagelength > imgSize)
                                    {
                                        int quality = 100;

                                        do
                                        {
                                            using (MemoryStream ms = new MemoryStream())
                                            {
                                                ImageCodecInfo myImageEncoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault(enc => enc.FormatID == ImageFormat.Jpeg.Guid);
                                                System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);

                                                myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                                                rtImage.Save(ms, myImageEncoder, myEncoderParameters);

                                                compressedImageBytes = ms.ToArray();
                                            }

                                            quality -= 5;

                                        } while (compressedImageBytes.Length > imgSize && quality > 0);
                                    }
                                    else
                                    {
                                        compressedImageBytes = compressedImageBytes;
                                    }
                                }
                                else
                                {
                                    compressedImageBytes = compressedImageBytes;
                                }

                                try { Global.mainform.label35.Invoke((MethodInvoker)delegate { Global.mainform.label35.Text = ""; }); } catch { }

                                // a13pro uploads to wifijpgApi1, a separate address setting from
                                // the android branch's wifijpgApi, using the same "/data/images"
                                // path and "image" field.
                                var client2 = new RestSharp.RestClient(Global.f.wifijpgApi1 + "/data/images");
                                client2.Timeout = 10000;

                                RestSharp.RestRequest request2 = new RestRequest(RestSharp.Method.POST);
                                request2.AlwaysMultipartFormData = true;
                                request2.AddFile("image", compressedImageBytes, DateTime.Now.Ticks.ToString() + ".jpeg", "image/jpeg");
                                var response2 = client2.Execute(request2);

                                try
                                {
                                    // The three audio modes match the android branch, with
                                    // mp3astext taking priority over texttomp3, but the requests
                                    // go to wifijpgApi1.
                                    if (Global.f.playaudio == true)
                                    {
                                        if (Global.f.texttomp3 == false && Global.f.mp3astext == false)
                                        {
                                            var client3 = new RestSharp.RestClient(Global.f.wifijpgApi1 + "/data/voice");
                                            client3.Timeout = 10000;

                                            RestSharp.RestRequest request3 = new RestRequest(RestSharp.Method.GET);
                                            var response3 = client3.Execute(request3);
                                        }
                                        else if (Global.f.mp3astext == true)
                                        {
                                            if (string.IsNullOrWhiteSpace(Global.f.qrVoice) == false)
                                            {
                                                // By now amount has the "₹" form if this branch drew
                                                // the image, so the spoken text uses that form.
                                                string voice = System.Text.RegularExpressions.Regex.Replace(Global.f.qrVoice, "{{amount}}", amount, RegexOptions.IgnoreCase);

                                                var client3 = new RestSharp.RestClient(Global.f.wifijpgApi1 + "/data/voice?text=" + HttpUtility.UrlEncode(voice) + "&lang=" + Global.f.voicelang);
                                                client3.Timeout = 10000;

                                                RestSharp.RestRequest request3 = new RestRequest(RestSharp.Method.GET);
                                                var response3 = client3.Execute(request3);
                                            }
                                        }
                                        else
                                        {
                                            if (string.IsNullOrWhiteSpace(Global.f.qrVoice) == false)
                                            {
                                                string voice = System.Text.RegularExpressions.Regex.Replace(Global.f.qrVoice, "{{amount}}", amount, RegexOptions.IgnoreCase);

                                                TextToMp3 textToMp3 = new TextToMp3();
                                                var mp3Data = textToMp3.ConvertTextToMp3(Global.f.orderidQrString, orderid, voice, Global.f.savewav, Global.f.savemp3);

                                                if (mp3Data != null && mp3Data.Length > 0)
                                                {
                                                    // The MP3 is limited to mp3size kilobytes and then
                                                    // posted to "/data/mp3" on the same wifijpgApi1
                                                    // address.
                                                    mp3Data = EnsureSizeLimit(mp3Data, Global.f.mp3size * 1024);
                                                    var client3 = new RestSharp.RestClient(Global.f.wifijpgApi1 + "/data/mp3");
                                                    client3.Timeout = 10000;
                                                    RestSharp.RestRequest request3 = new RestRequest(RestSharp.Method.POST);
                                                    request3.AlwaysMultipartFormData = true;
                                                    request3.AddFile("/data/mp3", mp3Data, DateTime.Now.Ticks.ToString() + ".mp3", "audio/mpeg");
                                                    var response3 = client3.Execute(request3);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch { }
                            }
                            #endregion

                            #region
                            else if (Global.f.displayType.Trim().ToLower() == "qr450")
                            {
                                // qr450 is a portrait layout. Only the main form gets a preview,
                                // and the other three boxes are hidden.
                                try { Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate { Global.mainform.pictureBox1.Visible = true; }); } catch { }
                                try { Global.petPooja.pictureBox1.Invoke((MethodInvoker)delegate { Global.petPooja.pictureBox1.Visible = false; }); } catch { }
                                try { Global.busy21.pictureBox1.Invoke((MethodInvoker)delegate { Global.busy21.pictureBox1.Visible = false; }); } catch { }
                                try { Global.busy21Cash.pictureBox1.Invoke((MethodInvoker)delegate { Global.busy21Cash.pictureBox1.Visible = false; }); } catch { }

                                Bitmap qrImgBmp = null;
                                Bitmap DqrImg = DisPlayQR.DqrImage(Global.f.orderidQrString, qr, amount, orderid, "");
                                if (DqrImg == null)
                                {
                                    if (string.IsNullOrEmpty(companyname) == true)
                                    {
                                        companyname = "abc";
                                    }
                                    // This QR is 250 by 250, smaller than the landscape layouts,
                                    // to fit the 480-pixel-wide portrait canvas.
                                    ZXing.BarcodeWriter barcodeWriter = new ZXing.BarcodeWriter
                                    {
                                        Options = new ZXing.QrCode.QrCodeEncodingOptions
                                        {
                                            DisableECI = true,
                                            CharacterSet = "UTF-8",
                                            Width = 250,
                                            Height = 250,
                                            Margin = 0,
                                            ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H
                                        },
                                        Format = ZXing.BarcodeFormat.QR_CODE
                                    };
                                    Bitmap qrimg = barcodeWriter.Write(qr);

                                    // White pixels become transparent, all others black
                                    Bitmap transparentImage = new Bitmap(qrimg.Width, qrimg.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                                    // The pixel loop visits all 62,500 pixels of the 250 by 250
                                    // code with GetPixel and SetPixel. Only pure white (255, 255,
                                    // 255) becomes transparent, so the portrait background shows
                                    // through the light modules.
                                    for (int yImg = 0; yImg < qrimg.Height; yImg++)
                                    {
                                        for (int xImg = 0; xImg < qrimg.Width; xImg++)
                                        {
                                            Color pixelColor = qrimg.GetPixel(xImg, yImg);
                                            if (pixelColor.R == 255 && pixelColor.G == 255 && pixelColor.B == 255)
                                            {
                                                transparentImage.SetPixel(xImg, yImg, Color.Transparent);
                                            }
                                            else
                                            {
                                                transparentImage.SetPixel(xImg, yImg, Color.Black);
                                            }
                                        }
                                    }

                                    string file = "";
                                    // Portrait backgrounds come from their own folder, with a
                                    // fixed PNG as the fallback, picked at random as in the
                                    // landscape layout.
                                    string imgFolder = Transaction.resource_folder + @"\" + "qrbg_600x800";
                                    VideoExtentions ve = new VideoExtentions();
                                    ve.imageExtensions = Global.f.imageExtensions;
                                    string[] filePaths = (Directory.Exists(imgFolder) ? Directory.GetFiles(imgFolder, "*.*") : new string[0]).Where(ve.IsImageFile).ToArray();
                                    if (filePaths.Length > 0)
                                    {
                                        Random rnd = new Random();
                                        file = filePaths[rnd.Next(filePaths.Length)];
                                    }
                                    else
                                    {
                                        file = Transaction.resource_folder + @"\" + "qrbg_600x800.png";
                                    }
                                    if (string.IsNullOrWhiteSpace(file))
                                    {
                                        file = Transaction.resource_folder + @"\" + "qrbg_600x800.png";
                                    }
                                    img = Image.FromFile(file);
                                    // The chosen file is scaled to 480 by 800, and the using block
                                    // disposes the loaded original.
                                    using (Image loaded = img) img = new Bitmap(loaded, new Size(480, 800));

                                    img3 = qrimg;

                                    if (System.IO.File.Exists(Transaction.resource_folder + @"\" + "QR_Circle2.png") == true)
                                    {
                                        img5 = (Bitmap)Image.FromFile(Transaction.resource_folder + @"\" + "QR_Circle2.png");
                                    }

                                    graphics = System.Drawing.Graphics.FromImage(img);
                                    // The transparent QR is drawn at a fixed (60, 45) and covers x
                                    // 60 to 310 and y 45 to 295. transparentImage is a local
                                    // bitmap, not one of the variables the finally block disposes.
                                    graphics.DrawImage(transparentImage, 60, 45, transparentImage.Height, transparentImage.Width);

                                    Transaction.font = new System.Drawing.Font("Arial", (float)20, FontStyle.Bold);
                                    amount = "₹" + System.Text.RegularExpressions.Regex.Match(amount, @"\d+(\.\d+)?").Value;
                                    System.Drawing.Size aSize = TextRenderer.MeasureText(amount, Transaction.font);

                                    System.Drawing.Size bSize = TextRenderer.MeasureText("Scan QR Code to Pay", Transaction.font);
                                    Font font = Transaction.font;
                                    Font textfont = new Font("Arial", (float)14, FontStyle.Regular);
                                    Brush brush = new SolidBrush(Color.FromArgb(Global.f.r, Global.f.g, Global.f.b));

                                    // The heading and amount are centred on x 350, within a
                                    // 140-pixel column starting at x 280, at y 120 and y 170. For
                                    // example, text 100 pixels wide starts at x 300.
                                    graphics.DrawString("Scan QR Code to Pay", font, brush, (float)((140 - bSize.Width) / 2) + 280, 120);
                                    graphics.DrawString(amount, font, brush, (float)((140 - aSize.Width) / 2) + 280, 170);

                                    qrImgBmp = (Bitmap)img;
                                }
                                else
                                {
                                    qrImgBmp = DqrImg;
                                }


                                // Both copies are 480 by 800. preImage goes only to the main
                                // form's preview here, and rtImage is encoded.
                                Bitmap rtImage = new Bitmap((Image)qrImgBmp, new Size(480, 800));
                                Bitmap preImage = new Bitmap((Image)qrImgBmp, new Size(480, 800));
                                try
                                {
                                    Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
                                    {
                                        Global.mainform.pictureBox1.Image = preImage;
                                    });
                                }

                                catch { }

                                orderid = orderid.Trim();
                                invoiceid = invoiceid.Trim();
                                mnoid = mnoid.Trim();
                                qrcode_id = qrcode_id.Trim();
                                amount = amount.Trim();

                                var compressedImageBytes = new byte[] { };
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    rtImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                    compressedImageBytes = ms.ToArray();
                                }

                                // The same size-limit loop runs here: the JPEG is re-encoded from
                                // quality 100 in steps of 5 until it fits or the quality-5 pass
                                // has run.
                                if (Global.f.imagesize > 0)
                                {
                                    int imgSize = Global.f.imagesize * 1024;
                                    long imagelength = compressedImageBytes.Length;

                                    if (imagelength > imgSize)
                                    {
                                        int quality = 100;

                                        do
                                        {
                                            using (MemoryStream ms = new MemoryStream())
                                            {
                                                ImageCodecInfo myImageEncoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault(enc => enc.FormatID == ImageFormat.Jpeg.Guid);
                                                System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);

                                                myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                                                rtImage.Save(ms, myImageEncoder, myEncoderParameters);

                                                compressedImageBytes = ms.ToArray();
                                            }

                                            quality -= 5;

                                        } while (compressedImageBytes.Length > imgSize && quality > 0);
                                    }
                                    else
                                    {
                                        compressedImageBytes = compressedImageBytes;
                                    }
                                }
                                else
                                {
                                    compressedImageBytes = compressedImageBytes;
                                }

                                try { Global.mainform.label35.Invoke((MethodInvoker)delegate { Global.mainform.label35.Text = ""; }); } catch { }

                                // qr450 uploads to wifijpgApi1 like a13pro, so both types share
                                // one address setting.
                                var client2 = new RestSharp.RestClient(Global.f.wifijpgApi1 + "/data/images");
                                client2.Timeout = 10000;

                                RestSharp.RestRequest request2 = new RestRequest(RestSharp.Method.POST);
                                request2.AlwaysMultipartFormData = true;
                                request2.AddFile("image", compressedImageBytes, DateTime.Now.Ticks.ToString() + ".jpeg", "image/jpeg");
                                var response2 = client2.Execute(request2);

                                try
                                {
                                    // The audio modes match the a13pro branch, again sent to
                                    // wifijpgApi1.
                                    if (Global.f.playaudio == true)
                                    {
                                        if (Global.f.texttomp3 == false && Global.f.mp3astext == false)
                                        {
                                            var client3 = new RestSharp.RestClient(Global.f.wifijpgApi1 + "/data/voice");
                                            client3.Timeout = 10000;

                                            RestSharp.RestRequest request3 = new RestRequest(RestSharp.Method.GET);
                                            var response3 = client3.Execute(request3);
                                        }
                                        else if (Global.f.mp3astext == true)
                                        {
                                            if (string.IsNullOrWhiteSpace(Global.f.qrVoice) == false)
                                            {
                                                string voice = System.Text.RegularExpressions.Regex.Replace(Global.f.qrVoice, "{{amount}}", amount, RegexOptions.IgnoreCase);

                                                var client3 = new RestSharp.RestClient(Global.f.wifijpgApi1 + "/data/voice?text=" + HttpUtility.UrlEncode(voice) + "&lang=" + Global.f.voicelang);
                                                client3.Timeout = 10000;

                                                RestSharp.RestRequest request3 = new RestRequest(RestSharp.Method.GET);
                                                var response3 = client3.Execute(request3);
                                            }
                                        }
                                        else
                                        {
                                            if (string.IsNullOrWhiteSpace(Global.f.qrVoice) == false)
                                            {
                                                string voice = System.Text.RegularExpressions.Regex.Replace(Global.f.qrVoice, "{{amount}}", amount, RegexOptions.IgnoreCase);

                                                TextToMp3 textToMp3 = new TextToMp3();
                                                var mp3Data = textToMp3.ConvertTextToMp3(Global.f.orderidQrString, orderid, voice, Global.f.savewav, Global.f.savemp3);

                                                if (mp3Data != null && mp3Data.Length > 0)
                                                {
                                                    mp3Data = EnsureSizeLimit(mp3Data, Global.f.mp3size * 1024);
                                                    var client3 = new RestSharp.RestClient(Global.f.wifijpgApi1 + "/data/mp3");
                                                    client3.Timeout = 10000;
                                                    RestSharp.RestRequest request3 = new RestRequest(RestSharp.Method.POST);
                                                    request3.AlwaysMultipartFormData = true;
                                                    request3.AddFile("/data/mp3", mp3Data, DateTime.Now.Ticks.ToString() + ".mp3", "audio/mpeg");
                                                    var response3 = client3.Execute(request3);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch { }
                            }
                            #endregion

                            else
                            {
                                // This branch is reached only for "a13". It stays null until one
                                // of the two layouts below encodes the image, and the serial send
                                // at the end runs only if that encoding happened.
                                byte[] compressedImageBytes = null;

                                #region M5Direct

                                // The portrait setting decides the layout: false gives the 800 by
                                // 480 landscape layout used by a13pro, true gives the 480 by 800
                                // layout used by qr450.
                                if (!Global.f.portrait)
                                {
                                    // As in a13pro, only the main form's preview is made visible,
                                    // yet all four boxes receive the new image below.
                                    try { Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate { Global.mainform.pictureBox1.Visible = true; }); } catch { }
                                    try { Global.busy21.pictureBox1.Invoke((MethodInvoker)delegate { Global.busy21.pictureBox1.Visible = false; }); } catch { }
                                    try { Global.busy21Cash.pictureBox1.Invoke((MethodInvoker)delegate { Global.busy21Cash.pictureBox1.Visible = false; }); } catch { }
                                    try { Global.petPooja.pictureBox1.Invoke((MethodInvoker)delegate { Global.petPooja.pictureBox1.Visible = false; }); } catch { }

                                    Bitmap qrImgBmp = null;
                                    // A non-null bitmap from DqrImage skips the landscape drawing.
                                    Bitmap DqrImg = DisPlayQR.DqrImage(Global.f.orderidQrString, qr, amount, orderid, "");
                                    if (DqrImg == null)
                                    {
                                        if (string.IsNullOrEmpty(companyname) == true)
                                        {
                                            companyname = "abc";
                                        }
                                        ZXing.BarcodeWriter barcodeWriter = new ZXing.BarcodeWriter
                                        {
                                            Options = new ZXing.QrCode.QrCodeEncodingOptions
                                            {
                                                DisableECI = true,
                                                CharacterSet = "UTF-8",
                                                Width = 280,
                                                Height = 280,
                                                Margin = 0,
                                                ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H
                                            },
                                            Format = ZXing.BarcodeFormat.QR_CODE
                                        };
                                        Bitmap qrimg = barcodeWriter.Write(qr);

                                        string file = "";
                                        // The same folder, random pick and fallback as a13pro are
                                        // used for the landscape background.
                                        string imgFolder = Transaction.resource_folder + @"\" + "qrbg_800x480_tallato";
                                        VideoExtentions ve = new VideoExtentions();
                                        ve.imageExtensions = Global.f.imageExtensions;
                                        string[] filePaths = (Directory.Exists(imgFolder) ? Directory.GetFiles(imgFolder, "*.*") : new string[0]).Where(ve.IsImageFile).ToArray();
                                        if (filePaths.Length > 0)
                                        {
                                            Random rnd = new Random();
                                            file = filePaths[rnd.Next(filePaths.Length)];
                                        }
                                        else
                                        {
                                            file = Transaction.resource_folder + @"\" + "qrbg_800x480.png";
                                        }
                                        if (string.IsNullOrWhiteSpace(file))
                                        {
                                            file = Transaction.resource_folder + @"\" + "qrbg_800x480.png";
                                        }
                                        img = Image.FromFile(file);
                                        // The file is scaled to 800 by 480 and the loaded original
                                        // is disposed straight away.
                                        using (Image loaded = img) img = new Bitmap(loaded, new Size(800, 480));


                                        img3 = qrimg;

                                        if (System.IO.File.Exists(Transaction.resource_folder + @"\" + "QR_Circle2.png") == true)
                                        {
                                            img5 = (Bitmap)Image.FromFile(Transaction.resource_folder + @"\" + "QR_Circle2.png");
                                        }

                                        graphics = System.Drawing.Graphics.FromImage(img);
                                        // The QR is placed as in a13pro: with W = 800 it lands at
                                        // (500, 150) in the right-hand part of the canvas.
                                        graphics.DrawImage(img3, ((img.Width - img3.Width + 480) / 2), ((img.Width - img3.Width - 480) / 2) + 130, img3.Height, img3.Width);

                                        string collectIcon = Transaction.resource_folder + @"\" + "QR_CollectIcon.png";
                                        if (System.IO.File.Exists(collectIcon) == true)
                                        {
                                            img2 = Image.FromFile(collectIcon);
                                            graphics.DrawImage(img2, ((img.Width - img2.Width + 480) / 2), ((img.Width - img2.Width - 480) / 2) + 130, img2.Height, img2.Width);
                                        }

                                        Transaction.font = new System.Drawing.Font("Arial", (float)20, FontStyle.Bold);
                                        amount = "₹" + System.Text.RegularExpressions.Regex.Match(amount, @"\d+(\.\d+)?").Value;
                                        System.Drawing.Size aSize = TextRenderer.MeasureText(amount, Transaction.font);

                                        System.Drawing.Size bSize = TextRenderer.MeasureText("Scan QR Code to Pay", Transaction.font);
                                        Font font = Transaction.font;
                                        Font textfont = new Font("Arial", (float)14, FontStyle.Regular);
                                        Brush brush = new SolidBrush(Color.FromArgb(Global.f.r, Global.f.g, Global.f.b));

                                        // Both lines are centred in the 320-pixel column from x
                                        // 480, at y 23 and y 73. The colour comes from the r, g
                                        // and b settings.
                                        graphics.DrawString("Scan QR Code to Pay", font, brush, (float)((320 - bSize.Width) / 2) + 480, 23);
                                        graphics.DrawString(amount, font, brush, (float)((320 - aSize.Width) / 2) + 480, 73);

                                        qrImgBmp = (Bitmap)img;
                                    }
                                    else
                                    {
                                        qrImgBmp = DqrImg;
                                    }

                                    // resizedImage is shown in the previews and its copy rtImage is
                                    // encoded, so the UI thread and the encoder never share a bitmap.
                                    Bitmap resizedImage = new Bitmap((Image)qrImgBmp, new Size(800, 480));
                                    Bitmap rtImage = new Bitmap((Image)qrImgBmp, new Size(800, 480));

                                    try
                                    {
                                        // Each preview update has its own try, so a missing form
                                        // only skips itself.
                                        Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
                                        {
                                            Global.mainform.pictureBox1.Image = resizedImage;
                                        });
                                    }
                                    catch { }
                                    try
                                    {
                                        Global.petPooja.pictureBox1.Invoke((MethodInvoker)delegate
                                        {
                                            Global.petPooja.pictureBox1.Image = resizedImage;
                                        });
                                    }
                                    catch { }
                                    try
                                    {
                                        Global.busy21.pictureBox1.Invoke((MethodInvoker)delegate
                                        {
                                            Global.busy21.pictureBox1.Image = resizedImage;
                                        });
                                    }
                                    catch { }
                                    try
                                    {
                                        Global.busy21Cash.pictureBox1.Invoke((MethodInvoker)delegate
                                        {
                                            Global.busy21Cash.pictureBox1.Image = resizedImage;
                                        });
                                    }
                                    catch { }

                                    orderid = orderid.Trim();
                                    invoiceid = invoiceid.Trim();
                                    mnoid = mnoid.Trim();
                                    qrcode_id = qrcode_id.Trim();
                                    amount = amount.Trim();

                                    // The JPEG is encoded from rtImage. When imagesize is above
                                    // zero, the next step brings it within the limit as far as
                                    // quality 5 allows.
                                    compressedImageBytes = new byte[] { };
                                    using (MemoryStream ms = new MemoryStream())
                                    {
                                        rtImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                        compressedImageBytes = ms.ToArray();
                                    }

                                    // Same loop as the other branches: at most 20 encodings, from
                                    // quality 100 down to 5.
                                    if (Global.f.imagesize > 0)
                                    {
                                        int imgSize = Global.f.imagesize * 1024;
                                        long imagelength = compressedImageBytes.Length;

                                        if (imagelength > imgSize)
                                        {
                                            int quality = 100;

                                            do
                                            {
                                                using (MemoryStream ms = new MemoryStream())
                                                {
                                                    ImageCodecInfo myImageEncoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault(enc => enc.FormatID == ImageFormat.Jpeg.Guid);
                                                    System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);

                                                    myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                                                    rtImage.Save(ms, myImageEncoder, myEncoderParameters);

                                                    compressedImageBytes = ms.ToArray();
                                                }

                                                quality -= 5;

                                            } while (compressedImageBytes.Length > imgSize && quality > 0);
                                        }
                                        else
                                        {
                                            compressedImageBytes = compressedImageBytes;
                                        }
                                    }
                                    else
                                    {
                                        compressedImageBytes = compressedImageBytes;
                                    }

                                    // label35 is cleared here and again just before the serial
                                    // send below.
                                    try { Global.mainform.label35.Invoke((MethodInvoker)delegate { Global.mainform.label35.Text = ""; }); } catch { }
                                }
                                #endregion M5Direct

                                #region m5 portrait
                                else
                                {
                                    // The portrait a13 layout differs from qr450 only in its
                                    // smaller 200-pixel QR. The a13 preview still goes only to the
                                    // main form.
                                    try { Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate { Global.mainform.pictureBox1.Visible = true; }); } catch { }
                                    try { Global.petPooja.pictureBox1.Invoke((MethodInvoker)delegate { Global.petPooja.pictureBox1.Visible = false; }); } catch { }
                                    try { Global.busy21.pictureBox1.Invoke((MethodInvoker)delegate { Global.busy21.pictureBox1.Visible = false; }); } catch { }
                                    try { Global.busy21Cash.pictureBox1.Invoke((MethodInvoker)delegate { Global.busy21Cash.pictureBox1.Visible = false; }); } catch { }
                                    Bitmap qrImgBmp = null;
                                    Bitmap DqrImg = DisPlayQR.DqrImage(Global.f.orderidQrString, qr, amount, orderid, "");
                                    if (DqrImg == null)
                                    {
                                        if (string.IsNullOrEmpty(companyname) == true)
                                        {
                                            companyname = "abc";
                                        }
                                        // A 200 by 200 QR is drawn at the fixed point (60, 45), so
                                        // it covers x 60 to 260 and y 45 to 245.
                                        ZXing.BarcodeWriter barcodeWriter = new ZXing.BarcodeWriter
                                        {
                                            Options = new ZXing.QrCode.QrCodeEncodingOptions
                                            {
                                                DisableECI = true,
                                                CharacterSet = "UTF-8",
                                                Width = 200,
                                                Height = 200,
                                                Margin = 0,
                                                ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H
                                            },
                                            Format = ZXing.BarcodeFormat.QR_CODE
                                        };
                                        Bitmap qrimg = barcodeWriter.Write(qr);

                                        // White pixels become transparent, all others black
                                        Bitmap transparentImage = new Bitmap(qrimg.Width, qrimg.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                                        // As in qr450, only pure white pixels become transparent
                                        // and every other pixel becomes solid black. For 200 by
                                        // 200 that is 40,000 pixels.
                                        for (int yImg = 0; yImg < qrimg.Height; yImg++)
                                        {
                                            for (int xImg = 0; xImg < qrimg.Width; xImg++)
                                            {
                                                Color pixelColor = qrimg.GetPixel(xImg, yImg);
                                                if (pixelColor.R == 255 && pixelColor.G == 255 && pixelColor.B == 255)
                                                {
                                                    transparentImage.SetPixel(xImg, yImg, Color.Transparent);
                                                }
                                                else
                                                {
                                                    transparentImage.SetPixel(xImg, yImg, Color.Black);
                                                }
                                            }
                                        }

                                        string file = "";
                                        // Portrait backgrounds come from the same folder as qr450,
                                        // with the same fallback PNG.
                                        string imgFolder = Transaction.resource_folder + @"\" + "qrbg_600x800";
                                        VideoExtentions ve = new VideoExtentions();
                                        ve.imageExtensions = Global.f.imageExtensions;
                                        string[] filePaths = (Directory.Exists(imgFolder) ? Directory.GetFiles(imgFolder, "*.*") : new string[0]).Where(ve.IsImageFile).ToArray();
                                        if (filePaths.Length > 0)
                                        {
                                            Random rnd = new Random();
                                            file = filePaths[rnd.Next(filePaths.Length)];
                                        }
                                        else
                                        {
                                            file = Transaction.resource_folder + @"\" + "qrbg_600x800.png";
                                        }
                                        if (string.IsNullOrWhiteSpace(file))
                                        {
                                            file = Transaction.resource_folder + @"\" + "qrbg_600x800.png";
                                        }

                                        img = System.Drawing.Image.FromFile(file);
                                        // The file is scaled to 480 by 800 and the loaded original
                                        // is disposed at once.
                                        using (Image loaded = img) img = new Bitmap(loaded, new Size(480, 800));

                                        img3 = qrimg;

                                        if (System.IO.File.Exists(Transaction.resource_folder + @"\" + "QR_Circle2.png") == true)
                                        {
                                            img5 = (Bitmap)Image.FromFile(Transaction.resource_folder + @"\" + "QR_Circle2.png");
                                        }

                                        graphics = System.Drawing.Graphics.FromImage(img);

                                        // The transparent QR is passed as Height, Width, which is
                                        // the same value because it is square.
                                        graphics.DrawImage(transparentImage, 60, 45, transparentImage.Height, transparentImage.Width);

                                        Transaction.font = new System.Drawing.Font("Arial", (float)20, FontStyle.Bold);
                                        amount = "₹" + System.Text.RegularExpressions.Regex.Match(amount, @"\d+(\.\d+)?").Value;
                                        System.Drawing.Size aSize = TextRenderer.MeasureText(amount, Transaction.font);

                                        System.Drawing.Size bSize = TextRenderer.MeasureText("Scan QR Code to Pay", Transaction.font);
                                        Font font = Transaction.font;
                                        Font textfont = new Font("Arial", (float)14, FontStyle.Regular);
                                        Brush brush = new SolidBrush(Color.FromArgb(Global.f.r, Global.f.g, Global.f.b));

                                        // The heading and amount are centred on x 350, at y 120
                                        // and y 170, as in qr450.
                                        graphics.DrawString("Scan QR Code to Pay", font, brush, (float)((140 - bSize.Width) / 2) + 280, 120);
                                        graphics.DrawString(amount, font, brush, (float)((140 - aSize.Width) / 2) + 280, 170);

                                        qrImgBmp = (Bitmap)img;
                                    }
                                    else
                                    {
                                        qrImgBmp = DqrImg;
                                    }


                                    // resizedImage goes to the main form's preview, and rtImage is
                                    // the copy that gets encoded.
                                    Bitmap resizedImage = new Bitmap((Image)qrImgBmp, new Size(480, 800));
                                    Bitmap rtImage = new Bitmap((Image)qrImgBmp, new Size(480, 800));
                                    try
                                    {
                                        Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
                                        {
                                            Global.mainform.pictureBox1.Image = resizedImage;
                                        });
                                    }

                                    catch { }

                                    orderid = orderid.Trim();
                                    invoiceid = invoiceid.Trim();
                                    mnoid = mnoid.Trim();
                                    qrcode_id = qrcode_id.Trim();
                                    amount = amount.Trim();

                                    // The portrait JPEG is encoded the same way as the landscape
                                    // one. The following limit loop fills compressedImageBytes for
                                    // the shared serial send.
                                    compressedImageBytes = new byte[] { };
                                    using (MemoryStream ms = new MemoryStream())
                                    {
                                        rtImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                        compressedImageBytes = ms.ToArray();
                                    }

                                    // The same size loop: re-encoding from quality 100 in steps of
                                    // 5 until the JPEG fits imagesize kilobytes or the quality-5
                                    // pass has run.
                                    if (Global.f.imagesize > 0)
                                    {
                                        int imgSize = Global.f.imagesize * 1024;
                                        long imagelength = compressedImageBytes.Length;

                                        if (imagelength > imgSize)
                                        {
                                            int quality = 100;

                                            do
                                            {
                                                using (MemoryStream ms = new MemoryStream())
                                                {
                                                    ImageCodecInfo myImageEncoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault(enc => enc.FormatID == ImageFormat.Jpeg.Guid);
                                                    System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);

                                                    myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                                                    rtImage.Save(ms, myImageEncoder, myEncoderParameters);

                                                    compressedImageBytes = ms.ToArray();
                                                }

                                                quality -= 5;

                                            } while (compressedImageBytes.Length > imgSize && quality > 0);
                                        }
                                        else
                                        {
                                            compressedImageBytes = compressedImageBytes;
                                        }
                                    }
                                    else
                                    {
                                        compressedImageBytes = compressedImageBytes;
                                    }

                                    try { Global.mainform.label35.Invoke((MethodInvoker)delegate { Global.mainform.label35.Text = ""; }); } catch { }
                                }
                                #endregion

                                // M5Direct Code

                                if (compressedImageBytes != null)
                                {
                                    // Both a13 layouts share this serial send. It uses the same
                                    // header, "ok", bytes and acknowledgement order as the wifi
                                    // branch but does not touch sendCheckjpeg.
                                    this.Open(showMsg);
                                    try { Global.mainform.label35.Invoke((MethodInvoker)delegate { Global.mainform.label35.Text = ""; }); } catch { }

                                    // readserialdata is cleared so that only a reply to this
                                    // header can count.
                                    Global.f.readserialdata = "";
                                    // The header gives the JPEG's exact byte count. For example,
                                    // 41000 bytes gives "jpg_size":41000 followed by CR LF.
                                    string cmd = "MSG#{\"timestamp\":" + DateTime.Now.Ticks.ToString() + ",\"ledcontrol\":\"GREEN\",\"jpg_size\":" + compressedImageBytes.Length.ToString() + "}\r\n";

                                    if (Global.f.serialType != 1)
                                    {
                                        SendByte.WriteWithoutNewLine(cmd);
                                    }
                                    else
                                    {
                                        SendByte.WriteWithoutNewLine(cmd);
                                    }
                                    // The reply is polled up to 500 times with 10 ms sleeps, about
                                    // 5 seconds. Any lower-cased reply containing "ok" ends the
                                    // wait.
                                    bool s = true;
                                    int cnt = 0;
                                    string okAck = "";
                                    while (s)
                                    {
                                        if (cnt >= 500)
                                        {
                                            break;
                                        }
                                        try
                                        {
                                            string data = Global.f.readserialdata;
                                            if (!string.IsNullOrWhiteSpace(data))
                                            {
                                                okAck = data;

                                                if (data.ToLower().ToString().Trim().Contains("okjpg") || data.ToLower().ToString().Trim().Contains("ok"))
                                                {
                                                    okAck = "ok";
                                                    break;
                                                }
                                            }
                                        }
                                        catch (ObjectDisposedException) { }
                                        catch { }
                                        Thread.Sleep(10);
                                        cnt++;
                                    }
                                    // The image is sent only when the wait matched. Otherwise
                                    // okAck holds the last reply or "", and both the image and the
                                    // audio are skipped.
                                    if (okAck.ToLower().ToString().Trim() == "okjpg" || okAck.ToLower().ToString().Trim() == "ok")
                                    {
                                        Global.f.readserialdata = "";
                                        // The buffer is cleared before the bytes go out so that
                                        // the header's "ok" cannot count as the image
                                        // acknowledgement.
                                        SendByte.WriteWithChunk(compressedImageBytes);

                                        try
                                        {
                                            // This acknowledgement wait ends on "true" or "ok" or
                                            // after about 5 seconds. Its outcome does not affect
                                            // the audio step.
                                            bool s4 = true;
                                            int cnt4 = 0;
                                            while (s4)
                                            {
                                                if (cnt4 >= 500)
                                                {
                                                    break;
                                                }
                                                try
                                                {
                                                    string data = Global.f.readserialdata;
                                                    if (!string.IsNullOrWhiteSpace(data))
                                                    {

                                                        if (data.ToLower().ToString().Trim().Contains("true") || data.ToLower().ToString().Trim().Contains("ok"))
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                                catch (ObjectDisposedException) { }
                                                catch { }
                                                Thread.Sleep(10);
                                                cnt4++;

                                            }
                                        }
                                        catch { }
                                        try
                                        {

                                            // Audio here has two modes: without texttomp3 the
                                            // fixed voice command is written, and with texttomp3 a
                                            // local MP3 is sent in its own handshake. mp3astext is
                                            // not consulted in this path.
                                            if (Global.f.playaudio == true)
                                            {
                                                if (Global.f.texttomp3 == false)
                                                {
                                                    // The fixed command is written once and nothing is
                                                    // awaited afterwards.
                                                    SendByte.WriteWithoutNewLine("MSG#{\"t\":\"22e68ea0\",\"c\":\"voice\"}\r\n");
                                                }
                                                else
                                                {
                                                    if (string.IsNullOrWhiteSpace(Global.f.qrVoice) == false)
                                                    {
                                                        // The template's "{{amount}}" is filled, in any
                                                        // letter case, with the "₹" form when this method
                                                        // drew the image, for example "₹250.00".
                                                        string voice = System.Text.RegularExpressions.Regex.Replace(Global.f.qrVoice, "{{amount}}", amount, RegexOptions.IgnoreCase);

                                                        TextToMp3 textToMp3 = new TextToMp3();
                                                        var mp3Data = textToMp3.ConvertTextToMp3(Global.f.orderidQrString, orderid, voice, Global.f.savewav, Global.f.savemp3);

                                                        // The MP3 is sent only when one was produced and
                                                        // mp3size is above zero. That limit, times 1024, is
                                                        // passed to EnsureSizeLimit.
                                                        if (mp3Data != null && Global.f.mp3size > 0)
                                                        {
                                                            mp3Data = EnsureSizeLimit(mp3Data, Global.f.mp3size * 1024);

                                                            Global.f.readserialdata = "";
                                                            // The header gives the exact length of the MP3 after
                                                            // the size limit was applied.
                                                            string cmd1 = "MSG#{\"timestamp\":" + DateTime.Now.Ticks.ToString() + ",\"t\":\"gTTSmp3\",\"c\":\"mp3data\",\"mp3_size\":" + mp3Data.Length.ToString() + "}\r\n";

                                                            if (Global.f.serialType != 1)
                                                            {
                                                                SendByte.WriteWithoutNewLine(cmd1);
                                                            }
                                                            else
                                                            {
                                                                SendByte.WriteWithoutNewLine(cmd1);
                                                            }

                                                            bool s1 = true;
                                                            int cnt1 = 0;
                                                            string okAck1 = "";
                                                            // This wait is like the image header wait: about 5
                                                            // seconds, and any reply containing "ok" passes.
                                                            while (s1)
                                                            {
                                                                if (cnt1 >= 500)
                                                                {
                                                                    break;
                                                                }
                                                                try
                                                                {
                                                                    string data = Global.f.readserialdata;
                                                                    if (!string.IsNullOrWhiteSpace(data))
                                                                    {
                                                                        okAck1 = data;

                                                                        if (data.ToLower().ToString().Trim().Contains("okjpg") || data.ToLower().ToString().Trim().Contains("ok"))
                                                                        {
                                                                            okAck1 = "ok";
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                                catch (ObjectDisposedException) { }
                                                                catch { }

                                                                Thread.Sleep(10);
                                                                cnt1++;

                                                            }
                                                            // The MP3 bytes follow only after a matching reply.
                                                            // The buffer is cleared first so the header's "ok"
                                                            // cannot count as the data acknowledgement.
                                                            if (okAck1.ToLower().ToString().Trim() == "okjpg" || okAck1.ToLower().ToString().Trim() == "ok")
                                                            {
                                                                Global.f.readserialdata = "";

                                                                SendByte.WriteWithChunk(mp3Data);
                                                                bool s2 = true;
                                                                int cnt2 = 0;
                                                                // The final wait ends on "true" or "ok" or after
                                                                // about 5 seconds. Its result is not used.
                                                                while (s2)
                                                                {
                                                                    if (cnt2 >= 500)
                                                                    {
                                                                        break;
                                                                    }
                                                                    try
                                                                    {
                                                                        string data = Global.f.readserialdata;
                                                                        if (!string.IsNullOrWhiteSpace(data))
                                                                        {
                                                                            if (data.ToLower().ToString().Trim().Contains("true") || data.ToLower().ToString().Trim().Contains("ok"))
                                                                            {
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                    catch (ObjectDisposedException) { }
                                                                    catch { }
                                                                    Thread.Sleep(10);
                                                                    cnt2++;

                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The inner handler catches failures from the drawing and the
                            // branches, such as a missing background file or a bad colour value.
                            // It shows them only when showMsg is set and always tries to log
                            // message, type and stack trace.
                            if (showMsg == true)
                            {
                                System.Windows.Forms.MessageBox.Show(ex.Message);
                            }
                            try
                            {
                                Writer.Log(Environment.NewLine + DateTime.Now +
                               Environment.NewLine + "Error: " + ex.Message.ToString() +
                               Environment.NewLine + ex.GetType() +
                               Environment.NewLine + ex.StackTrace.ToString());
                            }
                            catch { }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The outer handler catches what escapes the inner one, including an
                        // exception thrown by the inner handler's own message box. It reports and
                        // logs the same way.
                        if (showMsg == true)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                        }
                        try
                        {
                            Writer.Log(Environment.NewLine + DateTime.Now +
                           Environment.NewLine + "Error: " + ex.Message.ToString() +
                           Environment.NewLine + ex.GetType() +
                           Environment.NewLine + ex.StackTrace.ToString());
                        }
                        catch { }
                    }
                }
                finally
                {
                    // The finally block disposes the background, graphics, QR, icon and badge. img3 is
                    // the ZXing bitmap, so it is released here too. The scaled copies given to the
                    // preview controls are not disposed, so the UI keeps them valid.
                    try
                    {
                        if (img != null) img.Dispose();
                        if (graphics != null) graphics.Dispose();
                        if (img3 != null) img3.Dispose();
                        if (img2 != null) img2.Dispose();
                        if (img5 != null) img5.Dispose();
                    }
                    catch { }
                }
                // checkqrload is restored after the finally block, so it is true again even when
                // an exception was caught above.
                Global.f.checkqrload = true;
                // The QR text is returned as received, without trimming. Whether the device
                // acknowledged the image does not change the return value.
                return qr;
            }
        }
    }
}
