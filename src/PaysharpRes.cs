namespace QrDisplayPaymentGateway
{
    /// <summary>
    /// Reply to the Paysharp QR create call. Only the members that GetOrder reads.
    /// </summary>
    public class PaysharpRes
    {
        public PaysharpResData data { get; set; }
    }

    public class PaysharpResData
    {
        public string intentUrl { get; set; }
        public string paysharpReferenceNo { get; set; }
    }
}
