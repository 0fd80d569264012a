/*
 * Extends the common response with the fields returned when a payment is started: Amount, PGName,
 * the ApplicationTxid, UserTxid and TransactionId identifiers, PosName, the UPI link with its id
 * and code, SettingName and a message.
 */
namespace QrDisplayPaymentGateway.Class
{
    public class InitPaymentApiResponseModel : CommonResponseModel
    {

        /// <summary>
        /// Kept as decimal, so the amount carries no binary floating-point rounding.
        /// </summary>
        private decimal amount;
        public decimal Amount
        {
            get { return amount;}
            set { amount = value;}
        }

        private string pgName;
        public string PGName
        {
            get { return pgName;}
            set { pgName = value;}
        }

        private string applicationTxid;
        public string ApplicationTxid
        {
            get { return applicationTxid;}
            set { applicationTxid = value;}
        }

        /// <summary>
        /// TransactionId is numeric, unlike ApplicationTxid and UserTxid, which are strings.
        /// </summary>
        private long transactionId;
        public long TransactionId
        {
            get { return transactionId;}
            set { transactionId = value;}
        }

        private string posName;
        public string PosName
        {
            get { return posName;}
            set { posName = value;}
        }

        private string userTxid;
        public string UserTxid
        {
            get { return userTxid;}
            set { userTxid = value;}
        }

        private string upiLink;
        public string UpiLink
        {
            get { return upiLink;}
            set { upiLink = value;}
        }

        private string upiLinkTxid;
        public string UpiLinkTxid
        {
            get { return upiLinkTxid;}
            set { upiLinkTxid = value;}
        }

        private string upiCode;
        public string UpiCode
        {
            get { return upiCode;}
            set { upiCode = value;}
        }

        private string settingName;
        public string SettingName
        {
            get { return settingName;}
            set { settingName = value;}
        }

        private string message;
        public string Message
        {
            get { return message; }
            set { message = value;}
        }

        /// <summary>
        /// Runs after the base constructor, so a new instance reports FAILURE with every string
        /// field here set to empty rather than null. Amount and TransactionId stay at zero until
        /// set.
        /// </summary>
        public InitPaymentApiResponseModel()
        {
            this.PGName = "";
            this.ApplicationTxid = "";
            this.PosName = "";
            this.UserTxid = "";
            this.UpiLink = "";
            this.UpiLinkTxid = "";
            this.UpiCode = "";
            this.SettingName = "";
            this.Message = "";
        }
    }
}
