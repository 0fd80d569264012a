using System.Drawing;
using System.IO;
using System.Windows.Forms;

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

        public MainForm()
        {
            pictureBox1 = new PictureBox { Location = new Point(12, 12), Size = new Size(295, 427), SizeMode = PictureBoxSizeMode.Zoom };
            label35 = new Label { Location = new Point(12, 445), Size = new Size(295, 20) };
            lbldisplaymsg = new Label { Location = new Point(12, 468), Size = new Size(295, 20) };
            btnCentralTMS = new Button { Location = new Point(12, 492), Size = new Size(100, 24), Text = "Central TMS" };
            btnCentralTMS.Click += (sender, e) => new Forms.CentralTMS().Show();
            Text = "QrDisplayPaymentGateway";
            ClientSize = new Size(320, 524);
            Controls.AddRange(new Control[] { pictureBox1, label35, lbldisplaymsg, btnCentralTMS });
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
