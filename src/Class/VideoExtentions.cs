using System.IO;
using System.Linq;

namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// The file extensions the display flow takes as images.
    /// </summary>
    public class VideoExtentions
    {
        public string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".bmp" };

        public bool IsImageFile(string path) => imageExtensions.Contains(Path.GetExtension(path).ToLower());
    }
}
