using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Hands a file to the console tool that sends it to the display port (ESC/POS printers).
    /// </summary>
    public class ConsoleCall
    {
        /// <summary>
        /// Starts SerialConsole.exe from the program's folder with the port, baud rate, file, type
        /// and the two timings (for type "chunk": the pause in ms and the piece size; else the
        /// pauses in ms before and after the file), and returns without waiting for it.
        /// </summary>
        public void start(string portName, string baudRate, string filePath, string type, int prefixSleep, int suffixSleep)
        {
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(Application.StartupPath, "SerialConsole.exe"),
                "\"" + portName + "\" " + baudRate + " \"" + filePath + "\" \"" + type + "\" " + prefixSleep + " " + suffixSleep);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            Process.Start(info);
        }
    }
}
