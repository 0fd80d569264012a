/*
 * Holds the status fields that the API response models in this namespace inherit: a response flag,
 * a status string, an error code, a numeric sub-code and a message.
 */
namespace QrDisplayPaymentGateway.Class
{
    public class CommonResponseModel
    {
        private bool isResponse;
        public bool IsResponse
        {
            get { return isResponse; }
            set { isResponse = value; }
        }

        private string responseStatus;
        public string ResponseStatus
        {
            get { return responseStatus; }
            set { responseStatus = value; }
        }

        private string errorCode;
        public string ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        private int subErrorCode;
        public int SubErrorCode
        {
            get { return subErrorCode; }
            set { subErrorCode = value; }
        }


        private string errorMsg;
        public string ErrorMsg
        {
            get { return errorMsg; }
            set { errorMsg = value; }
        }

        /// <summary>
        /// Starts each response in a failure state: status "FAILURE", empty error strings and
        /// sub-code -1. A caller that never fills it in therefore reports failure, and IsResponse
        /// is left at false.
        /// </summary>
        public CommonResponseModel()
        {
            this.ResponseStatus = "FAILURE";
            this.ErrorCode = "";
            this.SubErrorCode = -1;
            this.ErrorMsg = "";
        }

    }
}
