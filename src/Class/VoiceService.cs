namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Speaks a prompt, or the amount, on this machine.
    /// </summary>
    public class VoiceService
    {
        public void speechAsyncGenerate(string text, bool isAmount)
        {
            throw new System.NotImplementedException();
        }
    }
}
