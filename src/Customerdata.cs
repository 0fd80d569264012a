/*
 * Holds one customer's contact, billing and shipping details as a plain property bag with no
 * behaviour; the status check response embeds it as its CustomerData.
 */
using Newtonsoft.Json;

namespace QrDisplayPaymentGateway
{
    public class Customerdata
    {
        /// <summary>
        /// Typed as object, these properties hold whatever value is assigned, so callers must check
        /// or convert before using them as text.
        /// </summary>
        public object CustomerId { get; set; }
        public object CustomerNotes { get; set; }
        public object FirstName { get; set; }
        public object LastName { get; set; }
        public object MobileNo { get; set; }
        public object Email { get; set; }
        /// <summary>
        /// Defaults to false when never set.
        /// </summary>
        public bool EmailReceipt { get; set; }
        public object BillingAddress { get; set; }
        public object BillingCity { get; set; }
        public object BillingState { get; set; }
        public object BillingCountry { get; set; }
        public object BillingZipCode { get; set; }
        public object ShippingFirstName { get; set; }
        public object ShippingLastName { get; set; }
        public object ShippingAddress { get; set; }
        public object ShippingCity { get; set; }
        public object ShippingState { get; set; }
        public object ShippingCountry { get; set; }
        public object ShippingZipCode { get; set; }
        public object ShippingMobileNo { get; set; }
    }

}
