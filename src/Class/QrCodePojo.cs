/*
 * Bundles a status flag, a message, an image and QR values with result fields. Only bnId gets a
 * default.
 */
namespace QrDisplayPaymentGateway.Class
{
	public class QrCodePojo
	{
		public bool status { get; set; }

		public string image { get; set; }

		public string statusMsg { get; set; }

		public string id { get; set; }

		public string bnId { get; set; }

		public string qrString { get; set; }

		public string amt { get; set; }

		public string res { get; set; }

		public string qrCodeId { get; set; }

		public string resultStatus { get; set; }

		public string resultCode { get; set; }

		public string resultMsg { get; set; }

		/// <summary>
		/// Sets bnId to an empty string so it is not null on a new instance, unlike the other
		/// string properties.
		/// </summary>
		public QrCodePojo()
		{
			bnId = "";
		}
	}
}
