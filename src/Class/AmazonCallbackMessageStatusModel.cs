/*
 * Nested status block for AmazonCallbackMessageModel: three strings, status, description and
 * reasonCode, stored as given with no validation or defaults, so each stays null until assigned.
 */
namespace QrDisplayPaymentGateway.Class;

public class AmazonCallbackMessageStatusModel
{
    private string _status;

    private string _description;

    private string _reasonCode;

    /// <summary>
    /// This status is the string inside the nested block, so from the outer message it is read as
    /// status.status.
    /// </summary>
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

    public string description
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _description;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _description = value;
        }
    }

    /// <summary>
    /// reasonCode is a free string. Nothing here maps it to description or checks that the two
    /// agree.
    /// </summary>
    public string reasonCode
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _reasonCode;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _reasonCode = value;
        }
    }
}
