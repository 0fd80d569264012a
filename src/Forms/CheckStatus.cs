using System.Drawing;
using System.Windows.Forms;

namespace QrDisplayPaymentGateway.Forms
{
    /// <summary>
    /// The window that waits for the payment result of one order; the central link closes it
    /// when that order's result arrives.
    /// </summary>
    public class CheckStatus : Form
    {
        public string orderId;

        public CheckStatus(string orderId)
        {
            this.orderId = orderId;
            Name = "CheckStatus";
            Text = "CheckStatus";
            ClientSize = new Size(420, 60);
            Controls.Add(new Label { Location = new Point(12, 20), AutoSize = true, Text = "Waiting for the payment of order " + orderId });
        }
    }
}
