/*
 * Drives PaymentGatewayLogic.GetOrder through each supported gateway. Each test writes that
 * gateway's settings file and reloads it into Global.f, then selects the gateway by name and
 * checks the UPI link in the result. Two more cases check that a missing setting stops the order
 * before any request is made, and that a reply without a link is reported as no QR.
 */
using System.IO;
using System.Windows.Forms;
using QrDisplayPaymentGateway;
using Xunit;

// GetOrder against the gateway stand-in (stubs/GatewayServer, started by stubs/gateway-up).
[Collection("Global")]
public class GatewayTests
{
    public GatewayTests()
    {
        if (Global.f == null) Program.Start();
    }

    /// <summary>
    /// Writes each argument as one line of a file under the program's start folder, where the Read
    /// methods below load their settings from.
    /// </summary>
    static void Settings(string file, params string[] lines)
    {
        File.WriteAllLines(Path.Combine(Application.StartupPath, file), lines);
    }

    /// <summary>
    /// The gateway name goes into storage/paymentgateway.txt, and Readpaymentgateway must run
    /// before GetOrder because the order goes to whichever gateway was loaded last.
    /// </summary>
    static paygUtility Order(string gateway, string amount)
    {
        Settings(Path.Combine("storage", "paymentgateway.txt"), gateway);
        Global.f.Readpaymentgateway();
        return new PaymentGatewayLogic().GetOrder(amount);
    }

    static void AssertQr(paygUtility result, string amount, string merchant)
    {
        // The gateway's message is used as the failure text, so a broken case shows why it failed.
        Assert.True(result.status == Global.StatusTrue, result.msg);
        Assert.StartsWith("upi://pay?pa=" + merchant, result.upiString);
        // The trailing & checks that am= holds exactly this amount and that another parameter
        // follows it.
        Assert.Contains("am=" + amount + "&", result.upiString);
        Assert.Contains(result.apporderId, result.upiString);
        Assert.NotEqual("", result.orderId);
    }

    [Fact]
    public void PayGReturnsTheUpiLinkForTheMerchant()
    {
        Settings(Path.Combine("storage", "payg.txt"), "M100", "7", "authkey", "authtoken");
        Global.f.Readpayg();
        AssertQr(Order("LandQrCode", "10.50"), "10.50", "M100@payg");
    }

    [Fact]
    public void SabPaisaReturnsTheUpiStringFromTheConfiguredUrl()
    {
        // The client code in the configured URL becomes the merchant in the returned link,
        // SPX1@sabpaisa.
        Settings(Path.Combine("storage", "sabpaisa.txt"), "https://localhost/sabpaisa/qr?clientCode=SPX1", "", "0");
        Global.f.ReadSabPaisaUrl();
        AssertQr(Order("DynamicQRCode", "25"), "25", "SPX1@sabpaisa");
    }

    [Fact]
    public void PaysharpReturnsTheIntentUrl()
    {
        Settings(Path.Combine("storage", "paysharp.txt"), "Bearer token-1", "0");
        Global.f.Readpaysharp();
        AssertQr(Order("pgcashfree", "12.00"), "12.00", "ps");
    }

    [Fact]
    public void PaytmReturnsTheQrDataForTheSignedRequest()
    {
        Settings(Path.Combine("storage", "paytm.txt"), "merchantkey", "C1", "v1", "UPI_QR_CODE", "MID42", "POS7", "EDC", "0");
        Global.f.Readpaytm();
        AssertQr(Order("paytm", "99.99"), "99.99", "MID42@paytm");
    }

    [Fact]
    public void RazorpayDecodesTheQrImageOfTheCreatedCode()
    {
        Settings(Path.Combine("storage", "razorpay.txt"), "rzp_key1", "secret1", "Corner Shop", "cust_1", "5", "0");
        Global.f.ReadRazorpay();
        paygUtility result = Order("PGRazorPay", "10.50");
        AssertQr(result, "10.50", "rzp_key1@razorpay");
        // The Razorpay order id is the id of the created QR code, which begins with qr_.
        Assert.StartsWith("qr_", result.orderId);
    }

    [Fact]
    public void KioskApiReturnsTheUpiLinkForThePos()
    {
        Settings(Path.Combine("storage", "kioskdata.txt"), "key1", "shop@example.com", "POS3", "0");
        Global.f.ReadKiosk();
        AssertQr(Order("kioskapi", "40"), "40", "POS3@kioskgo");
    }

    [Fact]
    public void CashfreeSoftPosDecodesTheQrOfThePaymentOnTheCreatedOrder()
    {
        // This settings file sits directly in the start folder, not under storage.
        Settings("cashfreesoftpos.txt", "T9", "c@example.com", "cust9", "9999999999", "2023-08-01", "client9", "secret9", "5");
        Global.f.ReadCashfreesoftpos();
        paygUtility result = Order("cashfreesoftpos", "15.75");
        AssertQr(result, "15.75", "cfT9@cashfree");
        Assert.StartsWith(result.orderId + "=", result.pgids);
    }

    [Fact]
    public void MissingSettingIsNamedBeforeAnyRequest()
    {
        // The fifth line, the MID, is blank. The empty res shows that GetOrder returned before it
        // called the gateway.
        Settings(Path.Combine("storage", "paytm.txt"), "merchantkey", "C1", "v1", "UPI_QR_CODE", "", "POS7", "EDC", "0");
        Global.f.Readpaytm();
        paygUtility result = Order("paytm", "99.99");
        Assert.Equal(Global.StatusFalse, result.status);
        Assert.Equal("Mid not found", result.msg);
        Assert.Equal("", result.res);
    }

    [Fact]
    public void ReplyWithoutUpiLinkReportsNoQr()
    {
        Settings(Path.Combine("storage", "payg.txt"), "M100", "7", "authkey", "authtoken");
        Global.f.Readpayg();
        // An amount of 0 gets a reply without a UPI link. res keeps the raw reply, which contains
        // OrderKeyId.
        paygUtility result = Order("LandQrCode", "0");
        Assert.Equal(Global.StatusFalse, result.status);
        Assert.Equal("Could not generate QR.", result.msg);
        Assert.Contains("OrderKeyId", result.res);
    }
}
