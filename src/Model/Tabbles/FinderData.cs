using 启动程序.Model.WeiXin;

namespace DYHelper.Model.Tabbles
{
    /// <summary>
    /// A row of the local FinderData table: a collected creator with its profile link and the QR
    /// code of that link as a base64 PNG.
    /// </summary>
    public class FinderData : Finder
    {
        public string link { get; set; }
        public string qrcode { get; set; }
    }
}
