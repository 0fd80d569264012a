/*
 * Extends the common response with the fields of a status-check reply for one transaction: ids,
 * several separate status strings, ticket data, detail data, PGName and PGSettingName, dates and
 * payer details. All dates are plain strings, so their format is set by whatever fills them in.
 * The constructor blanks four fields, and the rest start as null or zero.
 */
namespace QrDisplayPaymentGateway.Class
{
    public class StatusCheckApiResponseModel : CommonResponseModel
    {
        /// <summary>
        /// BankRRN is kept as a string, and nothing here parses or validates it.
        /// </summary>
        private string bankRRN;
        public string BankRRN
        {
            get { return bankRRN; }
            set { bankRRN = value; }
        }

        /// <summary>
        /// TxnStatus and StatusCheckTxnStatus are independent values, as are RefundTxnStatus and
        /// CallbackTxnStatus further down; setting one does not change another.
        /// </summary>
        private string txnStatus;
        public string TxnStatus
        {
            get { return txnStatus; }
            set { txnStatus = value; }
        }

        private string statusCheckTxnStatus;
        public string StatusCheckTxnStatus
        {
            get { return statusCheckTxnStatus; }
            set { statusCheckTxnStatus = value; }
        }

        private string applicationTxid;
        public string ApplicationTxid
        {
            get { return applicationTxid; }
            set { applicationTxid = value; }
        }

        private string userTxid;
        public string UserTxid
        {
            get { return userTxid; }
            set { userTxid = value; }
        }

        /// <summary>
        /// TransactionId, TicketId and DetailId are numeric and read as 0 when not set.
        /// </summary>
        private long transactionId;
        public long TransactionId
        {
            get { return transactionId; }
            set { transactionId = value; }
        }

        private long ticketId;
        public long TicketId
        {
            get { return ticketId; }
            set { ticketId = value; }
        }

        /// <summary>
        /// TicketPrefix, Ticket and TicketUniqueNumber are separate strings, and nothing here joins
        /// them or checks them against TicketId.
        /// </summary>
        private string ticketPrefix;
        public string TicketPrefix
        {
            get { return ticketPrefix; }
            set { ticketPrefix = value; }
        }

        private string ticket;
        public string Ticket
        {
            get { return ticket; }
            set { ticket = value; }
        }

        private string ticketUniqueNumber;
        public string TicketUniqueNumber
        {
            get { return ticketUniqueNumber; }
            set { ticketUniqueNumber = value; }
        }

        private long detailId;
        public long DetailId
        {
            get { return detailId; }
            set { detailId = value; }
        }

        /// <summary>
        /// DetailData is an opaque string paired with DetailId.
        /// </summary>
        private string detailData;
        public string DetailData
        {
            get { return detailData; }
            set { detailData = value ; }
        }

        private string pgName;
        public string PGName
        {
            get { return pgName; }
            set { pgName = value; }
        }

        private string pgSetttingName;
        public string PGSettingName
        {
            get { return pgSetttingName; }
            set { pgSetttingName = value; }
        }

        /// <summary>
        /// TxnInitDate and TxnCompletionDate start as null, unlike PaymentCompletionDate, which the
        /// constructor sets to empty.
        /// </summary>
        private string txnInitDate;
        public string TxnInitDate
        {
            get { return txnInitDate; }
            set { txnInitDate = value; }
        }

        private string txnCompletionDate;
        public string TxnCompletionDate
        {
            get { return txnCompletionDate; }
            set { txnCompletionDate = value; }
        }

        private string refundTxnStatus;
        public string RefundTxnStatus
        {
            get { return refundTxnStatus; }
            set { refundTxnStatus = value;}
        }

        private string callbackTxnStatus;
        public string CallbackTxnStatus
        {
            get { return callbackTxnStatus; }
            set { callbackTxnStatus = value; }
        }

        private string uPILinkTxid;
        public string UPILinkTxid
        {
            get { return uPILinkTxid; }
            set { uPILinkTxid= value; }
        }

        /// <summary>
        /// The payer fields start as null and stay so unless a caller sets them.
        /// </summary>
        private string payerVPA;
        public string PayerVPA
        {
            get { return payerVPA; }
            set { payerVPA = value; }
        }

        private string payerName;
        public string PayerName
        {
            get { return payerName; }
            set { payerName = value; }
        }

        private string payerMobileNumber;
        public string PayerMobileNumber
        {
            get { return payerMobileNumber; }
            set { payerMobileNumber = value; }
        }

        private string createdDate;
        public string CreatedDate
        {
            get { return createdDate; }
            set { createdDate = value; }
        }

        private string paymentCompletionDate;
        public string PaymentCompletionDate
        {
            get { return paymentCompletionDate; }
            set { paymentCompletionDate = value; }
        }

        /// <summary>
        /// Only these four strings are set to empty; ResponseStatus and the other base fields come
        /// from the base constructor. Every other string field here stays null, so readers of this
        /// object can meet both null and empty strings.
        /// </summary>
        public StatusCheckApiResponseModel() 
        {
            this.TicketPrefix = "";
            this.Ticket = "";
            this.TicketUniqueNumber = "";
            this.PaymentCompletionDate = "";
        }
    }
}
