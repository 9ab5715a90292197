/*
 * Renders linear, Data Matrix and QR barcodes as System.Drawing images, and can also return each
 * one as a Base64-encoded PNG string. Each AsBase64 method calls its image method with the same
 * arguments. It then writes the image into a memory stream as PNG, encodes the bytes and disposes
 * the image. Linear and QR codes come from the Barcoded library and Data Matrix codes from
 * DataMatrix.net, with optional human-readable text added by a separate text helper. A further
 * method scales any image to fit a bounding box, and no state is kept between calls.
 */
using Barcoded;
using DataMatrix.net;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Text;

namespace VelriFen
{
    public class BELTATRA_Barcode
    {
        /// <summary>
        /// Gibt einen Linear Barcode zurück
        /// </summary>
        /// <param name="Typ">  | Code25Interleaved | Code128 | Code39 | Ean13 | Ean8 | Codabar | ExtendedCode39 | Gs1 | Isbn | Itf14 | Msi | Postnet | Upca | Upce | Isbn10 | Isbn13
        /// </param>
        /// <param name="Inhalt">Zeichenfolge, die codiert werden soll</param>
        /// <param name="HrText">Anzeigezeichenfolge</param>
        /// <param name="HrPosition">Anzeigeposition Bottom,Top</param>
        /// <param name="HrFont">Schrift Gobal User Interface, Microsoft Sans Serif, Segoe UI, Marlett...</param>
        /// <param name="HrSize">Schriftgrösse</param>
        /// <param name="Rotation">Drehung</param>
        /// <returns>Barcode Image </returns>
        public Image Get_LinerBarcode(Symbology Typ,string Inhalt,string HrText,string HrPosition,string HrFont,int HrSize,int Rotation)
        {
            LinearBarcode barcode = new LinearBarcode(Inhalt, Typ);

            // Human-readable text is set up only when HrText is not the empty string, and position
            // and font are then taken from HrPosition, HrFont and HrSize.
            if (HrText != "")
            {
                barcode.Encoder.HumanReadableValue = HrText;
                barcode.Encoder.SetHumanReadablePosition(HrPosition);
                barcode.Encoder.SetHumanReadableFont(HrFont, HrSize); 
            }

            // Only 90, 180 and 270 rotate the image. 0 and any other value, such as 45 or -90,
            // leave it unrotated.
            switch (Rotation)
            {
                case 0:
                   
                    break;
                case 90:
                    barcode.Rotate(barcode.Image, Rotation);
                    
                    break;
                case 180:
                    barcode.Rotate(barcode.Image, Rotation);
                    
                    break;
                case 270:
                    barcode.Rotate(barcode.Image, Rotation);
                    
                    break;
            }
            return barcode.Image;
            
        }

        public string Get_LinerBarcodeAsBase64(Symbology Typ, string Inhalt, string HrText, string HrPosition, string HrFont, int HrSize, int Rotation)
        {
            System.Drawing.Image image = Get_LinerBarcode(Typ, Inhalt, HrText, HrPosition, HrFont, HrSize, Rotation);
            
            
            using (MemoryStream ms = new MemoryStream())
            {
                // The result is always PNG, so the Base64 string decodes to PNG bytes. The image
                // is disposed before returning, so the caller holds only the string.
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                byte[] imageBytes = ms.ToArray();
                string base64 = Convert.ToBase64String(imageBytes);
                ms.Dispose();
                image.Dispose();
                return base64;
            }
        }
        

        /// <summary>
        /// Gibt einen Datamatrix Barcode zurück
        /// </summary>
        /// <param name="Typ">  DmtxSchemeAscii | DmtxSchemeC40 | DmtxSchemeText | DmtxSchemeX12 | DmtxSchemeEdifact | DmtxSchemeBase256 | DmtxSchemeAnsiX12 | DmtxSchemeAutoBest | DmtxSchemeAutoFast</param>
        /// <param name="Inhalt">Inhalt zur Codierung</param>
        /// <param name="ModuleSize">Modulgrösse in Pixel</param>
        /// <param name="Margin">Leeraum</param>
        /// <param name="Rotation">Drehung</param>
        /// <param name="TextPlacement">Textposition Left Right</param>
        /// <param name="HrText">Anzeigetext</param>
        /// <param name="HrFontName">Schriftname</param>
        /// <param name="HrFontSize">Schriftgrössee</param>
        /// <returns>Barcode Image </returns>
        public Image Get_Datamatrix(DmtxScheme Typ, string Inhalt,int ModuleSize,int Margin,int Rotation,string TextPlacement,string HrText ,string HrFontName,int HrFontSize)
        {
            DmtxImageEncoder encoder = new DmtxImageEncoder();
            DmtxImageEncoderOptions options = new DmtxImageEncoderOptions();
            options.ModuleSize = ModuleSize;
            options.MarginSize = Margin;
            // Colours are fixed to black modules on a white background, and only module size and
            // margin come from the caller.
            options.BackColor = System.Drawing.Color.White;
            options.ForeColor = System.Drawing.Color.Black;



            options.Scheme = Typ;
            System.Drawing.Bitmap image = encoder.EncodeImage(Inhalt, options);



            // With text, the rotation is handed to the text helper together with the margin.
            // Without text, the bitmap is rotated here instead.
            if (HrText != "" )
            {
                
                DatamatrixNF.DatamatrixTextAddtion DmxAdd = new DatamatrixNF.DatamatrixTextAddtion();
                int format = 0;
                
                // Only the exact string "Right" gives format 0. "Left" and every other value,
                // including other casing, give format 1.
                if (TextPlacement == "Right")
                {
                    format = 0;
                }else
                {
                    format = 1;
                }
                
                image = DmxAdd.UpdateText(image,format,HrText,HrFontName,HrFontSize,Margin, Rotation);
            }
            else if (Rotation == 90 || Rotation == 180 || Rotation == 270)
            {
                // Dividing by 90 maps the angle onto RotateFlipType: 90 gives 1
                // (Rotate90FlipNone), 180 gives 2 and 270 gives 3, none of them flipping.
                image.RotateFlip((RotateFlipType)(Rotation / 90));
            }
            

            return image;
        }

        public string Get_DatamatrixAsBase64(DmtxScheme Typ, string Inhalt, int ModuleSize, int Margin, int Rotation, string TextPlacement, string HrText, string HrFontName, int HrFontSize)
        {
           System.Drawing.Image image = Get_Datamatrix(Typ, Inhalt, ModuleSize, Margin, Rotation, TextPlacement, HrText, HrFontName, HrFontSize);
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                byte[] imageBytes = ms.ToArray();
                string base64 = Convert.ToBase64String(imageBytes);
                ms.Dispose();
                image.Dispose();
                return base64;
            }
        }

        /// <summary>
        /// Gibt einen QRCode Barcode zurück
        /// </summary>
        /// <param name="Typ">Typ des QRCode
        /// Text, Url, WiFi, MeCard, VCard	
        /// </param>
        /// <param name="Inhalt">Inhalt für den QRCOde</param>
        /// <returns>Barcode Image </returns>
        public Image Get_QRCode(string Typ, string Inhalt)
        {
            // Typ selects the kind of QR payload, such as Text or Url, and is passed on unchanged
            // as a string.
            Barcoded.qr.qrcode barcode = new Barcoded.qr.qrcode(Typ, Inhalt);

            return barcode.RenderCode();
        }

        public string Get_QRCodeAsBase64(string Typ, string Inhalt)
        {
            System.Drawing.Image image = Get_QRCode(Typ, Inhalt);
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                byte[] imageBytes = ms.ToArray();
                string base64 = Convert.ToBase64String(imageBytes);
                ms.Dispose();
                image.Dispose();
                return base64;
            }
        }

        public System.Drawing.Image ScaleImg(System.Drawing.Image image, int maxWidth, int maxHeight)
        {
            // The smaller of the two ratios is used, so the result fits both limits and keeps its
            // aspect ratio. For example, 200x100 into 100x100 gives ratios 0.5 and 1, so the
            // result is 100x50. Ratios above 1 enlarge the image.
            var ratioX = (double)maxWidth / image.Width;
            var ratioY = (double)maxHeight / image.Height;
            var ratio = Math.Min(ratioX, ratioY);

            // The casts to int truncate, so a computed width of 66.7 becomes 66.
            var newWidth = (int)(image.Width * ratio);
            var newHeight = (int)(image.Height * ratio);

            // The new bitmap belongs to the caller, and the source image is left undisposed.
            var newImage = new Bitmap(newWidth, newHeight);

            using (var graphics = Graphics.FromImage(newImage))
                graphics.DrawImage(image, 0, 0, newWidth, newHeight);

            return newImage;
        }
    }
}
