namespace QrDisplayPaymentGateway
{
    /// <summary>
    /// Process-wide state shared by the settings module, the windows and the display flow.
    /// </summary>
    public static class Global
    {
        public static MainModule f;
        public static MainForm mainform, busy21, busy21Cash, petPooja;
        public static InitialFlags initialFlags = new InitialFlags();
        public static string StatusTrue = "true";
        public static string StatusFalse = "false";
    }

    public class InitialFlags
    {
        public bool UseAndroidBox;
        public bool isBusy21Ready;
    }
}

namespace QrDisplayPaymentGateway.Utils
{
    public static class Utility
    {
        /// <summary>The device code used when no network interface gives a usable address.</summary>
        public static string GlobalDeviceCode = System.Environment.MachineName;
    }
}
