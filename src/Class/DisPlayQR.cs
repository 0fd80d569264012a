/*
 * Builds the images a QR payment display shows and sends them to the hardware. createImage renders
 * a plain QR code to a PNG file. DqrImage composes a QR code, an amount and stored pictures on a
 * banner canvas described by DqrMatrixTbl rows. ShowSuccess and ShowFail paint a coloured result
 * screen, post it as a JPEG over HTTP for some display types, and put it in the main window. Open
 * and checkPort pick the serial port from MySerial or MySerialCore by Global.f.serialType, and
 * DisplayCallbacks holds small UI and codec helpers.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using RestSharp;
using ZXing;
using ZXing.QrCode;
using System.Runtime.CompilerServices;
using System.Threading;


namespace QrDisplayPaymentGateway.Class
{
	public partial class DisPlayQR
	{
		private sealed partial class DisplayCallbacks
		{
			/// <summary>
			/// Each helper here does one thing. It sets a form's pictureBox1 to 295x200 or 295x427,
			/// clears mainform.label35, or tests a codec for JPEG. NoInlining keeps each one a
			/// separate method that the JIT will not fold into a caller.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bez()
			{
				// 295 wide by 200 high is the short box. The 427-high variants match the 295x427
				// canvas ShowResult paints, so a full result screen fits without scaling.
				Global.busy21.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfa()
			{
				Global.busy21Cash.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfb()
			{
				Global.petPooja.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bfc(ImageCodecInfo c)
			{
				// Returns true only for the codec whose FormatID equals ImageFormat.Jpeg.Guid.
				// That makes it fit as a filter over a list of ImageCodecInfo entries, such as the
				// one ImageCodecInfo.GetImageEncoders returns.
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfd()
			{
				// The tall size shows a whole 295x427 image; the 200-high size cuts a taller one
				// to its upper part or lets a shorter one fill it.
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfe()
			{
				Global.petPooja.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bff()
			{
				Global.busy21.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfg()
			{
				Global.busy21Cash.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bfh(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfi()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfj()
			{
				Global.busy21.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfk()
			{
				Global.busy21Cash.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfl()
			{
				Global.petPooja.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bfm(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfn()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfo()
			{
				Global.petPooja.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfp()
			{
				Global.busy21.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfq()
			{
				Global.busy21Cash.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bfr(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfs()
			{
				// Empties the text of mainform.label35 and leaves the picture box size as it is.
				Global.mainform.label35.Text = "";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bft()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bfu(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bfv(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfw()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bfx(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bfy()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bfz(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bga()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bgb(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgc()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bgd(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bge()
			{
				Global.mainform.label35.Text = "";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgf()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgg()
			{
				Global.petPooja.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgh()
			{
				Global.busy21.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgi()
			{
				Global.busy21Cash.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bgj(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bgk(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgl()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgm()
			{
				Global.busy21.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgn()
			{
				Global.busy21Cash.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgo()
			{
				Global.petPooja.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bgp(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgq()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgr()
			{
				Global.petPooja.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgs()
			{
				Global.busy21.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgt()
			{
				Global.busy21Cash.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bgu(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgv()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgw()
			{
				Global.busy21.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgx()
			{
				Global.busy21Cash.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bgy()
			{
				Global.petPooja.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bgz(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bha()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhb()
			{
				Global.petPooja.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhc()
			{
				Global.busy21.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhd()
			{
				Global.busy21Cash.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bhe(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhf()
			{
				Global.mainform.label35.Text = "";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhg()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bhh(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bhi(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhj()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bhk(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhl()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bhm(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhn()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bho(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhp()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bhq(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhr()
			{
				Global.mainform.label35.Text = "";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhs()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bht(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bhu(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhv()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bhw(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhx()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bhy(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bhz()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bia(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bib()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bic(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bid()
			{
				Global.mainform.label35.Text = "";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bie()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bif(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool big(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bih()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bii(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bij()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bik(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bil()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bim(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bin()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bio(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bip()
			{
				Global.mainform.label35.Text = "";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void biq()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bir(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bis(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bit()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool biu(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void biv()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool biw(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bix()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool biy(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void biz()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bja(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bjb()
			{
				Global.mainform.label35.Text = "";
			}

			/// <summary>
			/// This group sets busy21, busy21Cash and petPooja to the tall size, each on its own
			/// form.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bjc()
			{
				Global.busy21.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bjd()
			{
				Global.busy21Cash.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bje()
			{
				Global.petPooja.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bjf()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 427);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bjg(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bjh(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			/// <summary>
			/// This group sets the same three forms back to the short 295x200 box.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bji()
			{
				Global.busy21.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bjj()
			{
				Global.busy21Cash.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bjk()
			{
				Global.petPooja.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bjl()
			{
				Global.mainform.pictureBox1.Size = new Size(295, 200);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool bjm(ImageCodecInfo c)
			{
				return c.FormatID == ImageFormat.Jpeg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void bjn()
			{
				// Clears label35 again, like the other label helpers above.
				Global.mainform.label35.Text = "";
			}
		}

		/// <summary>
		/// Draws the QR code of text at size x size pixels and saves it as a PNG in the images
		/// folder; path receives that file's path.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Image createImage(string text, int size, out string path)
		{
			// The file always goes to the shared images folder under the fixed name qrcode.png, so
			// each call overwrites the file from the call before.
			string folder = MainForm.ImagesFolder;
			// CreateDirectory does nothing when the folder already exists, so the save below has a
			// folder to write into on a first run.
			Directory.CreateDirectory(folder);
			path = Path.Combine(folder, "qrcode.png");
			// Margin 0 leaves no quiet zone, so the code fills the whole size x size square. UTF-8
			// lets the text hold non-ASCII characters.
			BarcodeWriter writer = new BarcodeWriter
			{
				Format = BarcodeFormat.QR_CODE,
				Options = new QrCodeEncodingOptions { Width = size, Height = size, Margin = 0, CharacterSet = "UTF-8" }
			};
			// Throws when the text is too long to fit in a QR code; nothing here catches it.
			Bitmap bitmap = writer.Write(text);
			bitmap.Save(path, ImageFormat.Png);
			// The same Bitmap that was saved is returned, and the caller owns it and must dispose
			// it.
			return bitmap;
		}

		/// <summary>The thread showing the welcome screen; a new QR stops it.</summary>
		public static Thread showWelcomeScreen;

		/// <summary>The last image sent to the display.</summary>
		public static Bitmap preImage;

		/// <summary>The UPI id shown beside the QR on text displays.</summary>
		public string vpa = "";

		/// <summary>
		/// The dynamic-QR layout the central link stored (DqrMatrixTbl) drawn for this QR and
		/// amount, or null when no layout with a banner and a QR place is stored and the caller
		/// composes the image itself. The banner row gives the canvas; every other row puts its
		/// image at its position and size (centred across when Center is true), the QR instead
		/// where AddQr is true, and the amount in its font where it has a font size.
		/// </summary>
		public static Bitmap DqrImage(string name, string qr, string amount, string orderid, string dqrName = "")
		{
			try
			{
				// Any exception in the drawing comes back as null. That covers a missing column, a
				// non-numeric size, an unreadable image file, a bad font or colour, or a QR
				// payload too long to encode. Callers see null the same way they see "no layout".
				return DrawDqrLayout(qr, amount, dqrName);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Draws the rows in id order, so a later row paints over an earlier one wherever they
		/// overlap.
		/// </summary>
		private static Bitmap DrawDqrLayout(string qr, string amount, string dqrName)
		{
			// With no dqrName every row is kept. Otherwise only rows whose DQRName matches are
			// kept, trimmed and case-insensitive. If Database.Select returns null, rows is null.
			var rows = Database.Select("SELECT * FROM DqrMatrixTbl ORDER BY id")?.Rows.Cast<System.Data.DataRow>()
				.Where(row => dqrName == "" || row["DQRName"].ToString().Trim().ToLower() == dqrName.Trim().ToLower()).ToList();
			// The first banner row by id sets the canvas. Any further rows with CategoryName
			// banner are drawn at their own stored place and size.
			var banner = rows?.FirstOrDefault(row => row["CategoryName"].ToString().Trim().ToLower() == "banner");
			// A null rows gives a null banner, so the || stops before rows.Any is called on null.
			// A banner without any AddQr row also gives null.
			if (banner == null || !rows.Any(row => row["AddQr"].ToString().Trim().ToLower() == "true"))
			{
				return null;
			}
			// The canvas size comes only from the banner's ImageWidth and ImageHeight. For
			// example, 600x900 gives a 600x900 bitmap.
			Bitmap layout = new Bitmap(Convert.ToInt32(banner["ImageWidth"]), Convert.ToInt32(banner["ImageHeight"]));
			using (Graphics g = Graphics.FromImage(layout))
			{
				// White shows through wherever the banner or any picture has transparent pixels,
				// or wherever no row draws.
				g.Clear(Color.White);
				foreach (var row in rows)
				{
					// The banner always covers the whole canvas at 0,0, whatever size and position
					// its row stores.
					int width = row == banner ? layout.Width : Convert.ToInt32(row["ImageWidth"]);
					int height = row == banner ? layout.Height : Convert.ToInt32(row["ImageHeight"]);
					// Centring ignores ImagePositionX. With a 600-wide canvas and a 300-wide QR
					// row, x = (600 - 300) / 2 = 150. Integer division drops the half pixel when
					// the difference is odd.
					int x = row == banner ? 0 : row["Center"].ToString().Trim().ToLower() == "true" ? (layout.Width - width) / 2 : Convert.ToInt32(row["ImagePositionX"]);
					int y = row == banner ? 0 : Convert.ToInt32(row["ImagePositionY"]);
					// A QR row draws the code in place of its SavePath picture, even if it has
					// one.
					if (row["AddQr"].ToString().Trim().ToLower() == "true")
					{
						// The code is rendered at the row's own width and height, and Margin 0
						// makes it fill the box edge to edge.
						BarcodeWriter writer = new BarcodeWriter { Format = BarcodeFormat.QR_CODE, Options = new QrCodeEncodingOptions { Width = width, Height = height, Margin = 0, CharacterSet = "UTF-8" } };
						// The rendered code is disposed as soon as it is drawn, because only the
						// canvas is kept.
						using (Bitmap code = writer.Write(qr)) g.DrawImage(code, x, y, width, height);
					}
					else if (File.Exists(row["SavePath"].ToString()))
					{
						// The file's bytes are read first, so the Bitmap holds no handle on the
						// file while it is drawn. A missing file skips the picture, but the row's
						// amount text below is still drawn.
						using (Bitmap image = new Bitmap(new MemoryStream(File.ReadAllBytes(row["SavePath"].ToString())))) g.DrawImage(image, x, y, width, height);
					}
					// Any row can carry the amount, including the banner or the QR row. A blank
					// FontSize means that row draws no text.
					if (row["FontSize"].ToString().Trim() != "")
					{
						// GraphicsUnit.Pixel makes FontSize a height in canvas pixels, not points,
						// so text keeps its size whatever the screen DPI. FromHtml accepts forms
						// such as #RRGGBB or colour names.
						using (Font font = new Font(row["FontFamily"].ToString(), Convert.ToSingle(row["FontSize"]), GraphicsUnit.Pixel))
						using (Brush brush = new SolidBrush(ColorTranslator.FromHtml(row["FontColor"].ToString())))
						{
							// The amount is drawn exactly as passed, with a rupee sign in front,
							// at TextPositionX and TextPositionY. It is not scaled with the row's
							// image.
							g.DrawString("₹" + amount, font, brush, Convert.ToSingle(row["TextPositionX"]), Convert.ToSingle(row["TextPositionY"]));
						}
					}
				}
			}
			// The caller owns the returned bitmap.
			return layout;
		}

		/// <summary>
		/// Opens the display's serial port (MySerial's, or MySerialCore's when Global.f.serialType
		/// is 1) unless it is open, and starts passing the device's replies on.
		/// </summary>
		public void Open(bool showMsg)
		{
			try
			{
				// serialType 1 selects MySerialCore's port; any other value selects MySerial's.
				SerialPort port = Global.f.serialType != 1 ? MySerial.comSerial : MySerialCore.comSerial;
				// Opening and attaching the listener happen only when the port is closed. Calling
				// again on an open port therefore does not add a second DataReceived handler.
				if (!port.IsOpen)
				{
					port.Open();
					// The listener is always attached through MySerial.Listen, even for a
					// MySerialCore port. Only the handler changes with serialType.
					MySerial.Listen(port, Global.f.serialType != 1 ? MySerial.ComSerial_DataReceived : MySerialCore.ComSerial_DataReceived);
				}
			}
			catch (Exception ex)
			{
				// Errors such as a busy or absent port are shown only when showMsg is true.
				// Otherwise the port just stays closed.
				if (showMsg)
					MessageBox.Show(ex.Message);
			}
		}

		/// <summary>Whether the display's serial port is set and present on this machine.</summary>
		public bool checkPort(bool showMsg)
		{
			// The port name is chosen by the same serialType rule that Open uses.
			string name = Global.f.serialType != 1 ? MySerial.portName : MySerialCore.portName;
			// A name counts as present if the system lists it as a serial port, or if a file with
			// that path exists. An empty or blank name always fails.
			if (!string.IsNullOrWhiteSpace(name) && (SerialPort.GetPortNames().Contains(name) || File.Exists(name)))
				return true;
			// The message quotes the name as it stands, so a blank setting shows empty quotes.
			if (showMsg)
				MessageBox.Show("Serial port \"" + name + "\" not found: set the display's port.");
			return false;
		}

		/// <summary>Trims data to its first maxBytes bytes when it is longer.</summary>
		public byte[] EnsureSizeLimit(byte[] data, int maxBytes)
		{
			// Data at or under the limit comes back as the same array, not a copy. A null data
			// throws NullReferenceException.
			if (data.Length <= maxBytes)
			{
				return data;
			}
			// For example, 10 bytes with maxBytes 4 returns a new 4-byte array holding bytes 0 to
			// 3. A negative maxBytes with non-empty data throws OverflowException here.
			byte[] trimmed = new byte[maxBytes];
			Array.Copy(data, trimmed, maxBytes);
			return trimmed;
		}

		/// <summary>
		/// Shows a paid order on the main window: a green screen with the amount, order and bank
		/// reference in place of the QR; showMsg also writes the result under it. The HTTP
		/// displays get the same screen the way they get the QR.
		/// </summary>
		public System.Threading.Tasks.Task ShowSuccess(string amount, string orderid, string invoiceid, string mnoid, string qrcode_id, string bankrrn, bool showMsg)
		{
			// Green screen for success; ShowFail uses the same path with Firebrick red.
			return ShowResult("Payment Successful", Color.SeaGreen, amount, orderid, bankrrn, showMsg);
		}

		/// <summary>Shows a failed payment the same way, on a red screen.</summary>
		public System.Threading.Tasks.Task ShowFail(string amount, string orderid, string invoiceid, string mnoid, string qrcode_id, string bankrrn, bool showMsg)
		{
			return ShowResult("Payment Failed", Color.Firebrick, amount, orderid, bankrrn, showMsg);
		}

		/// <summary>
		/// Returns only after the image is posted and the window is updated. The Task it hands back
		/// is already complete.
		/// </summary>
		private System.Threading.Tasks.Task ShowResult(string title, Color background, string amount, string orderid, string bankrrn, bool showMsg)
		{
			// Four lines are drawn top to bottom: the title, the amount with a rupee sign, the
			// order id and the bank reference.
			string[] lines = { title, "₹" + amount, "Order : " + orderid, "Ref : " + bankrrn };
			// This size matches the tall 295x427 picture box the callbacks set.
			Bitmap screen = new Bitmap(295, 427);
			using (Graphics g = Graphics.FromImage(screen))
			using (Font font = new Font(FontFamily.GenericSansSerif, 14f))
			{
				g.Clear(background);
				for (int i = 0; i < lines.Length; i++)
				{
					// Each line gets a 50-pixel band, so the tops fall at 110, 160, 210 and 260.
					// The band runs 275 wide from x 10, leaving 10 pixels each side of 295. Text
					// longer than the band wraps inside it and is clipped at 50 pixels.
					g.DrawString(lines[i], font, Brushes.White, new RectangleF(10, 110 + i * 50, 275, 50));
				}
			}
			// The trimmed, lower-cased display type is compared with resource strings. Aglient
			// posts to wifijpgApi, LCD2422 or Multiple posts to wifijpgApi1, and any other type
			// skips the HTTP step.
			string kind = Global.f.displayType.Trim().ToLower();
			string api = kind == Properties.Resources.Aglient ? Global.f.wifijpgApi
				: kind == Properties.Resources.LCD2422 || kind == Properties.Resources.Multiple ? Global.f.wifijpgApi1 : null;
			if (api != null)
			{
				using (MemoryStream jpeg = new MemoryStream())
				{
					// The display endpoint receives JPEG bytes encoded in memory, not a file on
					// disk.
					screen.Save(jpeg, ImageFormat.Jpeg);
					// The 10000 ms timeout bounds how long the calling thread can wait here.
					RestClient client = new RestClient(api + Properties.Resources.api_buildKitAndroid) { Timeout = 10000 };
					RestRequest request = new RestRequest(Method.POST) { AlwaysMultipartFormData = true };
					// The file name is built from the current tick count and the resource
					// extension, so successive uploads get different names.
					request.AddFile(Properties.Resources.image, jpeg.ToArray(), DateTime.Now.Ticks + Properties.Resources.dotjpg, Properties.Resources.images_jpeg);
					// Execute runs synchronously and its response is not read. The window update
					// below runs whether or not the post succeeded.
					client.Execute(request);
				}
			}
			// Setting the picture and label from a worker thread must go through the form's own
			// thread, so the work is wrapped in a delegate.
			System.Windows.Forms.MethodInvoker show = delegate
			{
				// The new bitmap replaces the shown image. The previous image is not disposed
				// here.
				Global.mainform.pictureBox1.Image = screen;
				// Without showMsg the label is cleared, not left holding an older result.
				Global.mainform.lbldisplaymsg.Text = showMsg ? title + " : ₹" + amount : "";
			};
			// Invoke blocks until the UI thread has run the delegate. Calling from the UI thread
			// runs it directly, which avoids deadlocking on itself.
			if (Global.mainform.InvokeRequired)
				Global.mainform.Invoke(show);
			else
				show();
			return System.Threading.Tasks.Task.CompletedTask;
		}
	}
}
