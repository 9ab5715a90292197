// Stand-in for the QR code part of the Barcoded library (Barcoded.qr.qrcode): ZXing.Net encodes the content as given.
using System.Drawing;
using ZXing;
using ZXing.QrCode;

namespace Barcoded.qr
{
    public class qrcode
    {
        private readonly string Inhalt;

        public qrcode(string typ, string content)
        {
            Inhalt = content;
        }

        public Image RenderCode()
        {
            return ModulBild.Zeichnen(new QRCodeWriter().encode(Inhalt, BarcodeFormat.QR_CODE, 0, 0), 5, 5, 0, Color.Black, Color.White);
        }
    }
}
