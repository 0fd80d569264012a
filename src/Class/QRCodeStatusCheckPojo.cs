/*
 * Combines a boolean outcome flag with string fields describing a payment and its payer. It is a
 * plain container that does no validation or conversion.
 */
namespace QrDisplayPaymentGateway.Class
{
	public class QRCodeStatusCheckPojo
	{
		/// <summary>
		/// This defaults to false until a caller sets it.
		/// </summary>
		public bool status { get; set; }

		public string statusMsg { get; set; }

		public string paidstatus { get; set; }

		public string orderid { get; set; }

		public string txnid { get; set; }

		/// <summary>
		/// amount and payerAmount are separate strings, and nothing here compares or parses them.
		/// </summary>
		public string amount { get; set; }

		public string id { get; set; }

		public string date { get; set; }

		public string txnStatus { get; set; }

		public string subMerchantId { get; set; }

		public string payerAmount { get; set; }

		public string payerName { get; set; }

		public string terminalId { get; set; }

		public string txnInitDate { get; set; }

		public string merchantTranId { get; set; }

		public string payerMobile { get; set; }

		public string bankRRN { get; set; }

		public string merchantId { get; set; }

		public string payerVA { get; set; }

		public string txnCompletionDate { get; set; }
	}
}
