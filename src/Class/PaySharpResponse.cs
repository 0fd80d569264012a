/*
 * Plain data holders for a status reply: an outer object with a numeric code, a message and a
 * nested Data record describing one order's payment. Each property is a get/set pair over a
 * private backing field with no validation or conversion, so values come back exactly as assigned.
 * Unset members keep their defaults: null for strings and objects, 0 for numbers. Every accessor
 * is marked NoInlining, so each one stays a separate call and the JIT does not inline it.
 */
using System.Runtime.CompilerServices;

namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Top level of the reply. data stays null until it is assigned, so readers must check it
    /// before reading any order fields.
    /// </summary>
    public class paysharpstatusres
    {
        private int codeField;

        private string messageField;

        private Data dataField;

        /// <summary>
        /// code is a plain int. Nothing here maps it to success or failure, so the caller decides
        /// what a value means.
        /// </summary>
        public int code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.codeField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.codeField = value;
            }
        }

        public string message
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.messageField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.messageField = value;
            }
        }

        public Data data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.dataField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.dataField = value;
            }
        }
    }
    /// <summary>
    /// Details of one order in the reply: identifiers, money figures, references and a status
    /// string.
    /// </summary>
    public class Data
    {
        private string orderIdField;

        private string customerIdField;

        /// <summary>
        /// amount is stored as a whole int, unlike the float fee fields below.
        /// </summary>
        private int amountField;

        /// <summary>
        /// fee, tax, totalFee and netAmount are independent floats. No member computes one from the
        /// others, so netAmount is whatever was assigned, not amount minus totalFee.
        /// </summary>
        private float feeField;

        private float taxField;

        private float totalFeeField;

        private float netAmountField;

        private string paysharpReferenceNoField;

        private string utrNumberField;

        /// <summary>
        /// transactionDate is typed object, so it keeps whatever value was assigned, such as a
        /// string, a number or null. Callers must test its runtime type before using it.
        /// </summary>
        private object transactionDateField;

        /// <summary>
        /// status is free text, and this type never compares or maps it.
        /// </summary>
        private string statusField;

        private string remarksField;

        /// <summary>
        /// orderId and customerId are kept as strings, so leading zeros and letters come through
        /// unchanged.
        /// </summary>
        public string orderId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.orderIdField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.orderIdField = value;
            }
        }

        public string customerId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.customerIdField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.customerIdField = value;
            }
        }

        public int amount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.amountField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.amountField = value;
            }
        }

        public float fee
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.feeField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.feeField = value;
            }
        }

        public float tax
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.taxField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.taxField = value;
            }
        }

        public float totalFee
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.totalFeeField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.totalFeeField = value;
            }
        }

        public float netAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.netAmountField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.netAmountField = value;
            }
        }

        public string paysharpReferenceNo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.paysharpReferenceNoField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.paysharpReferenceNoField = value;
            }
        }

        /// <summary>
        /// utrNumber and the reference number above are separate strings, and neither is checked
        /// against the other.
        /// </summary>
        public string utrNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.utrNumberField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.utrNumberField = value;
            }
        }

        public object transactionDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.transactionDateField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.transactionDateField = value;
            }
        }

        public string status
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.statusField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.statusField = value;
            }
        }

        /// <summary>
        /// remarks, like every other string here, is null if it was never set.
        /// </summary>
        public string remarks
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.remarksField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.remarksField = value;
            }
        }
    }
}
