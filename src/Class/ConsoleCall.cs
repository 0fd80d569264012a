namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Hands a file to the console tool that sends it to the display port (ESC/POS printers).
    /// </summary>
    public class ConsoleCall
    {
        public void start(string portName, string baudRate, string filePath, string type, int prefixSleep, int suffixSleep)
        {
            throw new System.NotImplementedException();
        }
    }
}
