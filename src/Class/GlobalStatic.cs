using System.IO;

namespace QrDisplayPaymentGateway.Class
{
    public static class GlobalStatic
    {
        /// <summary>
        /// Creates the folder when it is missing. A failure is left to the caller, which checks
        /// Directory.Exists afterwards.
        /// </summary>
        public static void CreateDirectory(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
            }
            catch
            {
            }
        }
    }
}
