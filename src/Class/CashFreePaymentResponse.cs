/*
 * Holds a payment response as plain data: payment id, amount, method, QR code text and timeout,
 * each stored as given with no checks.
 */
namespace QrDisplayPaymentGateway.Class;

public class CashFreePaymentResponse
{
    private string _cfPaymentId;

    /// <summary>
    /// payment_amount is an int, so only whole numbers fit; a value like 10.50 cannot be held
    /// without losing its fraction.
    /// </summary>
    private int _paymentAmount;

    private string _paymentMethod;

    /// <summary>
    /// qrcode is a string holding whatever the response sent; nothing here renders or validates it.
    /// </summary>
    private string _qrcode;

    /// <summary>
    /// timeout is an int, and this class fixes no unit for it.
    /// </summary>
    private int _timeout;

    /// <summary>
    /// The snake-case property names, as written, are the keys a name-based JSON serializer maps,
    /// so renaming one changes which key fills it.
    /// </summary>
    public string cf_payment_id
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _cfPaymentId;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _cfPaymentId = value;
        }
    }

    public int payment_amount
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _paymentAmount;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _paymentAmount = value;
        }
    }

    /// <summary>
    /// payment_method is free text, and no set of allowed methods is enforced here.
    /// </summary>
    public string payment_method
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _paymentMethod;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _paymentMethod = value;
        }
    }

    public string qrcode
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _qrcode;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _qrcode = value;
        }
    }

    public int timeout
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _timeout;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _timeout = value;
        }
    }
}
