/*
 * Carries the fields of a created payment order as a flat set of values: identifiers, the amount,
 * status codes, payment result details, links and customer data. Each property is a direct
 * pass-through to its private field. The class performs no checks and holds no rules linking one
 * value to another. Its one structured member is an Orderpaymentcustomerdata reference, and the
 * rest are strings, numbers or untyped objects. The values are only as consistent as whatever code
 * fills them in.
 */
namespace QrDisplayPaymentGateway
{
    /// <summary>
    /// A new instance starts with strings and objects null, ints at 0 and the amount at 0.0. An
    /// unset field therefore cannot be told apart from one explicitly set to those values.
    /// </summary>
    public class PayGCreateRes
    {
        private string orderKeyId;

        /// <summary>
        /// The merchant key is an int while the order key is a string. The two are unrelated
        /// fields, and neither is checked against the other.
        /// </summary>
        private int merchantKeyId;

        private string uniqueRequestId;

        private string orderType;

        /// <summary>
        /// OrderAmount is a single-precision float, which holds about seven significant digits.
        /// Assigning 12345.67 stores 12345.669921875, and larger amounts lose more of their
        /// fractional part.
        /// </summary>
        private float orderAmount;

        private string orderId;

        /// <summary>
        /// Status is spread over four fields: OrderStatus and OrderPaymentStatusText are objects,
        /// while OrderPaymentStatus and PaymentStatus are ints. Setting one never updates the
        /// others, so callers choose which one to read.
        /// </summary>
        private object orderStatus;

        private int orderPaymentStatus;

        private object orderPaymentStatusText;

        private int paymentStatus;

        private string paymentTransactionId;

        /// <summary>
        /// PaymentResponseCode defaults to 0 and PaymentResponseText to null. They are stored
        /// separately, so a code and a text may disagree unless the code that fills them keeps them
        /// in step.
        /// </summary>
        private int paymentResponseCode;

        private object paymentApprovalCode;

        private object paymentTransactionRefNo;

        private string paymentResponseText;

        private object paymentMethod;

        private object paymentAccount;

        private object orderNotes;

        private object paymentDateTime;

        private object updatedDateTime;

        private string paymentProcessUrl;

        /// <summary>
        /// CustomerData is untyped and separate from OrderPaymentCustomerData below, so assigning
        /// one leaves the other unchanged.
        /// </summary>
        private object customerData;

        /// <summary>
        /// ProductData is a string while CustomerData is an object, so product details are held as
        /// one text value rather than a structure.
        /// </summary>
        private string productData;

        /// <summary>
        /// The getter hands back the stored Orderpaymentcustomerdata reference itself, so edits
        /// made through it are visible from this object. It is null until assigned.
        /// </summary>
        private Orderpaymentcustomerdata orderPaymentCustomerData;

        private string upiLink;

        /// <summary>
        /// These two remain untyped objects, so whatever they contain must be inspected at run time
        /// before use.
        /// </summary>
        private object orderPaymentTransactionDetail;

        private object userDefinedData;

        /// <summary>
        /// Id is a plain int defaulting to 0, independent of OrderId and OrderKeyId.
        /// </summary>
        private int id;

        public string OrderKeyId
        {
            get
            {
                return orderKeyId;
            }
            set
            {
                orderKeyId = value;
            }
        }

        public int MerchantKeyId
        {
            get
            {
                return merchantKeyId;
            }
            set
            {
                merchantKeyId = value;
            }
        }

        public string UniqueRequestId
        {
            get
            {
                return uniqueRequestId;
            }
            set
            {
                uniqueRequestId = value;
            }
        }

        public string OrderType
        {
            get
            {
                return orderType;
            }
            set
            {
                orderType = value;
            }
        }

        public float OrderAmount
        {
            get
            {
                return orderAmount;
            }
            set
            {
                orderAmount = value;
            }
        }

        public string OrderId
        {
            get
            {
                return orderId;
            }
            set
            {
                orderId = value;
            }
        }

        public object OrderStatus
        {
            get
            {
                return orderStatus;
            }
            set
            {
                orderStatus = value;
            }
        }

        public int OrderPaymentStatus
        {
            get
            {
                return orderPaymentStatus;
            }
            set
            {
                orderPaymentStatus = value;
            }
        }

        public object OrderPaymentStatusText
        {
            get
            {
                return orderPaymentStatusText;
            }
            set
            {
                orderPaymentStatusText = value;
            }
        }

        public int PaymentStatus
        {
            get
            {
                return paymentStatus;
            }
            set
            {
                paymentStatus = value;
            }
        }

        public string PaymentTransactionId
        {
            get
            {
                return paymentTransactionId;
            }
            set
            {
                paymentTransactionId = value;
            }
        }

        public int PaymentResponseCode
        {
            get
            {
                return paymentResponseCode;
            }
            set
            {
                paymentResponseCode = value;
            }
        }

        public object PaymentApprovalCode
        {
            get
            {
                return paymentApprovalCode;
            }
            set
            {
                paymentApprovalCode = value;
            }
        }

        public object PaymentTransactionRefNo
        {
            get
            {
                return paymentTransactionRefNo;
            }
            set
            {
                paymentTransactionRefNo = value;
            }
        }

        public string PaymentResponseText
        {
            get
            {
                return paymentResponseText;
            }
            set
            {
                paymentResponseText = value;
            }
        }

        public object PaymentMethod
        {
            get
            {
                return paymentMethod;
            }
            set
            {
                paymentMethod = value;
            }
        }

        public object PaymentAccount
        {
            get
            {
                return paymentAccount;
            }
            set
            {
                paymentAccount = value;
            }
        }

        public object OrderNotes
        {
            get
            {
                return orderNotes;
            }
            set
            {
                orderNotes = value;
            }
        }

        public object PaymentDateTime
        {
            get
            {
                return paymentDateTime;
            }
            set
            {
                paymentDateTime = value;
            }
        }

        public object UpdatedDateTime
        {
            get
            {
                return updatedDateTime;
            }
            set
            {
                updatedDateTime = value;
            }
        }

        /// <summary>
        /// PaymentProcessUrl and UpiLink are stored as given, and neither is parsed or validated as
        /// a link.
        /// </summary>
        public string PaymentProcessUrl
        {
            get
            {
                return paymentProcessUrl;
            }
            set
            {
                paymentProcessUrl = value;
            }
        }

        public object CustomerData
        {
            get
            {
                return customerData;
            }
            set
            {
                customerData = value;
            }
        }

        public string ProductData
        {
            get
            {
                return productData;
            }
            set
            {
                productData = value;
            }
        }

        public Orderpaymentcustomerdata OrderPaymentCustomerData
        {
            get
            {
                return orderPaymentCustomerData;
            }
            set
            {
                orderPaymentCustomerData = value;
            }
        }

        public string UpiLink
        {
            get
            {
                return upiLink;
            }
            set
            {
                upiLink = value;
            }
        }

        public object OrderPaymentTransactionDetail
        {
            get
            {
                return orderPaymentTransactionDetail;
            }
            set
            {
                orderPaymentTransactionDetail = value;
            }
        }

        public object UserDefinedData
        {
            get
            {
                return userDefinedData;
            }
            set
            {
                userDefinedData = value;
            }
        }

        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
    }
}
