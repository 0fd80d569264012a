/*
 * Carries seven string values between callers: status, message, a UPI string, two order
 * identifiers, a response and pgids. Get/set properties store and return each value unchanged,
 * with NoInlining on every accessor, and the constructor's only work is to start each field as an
 * empty string.
 */
using System.Runtime.CompilerServices;

namespace QrDisplayPaymentGateway
{
public class paygUtility
    {
        /// <summary>
        /// Backs status; like the six fields after it, it holds "" after construction rather than
        /// null.
        /// </summary>
        private string _status;

        private string _msg;

        private string _upiString;

        private string _orderId;

        private string _apporderId;

        private string _res;

        private string _pgids;

        public string status
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _status;
            }
            // The setter accepts null, so a getter can return null after a caller assigns it, even
            // though the constructor never leaves one.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _status = value;
            }
        }

        public string msg
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _msg;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _msg = value;
            }
        }

        /// <summary>
        /// No format is checked on assignment; whatever string is set is returned as is.
        /// </summary>
        public string upiString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _upiString;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _upiString = value;
            }
        }

        public string orderId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _orderId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _orderId = value;
            }
        }

        public string apporderId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _apporderId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _apporderId = value;
            }
        }

        public string res
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _res;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _res = value;
            }
        }

        public string pgids
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _pgids;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _pgids = value;
            }
        }

        /// <summary>
        /// Setting every field to "" lets callers concatenate or read Length on any property
        /// without a null check, as long as nothing later assigns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public paygUtility()
        {
            _status = "";
            _msg = "";
            _upiString = "";
            _orderId = "";
            _apporderId = "";
            _res = "";
            _pgids = "";
        }
    }
}
