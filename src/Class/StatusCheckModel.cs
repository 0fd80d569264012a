/*
 * Plain data classes that carry the result of a payment status check: a message, a status flag,
 * link, QR and UPI string fields, a numeric response code, and an array of per-transaction
 * records.
 */
using System;

namespace QrDisplayPaymentGateway.Class
{
    public class StatusCheckModel
    {
        public string message { get; set; }
        public bool status { get; set; }
        public string paymentLink { get; set; }
        public string sabpaisamsg { get; set; }
        public string linkId { get; set; }
        public string QrCode { get; set; }
        public string UpiString { get; set; }
        public int response_code { get; set; }
        /// <summary>
        /// Each element describes one transaction; the array is null until something assigns it.
        /// </summary>
        public Transactions_Detail[] transactions_detail { get; set; }
    }
    public class Transactions_Detail
    {
        public string client_trans_id { get; set; }
        public string sabpaisa_trans_id { get; set; }
        public string payer_name { get; set; }
        public string trans_amount { get; set; }
        public string trans_status { get; set; }
        public string trans_mode { get; set; }
        /// <summary>
        /// DateTime is a value type, so both dates default to DateTime.MinValue, never null, when
        /// unset.
        /// </summary>
        public DateTime trans_init_date { get; set; }
        public DateTime trans_complete_date { get; set; }
        public string bank_trans_id { get; set; }
        public string sabpaisa_message { get; set; }
        public string link_id { get; set; }
        /// <summary>
        /// Typed as object, so the settlement date and amount keep any assigned value unconverted.
        /// </summary>
        public object settlement_date { get; set; }
        public string settlement_status { get; set; }
        public string settlement_utr { get; set; }
        public object settlement_amount { get; set; }
    }
}
