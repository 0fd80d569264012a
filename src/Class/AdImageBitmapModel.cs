/*
 * Holds two Bitmap references, Org and Clone, behind plain get/set properties with no logic. The
 * class never creates, copies or disposes either bitmap, so whoever assigns them owns their
 * lifetime.
 */
namespace QrDisplayPaymentGateway.Class;

public class AdImageBitmapModel
{
    private System.Drawing.Bitmap _org;

    private System.Drawing.Bitmap _clone;

    public System.Drawing.Bitmap Org
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _org;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _org = value;
        }
    }

    /// <summary>
    /// Assigning Clone stores the given reference as it is. Nothing here derives it from Org, so
    /// both can point at the same Bitmap.
    /// </summary>
    public System.Drawing.Bitmap Clone
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _clone;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _clone = value;
        }
    }
}
