namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Writes to the display's serial port (MySerialCore, or MySerial when Global.f.serialType is
    /// not 1).
    /// </summary>
    public static class SendByte
    {
        public static void Write(string text) => throw new System.NotImplementedException();

        public static void Write(byte[] data) => throw new System.NotImplementedException();

        public static void WriteWithoutNewLine(string text) => throw new System.NotImplementedException();

        public static void WriteWithChunk(byte[] data) => throw new System.NotImplementedException();
    }
}
