using System;
using System.Security.Cryptography;
using System.Threading;

namespace QrDisplayPaymentGateway
{
    /// <summary>
    /// Order references sent to the payment gateways.
    /// </summary>
    public static class GetOrderId
    {
        private static long lastOrderId;

        /// <summary>
        /// The application's order id: local time as yyyyMMddHHmmssfff, raised by one when a call
        /// in the same millisecond (or after the clock went back) would repeat the last id, so
        /// every call in the process gets a new, larger id.
        /// </summary>
        public static long getOrderID()
        {
            long now = Convert.ToInt64(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            while (true)
            {
                long last = Interlocked.Read(ref lastOrderId);
                long next = now > last ? now : last + 1;
                if (Interlocked.CompareExchange(ref lastOrderId, next, last) == last)
                    return next;
            }
        }

        /// <summary>
        /// A random string of upper-case letters and digits of the given length.
        /// </summary>
        public static string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            byte[] buffer = new byte[length];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(buffer);
            }
            char[] array = new char[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = chars[buffer[i] % chars.Length];
            }
            return new string(array);
        }
    }
}
