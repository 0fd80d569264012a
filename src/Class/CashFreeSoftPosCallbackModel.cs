/*
 * Nested classes mirror the callback JSON level by level. data.order.order_id names the order, and
 * data.payment carries the payment id, status, time, bank reference and, under
 * payment_method.upi.upi_id, the UPI id. Every leaf is a string, so statuses and times stay raw
 * text.
 */
namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// The SoftPos payment callback that the central server forwards; property names are the
    /// JSON keys.
    /// </summary>
    public class CashFreeSoftPosCallbackModel
    {
        public CashFreeSoftPosCallbackData data { get; set; }
    }

    public class CashFreeSoftPosCallbackData
    {
        public CashFreeSoftPosCallbackOrder order { get; set; }
        public CashFreeSoftPosCallbackPayment payment { get; set; }
    }

    public class CashFreeSoftPosCallbackOrder
    {
        public string order_id { get; set; }
    }

    public class CashFreeSoftPosCallbackPayment
    {
        public string cf_payment_id { get; set; }
        /// <summary>
        /// Kept as the raw text that arrives; nothing here limits or checks its values.
        /// </summary>
        public string payment_status { get; set; }
        public string payment_time { get; set; }
        public string bank_reference { get; set; }
        public CashFreeSoftPosCallbackPaymentMethod payment_method { get; set; }
    }

    public class CashFreeSoftPosCallbackPaymentMethod
    {
        public CashFreeSoftPosCallbackUpi upi { get; set; }
    }

    public class CashFreeSoftPosCallbackUpi
    {
        public string upi_id { get; set; }
    }
}
