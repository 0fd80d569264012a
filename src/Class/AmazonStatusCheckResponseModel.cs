/*
 * Carries a charge status result as plain data: ten string fields behind get/set properties that
 * store values as given. Amounts, currency and times are all strings too, so nothing here parses,
 * compares or validates them. Any numeric or date use needs the caller to parse the value first.
 * Each field stays null until assigned.
 */
namespace QrDisplayPaymentGateway.Class;

public class AmazonStatusCheckResponseModel
{
    private string _merchantId;

    /// <summary>
    /// chargeId and amazonChargeId are separate fields, and neither is derived from the other. Code
    /// that matches a result to an order must read the one it means.
    /// </summary>
    private string _chargeId;

    private string _amazonChargeId;

    /// <summary>
    /// status here is a bare string, unlike the nested status object of AmazonCallbackMessageModel,
    /// so the two models are read differently.
    /// </summary>
    private string _status;

    /// <summary>
    /// requestedAmount is text, so a numeric comparison with approvedAmount needs parsing first.
    /// Compared as strings, "9.00" orders after "10.00", and "10" differs from "10.00".
    /// </summary>
    private string _requestedAmount;

    private string _approvedAmount;

    /// <summary>
    /// currencyCode is stored as given; no code here applies it to either amount.
    /// </summary>
    private string _currencyCode;

    /// <summary>
    /// customData is an opaque string carried through unchanged, and the class gives it no
    /// structure.
    /// </summary>
    private string _customData;

    /// <summary>
    /// createTime and updateTime are strings with no format fixed here. Parse them with the
    /// sender's format before ordering or comparing them.
    /// </summary>
    private string _createTime;

    private string _updateTime;

    /// <summary>
    /// The property names are lower-case as written. With a name-based JSON serializer they are the
    /// keys, so a rename changes the mapping.
    /// </summary>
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

    public string chargeId
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _chargeId;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _chargeId = value;
        }
    }

    public string amazonChargeId
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _amazonChargeId;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _amazonChargeId = value;
        }
    }

    public string status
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

    public string requestedAmount
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _requestedAmount;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _requestedAmount = value;
        }
    }

    public string approvedAmount
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _approvedAmount;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _approvedAmount = value;
        }
    }

    public string currencyCode
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _currencyCode;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _currencyCode = value;
        }
    }

    public string customData
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _customData;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _customData = value;
        }
    }

    public string createTime
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _createTime;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _createTime = value;
        }
    }

    public string updateTime
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _updateTime;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _updateTime = value;
        }
    }
}
