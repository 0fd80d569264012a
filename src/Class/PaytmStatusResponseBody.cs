/*
 * Holds one transaction record as flat string properties plus a nested result object. It has no
 * logic, so each value stays exactly as assigned.
 */
namespace QrDisplayPaymentGateway.Class
{
	public class PaytmStatusResponseBody
	{
		/// <summary>
		/// This stays null until assigned, so callers must check it before reading its result
		/// fields.
		/// </summary>
		public PaytmStatusResponseResultinfo resultInfo { get; set; }

		public string txnId { get; set; }

		public string bankTxnId { get; set; }

		public string orderId { get; set; }

		public string txnAmount { get; set; }

		public string txnType { get; set; }

		public string gatewayName { get; set; }

		public string bankName { get; set; }

		public string mid { get; set; }

		public string paymentMode { get; set; }

		public string refundAmt { get; set; }

		public string txnDate { get; set; }

		public string merchantUniqueReference { get; set; }

		public string posId { get; set; }

		public string udf1 { get; set; }
	}
}
