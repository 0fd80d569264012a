// Stand-in for the payment gateways' QR create APIs that PaymentGatewayLogic.GetOrder calls (PayG,
// SabPaisa, Paysharp, Paytm, Razorpay, KioskApi, Cashfree SoftPOS): a small HTTPS server on
// 127.0.0.1 that routes on the request path. Each reply is built from the request: a UPI string
// with the merchant fields, the amount and the order id that were sent. Where the program decodes a
// QR image (Razorpay's image_url, Cashfree's qrcode) it draws a real QR of that UPI string. An
// amount that is not above zero gets the gateway's error reply, without the QR field.
// Usage: mono GatewayServer.exe server.pfx [port]   (stubs/gateway-up builds and starts it)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZXing;
using ZXing.Common;

static class GatewayServer
{
    class Reply
    {
        public int Status = 200;
        public string Type = "application/json";
        public byte[] Data;
    }

    static readonly ConcurrentDictionary<string, JObject> cashfreeOrders = new ConcurrentDictionary<string, JObject>();
    static long lastId = DateTime.UtcNow.Ticks / 10000;

    static void Main(string[] args)
    {
        var cert = new X509Certificate2(args[0], "");
        var listener = new TcpListener(IPAddress.Loopback, args.Length > 1 ? int.Parse(args[1]) : 443);
        listener.Start();
        Console.WriteLine("gateway stand-in listening on " + listener.LocalEndpoint);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            ThreadPool.QueueUserWorkItem(_ => Serve(client, cert));
        }
    }

    static void Serve(TcpClient client, X509Certificate2 cert)
    {
        try
        {
            using (client)
            using (var ssl = new SslStream(client.GetStream()))
            {
                ssl.AuthenticateAsServer(cert, false, SslProtocols.Tls12, false);
                string[] lines = ReadHead(ssl).Split(new[] { "\r\n" }, StringSplitOptions.None);
                string[] first = lines[0].Split(' ');
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 1; i < lines.Length; i++)
                {
                    int colon = lines[i].IndexOf(':');
                    if (colon > 0) headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
                }
                if (Header(headers, "Expect").ToLower() == "100-continue") Write(ssl, "HTTP/1.1 100 Continue\r\n\r\n");
                byte[] body = new byte[headers.ContainsKey("Content-Length") ? int.Parse(headers["Content-Length"]) : 0];
                for (int read = 0; read < body.Length;)
                {
                    int n = ssl.Read(body, read, body.Length - read);
                    if (n <= 0) throw new IOException("request body cut short");
                    read += n;
                }
                Reply reply;
                try
                {
                    reply = Answer(first[0], first[1], headers, Encoding.UTF8.GetString(body));
                }
                catch (Exception ex)
                {
                    reply = Json(400, new JObject { ["message"] = ex.Message });
                }
                Console.WriteLine(first[0] + " " + first[1] + " -> " + reply.Status);
                Write(ssl, "HTTP/1.1 " + reply.Status + " " + (reply.Status == 200 ? "OK" : "Error") + "\r\nContent-Type: " + reply.Type +
                    "\r\nContent-Length: " + reply.Data.Length + "\r\nConnection: close\r\n\r\n");
                ssl.Write(reply.Data, 0, reply.Data.Length);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("connection failed: " + ex.Message);
        }
    }

    static string ReadHead(Stream stream)
    {
        var head = new StringBuilder();
        while (!head.ToString().EndsWith("\r\n\r\n"))
        {
            int b = stream.ReadByte();
            if (b < 0) throw new IOException("request head cut short");
            head.Append((char)b);
        }
        return head.ToString().TrimEnd();
    }

    static void Write(Stream stream, string text)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
    }

    static Reply Answer(string method, string target, Dictionary<string, string> headers, string body)
    {
        int q = target.IndexOf('?');
        string path = q < 0 ? target : target.Substring(0, q);
        NameValueCollection query = HttpUtility.ParseQueryString(q < 0 ? "" : target.Substring(q + 1));
        JObject json = body.Trim().Length > 0 ? JObject.Parse(body) : new JObject();
        string auth = Header(headers, "Authorization");

        if (method == "POST" && path == "/gl/v1/payments/test-txn-initiate")
        {
            // PayG: Basic key:token:merchantId, the merchant id matching the body's.
            string[] parts = auth.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))).Split(':') : new string[0];
            // Only checks that the header holds three colon-separated parts and that the third
            // equals the body's merchantId; the key and token are not verified, whereas PayG's
            // service authenticates them.
            if (parts.Length != 3 || parts[2] != (string)json["merchantId"])
                return Json(401, new JObject { ["message"] = "Invalid authentication" });
            var reply = new JObject { ["OrderKeyId"] = NewId("PG"), ["OrderId"] = json["merchantRefNo"], ["PaymentMethod"] = "UPI" };
            if (Positive((string)json["amount"]))
                reply["UpiLink"] = Upi(json["merchantId"] + "@payg", "PayG merchant " + json["merchantId"], (string)json["amount"], (string)json["merchantRefNo"], (string)json["purpose"]);
            else
                reply["PaymentResponseText"] = "Invalid amount";
            return Json(200, reply);
        }
        if (method == "GET" && query["impsReferenceId"] != null)
        {
            // SabPaisa: the URL from storage\sabpaisa.txt carries clientCode.
            if (string.IsNullOrEmpty(query["clientCode"]))
                return Json(200, new JObject { ["status"] = false, ["message"] = "clientCode is required" });
            if (!Positive(query["amount"]))
                return Json(200, new JObject { ["status"] = false, ["message"] = "Invalid amount" });
            return Json(200, new JObject
            {
                ["status"] = true,
                ["message"] = "QR generated",
                ["linkId"] = NewId("SP"),
                ["UpiString"] = Upi(query["clientCode"] + "@sabpaisa", "SabPaisa " + query["clientCode"], query["amount"], query["impsReferenceId"], null)
            });
        }
        if (method == "POST" && path == "/api/payment/cashfree/v1/development/qr/create")
        {
            // Paysharp: the Authorization value is the merchant's token.
            if (auth == "")
                return Json(401, new JObject { ["code"] = 401, ["message"] = "Unauthorized" });
            if (!Positive((string)json["total_amount"]))
                return Json(200, new JObject { ["code"] = 400, ["message"] = "Invalid total_amount" });
            string merchant = "ps" + Hash(auth);
            return Json(200, new JObject
            {
                ["code"] = 200,
                ["message"] = "Success",
                ["data"] = new JObject
                {
                    ["orderId"] = json["reference_id"],
                    ["paysharpReferenceNo"] = NewId("PSR"),
                    ["intentUrl"] = Upi(merchant + "@paysharp", "Paysharp " + merchant, (string)json["total_amount"], (string)json["reference_id"], (string)json["note"])
                }
            });
        }
        if (method == "POST" && path == "/paymentservices/qr/create")
        {
            // Paytm: {"body":{mid, orderId, txnAmount, businessType, posId}, "head":{clientId, version, signature, channelId}}.
            JObject req = (JObject)json["body"], head = (JObject)json["head"];
            // Any non-empty signature passes here; Paytm checks it as a checksum over the request
            // and rejects a mismatch.
            string failure = string.IsNullOrEmpty((string)head?["signature"]) ? "Checksum provided is invalid"
                : !Positive((string)req?["txnAmount"]) ? "Invalid txnAmount" : null;
            var reply = new JObject
            {
                ["head"] = new JObject { ["responseTimestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(), ["version"] = head?["version"], ["clientId"] = head?["clientId"] },
                ["body"] = new JObject { ["resultInfo"] = new JObject { ["resultStatus"] = failure == null ? "SUCCESS" : "FAILURE", ["resultMsg"] = failure ?? "SUCCESS" } }
            };
            if (failure == null)
            {
                reply["body"]["qrCodeId"] = NewId("PTM");
                reply["body"]["qrData"] = Upi(req["mid"] + "@paytm", "Paytm " + req["mid"] + " " + req["posId"], (string)req["txnAmount"], (string)req["orderId"], null);
            }
            return Json(200, reply);
        }
        if (method == "POST" && path == "/v1/payments/qr_codes")
        {
            // Razorpay: Basic key_id:key_secret; payment_amount in paise; image_url gives the QR image.
            string[] parts = auth.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))).Split(':') : new string[0];
            // Any non-empty key id and secret are accepted; Razorpay answers 401 for a key pair
            // that does not belong to an account.
            if (parts.Length != 2 || parts[0] == "" || parts[1] == "")
                return Json(401, new JObject { ["error"] = new JObject { ["code"] = "BAD_REQUEST_ERROR", ["description"] = "The api key provided is invalid" } });
            long paise;
            if (!long.TryParse((string)json["payment_amount"], out paise) || paise <= 0)
                return Json(400, new JObject { ["error"] = new JObject { ["code"] = "BAD_REQUEST_ERROR", ["description"] = "payment_amount must be at least 100" } });
            string id = NewId("qr_");
            string upi = Upi(parts[0] + "@razorpay", (string)json["name"], (paise / 100m).ToString("0.00", CultureInfo.InvariantCulture), id, (string)json["description"]);
            return Json(200, new JObject
            {
                ["id"] = id,
                ["entity"] = "qr_code",
                ["name"] = json["name"],
                ["usage"] = json["usage"],
                ["type"] = json["type"],
                ["fixed_amount"] = json["fixed_amount"],
                ["payment_amount"] = paise,
                ["description"] = json["description"],
                ["customer_id"] = json["customer_id"],
                ["close_by"] = json["close_by"],
                ["notes"] = json["notes"],
                ["status"] = "active",
                ["image_url"] = "https://api.razorpay.com/v1/payments/qr_codes/" + id + "/image?upi=" + Uri.EscapeDataString(upi)
            });
        }
        if (method == "GET" && path.StartsWith("/v1/payments/qr_codes/") && path.EndsWith("/image"))
            return new Reply { Type = "image/png", Data = QrPng(query["upi"]) };
        if (method == "GET" && path == "/Api/getQrCodeByKeyAndUser")
        {
            // KioskApi: key, email, posName, amount, orderReferance in the query.
            if (string.IsNullOrEmpty(query["key"]) || string.IsNullOrEmpty(query["email"]))
                return Json(200, new JObject { ["IsResponse"] = false, ["ResponseStatus"] = "FAILURE", ["ErrorMsg"] = "Invalid key or user" });
            if (!Positive(query["amount"]))
                return Json(200, new JObject { ["IsResponse"] = false, ["ResponseStatus"] = "FAILURE", ["ErrorMsg"] = "Invalid amount" });
            long transactionId = Interlocked.Increment(ref lastId);
            return Json(200, new JObject
            {
                ["IsResponse"] = true,
                ["ResponseStatus"] = "SUCCESS",
                ["TransactionId"] = transactionId,
                ["PosName"] = query["posName"],
                ["ApplicationTxid"] = query["orderReferance"],
                ["UpiLink"] = Upi(query["posName"] + "@kioskgo", query["email"], query["amount"], query["orderReferance"], transactionId.ToString())
            });
        }
        if (method == "POST" && (path == "/pg/pos/v1/orders" || path == "/pg/pos/v1/orders/pay"))
        {
            // Cashfree SoftPOS: x-client-id / x-client-secret / x-api-version; an order, then a UPI QR payment on it.
            if (Header(headers, "x-client-id") == "" || Header(headers, "x-client-secret") == "" || Header(headers, "x-api-version") == "")
                return Json(401, new JObject { ["message"] = "authentication Failed", ["code"] = "request_failed", ["type"] = "authentication_error" });
            if (path == "/pg/pos/v1/orders")
            {
                if (!Positive((string)json["order_amount"]))
                    return Json(400, new JObject { ["message"] = "order_amount : invalid value provided", ["code"] = "order_amount_invalid", ["type"] = "invalid_request_error" });
                string cfOrderId = NewId("");
                // Orders live only in this process's memory, so a pay call made after a restart
                // gets order not found; Cashfree keeps created orders on its side.
                cashfreeOrders[cfOrderId] = json;
                return Json(200, new JObject
                {
                    ["cf_order_id"] = cfOrderId,
                    ["order_id"] = json["order_id"],
                    ["order_amount"] = json["order_amount"],
                    ["order_currency"] = "INR",
                    ["order_status"] = "CREATED",
                    ["payment_session_id"] = "session_" + Hash(cfOrderId + Header(headers, "x-client-id")),
                    ["customer_details"] = json["customer_details"]
                });
            }
            JObject order;
            if (!cashfreeOrders.TryGetValue((string)json["order_id"] ?? "", out order))
                return Json(404, new JObject { ["message"] = "order not found", ["code"] = "order_not_found", ["type"] = "invalid_request_error" });
            string upi = Upi("cf" + order["cf_terminal_id"] + "@cashfree", "Cashfree " + order["customer_details"]?["customer_id"], (string)order["order_amount"], (string)order["order_id"], (string)json["order_id"]);
            return Json(200, new JObject
            {
                ["cf_payment_id"] = NewId(""),
                ["payment_method"] = "upi",
                ["qrcode"] = "data:image/png;base64," + Convert.ToBase64String(QrPng(upi))
            });
        }
        return Json(404, new JObject { ["message"] = "no such endpoint: " + method + " " + path });
    }

    static string Header(Dictionary<string, string> headers, string name)
    {
        string value;
        return headers.TryGetValue(name, out value) ? value : "";
    }

    static bool Positive(string amount)
    {
        decimal value;
        return decimal.TryParse(amount, NumberStyles.Number, CultureInfo.InvariantCulture, out value) && value > 0;
    }

    static string Upi(string vpa, string name, string amount, string reference, string note)
    {
        string upi = "upi://pay?pa=" + Uri.EscapeDataString(vpa).Replace("%40", "@") + "&pn=" + Uri.EscapeDataString(name ?? "") +
            "&am=" + Uri.EscapeDataString(amount) + "&cu=INR&tr=" + Uri.EscapeDataString(reference ?? "");
        return string.IsNullOrEmpty(note) ? upi : upi + "&tn=" + Uri.EscapeDataString(note);
    }

    static string NewId(string prefix)
    {
        return prefix + Interlocked.Increment(ref lastId);
    }

    static string Hash(string text)
    {
        using (SHA256 sha = SHA256.Create())
            return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text)), 0, 4).Replace("-", "").ToLower();
    }

    static byte[] QrPng(string text)
    {
        var writer = new BarcodeWriter { Format = BarcodeFormat.QR_CODE, Options = new EncodingOptions { Width = 300, Height = 300, Margin = 2 } };
        using (var bitmap = writer.Write(text))
        using (var ms = new MemoryStream())
        {
            bitmap.Save(ms, ImageFormat.Png);
            return ms.ToArray();
        }
    }

    static Reply Json(int status, JObject body)
    {
        return new Reply { Status = status, Data = Encoding.UTF8.GetBytes(body.ToString(Formatting.None)) };
    }
}
