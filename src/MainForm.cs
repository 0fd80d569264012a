using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using QrDisplayPaymentGateway.Class;

namespace QrDisplayPaymentGateway
{
    /// <summary>
    /// The main window: the QR preview with its size and message labels. The busy21, busy21Cash
    /// and petPooja windows are further instances of it.
    /// </summary>
    public class MainForm : Form
    {
        public PictureBox pictureBox1;
        public Label label35;
        public Label lbldisplaymsg;
        public Button btnCentralTMS;
        public TextBox txtAmount;
        public Button btnPay, btnSetDisplay;

        public MainForm()
        {
            pictureBox1 = new PictureBox { Location = new Point(12, 12), Size = new Size(295, 427), SizeMode = PictureBoxSizeMode.Zoom };
            label35 = new Label { Location = new Point(12, 445), Size = new Size(295, 20) };
            lbldisplaymsg = new Label { Location = new Point(12, 468), Size = new Size(295, 20) };
            btnCentralTMS = new Button { Location = new Point(12, 492), Size = new Size(100, 24), Text = "Central TMS" };
            btnCentralTMS.Click += (sender, e) => new Forms.CentralTMS().Show();
            btnSetDisplay = new Button { Location = new Point(118, 492), Size = new Size(100, 24), Text = "Display" };
            btnSetDisplay.Click += (sender, e) => new QrDisplayFree.Forms.SetDisplay().ShowDialog();
            txtAmount = new TextBox { Location = new Point(12, 522), Size = new Size(100, 24) };
            btnPay = new Button { Location = new Point(118, 522), Size = new Size(100, 24), Text = "Show QR" };
            btnPay.Click += async (sender, e) => await Pay();
            Text = "QrDisplayPaymentGateway";
            ClientSize = new Size(320, 554);
            Controls.AddRange(new Control[] { pictureBox1, label35, lbldisplaymsg, btnCentralTMS, btnSetDisplay, txtAmount, btnPay });
        }

        /// <summary>
        /// Gets the payment QR of the amount from the gateway, records the order as pending, sends
        /// the QR to the display and waits for the order's result in a CheckStatus window, which
        /// the central link closes. A gateway failure shows its message; when nothing was shown,
        /// no window waits.
        /// </summary>
        public async Task Pay()
        {
            string amount = txtAmount.Text.Trim();
            paygUtility order = new PaymentGatewayLogic().GetOrder(amount);
            if (order.status != Global.StatusTrue)
            {
                lbldisplaymsg.Text = order.msg;
                return;
            }
            Database.InsertPending(order.orderId, order.apporderId, amount, Global.f.paymentgateway);
            if (await new DisPlayQR().DisplayQR(order.upiString, order.orderId, order.orderId, order.orderId, order.orderId, amount) == "") return;
            // A SoftPOS result names the order by the id the program sent to Cashfree.
            new Forms.CheckStatus(Global.f.paymentgateway.Trim().ToLower() == "cashfreesoftpos" ? order.apporderId : order.orderId).Show();
        }

        /// <summary>The folder of display images that getQR_V3 reads.</summary>
        public static string ImagesFolder => Global.initialFlags.UseAndroidBox ? "../../images" : "./images";

        /// <summary>Shows the named image of the images folder in this window's preview.</summary>
        public void SetImageFile(string name)
        {
            ShowImage(pictureBox1, name);
        }

        /// <summary>The test preview goes to the busy21 window.</summary>
        public void SetImageFile(string name, string mode)
        {
            ShowImage(Global.busy21.pictureBox1, name);
        }

        public void SetImageFileCash(string name)
        {
            ShowImage(Global.busy21Cash.pictureBox1, name);
        }

        public void SetImage_PetPooja(string name)
        {
            ShowImage(Global.petPooja.pictureBox1, name);
        }

        private static void ShowImage(PictureBox box, string name)
        {
            using (Image image = Image.FromFile(Path.Combine(ImagesFolder, name)))
            {
                box.Image = new Bitmap(image);
            }
        }
    }
}
