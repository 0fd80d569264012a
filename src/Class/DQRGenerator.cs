/*
 * Builds the body and header dictionaries for a UPI display-QR request and signs them with
 * HMAC-SHA384. Callers build the payload with DQRGenertorParams and the headers with DQRHeaders,
 * then pass both with the HTTP method and URL to StringToSign. StringToSign builds a canonical
 * request from both dictionaries and reads the date from the x-timestamp header, so the two must
 * come from the same request. A result holder and a WinForms helper that marshals a delegate onto
 * a control's UI thread sit alongside.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Linq;
using System.Windows.Forms;

namespace QrDisplayPaymentGateway.Class
{
    public partial class DisPlayQR
    {
    }

    /// <summary>
    /// Result holder that pairs a success flag and a message with a rendered image.
    /// </summary>
    public class DisplayQrPojo
    {
        public bool Status { get; set; }
        public String Msg { get; set; }
        public Bitmap bitmap { get; set; }
    }

    public class DQRGenerator
    {
        #region DQR signature


        #region Initalize
        public static Dictionary<string, Object> DQRGenertorParams(string orderId, string storeId, string amount, string mid)
        {
            // India time (UTC+05:30), as the offset written with it says.
            DateTime X_MinutesInFuture = DateTime.UtcNow.AddMinutes(330);
            // Sets the expiry five minutes ahead. For example, 10:00 UTC becomes 15:30 after the
            // offset, and the expiry string is then "…T15:35:00+05:30".
            X_MinutesInFuture = X_MinutesInFuture.AddMinutes(5);  //Expire QR
            string ExpiryTime = X_MinutesInFuture.ToString("yyyy-MM-dd" + "T" + "HH:mm:ss" + "+05:30", CultureInfo.InvariantCulture);
            return new Dictionary<string, Object>
            {
             { "amount", amount },
             { "industryType", "Restaurant" },
             { "mode", "03" },
             { "paymentAmountExactness", "ANY" },
             { "paymentMode", new List<string>() { "UPI" } },
             { "merchantId", mid },
             { "expiryTime", ExpiryTime },
             { "orderId", orderId },
             { "paymentAmountInclusive", "true" },
             { "storeId", storeId },
             { "transactionNoteProvided", "false" }
             };
        }
        public static Dictionary<string, Object> DQRHeaders(string mid)
        {
            long timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            // Round-tripping through Unix milliseconds keeps only millisecond precision, so the
            // last three of the six "ffffff" digits are always 0. The unquoted T is not a format
            // specifier and is written literally.
            string requestTimeStamp = DateTimeOffset.FromUnixTimeMilliseconds(timestamp).UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ss.ffffffzzz");
            return new Dictionary<string, Object>
            {
                { "x-merchant-id", mid },
                { "x-source", "OFFLINE" },
                { "x-source-type", "DQR" },
                { "x-prashnataru-session-id", "IN_STORE" },
                { "x-partner-order-id", "Any12alphaNumericCharact" },
                { "x-timestamp", requestTimeStamp },
                { "content-type", "application/json" }
            };
        }
        #endregion

        public static string GetCanonicalRequest(string httpMethod, string url, Dictionary<string, Object> payload, Dictionary<string, Object> headers)
        {
            StringBuilder stringBuilder1 = new StringBuilder();
            // The method is compared case-insensitively. For GET, the payload is written as the
            // query line right after the URL. For other methods an empty line goes there, and the
            // payload comes last, after the headers. Double quotes are stripped from the method
            // and URL in both branches.
            if (httpMethod.ToLower() == "get")
            {
                stringBuilder1.Append(httpMethod.Replace("\"", "")).Append("\n");
                stringBuilder1.Append(url.Replace("\"", "")).Append("\n");

                String payloadStr = String.Empty;

                stringBuilder1.Append(formatParameters(payload)).Append("\n");
                stringBuilder1.Append(formatParameters(headers)).Append("\n");
                stringBuilder1.Append(payloadStr);
                Console.WriteLine(stringBuilder1.ToString());
                return stringBuilder1.ToString();
            }
            else
            {
                stringBuilder1.AppendFormat("{0}\n", httpMethod.Replace("\"", ""));

                stringBuilder1.AppendFormat("{0}\n", url.Replace("\"", ""));

                stringBuilder1.AppendFormat("{0}\n", "");
                stringBuilder1.AppendFormat("{0}\n", formatParameters(headers));
                stringBuilder1.AppendFormat("{0}", formatParameters(payload));
                Console.WriteLine(stringBuilder1.ToString());
                return stringBuilder1.ToString();
            }

        }

        private static string formatParameters(Dictionary<string, Object> parameters)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // Entries are sorted by key so the output does not depend on dictionary insertion
            // order. For example, {b:"2", a:"x y"} becomes "a=x%20y&b=2".
            foreach (var param in parameters.OrderBy(key => key.Key))
            {
                // A key equal to "ismobilepayment", ignoring case and surrounding spaces, is
                // written with an empty value whatever it holds.
                if (param.Key.ToLower().Trim() == "ismobilepayment")
                {
                    stringBuilder.AppendFormat("{0}={1}&", Uri.EscapeDataString(param.Key), "");
                }
                else
                {
                    // Keys and values are percent-escaped; a list of strings is written comma-joined.
                    // A null value throws here.
                    stringBuilder.AppendFormat("{0}={1}&", Uri.EscapeDataString(param.Key), Uri.EscapeDataString(param.Value is IEnumerable<string> list ? string.Join(",", list) : param.Value.ToString()));
                }
            }
            // Drops the trailing '&'. An empty dictionary yields an empty string.
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            return stringBuilder.ToString();
        }
        public static string StringToSign(string secretKey, Dictionary<string, Object> payload, Dictionary<string, Object> header, string httpMethod, string apiURL)
        {
            // Throws KeyNotFoundException if the headers have no x-timestamp. The date is the text
            // before the first 'T', for example "2024-01-01" from "2024-01-01T…".
            var value = header["x-timestamp"].ToString();
            var date = value.Split('T')[0];
            Console.WriteLine("value new script dqruser:::" + date);


            String canonicalRequest = DQRGenerator.GetCanonicalRequest(httpMethod,
                apiURL,
                payload, header
                );
            // Holds four newline-separated lines: algorithm name, full timestamp, date, and the
            // lowercase hex SHA-384 of the canonical request.
            var stringToSign = "HMAC-SHA384"
                    + '\n' + value
                    + '\n' + date
                    + '\n' + getHashedCR(canonicalRequest);
            // The first key in the chain is an HMAC of the local time to the minute, keyed by
            // "StoreID" plus the secret. A signature computed in a different minute therefore
            // comes out different.
            String timestamp = DateTime.Now.ToString("yyMMddHHmm");
            byte[] keyBytes = Encoding.UTF8.GetBytes(("StoreID" + secretKey).ToCharArray());
            byte[] result = DQRGenerator.HmacSHA384(timestamp, keyBytes);

            // Each step uses the previous HMAC output as the key for the next fixed string. The
            // last key signs stringToSign.
            byte[] key1 = DQRGenerator.HmacSHA384("<SIGNING_SCOPE>", result);
            byte[] key2 = DQRGenerator.HmacSHA384("v1", key1);
            byte[] key3 = DQRGenerator.HmacSHA384("/v1/display/qr/", key2);
            byte[] hashedString = DQRGenerator.HmacSHA384(stringToSign, key3);

            // Base64url without padding: '=' only appears at the end of Base64, so splitting on it
            // drops the padding, and '+' and '/' are replaced with '-' and '_'.
            return Convert.ToBase64String(hashedString).Split('=')[0].Replace('+', '-').Replace('/', '_');
        }

        // Returns the SHA384-signed CanonicalRequest
        private static string getHashedCR(string canonicalRequest)
        {

            // Produces 96 lowercase hex characters, because SHA-384 yields 48 bytes.
            return HexEncode(Hash(ToBytes(canonicalRequest)));
        }

        // String to ByteArray
        private static byte[] ToBytes(string str)
        {
            return Encoding.UTF8.GetBytes(str.ToCharArray());
        }

        // Hexadecimal encode
        private static string HexEncode(byte[] bytes)
        {
            // BitConverter writes "AB-CD-…". Removing the dashes and lowering the case gives
            // "abcd…".
            return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
        }

        // SHA384 for the given bytes
        private static byte[] Hash(byte[] bytes)
        {
            using (SHA384 sha = SHA384.Create())
                return sha.ComputeHash(bytes);
        }
        private static string DictionaryToString(Dictionary<string, string> dictionary)
        {
            string dictionaryString = "{";
            foreach (KeyValuePair<string, string> keyValues in dictionary)
            {
                dictionaryString += keyValues.Key + " : " + keyValues.Value + ", ";
            }
            return dictionaryString.TrimEnd(new char[] { ',', ' ' }) + "}";
        }

        /// <summary>
        /// The algorithm is chosen by name through KeyedHashAlgorithm.Create. The data is UTF-8
        /// encoded before hashing.
        /// </summary>
        public static byte[] HmacSHA384(String data, byte[] key)
        {
            string algorithm = "HmacSHA384";
            using (KeyedHashAlgorithm kha = KeyedHashAlgorithm.Create(algorithm))
            {
                kha.Key = key;

                return kha.ComputeHash(Encoding.UTF8.GetBytes(data));
            }
        }
        /// <summary>
        /// Applies the same padding-free base64url transform that StringToSign uses on its result.
        /// </summary>
        public static string encodeToUrlString(byte[] array)
        {
            return Convert.ToBase64String(array).Split('=')[0].Replace('+', '-').Replace('/', '_');
        }

        #endregion
    }

    public static class Exten
    {
        /// <summary>
        /// Runs the delegate only when the control exists, is not disposed, has a handle, and sits
        /// on a form whose handle is created. Otherwise it returns false and does not run it.
        /// Invoke blocks the calling thread until the UI thread has finished the delegate. On the
        /// UI thread itself, the delegate is called directly.
        /// </summary>
        public static bool SafeInvoke(this Control control, MethodInvoker method)
        {
            if (control != null && !control.IsDisposed && control.IsHandleCreated)
            {
                var form = control.FindForm();
                if (form != null && form.IsHandleCreated)
                {
                    if (control.InvokeRequired)
                    {
                        control.Invoke(method);
                    }
                    else
                    {
                        method();
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
