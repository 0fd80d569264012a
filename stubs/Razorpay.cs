// Stand-in for the Razorpay .NET client (no package is served for net48): creates a QR code by
// POSTing the given fields as JSON to the QR codes endpoint over HTTPS with basic auth key:secret,
// and gives the reply's fields as Attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Razorpay.Api
{
    public class RazorpayClient
    {
        internal const string BaseUrl = "https://api.razorpay.com/v1/";
        internal readonly string Key, Secret;

        public RazorpayClient(string key, string secret)
        {
            Key = key;
            Secret = secret;
        }

        public QrCode QrCode { get { return new QrCode(this); } }
    }

    public class QrCode
    {
        readonly RazorpayClient client;

        internal QrCode(RazorpayClient client) { this.client = client; }

        public JObject Attributes { get; private set; }

        public QrCode Create(Dictionary<string, object> data)
        {
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));
            var request = (HttpWebRequest)WebRequest.Create(RazorpayClient.BaseUrl + "payments/qr_codes");
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(client.Key + ":" + client.Secret)));
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
            using (WebResponse response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return new QrCode(client) { Attributes = JObject.Parse(reader.ReadToEnd()) };
            }
        }
    }
}
