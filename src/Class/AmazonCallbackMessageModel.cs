/*
 * Carries one payment callback message as plain data: ten private fields behind get/set properties
 * that store values as given, with no validation, defaults or conversion. The outcome sits in a
 * nested AmazonCallbackMessageStatusModel reached through status. Identifiers, amount, date,
 * instrument and UTR sit flat on this class. Nothing here fills the fields, so each one stays null
 * or zero until something assigns it.
 */
namespace QrDisplayPaymentGateway.Class;

public class AmazonCallbackMessageModel
{
    /// <summary>
    /// merchantId, storeId and merchantStoreId are three separate fields, and setting one never
    /// fills another.
    /// </summary>
    private string _storeId;

    private string _sellerOrderId;

    /// <summary>
    /// Held as a float and stored unchanged; no rounding or currency handling happens here.
    /// </summary>
    private float _orderTotalAmount;

    /// <summary>
    /// status is a nested object, not a string. It stays null until assigned, so reading
    /// status.status needs a null check first.
    /// </summary>
    private AmazonCallbackMessageStatusModel _status;

    /// <summary>
    /// Stored as a raw long; this class fixes no unit or epoch and converts nothing.
    /// </summary>
    private long _transactionDate;

    private string _merchantId;

    private string _merchantStoreId;

    /// <summary>
    /// terminalId is typed object, so it holds whatever value was assigned, such as a string, a
    /// number or null. Callers must check its runtime type before using it.
    /// </summary>
    private object _terminalId;

    private string _paymentInstrument;

    private string _transactionUtr;

    /// <summary>
    /// The property names are lower-case as written. With a name-based JSON serializer these names
    /// are the keys, so renaming one changes which key maps to it.
    /// </summary>
    public string storeId
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _storeId;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _storeId = value;
        }
    }

    public string sellerOrderId
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _sellerOrderId;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _sellerOrderId = value;
        }
    }

    public float orderTotalAmount
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _orderTotalAmount;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _orderTotalAmount = value;
        }
    }

    public AmazonCallbackMessageStatusModel status
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _status;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _status = value;
        }
    }

    public long transactionDate
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _transactionDate;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _transactionDate = value;
        }
    }

    public string merchantId
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _merchantId;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _merchantId = value;
        }
    }

    public string merchantStoreId
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _merchantStoreId;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _merchantStoreId = value;
        }
    }

    public object terminalId
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _terminalId;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _terminalId = value;
        }
    }

    public string paymentInstrument
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _paymentInstrument;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _paymentInstrument = value;
        }
    }

    /// <summary>
    /// transactionUtr is a plain string kept apart from sellerOrderId; the class neither links nor
    /// checks the two.
    /// </summary>
    public string transactionUtr
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _transactionUtr;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _transactionUtr = value;
        }
    }
}
