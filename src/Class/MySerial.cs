using System;
using System.IO.Ports;
using System.Threading;

namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Static twin of MySerialCore, used for the display port when Global.f.serialType is not 1.
    /// The device's replies go to Global.f.readserialdata, where the display flow waits for them.
    /// </summary>
    public static class MySerial
    {
        public static SerialPort comSerial;
        public static string portName = "";
        public static int baudRate;

        /// <summary>Builds the port (8 data bits, no parity, 1 stop bit) without opening it.</summary>
        public static void GetSettings(string portName, int baudRate)
        {
            MySerial.portName = portName;
            MySerial.baudRate = baudRate;
            comSerial = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One);
            comSerial.ReadTimeout = 50000;
            comSerial.WriteTimeout = 50000;
            comSerial.DataReceived += ComSerial_DataReceived;
        }

        internal static void ComSerial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                Global.f.readserialdata = Global.f.readserialdata + ((SerialPort)sender).ReadExisting();
            }
            catch { }
        }

        /// <summary>
        /// Under Mono, which never raises SerialPort.DataReceived, calls handler from a background
        /// thread whenever the open port has bytes to read, until the port is closed.
        /// </summary>
        public static void Listen(SerialPort port, SerialDataReceivedEventHandler handler)
        {
            if (Type.GetType("Mono.Runtime") == null)
                return;
            new Thread(() =>
            {
                while (port.IsOpen)
                {
                    try
                    {
                        if (port.BytesToRead > 0)
                            handler(port, null);
                    }
                    catch { }
                    Thread.Sleep(10);
                }
            }) { IsBackground = true }.Start();
        }
    }
}
