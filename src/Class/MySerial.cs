using System.IO.Ports;

namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Static twin of MySerialCore, used for the display port when Global.f.serialType is not 1.
    /// </summary>
    public static class MySerial
    {
        public static SerialPort comSerial;
        public static string portName = "";
        public static int baudRate;
    }
}
