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

        internal static string AMOUNT_CAMEL_CASE => ResourceManager.GetString("AMOUNT_CAMEL_CASE", Culture);
        internal static string API_BuildDone => ResourceManager.GetString("API_BuildDone", Culture);
        internal static string API_Mp3Done => ResourceManager.GetString("API_Mp3Done", Culture);
        internal static string Aglient => ResourceManager.GetString("Aglient", Culture);
        internal static string Android => ResourceManager.GetString("Android", Culture);
        internal static string ESCPOSUSB => ResourceManager.GetString("ESCPOSUSB", Culture);
        internal static string ESC_POS => ResourceManager.GetString("ESC_POS", Culture);
        internal static string HTTPS => ResourceManager.GetString("HTTPS", Culture);
        internal static string I2C => ResourceManager.GetString("I2C", Culture);
        internal static string ImageFileSearchPattern => ResourceManager.GetString("ImageFileSearchPattern", Culture);
        internal static string IndianRupee => ResourceManager.GetString("IndianRupee", Culture);
        internal static string LCD2422 => ResourceManager.GetString("LCD2422", Culture);
        internal static string MQTT => ResourceManager.GetString("MQTT", Culture);
        internal static string MQTT_Pi => ResourceManager.GetString("MQTT_Pi", Culture);
        internal static string Multiple => ResourceManager.GetString("Multiple", Culture);
        internal static string N => ResourceManager.GetString("N", Culture);
        internal static string REGEX_MATCH_DOT => ResourceManager.GetString("REGEX_MATCH_DOT", Culture);
        internal static string REGEX_STR_REPLACE_QRIMAGE => ResourceManager.GetString("REGEX_STR_REPLACE_QRIMAGE", Culture);
        internal static string RESIZEBG => ResourceManager.GetString("RESIZEBG", Culture);
        internal static string RPI_BCM_Virtual => ResourceManager.GetString("RPI_BCM_Virtual", Culture);
        internal static string RPi_WiringB_Virtual => ResourceManager.GetString("RPi_WiringB_Virtual", Culture);
        internal static string SCAN_AND_PAY => ResourceManager.GetString("SCAN_AND_PAY", Culture);
        internal static string SENDFILE => ResourceManager.GetString("SENDFILE", Culture);
        internal static string SENDFILE_BEGIN => ResourceManager.GetString("SENDFILE_BEGIN", Culture);
        internal static string SOUNDBOX => ResourceManager.GetString("SOUNDBOX", Culture);
        internal static string SPARROW_QRSTRING => ResourceManager.GetString("SPARROW_QRSTRING", Culture);
        internal static string SPARROW_VAR => ResourceManager.GetString("SPARROW_VAR", Culture);
        internal static string TRUE => ResourceManager.GetString("TRUE", Culture);
        internal static string UPI => ResourceManager.GetString("UPI", Culture);
        internal static string USB_VP3300 => ResourceManager.GetString("USB_VP3300", Culture);
        internal static string USB_VirtualCom => ResourceManager.GetString("USB_VirtualCom", Culture);
        internal static string V2_ScanQr_Sound => ResourceManager.GetString("V2_ScanQr_Sound", Culture);
        internal static string View_On_Browser => ResourceManager.GetString("View_On_Browser", Culture);
        internal static string __ => ResourceManager.GetString("__", Culture);
        internal static string am => ResourceManager.GetString("am", Culture);
        internal static string androidApiSettingsNotfound => ResourceManager.GetString("androidApiSettingsNotfound", Culture);
        internal static string api_audioKitCall => ResourceManager.GetString("api_audioKitCall", Culture);
        internal static string api_buildKitAndroid => ResourceManager.GetString("api_buildKitAndroid", Culture);
        internal static string api_buildKitPlayMp3astext => ResourceManager.GetString("api_buildKitPlayMp3astext", Culture);
        internal static string audio_mpeg => ResourceManager.GetString("audio_mpeg", Culture);
        internal static string blackbg => ResourceManager.GetString("blackbg", Culture);
        internal static string cp => ResourceManager.GetString("cp", Culture);
        internal static string dotjpg => ResourceManager.GetString("dotjpg", Culture);
        internal static string dotmp3 => ResourceManager.GetString("dotmp3", Culture);
        internal static string error_msg => ResourceManager.GetString("error_msg", Culture);
        internal static string httpsUpidummyParaQr => ResourceManager.GetString("httpsUpidummyParaQr", Culture);
        internal static string image => ResourceManager.GetString("image", Culture);
        internal static string images_jpeg => ResourceManager.GetString("images_jpeg", Culture);
        internal static string json_amount => ResourceManager.GetString("json_amount", Culture);
        internal static string json_companyname => ResourceManager.GetString("json_companyname", Culture);
        internal static string json_end => ResourceManager.GetString("json_end", Culture);
        internal static string json_qrstring => ResourceManager.GetString("json_qrstring", Culture);
        internal static string json_shopname => ResourceManager.GetString("json_shopname", Culture);
        internal static string landscapeBg => ResourceManager.GetString("landscapeBg", Culture);
        internal static string landscapeFolder => ResourceManager.GetString("landscapeFolder", Culture);
        internal static string lang_param => ResourceManager.GetString("lang_param", Culture);
        internal static string logo_scan => ResourceManager.GetString("logo_scan", Culture);
        internal static string mp3file_done => ResourceManager.GetString("mp3file_done", Culture);
        internal static string number_font => ResourceManager.GetString("number_font", Culture);
        internal static string play_audio => ResourceManager.GetString("play_audio", Culture);
        internal static string playaudio => ResourceManager.GetString("playaudio", Culture);
        internal static string portraitBg => ResourceManager.GetString("portraitBg", Culture);
        internal static string portraitFolder => ResourceManager.GetString("portraitFolder", Culture);
        internal static string printQR => ResourceManager.GetString("printQR", Culture);
        internal static string print_bmp => ResourceManager.GetString("print_bmp", Culture);
        internal static string rupee_png => ResourceManager.GetString("rupee_png", Culture);
        internal static string rupee_prefix => ResourceManager.GetString("rupee_prefix", Culture);
        internal static string rupee_symbol => ResourceManager.GetString("rupee_symbol", Culture);
        internal static string rupee_text => ResourceManager.GetString("rupee_text", Culture);
        internal static string sendfile_done => ResourceManager.GetString("sendfile_done", Culture);
        internal static string sendfile_suffix => ResourceManager.GetString("sendfile_suffix", Culture);
        internal static string setdisplaytype => ResourceManager.GetString("setdisplaytype", Culture);
        internal static string sn => ResourceManager.GetString("sn", Culture);
        internal static string upiIntent => ResourceManager.GetString("upiIntent", Culture);
    }
}
