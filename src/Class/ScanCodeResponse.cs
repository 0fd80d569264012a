/*
 * Plain data holders for two kinds of reply, each split into a head and a body. One reply carries
 * QR-related fields (qrCodeId, qrData and image) next to a result block. The other is a status
 * reply whose head has no clientId. Every property is a get/set pair over a private field with no
 * validation, so unset members stay null. The types nest as a tree: each outer reply holds a head
 * and a body, and the first reply's body holds the result block.
 */
using System.Runtime.CompilerServices;

namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Top level of the code reply. head and body are independent references, so either one can be
    /// null while the other is set.
    /// </summary>
    public class PaytmResponse
    {
        private PaytmResponseHead headField;
        private PaytmResponseBody bodyField;

        public PaytmResponseHead head
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.headField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.headField = value;
            }
        }

        public PaytmResponseBody body
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.bodyField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.bodyField = value;
            }
        }
    }

    /// <summary>
    /// All head metadata is string-typed, including responseTimestamp, so no date parsing or format
    /// check happens here.
    /// </summary>
    public class PaytmResponseHead
    {
        private string responseTimestampField;

        private string versionField;

        private string clientIdField;

        /// <summary>
        /// signature is stored exactly as received; this type neither computes nor verifies it.
        /// </summary>
        private string signatureField;

        public string responseTimestamp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.responseTimestampField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.responseTimestampField = value;
            }
        }

        public string version
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.versionField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.versionField = value;
            }
        }

        /// <summary>
        /// clientId appears only in this head; the status head has no such field.
        /// </summary>
        public string clientId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.clientIdField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.clientIdField = value;
            }
        }

        public string signature
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.signatureField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.signatureField = value;
            }
        }
    }

    /// <summary>
    /// Body of the code reply. resultInfo carries the status, code and message, next to three
    /// string fields for the code itself.
    /// </summary>
    public class PaytmResponseBody
    {
        private PaytmResponseResultinfo resultInfoField;

        private string qrCodeIdField;

        private string qrDataField;

        /// <summary>
        /// image is a string, not a byte array, so any image data has to be held as text, and
        /// decoding it is left to the caller.
        /// </summary>
        private string imageField;

        public PaytmResponseResultinfo resultInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.resultInfoField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.resultInfoField = value;
            }
        }

        /// <summary>
        /// qrCodeId is kept apart from qrData, so either one can be set without the other.
        /// </summary>
        public string qrCodeId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.qrCodeIdField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.qrCodeIdField = value;
            }
        }

        public string qrData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.qrDataField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.qrDataField = value;
            }
        }

        public string image
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.imageField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.imageField = value;
            }
        }
    }

    /// <summary>
    /// Outcome block. resultStatus, resultCode and resultMsg are all strings, so even a numeric
    /// code is kept as text with any leading zeros.
    /// </summary>
    public class PaytmResponseResultinfo
    {
        private string resultStatusField;

        private string resultCodeField;

        private string resultMsgField;

        public string resultStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.resultStatusField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.resultStatusField = value;
            }
        }

        public string resultCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.resultCodeField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.resultCodeField = value;
            }
        }

        public string resultMsg
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.resultMsgField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.resultMsgField = value;
            }
        }
    }

    /// <summary>
    /// Top level of the status reply. It uses its own head and body types rather than those of the
    /// code reply, so one reply type cannot be assigned where the other is expected.
    /// </summary>
    public class PaytmStatusResponse
    {
        private PaytmStatusResponseHead headField;

        private PaytmStatusResponseBody bodyField;

        public PaytmStatusResponseHead head
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.headField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.headField = value;
            }
        }

        public PaytmStatusResponseBody body
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.bodyField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.bodyField = value;
            }
        }
    }

    /// <summary>
    /// Same as the code reply's head but without clientId: only responseTimestamp, version and
    /// signature.
    /// </summary>
    public class PaytmStatusResponseHead
    {
        private string responseTimestampField;

        private string versionField;

        private string signatureField;

        /// <summary>
        /// responseTimestamp is kept as text, so any ordering or age check needs the caller to
        /// parse it first.
        /// </summary>
        public string responseTimestamp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.responseTimestampField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.responseTimestampField = value;
            }
        }

        public string version
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.versionField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.versionField = value;
            }
        }

        /// <summary>
        /// signature, as in the other head, is kept as-is and not verified in this type.
        /// </summary>
        public string signature
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.signatureField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.signatureField = value;
            }
        }
    }
}
