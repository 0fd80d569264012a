/*
 * Holds an array of text strings and a float time_taken value.
 */
namespace QrDisplayPaymentGateway.Class
{
    public class SSPOJO
    {
        public string[] text { get; set; }
        public float time_taken { get; set; }
    }
}
