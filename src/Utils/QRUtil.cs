/*
 * Turns text into a WPF BitmapImage of its QR code. QRCoder encodes the text at error-correction
 * level Q and renders it as a PNG, and the PNG bytes are then decoded at the caller's width and
 * height.
 */
using System.IO;
using System.Windows.Media.Imaging;
using QRCoder;

namespace SubMask.Utils
{
    public static class QRUtil
    {
        // 生成二维码图片
        public static BitmapImage GenerateQRCode(string text, int width, int height)
        {
            using var qrGenerator = new QRCodeGenerator();

            // 生成二维码矩阵
            var qrCodeData = qrGenerator.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q);
            var qrCode = new PngByteQRCode(qrCodeData);

            // 输出二维码字节流
            byte[] pngBytes = qrCode.GetGraphic(20);

            // 转成 BitmapImage
            var bitmapImage = new BitmapImage();
            using var stream = new MemoryStream(pngBytes);

            bitmapImage.BeginInit();
            bitmapImage.StreamSource = stream;
            // OnLoad reads the whole stream during EndInit, so disposing the MemoryStream when the
            // method exits leaves the image usable.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            // 按调用方要求的尺寸解码
            bitmapImage.DecodePixelWidth = width;
            bitmapImage.DecodePixelHeight = height;
            bitmapImage.EndInit();

            return bitmapImage;
        }
    }
}
