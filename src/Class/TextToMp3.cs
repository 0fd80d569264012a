namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Turns a voice prompt into MP3 bytes, locally or through the text-to-MP3 service, with the
    /// audio settings MainModule reads.
    /// </summary>
    public class TextToMp3
    {
        public byte[] ConvertTextToMp3(string name, string orderid, string text, bool savewav, bool savemp3)
        {
            throw new System.NotImplementedException();
        }
    }
}
