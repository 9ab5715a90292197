/*
 * Decodes a barcode by turning each pixel into an 8-bit brightness value and passing that
 * grayscale buffer to a ZXing generic reader. DekodierenPng first checks the PNG signature of the
 * base64 data, then loads it as an image.
 */
using System;
using System.Drawing;
using System.IO;
using ZXing;

namespace Tests
{
    // Liest Barcodes mit ZXing zurück.
    internal static class Lesen
    {
        internal static string Dekodieren(Image bild)
        {
            using Bitmap bmp = new Bitmap(bild);
            byte[] grau = new byte[bmp.Width * bmp.Height];
            for (int y = 0; y < bmp.Height; y++)
            {
                for (int x = 0; x < bmp.Width; x++)
                {
                    // Brightness from 0 to 1 is scaled to 0..255. The index is row-major, so pixel
                    // (2,1) in a 10-wide image lands at 12.
                    grau[y * bmp.Width + x] = (byte)(bmp.GetPixel(x, y).GetBrightness() * 255);
                }
            }
            BarcodeReaderGeneric leser = new BarcodeReaderGeneric();
            leser.Options.TryHarder = true;
            // Returns null when no barcode is found.
            return leser.Decode(grau, bmp.Width, bmp.Height, RGBLuminanceSource.BitmapFormat.Gray8)?.Text;
        }

        // Prüft, dass base64 ein PNG ist, und liest es.
        internal static string DekodierenPng(string base64)
        {
            byte[] daten = Convert.FromBase64String(base64);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, daten[..4]);
            return Dekodieren(Image.FromStream(new MemoryStream(daten)));
        }
    }
}
