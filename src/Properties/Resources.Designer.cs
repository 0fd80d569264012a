namespace QrDisplayPaymentGateway.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("QrDisplayPaymentGateway.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap Green => (Bitmap)ResourceManager.GetObject("Green", Culture);

        internal static Bitmap Red => (Bitmap)ResourceManager.GetObject("Red", Culture);

        internal static Bitmap start => (Bitmap)ResourceManager.GetObject("start", Culture);

        internal static Bitmap stop => (Bitmap)ResourceManager.GetObject("stop", Culture);
    }
}
