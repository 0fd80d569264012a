/*
 * Shows the payment QR screen, picking the target screen from the string in from. getQR_V3 does
 * not draw anything: it finds an existing image file in the images folder and passes its name to a
 * form setter. SaveImgv2 builds a new image from a background file and the QR returned by
 * createImage, saves it, then loads the saved file into a picture box. Both use ../../images when
 * Global.initialFlags.UseAndroidBox is set and ./images otherwise. Both catch every exception:
 * getQR_V3 returns an empty string, and SaveImgv2 logs it.
 */
using System;
using System.Linq;
using System.IO;
using System.Drawing.Imaging;
using RestSharp;
using System.Drawing;
using Http_Listener;
using System.Threading.Tasks;
using System.Security.Authentication;
using PaytmChecksum;
using RJCP.IO.Ports;

namespace QrDisplayPaymentGateway.Class
{
    public partial class DisPlayQR
    {
        /// <summary>
        /// Returns an empty string on every path, including after a caught exception, so its only
        /// effect is passing one file name to a form setter. What gets shown depends on from and on
        /// the folder contents. A from value not matched below changes nothing.
        /// </summary>
        public async Task<string> getQR_V3(string amount, string orderid, string invoiceid, string mnoid, string qrcode_id, string qrString, string from, bool showMsg, string vpa = "")
        {
            try
            {
                // Only the exact text "0.0" is replaced; "0", "0.00" or an empty string pass
                // through unchanged.
                if (amount == "0.0") amount = "0.1";
                string[] imageExtensions = new string[] { ".png", ".jpg", ".jpeg" };
                // The spellings differ: "generateQRTest" takes this plain branch, while
                // "generateQR_Test" takes the last branch, which also passes "test" to the setter.
                if (from == "generateQR" || from == "generateQRTest")
                {
                    string path = "";
                    // Both folders are relative paths, so they resolve against the process's
                    // current directory.
                    if (Global.initialFlags.UseAndroidBox)
                        path = "../../images";
                    else
                        path = "./images";

                    DirectoryInfo info = new DirectoryInfo(path);
                    // Sorted oldest creation time first, so when several files qualify, the
                    // earliest created one wins. For example, a_display.JPG created before
                    // display.png is the one chosen. GetFiles throws if the folder is missing, and
                    // the catch then returns an empty string.
                    FileInfo[] files = info.GetFiles().OrderBy(p => p.CreationTime).ToArray();

                    foreach (var file in files)
                    {
                        // The extension is lower-cased before the lookup, so .PNG or .Jpeg match,
                        // while .gif or .bmp are skipped.
                        if (imageExtensions.Contains(Path.GetExtension(file.Name).ToLower()))
                        {
                            // This is a case-insensitive substring test, so a name such as
                            // Cashdisplay.png also qualifies.
                            if (file.Name.ToLower().Contains("display"))
                            {
                                Global.mainform.SetImageFile(file.Name);

                                // Stopping at the first match means the setter runs at most once
                                // per call.
                                break;
                            }
                        }
                    }
                }
                else if (from == "PlutusCashImg")
                {
                    string path = "";
                    if (Global.initialFlags.UseAndroidBox)
                        path = "../../images";
                    else
                        path = "./images";

                    // Same search as the first branch; only the setter called differs.
                    DirectoryInfo info = new DirectoryInfo(path);
                    FileInfo[] files = info.GetFiles().OrderBy(p => p.CreationTime).ToArray();
                    foreach (var file in files)
                    {
                        if (imageExtensions.Contains(Path.GetExtension(file.Name).ToLower()))
                        {
                            if (file.Name.ToLower().Contains("display"))
                            {
                                Global.mainform.SetImageFileCash(file.Name);

                                break;
                            }
                        }
                    }
                }
                else if (from == "PetPoojaImg")
                {
                    string path = "";
                    if (Global.initialFlags.UseAndroidBox)
                        path = "../../images";
                    else
                        path = "./images";

                    DirectoryInfo info = new DirectoryInfo(path);
                    FileInfo[] files = info.GetFiles().OrderBy(p => p.CreationTime).ToArray();
                    foreach (var file in files)
                    {
                        if (imageExtensions.Contains(Path.GetExtension(file.Name).ToLower()))
                        {
                            if (file.Name.ToLower().Contains("display"))
                            {
                                Global.mainform.SetImage_PetPooja(file.Name);

                                break;
                            }
                        }
                    }

                }
                else if (from == "generateQR_Test")
                {
                    string path = "";
                    if (Global.initialFlags.UseAndroidBox)
                        path = "../../images";
                    else
                        path = "./images";

                    DirectoryInfo info = new DirectoryInfo(path);
                    FileInfo[] files = info.GetFiles().OrderBy(p => p.CreationTime).ToArray();
                    foreach (var file in files)
                    {
                        if (imageExtensions.Contains(Path.GetExtension(file.Name).ToLower()))
                        {
                            if (file.Name.ToLower().Contains("display"))
                            {

                                // The extra "test" argument is the only difference from the
                                // generateQR branch.
                                Global.mainform.SetImageFile(file.Name, "test");

                                break;
                            }
                        }
                    }

                    return "";
                }

                return "";

            }
            catch (Exception e)
            {
                // The exception is dropped without logging, unlike in SaveImgv2.
                return "";
            }
        }
        /// <summary>
        /// Builds a 300x300 composite of the background image and the QR, saves it to disk and
        /// reloads it into the picture box for the selected screen. Any exception is logged, and
        /// shown when showMsg is set.
        /// </summary>
        private async Task SaveImgv2(string amount, string orderid, string invoiceid, string mnoid, string qrcode_id, string qrString, string from, bool showMsg, string vpa = "")
        {
            try
            {
                // Only the "Please Pay" text in the first branch reads amount; the composite image
                // does not use it.
                if (amount == "0.0") amount = "0.1";
                if (from == "generateQR" || from == "generateQRTest")
                {
                    string path = "";
                    if (Global.initialFlags.UseAndroidBox)
                        path = "../../images/display.png";
                    else
                        path = "./images/display.png";

                    // Image.FromFile keeps the background file locked until imageIn is disposed
                    // below.
                    Image imageIn = Image.FromFile(path);
                    // The out argument overwrites path, so from here on path holds whatever
                    // createImage reports, not the background file, and the saved name comes from
                    // that value. When img is null, the composite is the background alone.
                    Image img = createImage(qrString, 300, out path);

                    // The canvas is fixed at 300x300, so anything drawn past either edge is cut
                    // off.
                    Image result = new Bitmap(300, 300);
                    using (Graphics g = Graphics.FromImage(result))
                    {
                        g.DrawImage(imageIn, new Point(0, 0)); //x, y
                        // The QR's left edge sits where the background ends, with its top at y
                        // 110. For example, a 120-pixel-wide background puts the QR at (120, 110),
                        // leaving at most 180x190 pixels of it on the canvas.
                        if (img != null)
                            g.DrawImage(img, new Point(imageIn.Width, 110));

                    }
                    // Every ".png" in the path is replaced, so ./images/abc.png becomes
                    // ./images/abcQR.jpg. A path without ".png" stays as it is, and Save writes to
                    // that file.
                    path = path.Replace(".png", "QR.jpg");
                    result.Save(path);
                    result.Dispose();
                    // The QR image, if createImage made one, is released only after the composite
                    // has been drawn and saved.
                    var dispose = img;
                    img = null;
                    if (img == null)
                    {
                        dispose?.Dispose();
                    }
                    imageIn.Dispose();

                    // The saved file is read back because result was already disposed above.
                    Image offlineImg = new Bitmap(path);
                    // isBusy21Ready chooses between the two screens; the generateQR_Test branch
                    // skips this check and always uses busy21.
                    if (Global.initialFlags.isBusy21Ready)
                        Global.busy21.pictureBox1.Image = offlineImg;
                    else
                        Global.mainform.pictureBox1.Image = offlineImg;

                    // The label is cleared first so an earlier amount does not stay on screen when
                    // showMsg is false.
                    Global.mainform.lbldisplaymsg.Text = "";
                    if (showMsg) Global.mainform.lbldisplaymsg.Text = "Please Pay : ₹" + amount;
                    // The size in KB, for example "2.44" for a 2,500-byte file.
                    Global.mainform.label35.Text = "QR Img size : " + (new FileInfo(path).Length / 1024.0).ToString("N2");

                    return;
                }
                // Cash screen: Cashdisplay.png is the background, the image always goes to
                // busy21Cash, and the display message label is left unchanged.
                if (from == "PlutusCashImg")
                {
                    string path = "";
                    if (Global.initialFlags.UseAndroidBox)
                        path = "../../images/Cashdisplay.png";
                    else
                        path = "./images/Cashdisplay.png";

                    Image imageIn = Image.FromFile(path);
                    Image img = createImage(qrString, 300, out path);

                    Image result = new Bitmap(300, 300);
                    using (Graphics g = Graphics.FromImage(result))
                    {
                        g.DrawImage(imageIn, new Point(0, 0)); //x, y
                        if (img != null)
                            g.DrawImage(img, new Point(imageIn.Width, 110));
                    }

                    path = path.Replace(".png", "QR.jpg");
                    result.Save(path);
                    result.Dispose();
                    var dispose = img;
                    img = null;
                    if (img == null)
                    {
                        dispose?.Dispose();
                    }
                    imageIn.Dispose();

                    Image offlineImg = new Bitmap(path);

                    Global.busy21Cash.pictureBox1.Image = offlineImg;
                    Global.mainform.label35.Text = "QR Img size : " + (new FileInfo(path).Length / 1024.0).ToString("N2");
                    return;
                }
                if (from == "PetPoojaImg")
                {


                    string path = "";
                    if (Global.initialFlags.UseAndroidBox)
                        path = "../../images/display.png";
                    else
                        path = "./images/display.png";
                    Image imageIn = Image.FromFile(path);
                    Image img = createImage(qrString, 300, out path);

                    Image result = new Bitmap(300, 300);
                    using (Graphics g = Graphics.FromImage(result))
                    {
                        g.DrawImage(imageIn, new Point(0, 0)); //x, y
                        if (img != null)
                            g.DrawImage(img, new Point(imageIn.Width, 110));
                    }

                    path = path.Replace(".png", "QR.jpg");
                    result.Save(path);
                    result.Dispose();
                    var dispose = img;
                    img = null;
                    if (img == null)
                    {
                        dispose?.Dispose();
                    }
                    imageIn.Dispose();

                    Image offlineImg = new Bitmap(path);
                    // The same Bitmap instance is given to both the busy21Cash and petPooja
                    // picture boxes, so the two share one image object.
                    Global.busy21Cash.pictureBox1.Image = offlineImg;

                    Global.petPooja.pictureBox1.Image = offlineImg;
                    // This branch has no return. Control reaches the generateQR_Test check, which
                    // fails because from differs, and then the final return.
                    Global.mainform.label35.Text = "QR Img size : " + (new FileInfo(path).Length / 1024.0).ToString("N2");
                }
                if (from == "generateQR_Test")
                {
                    string path = "";
                    if (Global.initialFlags.UseAndroidBox)
                        path = "../../images/display.png";
                    else
                        path = "./images/display.png";


                    Image imageIn = Image.FromFile(path);
                    Image img = createImage(qrString, 300, out path);

                    Image result = new Bitmap(300, 300);
                    using (Graphics g = Graphics.FromImage(result))
                    {
                        g.DrawImage(imageIn, new Point(0, 0)); //x, y
                        if (img != null)
                            g.DrawImage(img, new Point(imageIn.Width, 110));
                    }

                    path = path.Replace(".png", "QR.jpg");
                    result.Save(path);
                    result.Dispose();
                    var dispose = img;
                    img = null;
                    if (img == null)
                    {
                        dispose?.Dispose();
                    }
                    imageIn.Dispose();

                    Image offlineImg = new Bitmap(path);
                    // Unlike the first branch, this one sets no payment message.
                    Global.busy21.pictureBox1.Image = offlineImg;
                    Global.mainform.label35.Text = "QR Img size : " + (new FileInfo(path).Length / 1024.0).ToString("N2");

                    return;
                }
                return;

            }
            catch (Exception e)
            {
                // The message box appears only when showMsg is set; the log entry is attempted
                // either way.
                if (showMsg) System.Windows.Forms.MessageBox.Show(e.Message);
                // The inner try with an empty catch stops a failure inside Writer.Log from
                // escaping the handler.
                try { Writer.Log(Environment.NewLine + DateTime.Now + Environment.NewLine + "Error: " + e.Message + Environment.NewLine + e.GetType() + Environment.NewLine + e.StackTrace); } catch { }
            }
        }
    }
}
