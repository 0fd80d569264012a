/*
 * Carries a status flag, message texts, and link and QR strings; string members start empty, so
 * unset values read as empty instead of null.
 */
namespace QrDisplayPaymentGateway.Class
{
    public class SabPaisaQrModel
    {
        public string message { get; set; } = "";
        public bool status { get; set; }
        public string paymentLink { get; set; } = "";
        public string sabpaisamsg { get; set; } = "";
        public string linkId { get; set; } = "";
        public string QrCode { get; set; } = "";
        public string UpiString { get; set; } = "";
    }
}
