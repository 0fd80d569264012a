/*
 * Carries the result of an order status check: order identifiers and amount, order and payment
 * status codes with their texts, payment details, the customer record and per-transaction details.
 * It only stores values; nothing here validates or derives them.
 */
namespace QrDisplayPaymentGateway
{
    public class PaygStatusCheckRes
    {
        public string OrderKeyId { get; set; }
        public int MerchantKeyId { get; set; }
        public string UniqueRequestId { get; set; }
        public string OrderType { get; set; }
        /// <summary>
        /// Single precision keeps about seven significant digits, so 123456.78 is stored as
        /// 123456.78125.
        /// </summary>
        public float OrderAmount { get; set; }
        public string OrderId { get; set; }
        public string OrderStatus { get; set; }
        /// <summary>
        /// Int status fields default to 0 when unset, so 0 cannot be told apart from a missing
        /// value.
        /// </summary>
        public int OrderPaymentStatus { get; set; }
        public string OrderPaymentStatusText { get; set; }
        public int PaymentStatus { get; set; }
        public string PaymentTransactionId { get; set; }
        public int PaymentResponseCode { get; set; }
        public object PaymentApprovalCode { get; set; }
        public string PaymentTransactionRefNo { get; set; }
        public string PaymentResponseText { get; set; }
        public string PaymentMethod { get; set; }
        public object PaymentAccount { get; set; }
        public object OrderNotes { get; set; }
        public object PaymentDateTime { get; set; }
        public string UpdatedDateTime { get; set; }
        public object PaymentProcessUrl { get; set; }
        public Customerdata CustomerData { get; set; }
        public string ProductData { get; set; }
        public object OrderPaymentCustomerData { get; set; }
        public object UpiLink { get; set; }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public Orderpaymenttransactiondetail[] OrderPaymentTransactionDetail { get; set; }
        public Userdefineddata UserDefinedData { get; set; }
        public int Id { get; set; }
    }
}
