/*
 * Holds two untyped string values, data and type, with no behaviour.
 */
namespace QrDisplayPaymentGateway.Class
{
    public class Class1
    {

        public string data { get; set; }

        public string type { get; set; }

    }
}
