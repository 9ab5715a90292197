/*
 * Tests for BELTATRA_Barcode. Each test builds a Code 128, Data Matrix or QR code image through
 * it, then reads the content back with Lesen or checks the image's size and pixels. Whether a code
 * can be read back is the test for its content; rotation and text placement are checked by size
 * and pixel comparisons.
 */
using Barcoded;
using DataMatrix.net;
using VelriFen;

namespace Tests
{
    public class BarcodeTests
    {
        /// <summary>
        /// One instance serves every test, so the tests rely on it keeping no state between calls
        /// that changes the result.
        /// </summary>
        private readonly BELTATRA_Barcode barcode = new BELTATRA_Barcode();

        /// <summary>
        /// The input holds ä and ö, but the expected read-back lacks them, so characters outside
        /// ASCII must be dropped before the Code 128 is encoded. The human-readable text "Dok" does
        /// not enter the encoded content.
        /// </summary>
        [Fact]
        public void Code128_ohne_Zeichen_ausserhalb_ASCII()
        {
            Assert.Equal("Dok4711-x", Lesen.DekodierenPng(barcode.Get_LinerBarcodeAsBase64(Symbology.Code128, "Dokä4711-xö", "Dok", "Below", "Arial", 8, 0)));
        }

        [Fact]
        public void Datamatrix_und_QRCode_lesbar()
        {
            // C40 is a scheme for uppercase letters, digits and space, and the content here has
            // only those. The URL checks that a QR code keeps characters such as ':', '/', '?' and
            // '=' unchanged.
            Assert.Equal("EDOKA 4711", Lesen.DekodierenPng(barcode.Get_DatamatrixAsBase64(DmtxScheme.DmtxSchemeC40, "EDOKA 4711", 4, 8, 0, "Right", "", "Arial", 8)));
            Assert.Equal("https://example.org/?d=1", Lesen.DekodierenPng(barcode.Get_QRCodeAsBase64("Url", "https://example.org/?d=1")));
        }

        /// <summary>
        /// Text above the code is part of the image, so the swap of width and height covers the
        /// whole image, not just the bars. The rotated image must still decode to "4711".
        /// </summary>
        [Fact]
        public void Drehung_90_tauscht_Breite_und_Hoehe()
        {
            var gerade = barcode.Get_LinerBarcode(Symbology.Code128, "4711", "4711", "Above", "Arial", 8, 0);
            var gedreht = barcode.Get_LinerBarcode(Symbology.Code128, "4711", "4711", "Above", "Arial", 8, 90);
            Assert.Equal((gerade.Height, gerade.Width), (gedreht.Width, gedreht.Height));
            Assert.Equal("4711", Lesen.Dekodieren(gedreht));
        }

        [Fact]
        public void Datamatrix_ohne_Text_wird_gedreht()
        {
            var gerade = (System.Drawing.Bitmap)barcode.Get_Datamatrix(DmtxScheme.DmtxSchemeAscii, "4711", 5, 10, 0, "Right", "", "Arial", 10);
            var gedreht = (System.Drawing.Bitmap)barcode.Get_Datamatrix(DmtxScheme.DmtxSchemeAscii, "4711", 5, 10, 90, "Right", "", "Arial", 10);
            // Unten rechts endet die dunkle L-Linie; um 90° gedreht liegt dort die helle Ecke des Taktmusters.
            Assert.Equal((0, 255), (gerade.GetPixel(59, 59).R, gedreht.GetPixel(59, 59).R));
        }

        /// <summary>
        /// The text region is compared column by column: column x of the left-aligned image must
        /// equal column code + 10 + x of the right-aligned one.
        /// </summary>
        [Fact]
        public void Datamatrix_schmal_Text_links_und_rechts_ganz_neben_dem_Code()
        {
            // Unter 70 px ist das Bild Text + 10 + Code breit: der Text steht links ab 0, rechts 10 px nach dem Code.
            int code = barcode.Get_Datamatrix(DmtxScheme.DmtxSchemeAscii, "4711", 2, 2, 0, "Right", "", "Arial", 10).Width;
            var rechts = (System.Drawing.Bitmap)barcode.Get_Datamatrix(DmtxScheme.DmtxSchemeAscii, "4711", 2, 2, 0, "Right", "4711 MW", "Arial", 10);
            var links = (System.Drawing.Bitmap)barcode.Get_Datamatrix(DmtxScheme.DmtxSchemeAscii, "4711", 2, 2, 0, "Left", "4711 MW", "Arial", 10);
            // The bound rechts.Width - code - 10 is the width of the text area alone, so the loop
            // never reaches into the code.
            for (int x = 0; x < rechts.Width - code - 10; x++)
            {
                for (int y = 0; y < rechts.Height; y++)
                {
                    Assert.Equal(links.GetPixel(x, y), rechts.GetPixel(code + 10 + x, y));
                }
            }
        }

        /// <summary>
        /// Text placed beside the code widens the image but must not add height.
        /// </summary>
        [Fact]
        public void Datamatrix_mit_Text_ist_breiter()
        {
            var ohne = barcode.Get_Datamatrix(DmtxScheme.DmtxSchemeAutoBest, "4711", 5, 10, 0, "Left", "", "Arial", 10);
            var mit = barcode.Get_Datamatrix(DmtxScheme.DmtxSchemeAutoBest, "4711", 5, 10, 0, "Left", "4711", "Arial", 10);
            Assert.True(mit.Width > ohne.Width);
            Assert.Equal(ohne.Height, mit.Height);
        }

        /// <summary>
        /// The bounds are 150 × 150 and the factor is the smaller of 150/300 and 150/100, which is
        /// 0.5. So 300 × 100 becomes 150 × 50, keeping the 3:1 ratio.
        /// </summary>
        [Fact]
        public void ScaleImg_passt_in_Grenzen_und_haelt_Verhaeltnis()
        {
            var bild = new System.Drawing.Bitmap(300, 100);
            var klein = barcode.ScaleImg(bild, 150, 150);
            Assert.Equal((150, 50), (klein.Width, klein.Height));
        }
    }
}
