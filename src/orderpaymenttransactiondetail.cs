/*
 * Holds one payment transaction's details for an order as a plain mutable object. It has eleven
 * private fields, and each is exposed through a public get/set property that stores or returns the
 * value unchanged, with no validation and no derived values. Every accessor and the constructor
 * carry MethodImpl NoInlining, so the JIT keeps each one as a separate call instead of folding it
 * into the caller. Nothing is set on construction, so an unassigned field reads as its type's
 * default.
 */
using System;
using System.Runtime.CompilerServices;

namespace QrDisplayPaymentGateway
{
public class Orderpaymenttransactiondetail
    {
        private int id;

        private int orderId;

        /// <summary>
        /// Reads as null until set, unlike the int keys beside it, which read as 0.
        /// </summary>
        private string orderKeyId;

        private int merchantKeyId;

        private int transactionId;

        private int responseCode;

        private string responseText;

        private string processorRequestId;

        /// <summary>
        /// Typed as object, so it can hold a string or any other value; readers must cast it or
        /// call ToString, and a value type stored here is boxed.
        /// </summary>
        private object ipAddress;

        /// <summary>
        /// Defaults to DateTime.MinValue when never assigned; the setter keeps whatever Kind the
        /// caller's value carries.
        /// </summary>
        private DateTime updatedDateTime;

        /// <summary>
        /// A single-precision float keeps about seven significant digits, so 123456.78 is stored as
        /// 123456.78125, the nearest representable value, and comes back as that.
        /// </summary>
        private float transactionAmount;

        public int Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return id;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                id = value;
            }
        }

        public int OrderId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return orderId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                orderId = value;
            }
        }

        public string OrderKeyId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return orderKeyId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                orderKeyId = value;
            }
        }

        public int MerchantKeyId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return merchantKeyId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                merchantKeyId = value;
            }
        }

        public int TransactionId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return transactionId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                transactionId = value;
            }
        }

        public int ResponseCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return responseCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                responseCode = value;
            }
        }

        public string ResponseText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return responseText;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                responseText = value;
            }
        }

        public string ProcessorRequestId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return processorRequestId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                processorRequestId = value;
            }
        }

        public object IPAddress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ipAddress;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ipAddress = value;
            }
        }

        public DateTime UpdatedDateTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return updatedDateTime;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                updatedDateTime = value;
            }
        }

        /// <summary>
        /// The getter returns the stored float exactly; widening it to double or decimal in the
        /// caller carries the float's binary value, not the decimal text that was first assigned.
        /// </summary>
        public float TransactionAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return transactionAmount;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                transactionAmount = value;
            }
        }

        /// <summary>
        /// Leaves every field at its default: the ints are 0, the strings and IPAddress are null,
        /// UpdatedDateTime is MinValue and TransactionAmount is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Orderpaymenttransactiondetail()
        {
        }
    }
}
