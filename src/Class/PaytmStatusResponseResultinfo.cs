/*
 * Carries three string result fields and is nested in the transaction body's resultInfo property.
 */
namespace QrDisplayPaymentGateway.Class
{
	public class PaytmStatusResponseResultinfo
	{
		public string resultStatus { get; set; }

		public string resultCode { get; set; }

		public string resultMsg { get; set; }
	}
}
