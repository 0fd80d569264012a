/*
 * Creates a payment order and its UPI QR payload on whichever gateway the shared setting
 * Global.f.paymentgateway names. GetOrder compares that setting, trimmed and lowercased, against a
 * fixed key for each gateway in turn, checks the settings that gateway needs, sends one or two
 * HTTP or client-library calls, and copies the outcome into a paygUtility model. All configuration
 * comes from the shared Global.f object; nothing is kept between calls. On success the model holds
 * the UPI string, the gateway's own order or payment id and the raw response; on failure status is
 * Global.StatusFalse and msg holds the reason.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Paytm;
using QrDisplayPaymentGateway.Class;
using Razorpay.Api;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using ZXing;

namespace QrDisplayPaymentGateway
{
    /// <summary>
    /// Has no fields, so each call to GetOrder reads the current Global.f settings afresh and
    /// nothing is shared between calls on one instance.
    /// </summary>
    public class PaymentGatewayLogic
    {
        /// <summary>
        /// NoInlining makes the JIT keep GetOrder as its own frame instead of merging it into
        /// callers. The method returns on the first failed check, so a caller reads status first
        /// and uses upiString, orderId and pgids only when status equals Global.StatusTrue; res may
        /// be filled on failure too, for diagnosis.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public paygUtility GetOrder(string amount)
        {
            // The app-side reference for this attempt. Gateways receive it as purpose,
            // description, reference or order id, and it stays in model.apporderId even when the
            // call fails; the "0" region below replaces it with its own value.
            var appOrderID = GetOrderId.getOrderID().ToString();
            // The model starts out as a failure, so every early return below only has to overwrite
            // msg with a reason.
            paygUtility model = new paygUtility();
            model.status = Global.StatusFalse;
            model.apporderId = appOrderID;
            // msg holds the status text as a placeholder until a branch writes a real reason or,
            // on success, the success status.
            model.msg = Global.StatusFalse;
            // Anything thrown inside this try ends in the catch at the end of the method as a
            // failure whose msg is the exception's Message. That covers timeouts, WebException
            // from GetResponse on a non-success HTTP status, JSON parse errors and an amount that
            // cannot be parsed.
            try
            {
                // A missing, blank or "0" gateway setting all mean "no gateway configured" and
                // give the same message before any network call is made.
                if (Global.f.paymentgateway == null)
                {
                    model.status = Global.StatusFalse;
                    model.msg = "Payment Gateway not found";
                    return model;
                }
                if (Global.f.paymentgateway.ToString().Trim() == "")
                {
                    model.status = Global.StatusFalse;
                    model.msg = "Payment Gateway not found";
                    return model;
                }

                // The value is trimmed before the compare, so a setting of " 0 " also ends here.
                if (Global.f.paymentgateway.ToString().Trim().ToLower() == $"0")
                {
                    model.status = Global.StatusFalse;
                    model.msg = "Payment Gateway not found";
                    return model;

                }

                #region "PayG"

                // Each branch trims and lowercases both sides, so "landqrcode" and " LANDQRCODE "
                // both select this branch. Trimming and lowercasing the literal only matters for
                // the mixed-case keys.
                if (Global.f.paymentgateway.ToString().Trim().ToLower() == $"LandQrCode".ToString().Trim().ToLower())
                {
                    // The four PayG settings are required before any request goes out. A null or
                    // blank value returns early, so the gateway never receives partial
                    // credentials.
                    if (Global.f.paygauthenticationkey == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "paygauthenticationkey not found";
                        return model;
                    }
                    if (Global.f.paygauthenticationkey.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "paygauthenticationkey not found";
                        return model;

                    }
                    if (Global.f.paygauthenticationtoken == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "paygauthenticationkey not found";
                        return model;
                    }
                    if (Global.f.paygauthenticationtoken.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "paygauthenticationkey not found";
                        return model;
                    }
                    if (Global.f.paygmerchantkeyid == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "paygauthenticationkey not found";
                        return model;
                    }
                    if (Global.f.paygmerchantkeyid.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "paygauthenticationkey not found";
                        return model;
                    }
                    if (Global.f.paygmid == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "paygauthenticationkey not found";
                        return model;
                    }
                    if (Global.f.paygmid.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "paygauthenticationkey not found";
                        return model;
                    }

                    // The Basic credential is the three settings joined by colons. For parts "k",
                    // "t" and "m" this is "k:t:m", which is UTF-8 encoded here and Base64 encoded
                    // just before the header is added.
                    byte[] plaintextBytes = Encoding.UTF8.GetBytes(Global.f.paygauthenticationkey + ":" + Global.f.paygauthenticationtoken + ":" + Global.f.paygmid);


                    // SecurityProtocol is a static, process-wide setting, so forcing TLS 1.2 here
                    // also affects every later HttpWebRequest in the application. The empty catch
                    // lets the call go ahead with whatever protocol was already set.
                    try
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    }
                    catch
                    {
                    }


                    // merchantRefNo gets a new 10-character random string on each call, separate
                    // from appOrderID, which travels in purpose. Retrying the same order therefore
                    // sends a new merchant reference each time.
                    string orderId = GetOrderId.RandomString(10);
                    string authorization = Convert.ToBase64String(plaintextBytes);
                    string finres = "";
                    // The JSON is assembled by string interpolation. The doubled braces in this
                    // verbatim interpolated string emit literal braces, so upiDetails is sent as
                    // the string "{}", not as an object. dateTime uses the local clock in 24-hour
                    // format.
                    string paygData = $@"{{  
	                    ""merchantId"":""{Global.f.paygmid}"",
	                    ""merchantRefNo"":""{orderId}"",
	                    ""amount"":""{amount}"",
	                    ""purpose"":""{appOrderID}"",
	                    ""returnUrl"":""https://pg-return.example/test/testingpg.aspx"",
                        ""upiDetails"":""{{}}"",
	                    ""paymentMethod"":""UPI"",
	                    ""dateTime"":""{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}"",
	                    ""currency"":""INR""
	                }}";

                    // The endpoint is fixed in code; no setting changes it.
                    var request = (HttpWebRequest)WebRequest.Create($@"https://payglocal.in/gl/v1/payments/test-txn-initiate");

                    request.Method = "POST";

                    // 120000 ms is two minutes. The limit applies to GetRequestStream and
                    // GetResponse.
                    request.Timeout = 120000;

                    request.ContentType = "application/json";
                    request.KeepAlive = true;

                    // The header value is "Basic " followed by the Base64 text of the
                    // key:token:mid string.
                    request.Headers.Add("Authorization", "Basic " + authorization);

                    // HttpWebRequest requires ContentLength before GetRequestStream is called;
                    // setting it afterwards throws.
                    request.ContentLength = paygData.Length;


                    // Disposing the writer flushes the body and closes the request stream, which
                    // must happen before GetResponse can finish the request.
                    using (var requestWriter = new StreamWriter(request.GetRequestStream()))
                    {

                        //Writing to stream  
                        requestWriter.Write(paygData);
                    }
                    // GetResponse throws WebException for an error status, so error bodies from
                    // this gateway are never read. The exception's message goes to the outer catch
                    // instead.
                    using (var responseReader = new StreamReader(request.GetResponse().GetResponseStream()))
                    {
                        //reading stream    
                        finres = responseReader.ReadToEnd();


                    }

                    // The raw response is saved before parsing, so res still holds it when
                    // deserialization throws and the outer catch returns the model.
                    model.res = finres;

                    // Text that is not valid JSON throws here and reaches the outer catch. A
                    // literal null response gives a null object, and the guarded reads below then
                    // turn it into empty strings.
                    PayGCreateRes finres1 = JsonConvert.DeserializeObject<PayGCreateRes>(finres);

                    string upiString = "";
                    string orderKeyId = "";
                    // Each read is wrapped so that a null object or a missing property becomes ""
                    // and not an exception. The checks that follow then handle all missing values
                    // the same way.
                    try
                    {
                        upiString = finres1.UpiLink.ToString();
                    }
                    catch
                    {
                        upiString = "";
                    }
                    try
                    {
                        orderKeyId = finres1.OrderKeyId.ToString();
                    }
                    catch
                    {
                        orderKeyId = "";
                    }
                    // The QR text is checked before the order id, so a response that lacks both
                    // reports "Could not generate QR.".
                    if (upiString == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Could not generate QR.";
                        return model;
                    }
                    if (upiString.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Could not generate QR.";
                        return model;
                    }
                    if (orderKeyId == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Order not Generated.";
                        return model;
                    }
                    if (orderKeyId.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Order not Generated.";
                        return model;
                    }
                    // On success msg is set to the same status value as status. orderId holds the
                    // gateway's OrderKeyId, which differs from apporderId.
                    model.status = Global.StatusTrue;
                    model.msg = Global.StatusTrue;
                    model.upiString = upiString;
                    model.orderId = orderKeyId;

                    return model;
                }
                #endregion

                #region "Sab Paisa"
                // This branch takes the whole request URL from settings and needs no other
                // credentials.
                if (Global.f.paymentgateway.ToString().Trim().ToLower() == $"DynamicQRCode".ToString().Trim().ToLower())
                {
                    // A blank URL ends the branch before any request is made.
                    if (string.IsNullOrWhiteSpace(Global.f.sabPaisaQrUrl))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Sab Paisa Qr Url Not Found";
                        return model;
                    }




                    try
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    }
                    catch
                    {
                    }

                    string finres = "";

                    // The configured URL must already contain a query string, because amount and
                    // reference are appended with "&". A value ending in "?k=v" becomes
                    // "?k=v&amount=100&impsReferenceId=" followed by appOrderID for an amount of
                    // "100".
                    string sabPaisaUrl = Global.f.sabPaisaQrUrl.Trim();

                    sabPaisaUrl = sabPaisaUrl + "&amount=" + amount + "&impsReferenceId=" + appOrderID ?? "";

                    // No headers are added to this GET. The request carries only what the
                    // configured URL holds.
                    var httpReq = (HttpWebRequest)WebRequest.Create(sabPaisaUrl);

                    httpReq.Method = "GET";

                    // Two-minute timeout, the same as the other raw HTTP calls in this method.
                    httpReq.Timeout = 120000;

                    using (System.IO.StreamReader sr = new System.IO.StreamReader(httpReq.GetResponse().GetResponseStream()))
                    {
                        finres = sr.ReadToEnd();
                    }


                    // The raw text is saved before parsing, as in the other branches.
                    model.res = finres;

                    // A null result, from a literal null body, makes the status read below throw,
                    // and that lands in the outer catch.
                    QrDisplayPaymentGateway.Class.SabPaisaQrModel finres1 = JsonConvert.DeserializeObject<QrDisplayPaymentGateway.Class.SabPaisaQrModel>(finres);


                    // Only a status of true continues to the QR checks. Any other value falls
                    // through to a failure that passes on the gateway's own message.
                    if (finres1.status == true)
                    {
                        string upiString = "";
                        string orderKeyId = "";
                        try
                        {
                            // UpiString becomes the QR text for this gateway.
                            upiString = finres1.UpiString.ToString();
                        }
                        catch
                        {
                            upiString = "";
                        }
                        try
                        {
                            // linkId is the id this gateway returns for the order; the caller
                            // receives it as orderId.
                            orderKeyId = finres1.linkId.ToString();
                        }
                        catch
                        {
                            orderKeyId = "";
                        }
                        if (upiString == null)
                        {
                            model.status = Global.StatusFalse;
                            model.msg = "Could not generate QR.";
                            return model;
                        }
                        if (upiString.ToString().Trim() == "")
                        {
                            model.status = Global.StatusFalse;
                            model.msg = "Could not generate QR.";
                            return model;
                        }
                        if (orderKeyId == null)
                        {
                            model.status = Global.StatusFalse;
                            model.msg = "Order not Generated.";
                            return model;
                        }
                        if (orderKeyId.ToString().Trim() == "")
                        {
                            model.status = Global.StatusFalse;
                            model.msg = "Order not Generated.";
                            return model;
                        }
                        // Success is recorded the same way as in the other branches, with linkId
                        // as the order id.
                        model.status = Global.StatusTrue;
                        model.msg = Global.StatusTrue;
                        model.upiString = upiString;
                        model.orderId = orderKeyId;
                        return model;
                    }

                    // msg carries the gateway's message, which may be null if the response omitted
                    // it.
                    model.status = Global.StatusFalse;
                    model.msg = finres1.message;
                    return model;
                }
                #endregion

                #region "Paysharp"
                // The setting value pgcashfree selects this branch, which posts to the endpoint
                // below using the paysharp setting as its credential.
                if (Global.f.paymentgateway.ToString().Trim().ToLower() == $"pgcashfree".ToString().Trim().ToLower())
                {
                    // One setting, the Authorization value, is required; null or blank stops the
                    // branch.
                    if (Global.f.paysharp == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Id Not found";
                        return model;
                    }
                    if (Global.f.paysharp.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Id Not found";
                        return model;
                    }

                    string finres = "";

                    // reference_id carries appOrderID and total_amount carries the amount text
                    // unchanged. note is a fixed value.
                    string request = $@"{{""reference_id"":""{appOrderID}"",""total_amount"":""{amount}"",""note"":""string""}}";



                    // Unlike the first branch, this assignment has no try/catch, so a failure here
                    // goes to the outer catch.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                    var cashfreeReq = (HttpWebRequest)WebRequest.Create($@"https://api.paysharp.in/api/payment/cashfree/v1/development/qr/create");

                    cashfreeReq.Method = "POST";

                    cashfreeReq.Timeout = 120000;

                    cashfreeReq.ContentType = "application/json";
                    cashfreeReq.KeepAlive = true;

                    // The header holds the raw setting with no scheme prefix; the empty
                    // interpolated string adds nothing.
                    cashfreeReq.Headers.Add("Authorization", $"" + Global.f.paysharp);

                    // Set before GetRequestStream, as HttpWebRequest requires.
                    cashfreeReq.ContentLength = request.Length;



                    using (var requestWriter = new StreamWriter(cashfreeReq.GetRequestStream()))
                    {

                        //Writing to stream  
                        requestWriter.Write(request);
                    }
                    // A non-success status throws WebException into the outer catch without its
                    // body being read.
                    using (var responseReader = new StreamReader(cashfreeReq.GetResponse().GetResponseStream()))
                    {
                        //reading stream    
                        finres = responseReader.ReadToEnd();


                    }

                    model.res = finres;

                    // The useful fields sit under data. A missing data object makes both reads
                    // below fall back to "".
                    PaysharpRes finres1 = JsonConvert.DeserializeObject<PaysharpRes>(finres);

                    string upiString = "";
                    string orderKeyId = "";
                    try
                    {
                        // intentUrl becomes the UPI text shown as the QR code.
                        upiString = finres1.data.intentUrl.ToString();
                    }
                    catch
                    {
                        upiString = "";
                    }
                    try
                    {
                        // paysharpReferenceNo becomes the returned orderId.
                        orderKeyId = finres1.data.paysharpReferenceNo.ToString();
                    }
                    catch
                    {
                        orderKeyId = "";
                    }
                    if (upiString == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Could not generate QR.";
                        return model;
                    }
                    if (upiString.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Could not generate QR.";
                        return model;
                    }
                    if (orderKeyId == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Order not Generated.";
                        return model;
                    }
                    if (orderKeyId.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Order not Generated.";
                        return model;
                    }
                    model.status = Global.StatusTrue;
                    model.msg = Global.StatusTrue;
                    model.upiString = upiString;
                    model.orderId = orderKeyId;

                    return model;
                }
                #endregion

                #region "Paytm"

                // Seven Paytm settings are checked in turn, each with its own message, so the
                // first missing one is named.
                if (Global.f.paymentgateway.ToString().Trim().ToLower() == $"paytm".ToString().Trim().ToLower())
                {
                    if (Global.f.paytmbusinessType == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "BusinessType not found";
                        return model;
                    }
                    if (Global.f.paytmbusinessType.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "BusinessType not found";
                        return model;
                    }
                    if (Global.f.paytmchanelid == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "ChanelId not found";
                        return model;
                    }
                    if (Global.f.paytmchanelid.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "ChanelId not found";
                        return model;
                    }
                    if (Global.f.paytmclientId == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "ClientId not found";
                        return model;
                    }
                    if (Global.f.paytmclientId.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "ClientId not found";
                        return model;
                    }
                    if (Global.f.paytmmerchantKeyData == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "MerchantKeyData not found";
                        return model;
                    }
                    if (Global.f.paytmmerchantKeyData.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "MerchantKeyData not found";
                        return model;
                    }
                    if (Global.f.paytmmid == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Mid not found";
                        return model;
                    }
                    if (Global.f.paytmmid.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Mid not found";
                        return model;
                    }
                    if (Global.f.paytmposid == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "PosId not found";
                        return model;
                    }
                    if (Global.f.paytmposid.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "PosId not found";
                        return model;
                    }
                    if (Global.f.paytmversion == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Version not found";
                        return model;
                    }
                    if (Global.f.paytmversion.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Version not found";
                        return model;
                    }

                    // The request has the shape {"body":{...},"head":{...}}. The signature covers
                    // only the body fields.
                    Dictionary<string, string> body = new Dictionary<string, string>();
                    Dictionary<string, string> head = new Dictionary<string, string>();
                    Dictionary<string, Dictionary<string, string>> paytmpayRequest = new Dictionary<string, Dictionary<string, string>>();

                    // mid, appOrderID as orderId, the amount text, businessType and posId make up
                    // the signed body.
                    body.Add("mid", Global.f.paytmmid);
                    body.Add("orderId", appOrderID);
                    body.Add("txnAmount", amount);
                    body.Add("businessType", Global.f.paytmbusinessType);
                    body.Add("posId", Global.f.paytmposid);

                    // Generate check sum by parameters we have in body

                    string checkSum = Checksum.generateSignature(JsonConvert.SerializeObject(body), Global.f.paytmmerchantKeyData.ToString());



                    /* head parameters */

                    head.Add("clientId", Global.f.paytmclientId);

                    // clientId, version, signature and channelId go in head, outside the signed
                    // data.
                    head.Add("version", Global.f.paytmversion);

                    head.Add("signature", checkSum);

                    head.Add("channelId", Global.f.paytmchanelid);


                    paytmpayRequest.Add("body", body);

                    paytmpayRequest.Add("head", head);


                    // Serializes head and body together; the body dictionary is unchanged since it
                    // was signed.
                    string post_data = JsonConvert.SerializeObject(paytmpayRequest);
                    string responseData = "";

                    // The endpoint is fixed. Unlike the other branches, KeepAlive is left at its
                    // default.
                    var paytmReq = (HttpWebRequest)WebRequest.Create($@"https://securegw.paytm.in/paymentservices/qr/create");

                    paytmReq.Method = "POST";

                    paytmReq.Timeout = 120000;

                    paytmReq.ContentType = "application/json";

                    // Must be set before GetRequestStream.
                    paytmReq.ContentLength = post_data.Length;

                    using (var requestWriter = new StreamWriter(paytmReq.GetRequestStream()))
                    {
                        //Writing to stream  
                        requestWriter.Write(post_data);
                    }
                    using (var responseReader = new StreamReader(paytmReq.GetResponse().GetResponseStream()))
                    {
                        //reading stream    
                        responseData = responseReader.ReadToEnd();


                    }
                    // The raw response is saved before parsing.
                    model.res = responseData;


                    // Only body is read; head in the response is not checked.
                    QrDisplayPaymentGateway.Class.PaytmResponse finres = JsonConvert.DeserializeObject<QrDisplayPaymentGateway.Class.PaytmResponse>(responseData);




                    string upiString = "";
                    string orderKeyId = "";
                    try
                    {
                        // qrData is the UPI text. A null body or a missing field falls back to "".
                        upiString = finres.body.qrData.ToString();
                    }
                    catch
                    {
                        upiString = "";
                    }
                    try
                    {
                        // qrCodeId becomes the returned orderId.
                        orderKeyId = finres.body.qrCodeId.ToString();
                    }
                    catch
                    {
                        orderKeyId = "";
                    }
                    if (upiString == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Could not generate QR.";
                        return model;
                    }
                    if (upiString.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Could not generate QR.";
                        return model;
                    }
                    if (orderKeyId == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Order not Generated.";
                        return model;
                    }
                    if (orderKeyId.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Order not Generated.";
                        return model;
                    }
                    model.status = Global.StatusTrue;
                    model.msg = Global.StatusTrue;
                    model.upiString = upiString;
                    model.orderId = orderKeyId;

                    return model;
                }

                #endregion

                #region "Razorpay"
                // This branch goes through the Razorpay client library to create a QR, then
                // downloads the QR image and decodes it to get the UPI text.
                if (Global.f.paymentgateway.ToString().Trim().ToLower() == $"PGRazorPay".ToString().Trim().ToLower())
                {
                    // Key and secret authenticate the client. Name and customer id are sent in the
                    // create request.
                    if (string.IsNullOrWhiteSpace(Global.f.razorpayKey))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "razorpay Key not found";
                        return model;
                    }

                    if (string.IsNullOrWhiteSpace(Global.f.razorpaySecret))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "razorpay Secret not found";
                        return model;
                    }
                    if (string.IsNullOrWhiteSpace(Global.f.razorpayName))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "razorpay Name not found";
                        return model;
                    }
                    if (string.IsNullOrWhiteSpace(Global.f.razorpayCustomerId))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "razorpay CustomerId not found";
                        return model;
                    }

                    // The expiry is a count of minutes; zero or negative is refused because it
                    // sets close_by below.
                    if (Global.f.razorpayQrExpireTime_Minute <= 0)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Should be greater than 0 for Razorpay QR Expire Time";
                        return model;
                    }

                    // Turns the amount into the smallest currency unit, as a whole number. "150.5"
                    // becomes 150.50 and then 15050. Math.Round rounds halves to even by default,
                    // so "10.125" becomes 10.12 and then 1012. Convert.ToDecimal uses the current
                    // culture, and non-numeric text throws FormatException into the outer catch.
                    amount = Convert.ToInt64(Math.Round(Convert.ToDecimal(amount), 2) * 100).ToString();

                    RazorpayClient client = new RazorpayClient(Global.f.razorpayKey, Global.f.razorpaySecret);
                    Dictionary<string, object> input = new Dictionary<string, object>();
                    // A single_use QR with fixed_amount true accepts one payment of exactly
                    // payment_amount.
                    input.Add("type", "upi_qr");
                    input.Add("name", Global.f.razorpayName.ToString());
                    input.Add("usage", "single_use");
                    input.Add("fixed_amount", true);
                    input.Add("payment_amount", amount);
                    // appOrderID appears both in description and in notes.account, so the payment
                    // can be matched back to this order.
                    input.Add("description", appOrderID);
                    input.Add("customer_id", Global.f.razorpayCustomerId); // Customer ID
                    // close_by is a Unix time in seconds: now plus the configured minutes. A
                    // setting of 15 puts it about 900 seconds ahead of the current time.
                    input.Add("close_by", ApplicationMethod.DateTimeToUnixTimestampSeconds(DateTime.Now.AddMinutes(Global.f.razorpayQrExpireTime_Minute)));
                    Dictionary<string, object> notes = new Dictionary<string, object>();
                    notes.Add("account", appOrderID);
                    input.Add("notes", notes);

                    bool success = false;
                    string finMsg = "";
                    string qrImageUrl = "";
                    string orderKeyId = "";
                    // A failure in Create is caught here and does not reach the outer catch. It
                    // leaves orderKeyId and qrImageUrl empty, so the checks below return a fixed
                    // message instead of the exception text.
                    try
                    {


                        QrCode details = client.QrCode.Create(input);
                        // res holds the serialized QR entity only when Create succeeds.
                        finMsg = JsonConvert.SerializeObject(details);
                        model.res = finMsg;
                        // Convert.ToString turns a null attribute into an empty string, which the
                        // checks below treat as failure.
                        qrImageUrl = Convert.ToString(details.Attributes["image_url"]); // Get image_url for display the QR Code.
                        orderKeyId = Convert.ToString(details.Attributes["id"]);
                        success = true;
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        finMsg = ex.Message;
                    }


                    // The QR id is checked before the image URL. Both failures return fixed
                    // support messages.
                    if (string.IsNullOrWhiteSpace(orderKeyId))
                    {
                        success = false;

                        model.status = Global.StatusFalse;
                        model.msg = "Unable to get Razorpay order id. Please contact customer support.";
                        return model;
                    }
                    if (string.IsNullOrWhiteSpace(qrImageUrl))
                    {
                        success = false;

                        model.status = Global.StatusFalse;
                        model.msg = "Unable to get Razorpay QR link. Please contact customer support.";
                        return model;
                    }
                    if (success)
                    {
                        success = false;

                        string upiString = "";

                        // The create response gives an image URL, not the UPI text, so the image
                        // is fetched and the barcode decoded locally. The fetch has a shorter
                        // 30-second timeout.
                        try
                        {
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                            var httpReq = (HttpWebRequest)WebRequest.Create(qrImageUrl);
                            httpReq.Method = "GET";
                            httpReq.Timeout = 30000;

                            // The response, its stream and the Bitmap are all disposed once
                            // decoding ends. The Bitmap constructor throws on data that is not an
                            // image, and that reaches the general catch below.
                            using (HttpWebResponse webRes = (HttpWebResponse)httpReq.GetResponse())
                            using (Stream stream = webRes.GetResponseStream())
                            using (var bitmap = new System.Drawing.Bitmap(stream))
                            {
                                // ZXing's reader returns null when it finds no barcode in the
                                // image; that case is handled in the else branch.
                                IBarcodeReader reader = new BarcodeReader();
                                var result = reader.Decode(bitmap);
                                if (result != null)

                                {
                                    success = true;
                                    upiString = result.Text.Trim();

                                    if (string.IsNullOrWhiteSpace(upiString))
                                    {
                                        success = false;
                                        upiString = "Unable to read Razorpay QR.";
                                    }

                                    else if (!upiString.ToLower().StartsWith("upi://"))
                                    {
                                        success = false;
                                        upiString = "Razorpay QR is not supported. Please contact customer support.";
                                    }

                                }
                                else
                                {
                                    success = false;
                                    upiString = "Fail to read Razorpay QR.";
                                }


                            }
                        }
                        catch (WebException webex)
                        {
                            // An HTTP error from the image download prefers the server's own error
                            // body when it is not blank, and otherwise uses the exception message.
                            // The inner catch swallows errors while reading that body, leaving the
                            // message already set.
                            success = false;
                            upiString = "Unable to read Razorpay QR. " + webex.Message;
                            try
                            {
                                if (webex.Response != null)
                                {
                                    HttpWebResponse response;
                                    if ((response = webex.Response as HttpWebResponse) != null)
                                    {
                                        string otherError;
                                        // Wrapping the error response in using disposes it once
                                        // its body has been read.
                                        using (response)
                                        using (StreamReader errorReader = new StreamReader(response.GetResponseStream()))
                                            otherError = errorReader.ReadToEnd();
                                        if (!string.IsNullOrWhiteSpace(otherError))
                                        {
                                            success = false;
                                            upiString = otherError;
                                        }
                                        else
                                        {
                                            success = false;
                                            upiString = "Unable to read Razorpay QR. " + webex.Message;
                                        }
                                    }
                                    else
                                    {
                                        success = false;
                                        upiString = "Unable to read Razorpay QR. " + webex.Message;
                                    }
                                }
                                else
                                {
                                    success = false;
                                    upiString = "Unable to read Razorpay QR. " + webex.Message;
                                }
                            }
                            catch
                            {

                            }

                        }
                        catch (Exception exc)
                        {
                            // Other errors, such as a Bitmap that cannot be built from the data,
                            // are reported with the same prefix.
                            success = false;
                            upiString = "Unable to read Razorpay QR. " + exc.Message;
                        }


                        // upiString holds either the decoded UPI text or the failure reason, and
                        // success decides whether it goes to upiString or to msg.
                        if (success)
                        {
                            model.status = Global.StatusTrue;
                            model.msg = Global.StatusTrue;
                            model.upiString = upiString;
                            model.orderId = orderKeyId;
                            return model;

                        }
                        else
                        {
                            model.status = Global.StatusFalse;
                            model.msg = upiString;
                            return model;
                        }
                    }
                    else
                    {
                        // Reports the same fixed message as the empty image URL check.
                        model.status = Global.StatusFalse;
                        model.msg = "Unable to get Razorpay QR link. Please contact customer support.";
                        return model;
                    }
                }

                #endregion


                #region "KioskApi"
                // This branch is selected by the literal "kioskapi", compared without the extra
                // normalizing of the literal that other branches use.
                if (Global.f.paymentgateway.ToString().Trim().ToLower() == "kioskapi")
                {
                    // Key, username and POS name are all required; each is sent in the query
                    // string.
                    if (string.IsNullOrWhiteSpace(Global.f.kioskApiKey))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "KioskApi Key not found";
                        return model;
                    }

                    if (string.IsNullOrWhiteSpace(Global.f.kioskApiUsername))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "KioskApi Username not found";
                        return model;
                    }

                    if (string.IsNullOrWhiteSpace(Global.f.kioskPosName))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "KioskApi PosName not found";
                        return model;
                    }
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                    // The GET request carries all inputs in the query: key, email, posName, amount
                    // and appOrderID as orderReferance.
                    var url = $@"https://www.api.kioskgo.in/Api/getQrCodeByKeyAndUser?key={Global.f.kioskApiKey}&email={Global.f.kioskApiUsername}&posName={Global.f.kioskPosName}&amount={amount}&orderReferance={appOrderID}";
                    var httpReq = (HttpWebRequest)WebRequest.Create(url);

                    httpReq.Method = "GET";

                    httpReq.Timeout = 120000;

                    string finres = "";

                    // A non-success status throws WebException into the outer catch.
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(httpReq.GetResponse().GetResponseStream()))
                    {
                        finres = sr.ReadToEnd();

                    }

                    // The raw response is saved before parsing.
                    model.res = finres;

                    Class.InitPaymentApiResponseModel finres1 = JsonConvert.DeserializeObject<Class.InitPaymentApiResponseModel>(finres);

                    // IsResponse must be true and UpiLink not blank for success. TransactionId
                    // becomes orderId.
                    if (finres1.IsResponse == true)
                    {
                        if (!string.IsNullOrWhiteSpace(finres1.UpiLink))
                        {
                            model.status = Global.StatusTrue;
                            model.msg = Global.StatusTrue;
                            model.upiString = finres1.UpiLink;
                            model.orderId = finres1.TransactionId.ToString();

                            return model;
                        }
                        else
                        {
                            model.status = Global.StatusFalse;
                            model.msg = "Could not generate QR.";
                            return model;
                        }
                    }
                    else
                    {
                        model.status = Global.StatusFalse;
                        // When IsResponse is not true, the gateway's ErrorMsg is passed on as msg.
                        model.msg = finres1.ErrorMsg;
                        return model;
                    }

                }
                #endregion

                #region "AMAZON"
                // This branch signs its request with HMAC details built by DQRGenerator and logs
                // each step through Writer.AmazonLog.
                if (Global.f.paymentgateway.ToString().Trim().ToLower() == $"0")
                {
                    // apiStartTime is set again just before the HTTP call, and dqrEndtime once the
                    // response is read. Both go into the log record.
                    DateTime apiStartTime = DateTime.Now;
                    DateTime dqrEndtime = DateTime.Now;
                    // sb collects a text log of the whole attempt. Each exit path in this branch
                    // writes it through Writer.AmazonLog before returning.
                    StringBuilder sb = new StringBuilder();

                    sb.Append(Environment.NewLine);
                    sb.Append(Environment.NewLine);
                    sb.AppendLine($"{Global.f.paymentgateway}:Starttime:" + DateTime.Now.ToString());
                    sb.AppendLine($"SocketioSession api section");
                    try
                    {
                        // This branch builds its own id: "AMZ" plus the current Unix time in
                        // milliseconds, left-padded with zeros to 29 digits. A 13-digit
                        // millisecond value gets 16 zeros, giving a 32-character id, which also
                        // replaces model.apporderId.
                        appOrderID = "AMZ";
                        long timestampMs = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();
                        string timestempstr = timestampMs.ToString();

                        while (timestempstr.Length < 29)
                        {
                            timestempstr = '0' + timestempstr;
                        }
                        appOrderID = appOrderID + timestempstr;

                        model.apporderId = appOrderID;

                        #region "Validate"
                        // Access key, merchant id, secret and store id are checked in that order.
                        // Each failure is logged and then returned.
                        if (string.IsNullOrWhiteSpace(Global.f.amazon_Access))
                        {


                            sb.AppendLine($"{Global.f.paymentgateway}:Endtime:" + DateTime.Now.ToString());
                            sb.AppendLine("amazon_Access Key not found");
                            sb.AppendLine("Endtime:" + DateTime.Now.ToString());
                            Writer.AmazonLog(sb.ToString(), true, "AmazonQrOrder", appOrderID, apiStartTime, DateTime.Now, Global.StatusFalse);
                            model.status = Global.StatusFalse;
                            model.msg = "amazon_Access Key not found";
                            return model;
                        }
                        if (string.IsNullOrWhiteSpace(Global.f.amazon_Mid))
                        {


                            sb.AppendLine($"{Global.f.paymentgateway}:Endtime:" + DateTime.Now.ToString());
                            sb.AppendLine("amazon_Mid not found");
                            sb.AppendLine("Endtime:" + DateTime.Now.ToString());
                            Writer.AmazonLog(sb.ToString(), true, "AmazonQrOrder", appOrderID, apiStartTime, DateTime.Now, Global.StatusFalse);
                            model.status = Global.StatusFalse;
                            model.msg = "amazon_Mid not found";
                            return model;
                        }
                        if (string.IsNullOrWhiteSpace(Global.f.amazon_Secret))
                        {


                            sb.AppendLine($"{Global.f.paymentgateway}:Endtime:" + DateTime.Now.ToString());
                            sb.AppendLine("amazon_Secret Key not found");
                            sb.AppendLine("Endtime:" + DateTime.Now.ToString());
                            Writer.AmazonLog(sb.ToString(), false, "AmazonQrOrder", appOrderID, apiStartTime, DateTime.Now, Global.StatusFalse);
                            model.status = Global.StatusFalse;
                            model.msg = "amazon_Secret Key not found";
                            return model;
                        }
                        if (string.IsNullOrWhiteSpace(Global.f.amazon_StoreId))
                        {
                            sb.AppendLine($"{Global.f.paymentgateway}:Endtime:" + DateTime.Now.ToString());
                            sb.AppendLine("Error : amazon_StoreId Key not found.");
                            sb.AppendLine("Endtime:" + DateTime.Now.ToString());
                            Writer.AmazonLog(sb.ToString(), true, "AmazonQrOrder", appOrderID, apiStartTime, DateTime.Now, Global.StatusFalse);
                            model.status = Global.StatusFalse;
                            // The message shown to the caller differs from the logged text for a
                            // missing store id.
                            model.msg = "Invalid store id.";
                            return model;
                        }
                        #endregion

                        string amazonReqVerb = "POST";
                        string amazonUri = "/v2/txns";
                        // Request parameters and headers come from DQRGenerator helpers, using the
                        // new id, store id, amount and merchant id.
                        Dictionary<string, object> amazonParams = QrDisplayPaymentGateway.Class.DQRGenerator.DQRGenertorParams(appOrderID, Global.f.amazon_StoreId, amount, Global.f.amazon_Mid);

                        Dictionary<string, object> amazonHeaders = QrDisplayPaymentGateway.Class.DQRGenerator.DQRHeaders(Global.f.amazon_Mid);

                        // The signature is computed from the secret, parameters, headers, verb and
                        // path. This happens before the Authorization header is added to the same
                        // dictionary, so that header is not part of the signing input; moving the
                        // add above this call would change what gets signed.
                        string amzSignature = QrDisplayPaymentGateway.Class.DQRGenerator.StringToSign(Global.f.amazon_Secret, amazonParams, amazonHeaders, amazonReqVerb, amazonUri);


                        // The path part of this URL must match amazonUri, which is the path that
                        // was signed.
                        string uri = "https://eu.merchant-payments.amazon.com/v2/txns";

                        sb.AppendLine("UPI QR Call : ");
                        sb.AppendLine(amazonReqVerb.ToString());
                        sb.AppendLine("URL : ");
                        sb.AppendLine(uri.ToString());
                        sb.AppendLine("Uri : ");
                        sb.AppendLine(amazonUri.ToString());

                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                        // The start time is reset here so the logged duration covers only the HTTP
                        // exchange.
                        apiStartTime = DateTime.Now;

                        var httpReq = (HttpWebRequest)WebRequest.Create(uri);
                        httpReq.Method = "POST";
                        httpReq.ContentType = "application/json";


                        // The header combines the scheme, the access key and the computed
                        // signature, separated by ", ".
                        amazonHeaders.Add("Authorization", "AMZN-DQR-HMAC-SHA256 AccessKeyId=" + $"{Global.f.amazon_Access}, Signature=" + amzSignature);
                        sb.AppendLine("headers : ");

                        // Every header in the dictionary, including Authorization, is copied into
                        // the request and into the log.
                        foreach (KeyValuePair<string, object> header in amazonHeaders) //Headers headerArr loop:
                        {
                            sb.AppendLine(header.Key + ":" + header.Value.ToString());
                            httpReq.Headers.Add(header.Key, header.Value.ToString());
                        }
                        // The body is serialized from the same amazonParams that were signed.
                        // Changing amazonParams after signing would send a body the signature does
                        // not cover.
                        string jsonReq = Newtonsoft.Json.JsonConvert.SerializeObject(amazonParams);

                        sb.AppendLine("Body : ");
                        sb.AppendLine(jsonReq.ToString());

                        // The canonical request is built only for the log; it is not sent.
                        string canonicalRequest = QrDisplayPaymentGateway.Class.DQRGenerator.GetCanonicalRequest(amazonReqVerb, amazonUri, amazonParams, amazonHeaders);

                        sb.AppendLine("Normalized Request : ");
                        sb.AppendLine(canonicalRequest.ToString());

                        // ContentLength is taken from the UTF-8 byte count of the body, not from
                        // the string length.
                        var data = System.Text.Encoding.UTF8.GetBytes(jsonReq);

                        httpReq.ContentLength = data.Length;

                        string finres = "";

                        sb.AppendLine("QrStart : " + DateTime.Now.ToString());

                        using (var stream = httpReq.GetRequestStream())
                        {
                            stream.Write(data, 0, data.Length);
                        }

                        // An error status is caught so its body can be read and parsed later for a
                        // reason. If the WebException has no response, such as a timeout, reading
                        // it throws, and that reaches the branch's outer catch.
                        try
                        {
                            using (HttpWebResponse res = (HttpWebResponse)httpReq.GetResponse())
                            using (var reader = new StreamReader(res.GetResponseStream()))
                            {

                                finres = reader.ReadToEnd();

                                sb.AppendLine("QrEnd : " + DateTime.Now.ToString());

                                sb.AppendLine(finres.ToString());
                            }

                        }
                        catch (WebException ex)
                        {
                            using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                            {
                                finres = reader.ReadToEnd();

                                sb.AppendLine("QrEnd : " + DateTime.Now.ToString());

                                sb.AppendLine(finres.ToString());

                            }
                        }

                        // dqrEndtime marks when the response, or the error body, was read.
                        dqrEndtime = DateTime.Now;

                        model.res = finres;
                        // Any failure while parsing or reading the response moves to the catch
                        // below, which tries to pull an error reason out of the same text.
                        try
                        {
                            QrDisplayPaymentGateway.Class.AmazonQrResponseModel dqrObject = JsonConvert.DeserializeObject<QrDisplayPaymentGateway.Class.AmazonQrResponseModel>(finres);

                            string upistring = "";
                            string tokenId = "";
                            try
                            {
                                // qrPayload.qrString is the UPI text and tokenId becomes the
                                // returned orderId. A missing value falls back to "".
                                upistring = dqrObject.qrPayload.qrString.ToString();
                            }
                            catch
                            {
                                upistring = "";
                            }
                            try
                            {
                                tokenId = dqrObject.tokenId.ToString();
                            }
                            catch
                            {
                                tokenId = "";
                            }


                            if (upistring == null)
                            {
                                sb.AppendLine("EndTime : " + DateTime.Now.ToString());
                                sb.AppendLine("Could not generate QR.".ToString());

                                sb.AppendLine("Endtime:" + DateTime.Now.ToString());
                                Writer.AmazonLog(sb.ToString(), true, "AmazonQrOrder", appOrderID, apiStartTime, dqrEndtime, Global.StatusFalse);
                                model.status = Global.StatusFalse;
                                model.msg = "Could not generate QR.";
                                return model;
                            }
                            if (upistring.ToString().Trim() == "")
                            {
                                sb.AppendLine("EndTime : " + DateTime.Now.ToString());
                                sb.AppendLine("Could not generate QR.".ToString());

                                sb.AppendLine("Endtime:" + DateTime.Now.ToString());
                                Writer.AmazonLog(sb.ToString(), true, "AmazonQrOrder", appOrderID, apiStartTime, dqrEndtime, Global.StatusFalse);
                                model.status = Global.StatusFalse;
                                model.msg = "Could not generate QR.";
                                return model;
                            }
                            if (tokenId == null)
                            {
                                sb.AppendLine("EndTime : " + DateTime.Now.ToString());
                                sb.AppendLine("Order not Generated.".ToString());

                                sb.AppendLine("Endtime:" + DateTime.Now.ToString());
                                Writer.AmazonLog(sb.ToString(), true, "AmazonQrOrder", appOrderID, apiStartTime, dqrEndtime, Global.StatusFalse);
                                model.status = Global.StatusFalse;
                                model.msg = "Order not Generated.";
                                return model;
                            }
                            if (tokenId.ToString().Trim() == "")
                            {
                                sb.AppendLine("EndTime : " + DateTime.Now.ToString());
                                sb.AppendLine("Order not Generated.".ToString());

                                sb.AppendLine("Endtime:" + DateTime.Now.ToString());
                                Writer.AmazonLog(sb.ToString(), true, "AmazonQrOrder", appOrderID, apiStartTime, dqrEndtime, Global.StatusFalse);
                                model.status = Global.StatusFalse;
                                model.msg = "Order not Generated.";
                                return model;
                            }


                            sb.AppendLine("EndTime : " + DateTime.Now.ToString());
                            sb.AppendLine(upistring.ToString());
                            sb.AppendLine(tokenId.ToString());

                            sb.AppendLine("Endtime:" + DateTime.Now.ToString());
                            // Only this path logs "Success"; the failure paths log
                            // Global.StatusFalse or "Error response".
                            Writer.AmazonLog(sb.ToString(), true, "AmazonQrOrder", appOrderID, apiStartTime, dqrEndtime, "Success");

                            model.status = Global.StatusTrue;
                            model.msg = Global.StatusTrue;
                            model.upiString = upistring;
                            model.orderId = tokenId;

                            return model;
                        }
                        catch
                        {
                            // Logs the attempt, then tries two places in the error JSON.
                            // {"reason":"X"} gives msg "X". If no reason is found,
                            // details.failure_status is used. Without a details object the indexer
                            // throws, and the empty catch moves on to the fixed message.
                            sb.AppendLine("Endtime:" + DateTime.Now.ToString());
                            Writer.AmazonLog(sb.ToString(), true, "AmazonQrOrder", appOrderID, apiStartTime, DateTime.Now, "Error response");
                            try
                            {
                                JObject res = JObject.Parse(finres);
                                try
                                {
                                    if (res["reason"] != null)
                                    {

                                        model.status = Global.StatusFalse;
                                        model.msg = (string)res["reason"];
                                        return model;
                                    }
                                }
                                catch
                                {

                                }
                                try
                                {
                                    if (res["details"]["failure_status"] != null)
                                    {

                                        model.status = Global.StatusFalse;
                                        model.msg = (string)res["details"]["failure_status"];
                                        return model;
                                    }
                                }
                                catch
                                {

                                }
                            }
                            catch
                            {

                            }
                            // Used when the response was not JSON or held neither error field.
                            model.status = Global.StatusFalse;
                            model.msg = "Kindly re-check IP/Port entered and make sure Android Kiosk app is running on your device.";
                            return model;
                        }

                    }
                    catch (System.Exception ex)
                    {
                        // Catches failures anywhere in this branch, including a WebException that
                        // had no response, and logs the message before returning it.
                        sb.AppendLine($"{Global.f.paymentgateway}:Endtime:" + DateTime.Now.ToString());
                        sb.AppendLine(ex.Message.ToString());
                        sb.AppendLine("Endtime:" + DateTime.Now.ToString());
                        Writer.AmazonLog(sb.ToString(), true, "AmazonQrOrder", appOrderID, apiStartTime, DateTime.Now, "Error response");
                        model.status = Global.StatusFalse;
                        model.msg = ex.Message;
                        return model;
                    }


                }

                #endregion

                #region "Cashfree_SoftPos" 
                // This branch takes two steps: it creates an order for a terminal, then asks for a
                // UPI QR payment on that order and decodes the returned QR image.
                if (Global.f.paymentgateway.ToString().Trim().ToLower() == $"cashfreesoftpos")
                {
                    // Seven settings are checked in turn. The first blank one is named in msg.
                    if (string.IsNullOrWhiteSpace(Global.f.cashfreesoftpos_cf_terminal_id))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "cf_terminal_id not found";
                        return model;
                    }

                    if (string.IsNullOrWhiteSpace(Global.f.cashfreesoftpos_customer_email))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "customer_email not found";
                        return model;
                    }

                    if (string.IsNullOrWhiteSpace(Global.f.cashfreesoftpos_customer_id))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "customer_id not found";
                        return model;
                    }

                    if (string.IsNullOrWhiteSpace(Global.f.cashfreesoftpos_customer_phone))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "customer_phone not found";
                        return model;
                    }

                    if (string.IsNullOrWhiteSpace(Global.f.cashfreesoftpos_x_api_version))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "x_api_version not found";
                        return model;
                    }

                    if (string.IsNullOrWhiteSpace(Global.f.cashfreesoftpos_x_client_id))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "x_client_id not found";
                        return model;
                    }

                    if (string.IsNullOrWhiteSpace(Global.f.cashfreesoftpos_x_client_secret))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "x_client_secret not found";
                        return model;
                    }

                    string finres = "";

                    // The order body carries the customer details, the terminal id, appOrderID as
                    // order_id and the amount text. The meta, tags and custom data objects are
                    // empty.
                    string request = $@"{{""customer_details"": {{""customer_id"": ""{Global.f.cashfreesoftpos_customer_id}"", ""customer_email"": ""{Global.f.cashfreesoftpos_customer_email}"", ""customer_phone"": ""{Global.f.cashfreesoftpos_customer_phone}"" }}, ""cf_terminal_id"": ""{Global.f.cashfreesoftpos_cf_terminal_id}"", ""order_meta"": {{ }}, ""order_tags"": {{}}, ""custom_data"": {{}}, ""order_id"": ""{appOrderID}"", ""order_amount"": ""{amount}"" }}";

                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    var cashfreeSpOrderReq = (HttpWebRequest)WebRequest.Create($@"https://api.cashfree.com/pg/pos/v1/orders");
                    cashfreeSpOrderReq.Method = "POST";
                    cashfreeSpOrderReq.Timeout = 120000;
                    cashfreeSpOrderReq.ContentType = "application/json";
                    cashfreeSpOrderReq.KeepAlive = true;


                    // The version, client id and secret headers are sent on both requests in this
                    // branch.
                    cashfreeSpOrderReq.Headers.Add("x-api-version", $"" + Global.f.cashfreesoftpos_x_api_version);
                    cashfreeSpOrderReq.Headers.Add("x-client-id", $"" + Global.f.cashfreesoftpos_x_client_id);
                    cashfreeSpOrderReq.Headers.Add("x-client-secret", $"" + Global.f.cashfreesoftpos_x_client_secret);

                    // Set before GetRequestStream.
                    cashfreeSpOrderReq.ContentLength = request.Length;



                    using (var requestWriter = new StreamWriter(cashfreeSpOrderReq.GetRequestStream()))
                    {

                        //Writing to stream  
                        requestWriter.Write(request);
                    }
                    using (var responseReader = new StreamReader(cashfreeSpOrderReq.GetResponse().GetResponseStream()))
                    {
                        //reading stream    
                        finres = responseReader.ReadToEnd();
                    }

                    // res first holds the order response alone; the payment response is appended
                    // later.
                    model.res = finres;

                    // cf_order_id, payment_session_id and order_status are read from the order
                    // response. Each missing value becomes "" through the guarded reads below.
                    QrDisplayPaymentGateway.Class.CashFreeSoftPosOrderResponse finOrderRes = JsonConvert.DeserializeObject<QrDisplayPaymentGateway.Class.CashFreeSoftPosOrderResponse>(finres);

                    string paymentId = "";
                    string upiString = "";
                    string cf_order_id = "";
                    string order_status = "";
                    string payment_session_id = "";



                    try
                    {
                        cf_order_id = finOrderRes.cf_order_id.ToString();
                    }
                    catch
                    {
                        cf_order_id = "";
                    }

                    try
                    {
                        payment_session_id = finOrderRes.payment_session_id.ToString();
                    }
                    catch
                    {
                        payment_session_id = "";
                    }

                    try
                    {
                        order_status = finOrderRes.order_status.ToString();
                    }
                    catch
                    {
                        order_status = "";
                    }


                    // Without the gateway's order id the payment request cannot be made.
                    if (string.IsNullOrWhiteSpace(cf_order_id))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Could not generate LastOrderId.";
                        return model;
                    }


                    // The order must report status "created", compared trimmed and
                    // case-insensitively, before the payment step. Any other status, such as
                    // "ACTIVE", stops with "Payment link is not created.".
                    if (string.IsNullOrWhiteSpace(order_status))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Could not find any status for order";
                        return model;
                    }
                    else if (order_status.ToLower().Trim() != "created")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Payment link is not created.";
                        return model;
                    }


                    // The payment request refers to the gateway's cf_order_id, not to appOrderID,
                    // and asks for the UPI method in QR mode.
                    request = $@"{{""cf_terminal_id"":""{Global.f.cashfreesoftpos_cf_terminal_id}"",""payment_method"":""UPI"",""upi_mode"":""qr"",""order_id"":""{cf_order_id}"",""order_meta"":{{}}}}";

                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    var cashfreeSpPaymentReq = (HttpWebRequest)WebRequest.Create($@"https://api.cashfree.com/pg/pos/v1/orders/pay");
                    cashfreeSpPaymentReq.Method = "POST";
                    cashfreeSpPaymentReq.Timeout = 120000;
                    cashfreeSpPaymentReq.ContentType = "application/json";
                    cashfreeSpPaymentReq.KeepAlive = true;


                    cashfreeSpPaymentReq.Headers.Add("x-api-version", $"" + Global.f.cashfreesoftpos_x_api_version);
                    cashfreeSpPaymentReq.Headers.Add("x-client-id", $"" + Global.f.cashfreesoftpos_x_client_id);
                    cashfreeSpPaymentReq.Headers.Add("x-client-secret", $"" + Global.f.cashfreesoftpos_x_client_secret);

                    cashfreeSpPaymentReq.ContentLength = request.Length;
                    using (var requestWriter = new StreamWriter(cashfreeSpPaymentReq.GetRequestStream()))
                    {

                        //Writing to stream  
                        requestWriter.Write(request);
                    }
                    using (var responseReader = new StreamReader(cashfreeSpPaymentReq.GetResponse().GetResponseStream()))
                    {
                        //reading stream    
                        finres = responseReader.ReadToEnd();
                    }

                    // Keeps both responses in res: the order response, a "=========" line, then
                    // the payment response.
                    model.res = model.res + System.Environment.NewLine + "=========" + System.Environment.NewLine + finres;

                    // The payment response should supply a QR image and a payment id.
                    QrDisplayPaymentGateway.Class.CashFreePaymentResponse finPaymentRes = JsonConvert.DeserializeObject<QrDisplayPaymentGateway.Class.CashFreePaymentResponse>(finres);

                    string qrcode = "";
                    string cf_payment_id = "";



                    // The empty catch blocks leave qrcode and cf_payment_id as "" when a field is
                    // missing.
                    try
                    {
                        qrcode = finPaymentRes.qrcode.ToString();
                    }
                    catch
                    {

                    }
                    try
                    {
                        cf_payment_id = finPaymentRes.cf_payment_id.ToString();
                    }
                    catch
                    {

                    }



                    // The payment id is checked before the QR data.
                    if (string.IsNullOrWhiteSpace(cf_payment_id))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Could not generate cf_payment_id.";
                        return model;
                    }

                    if (string.IsNullOrWhiteSpace(qrcode))
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Could not generate qrCodeId.";
                        return model;
                    }


                    paymentId = cf_payment_id;
                    // qrcode holds Base64 image data, optionally after a prefix ending in a comma.
                    // For "data:image/png;base64,AAAA" only "AAAA" is decoded, and text with no
                    // comma is decoded whole. Invalid Base64 throws FormatException into the outer
                    // catch.
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream(Convert.FromBase64String(qrcode.Contains(",") ? qrcode.Split(',')[1] : qrcode)))
                    {
                        // When no barcode is found, Decode returns null and reading Text throws,
                        // which ends in the outer catch.
                        using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(ms))
                        upiString = new BarcodeReader().Decode(bitmap).Text;
                    }
                    if (upiString == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Could not generate QR.";
                        return model;
                    }
                    if (upiString.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Could not generate QR.";
                        return model;
                    }
                    if (paymentId == null)
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Order not Generated.";
                        return model;
                    }
                    if (paymentId.ToString().Trim() == "")
                    {
                        model.status = Global.StatusFalse;
                        model.msg = "Order not Generated.";
                        return model;
                    }



                    // orderId here is the payment id, not the order id; pgids keeps all three
                    // gateway ids for later use.
                    model.status = Global.StatusTrue;
                    model.msg = Global.StatusTrue;
                    model.upiString = upiString;
                    model.orderId = paymentId;
                    // The three ids are joined with "=". Payment id P, order id O and session S
                    // give "P=O=S".
                    model.pgids = cf_payment_id + "=" + cf_order_id + "=" + payment_session_id;
                    return model;


                }
                #endregion



                // Reached when the setting matches none of the gateway keys above.
                model.status = Global.StatusFalse;
                model.msg = "Payment Gateway not found";
                return model;



            }
            catch (Exception ex)
            {
                // Any exception from a branch becomes a failure whose msg is the exception
                // message. res may already hold a raw response saved before the failure.
                model.status = Global.StatusFalse;
                model.msg = ex.Message;
                return model;
            }


        }
    }
}
