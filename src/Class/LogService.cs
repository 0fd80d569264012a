/*
 * Appends text to a per-day file named from the given prefix, the local date as yyyy-MM-dd and
 * ".txt". Writes are serialized by a shared lock, any failure is silently ignored, and no newline
 * is added.
 */
using Microsoft.VisualBasic.Logging;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Web;

namespace QrDisplayPaymentGateway.Class
{
    public class LogService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(string file, string s)
        {
            try
            {
                lock (Global.f.lockLog)
                {
                    File.AppendAllText(file + DateTime.Now.Date.ToString("yyyy-MM-dd") + ".txt", s);
                }
            }
            catch
            {

            }
        }
    }
}
