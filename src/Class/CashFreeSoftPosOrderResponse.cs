namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Reply to the Cashfree SoftPOS order create call. Only the members that GetOrder reads.
    /// </summary>
    public class CashFreeSoftPosOrderResponse
    {
        public string cf_order_id { get; set; }
        public string payment_session_id { get; set; }
        public string order_status { get; set; }
    }
}
