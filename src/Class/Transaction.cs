using System.Drawing;
using System.Windows.Forms;

namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Settings of the display flow: speaking the amount, the font of the amount text and the
    /// folder of backgrounds and overlays shipped beside the program.
    /// </summary>
    public static class Transaction
    {
        public static bool allowVoiceGenerate;
        public static Font font;
        public static string resource_folder = Application.StartupPath + @"\Resources";
    }
}
