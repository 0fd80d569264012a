namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// The file extensions the display flow takes as images.
    /// </summary>
    public class VideoExtentions
    {
        public static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".bmp" };

        public bool IsImageFile(string path) => throw new System.NotImplementedException();
    }
}
