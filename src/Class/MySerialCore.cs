/*
 * Keeps one process-wide serial port and its settings in static fields. Each call to GetSettings
 * rebuilds that port: it closes and disposes any port here and in MySerial, stores fixed line
 * settings and creates a new port with a data handler attached. The port is created but not
 * opened, so a caller has to open it afterward.
 */
using System;
using System.Runtime.CompilerServices;
using System.IO.Ports;
using System.Windows.Forms;

namespace QrDisplayPaymentGateway.Class
{
    public static class MySerialCore
    {
        public static SerialPort comSerial;
        public static string portName = "";
        public static int baudRate;
        public static int parity;
        public static int databits;
        public static int stopBits;
        public static string mid = "";
        public static int debugMode;
        public static string path = "";
        public static string AppCap = "";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetSettings(string portName, int baudRate, bool showmsg)
        {
            try
            { if (comSerial != null) if (comSerial.IsOpen) comSerial.Close(); } catch { }
            try
            { if (comSerial != null) comSerial.Dispose(); } catch { }

            try
            { if (MySerial.comSerial != null) if (MySerial.comSerial.IsOpen) MySerial.comSerial.Close(); } catch { }
            try
            { if (MySerial.comSerial != null) MySerial.comSerial.Dispose(); } catch { }

            // On the first call comSerial is still null, so this unsubscribe throws and the empty
            // catch absorbs it.
            try
            {
                comSerial.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(ComSerial_DataReceived);
            }
            catch { }
            try
            {
                mid = "";

                MySerialCore.portName = portName;
                MySerialCore.baudRate = baudRate;

                // Parity 0 and StopBits 1 cast to Parity.None and StopBits.One, which gives 8-N-1
                // framing.
                parity = 0;
                databits = 8;
                stopBits = 1;

                debugMode = 2;

                path = @"";


                AppCap = "QDPG";

                comSerial = new SerialPort(MySerialCore.portName, MySerialCore.baudRate, (Parity)parity, databits, (StopBits)stopBits);
                // Timeouts are in milliseconds, so 50000 means blocking reads and writes wait up
                // to 50 seconds.
                comSerial.ReadTimeout = 50000;
                comSerial.WriteTimeout = 50000;
                comSerial.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(ComSerial_DataReceived);
            }
            catch (Exception ex)
            {
                // When showmsg is false the failure is swallowed silently. comSerial may then
                // still refer to the port disposed above.
                if (showmsg == true)
                    MessageBox.Show(ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ComSerial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // The display type is trimmed and both sides are lowercased, so the match ignores
                // case and surrounding spaces. For any other display type the incoming bytes stay
                // unread in the port buffer.
                if (Global.f.displayType.Trim().ToLower() == "Serial COM Port(Phaze4)".ToLower() || Global.f.displayType.Trim().ToLower() == "USB AST-LCD".ToLower())
                {
                    SerialPort sp = (SerialPort)sender;
                    // ReadExisting takes only the text buffered right now, so one message can
                    // arrive split across several events. Appending keeps the pieces in order in
                    // one growing string, and nothing here clears that string.
                    Global.f.readserialdata = Global.f.readserialdata + sp.ReadExisting();
                }
            }
            catch { }
        }
    }
}
