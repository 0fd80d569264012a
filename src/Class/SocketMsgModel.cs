using System.Collections.Generic;

namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// A message this program sends to the central server (connect, ping). Names are the JSON
    /// keys.
    /// </summary>
    public class IncomingSocketMsgModel
    {
        public string Action { get; set; }
        public string Key { get; set; }
        public string MerchantName { get; set; }
        public string Msg { get; set; }
        public string PosName { get; set; }
    }

    /// <summary>
    /// A message from the central server. IsResponse comes from the server's common response
    /// fields; Msg holds the payment callback as a JSON string.
    /// </summary>
    public class OutSocketMsgModel : CommonResponseModel
    {
        public string Action { get; set; }
        public string Msg { get; set; }
        public List<SendImageModel> Images { get; set; }
        public List<SendAudioModel> Audios { get; set; }
        public DqrInfoModel DqrInfo { get; set; }
    }

    /// <summary>An advertisement image to download; Position orders the list.</summary>
    public class SendImageModel
    {
        public string Path { get; set; }
        public int Position { get; set; }
    }

    /// <summary>An audio file to download and play; a local file of FileSize bytes is kept.</summary>
    public class SendAudioModel
    {
        public string DownloadPath { get; set; }
        public long FileSize { get; set; }
    }

    /// <summary>The dynamic-QR layout: one entry per category (banner, logo, table, ...).</summary>
    public class DqrInfoModel
    {
        public List<DqrCategoryModel> CategoryData { get; set; }
    }

    public class DqrCategoryModel
    {
        public string CategoryName { get; set; }
        public string DQRName { get; set; }
        public string AddQr { get; set; }
        public string ImageWidth { get; set; }
        public string ImageHeight { get; set; }
        public string Center { get; set; }
        public string ImagePositionX { get; set; }
        public string ImagePositionY { get; set; }
        public string ExampleText { get; set; }
        public string FontFamily { get; set; }
        public string FontColor { get; set; }
        public string FontSize { get; set; }
        public string TextPositionX { get; set; }
        public string TextPositionY { get; set; }
        public List<DqrImageModel> ImageData { get; set; }
    }

    public class DqrImageModel
    {
        public string FileName { get; set; }
        public string Name { get; set; }
        public string FilePath { get; set; }
    }
}
