/*
 * Pairs two strings, data and type, with no rule linking them.
 */
namespace QrDisplayPaymentGateway.Class
{
	public class QRReadPOJO
	{
		public string data { get; set; }

		public string type { get; set; }
	}
}
