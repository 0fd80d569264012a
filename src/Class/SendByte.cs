using System;
using System.IO.Ports;
using System.Threading;

namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Writes to the display's serial port (MySerialCore, or MySerial when Global.f.serialType is
    /// not 1).
    /// </summary>
    public static class SendByte
    {
        private static SerialPort Port => Global.f.serialType != 1 ? MySerial.comSerial : MySerialCore.comSerial;

        public static void Write(string text) => Port.WriteLine(text);

        public static void Write(byte[] data) => Port.Write(data, 0, data.Length);

        public static void WriteWithoutNewLine(string text) => Port.Write(text);

        /// <summary>Writes data in pieces of Global.f.chunkSize bytes, Global.f.delayinmillisecond apart.</summary>
        public static void WriteWithChunk(byte[] data)
        {
            for (int i = 0; i < data.Length; i += Global.f.chunkSize)
            {
                if (i > 0)
                    Thread.Sleep(Global.f.delayinmillisecond);
                Port.Write(data, i, Math.Min(Global.f.chunkSize, data.Length - i));
            }
        }
    }
}
