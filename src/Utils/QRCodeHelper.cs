using QRCoder;
using System;
using System.Threading.Tasks;

namespace 启动程序.Utils
{
    public static class QRCodeHelper
    {
        /// <summary>
        /// The QR code of the text as a PNG image in base64.
        /// </summary>
        public static Task<string> GetQRCodeBase64(string text)
        {
            return Task.Run(() =>
            {
                using (QRCodeGenerator generator = new QRCodeGenerator())
                using (QRCodeData data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q))
                {
                    return Convert.ToBase64String(new PngByteQRCode(data).GetGraphic(10));
                }
            });
        }
    }
}
