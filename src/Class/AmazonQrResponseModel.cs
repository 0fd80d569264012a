/*
 * Holds a QR response as plain data: a tokenId string and a nested AmazonQrResponseModelQrpayload
 * that carries the QR text.
 */
namespace QrDisplayPaymentGateway.Class;

public class AmazonQrResponseModel
{
    private string _tokenId;

    private AmazonQrResponseModelQrpayload _qrPayload;

    /// <summary>
    /// tokenId is stored as given, with no format check.
    /// </summary>
    public string tokenId
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _tokenId;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _tokenId = value;
        }
    }

    /// <summary>
    /// The QR text is read as qrPayload.qrString. qrPayload stays null until assigned, so check it
    /// before dereferencing.
    /// </summary>
    public AmazonQrResponseModelQrpayload qrPayload
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _qrPayload;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _qrPayload = value;
        }
    }
}
