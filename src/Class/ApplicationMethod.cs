/*
 * Two static helpers: one gives whole seconds since the Unix epoch for a DateTime. The other
 * builds a random string from the character set returned by ol99ukmDA(136218), using a
 * cryptographic generator.
 */
using System;
using System.Security.Cryptography;

namespace QrDisplayPaymentGateway.Class;

public class ApplicationMethod
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static long DateTimeToUnixTimestampSeconds(DateTime dateTime)
    {
        // The subtraction ignores Kind, so a local time is counted as UTC. Fractions truncate:
        // 1970-01-01 00:01:30.9 gives 90.
        return (long)(dateTime - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GenerateRandomStringWithOutSpecialChar_InCase(int length)
    {
        string text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(136218);
        char[] array = new char[length];
        using (RandomNumberGenerator random = RandomNumberGenerator.Create())
        {
            byte[] buffer = new byte[4];
            for (int i = 0; i < length; i++)
            {
                random.GetBytes(buffer);
                array[i] = text[(int)(BitConverter.ToUInt32(buffer, 0) % (uint)text.Length)];
            }
        }
        return new string(array);
    }
}
