/*
 * Describes the JSON shape of a Razorpay payment status response for Newtonsoft.Json, mapping each
 * snake_case key to a property through JsonProperty. The top-level model nests three small models
 * for the notes, acquirer_data and upi objects. The initialisers give string members an empty
 * value and CreatedAt -1, but these apply only when a key is absent; an explicit JSON null still
 * overwrites them.
 */
namespace QrDisplayPaymentGateway.Class
{
    public class RazorpayStatusCheckResponseModel
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; } = "";

        [Newtonsoft.Json.JsonProperty("entity")]
        public string Entity { get; set; } = "";

        /// <summary>
        /// A JSON number outside Int32 range makes deserialisation throw instead of truncating.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("amount")]
        public int Amount { get; set; }

        [Newtonsoft.Json.JsonProperty("currency")]
        public string Currency { get; set; } = "";

        [Newtonsoft.Json.JsonProperty("status")]
        public string Status { get; set; } = "";

        /// <summary>
        /// Typed as object so the key accepts null, a string or any other JSON value; an object or
        /// array arrives as a JToken rather than a typed model.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("order_id")]
        public object OrderId { get; set; }

        [Newtonsoft.Json.JsonProperty("invoice_id")]
        public object InvoiceId { get; set; }

        [Newtonsoft.Json.JsonProperty("international")]
        public bool International { get; set; }

        [Newtonsoft.Json.JsonProperty("method")]
        public string Method { get; set; } = "";

        [Newtonsoft.Json.JsonProperty("amount_refunded")]
        public int AmountRefunded { get; set; }

        [Newtonsoft.Json.JsonProperty("refund_status")]
        public object RefundStatus { get; set; }

        [Newtonsoft.Json.JsonProperty("captured")]
        public bool Captured { get; set; }

        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; } = "";

        [Newtonsoft.Json.JsonProperty("card_id")]
        public object CardId { get; set; }

        [Newtonsoft.Json.JsonProperty("bank")]
        public object Bank { get; set; }

        [Newtonsoft.Json.JsonProperty("wallet")]
        public object Wallet { get; set; }

        [Newtonsoft.Json.JsonProperty("vpa")]
        public string Vpa { get; set; } = "";

        [Newtonsoft.Json.JsonProperty("email")]
        public string Email { get; set; } = "";

        [Newtonsoft.Json.JsonProperty("contact")]
        public string Contact { get; set; } = "";

        [Newtonsoft.Json.JsonProperty("customer_id")]
        public string CustomerId { get; set; } = "";

        /// <summary>
        /// Null when the notes key is absent or null, so check it before reading
        /// ApplicationPGOrderId.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("notes")]
        public RazorpayStatusCheckNotesModel Notes { get; set; }

        [Newtonsoft.Json.JsonProperty("fee")]
        public int Fee { get; set; }

        [Newtonsoft.Json.JsonProperty("tax")]
        public int Tax { get; set; }

        [Newtonsoft.Json.JsonProperty("error_code")]
        public object ErrorCode { get; set; }

        [Newtonsoft.Json.JsonProperty("error_description")]
        public object ErrorDescription { get; set; }

        [Newtonsoft.Json.JsonProperty("error_source")]
        public object ErrorSource { get; set; }

        [Newtonsoft.Json.JsonProperty("error_step")]
        public object ErrorStep { get; set; }

        [Newtonsoft.Json.JsonProperty("error_reason")]
        public object ErrorReason { get; set; }

        /// <summary>
        /// Null when acquirer_data is absent, so check it before reading Rrn.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("acquirer_data")]
        public RazorpayStatusCheckAcquirerDataModel AcquirerData { get; set; }

        /// <summary>
        /// -1 marks a response without created_at; any value read from the key replaces it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("created_at")]
        public long CreatedAt { get; set; } = -1;

        [Newtonsoft.Json.JsonProperty("upi")]
        public RazorpayStatusCheckUpiModel Upi { get; set; }
    }

    public class RazorpayStatusCheckNotesModel
    {
        /// <summary>
        /// Has no JsonProperty, so Newtonsoft matches the JSON key to this property name, ignoring
        /// case.
        /// </summary>
        public string ApplicationPGOrderId { get; set; }
    }

    public class RazorpayStatusCheckAcquirerDataModel
    {
        [Newtonsoft.Json.JsonProperty("rrn")]
        public string Rrn { get; set; } = "";
    }

    public class RazorpayStatusCheckUpiModel
    {
        [Newtonsoft.Json.JsonProperty("payer_account_type")]
        public string PayerAccountType { get; set; } = "";

        [Newtonsoft.Json.JsonProperty("vpa")]
        public string Vpa { get; set; } = "";
    }
}
