/*
 * Wraps one string, qrString, as the nested payload object of AmazonQrResponseModel; the setter
 * stores it unchanged, with no checks.
 */
namespace QrDisplayPaymentGateway.Class;

public class AmazonQrResponseModelQrpayload
{
    private string _qrString;

    public string qrString
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _qrString;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _qrString = value;
        }
    }
}
