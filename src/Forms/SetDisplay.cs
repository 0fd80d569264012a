/*
 * Prefills three combo boxes from Global.f's current display type, port name and baud rate. The
 * form offers the fixed display kinds, the serial ports present when it opens, and common baud
 * rates. Save writes both files, sets Global.f.displayType, calls Program.ApplySerialPort and
 * closes. Global.f must be set before the form is built.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using QrDisplayPaymentGateway;
using QrDisplayPaymentGateway.Properties;

namespace QrDisplayFree.Forms
{
    /// <summary>
    /// The display picker that the display flows open when no display kind is set. The kind is
    /// saved to DisplayType.txt, where ReadDisplayType reads it, and the serial port name and baud
    /// rate go as two lines to SerialPort.txt beside it.
    /// </summary>
    public class SetDisplay : Form
    {
        /// <summary>The display kinds that DisplayQR, qrGenerateTest and the serial reader compare against.</summary>
        public static readonly string[] DisplayKinds =
        {
            Resources.Android, Resources.Aglient, Resources.I2C, Resources.LCD2422, Resources.Multiple, Resources.View_On_Browser,
            Resources.SOUNDBOX, Resources.RPi_WiringB_Virtual, Resources.RPI_BCM_Virtual, Resources.MQTT_Pi, Resources.MQTT,
            Resources.USB_VP3300, Resources.ESC_POS, Resources.USB_VirtualCom, "Serial COM Port(Phaze4)", "USB AST-LCD",
            "a13", "a13pro", "qr450", "3.2", "screen", "wifi", "api", "androidapi", "mqttqr", "Text", "Console", "AT"
        };

        public ComboBox cmbDisplay, cmbPort, cmbBaud;
        public Button btnSave;

        public SetDisplay()
        {
            Text = "Set Display";
            ClientSize = new Size(300, 150);
            // As a DropDownList, it accepts only entries of DisplayKinds. Setting its Text below
            // selects the matching entry, so the stored type is trimmed first to let a padded
            // value still match.
            cmbDisplay = new ComboBox { Location = new Point(100, 12), Width = 188, DropDownStyle = ComboBoxStyle.DropDownList };
            cmbDisplay.Items.AddRange(DisplayKinds);
            // Port and baud boxes stay editable, so a port not listed now or a custom rate can be
            // typed.
            cmbPort = new ComboBox { Location = new Point(100, 42), Width = 188 };
            // Ports are read once, when the window is built; a device attached later shows only
            // after reopening.
            cmbPort.Items.AddRange(SerialPort.GetPortNames());
            cmbDisplay.Text = Global.f.displayType.Trim();
            cmbPort.Text = Global.f.serialPortName;
            cmbBaud = new ComboBox { Location = new Point(100, 72), Width = 188, Text = Global.f.serialBaudRate.ToString() };
            cmbBaud.Items.AddRange(new object[] { "9600", "19200", "38400", "57600", "115200" });
            btnSave = new Button { Location = new Point(213, 108), Text = "Save" };
            btnSave.Click += btnSave_Click;
            Controls.AddRange(new Control[]
            {
                new Label { Location = new Point(12, 15), Text = "Display", AutoSize = true }, cmbDisplay,
                new Label { Location = new Point(12, 45), Text = "Serial port", AutoSize = true }, cmbPort,
                new Label { Location = new Point(12, 75), Text = "Baud rate", AutoSize = true }, cmbBaud, btnSave
            });
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            File.WriteAllText(Application.StartupPath + "\\DisplayType.txt", cmbDisplay.Text);
            // The port goes on the first line and the baud on the second, both written as typed;
            // nothing here checks that the baud is a number.
            File.WriteAllLines(Application.StartupPath + "\\SerialPort.txt", new[] { cmbPort.Text, cmbBaud.Text });
            // The display type is set in memory as well as on disk. The port and baud are written
            // only to SerialPort.txt before ApplySerialPort runs.
            Global.f.displayType = cmbDisplay.Text;
            Program.ApplySerialPort();
            Close();
        }
    }
}
