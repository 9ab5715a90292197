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
            LinearBarcode Iamge_ = new LinearBarcode(Inhalt, Typ);

            if (HrText != "")
            {
                Iamge_.Encoder.HumanReadableValue = HrText;
                Iamge_.Encoder.SetHumanReadablePosition(HrPosition);
                Iamge_.Encoder.SetHumanReadableFont(HrFont, HrSize); 
            }

            switch (Rotation)
            {
                case 0:
                   
                    break;
                case 90:
                    Iamge_.Rotate(Iamge_.Image, Rotation);
                    
                    break;
                case 180:
                    Iamge_.Rotate(Iamge_.Image, Rotation);
                    
                    break;
                case 270:
                    Iamge_.Rotate(Iamge_.Image, Rotation);
                    
                    break;
            }
            return Iamge_.Image;
            
        }

        public string Get_LinerBarcodeAsBase64(Symbology Typ, string Inhalt, string HrText, string HrPosition, string HrFont, int HrSize, int Rotation)
        {
            System.Drawing.Image Iamge_ = Get_LinerBarcode(Typ, Inhalt, HrText, HrPosition, HrFont, HrSize, Rotation);
            
            
            using (MemoryStream ms = new MemoryStream())
            {
                Iamge_.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                byte[] imageBytes = ms.ToArray();
                string base64 = Convert.ToBase64String(imageBytes);
                ms.Dispose();
                Iamge_.Dispose();
                return base64;
            }
        }
        

        /// <summary>
        /// Gibt einen Datamatrix Barcode zurück
        /// </summary>
        /// <param name="Typ">  DmtxSchemeAscii | DmtxSchemeC40 | DmtxSchemeText | DmtxSchemeX12 | DmtxSchemeEdifact | DmtxSchemeBase256 | DmtxSchemeAnsiX12 | DmtxSchemeAutoBest | DmtxSchemeAutoFast</param>
        /// <param name="InHalt">Inhalt zur Codierung</param>
        /// <param name="ModuleSize">Modulgrösse in Pixel</param>
        /// <param name="Marigin">Leeraum</param>
        /// <param name="Rotation">Drehung</param>
        /// <param name="TextPlacement">Textposition Left Right</param>
        /// <param name="HrText">Anzeigetext</param>
        /// <param name="HrFontName">Schriftname</param>
        /// <param name="HrFontSize">Schriftgrössee</param>
        /// <returns>Barcode Image </returns>
        public Image Get_Datamatrix(DmtxScheme Typ, string InHalt,int ModuleSize,int Marigin,int Rotation,string TextPlacement,string HrText ,string HrFontName,int HrFontSize)
        {
            DmtxImageEncoder encoder = new DmtxImageEncoder();
            DmtxImageEncoderOptions options = new DmtxImageEncoderOptions();
            options.ModuleSize = ModuleSize;
            options.MarginSize = Marigin;
            options.BackColor = System.Drawing.Color.White;
            options.ForeColor = System.Drawing.Color.Black;



            options.Scheme = Typ;
            System.Drawing.Bitmap Iamge_ = encoder.EncodeImage(InHalt, options);



            if (HrText != "" )
            {
                
                DatamatrixNF.DatamatrixTextAddtion DmxAdd = new DatamatrixNF.DatamatrixTextAddtion();
                int iFA = 0;
                
                if (TextPlacement == "Right")
                {
                    iFA = 0;
                }else
                {
                    iFA = 1;
                }
                
                Iamge_ = DmxAdd.UpdateText(Iamge_,iFA,HrText,HrFontName,HrFontSize,Marigin, Rotation);
            }
            else if (Rotation == 90 || Rotation == 180 || Rotation == 270)
            {
                Iamge_.RotateFlip((RotateFlipType)(Rotation / 90));
            }
            

            return Iamge_;
        }

        public string Get_DatamatrixAsBase64(DmtxScheme Typ, string InHalt, int ModuleSize, int Marigin, int Rotation, string TextPlacement, string HrText, string HrFontName, int HrFontSize)
        {
           System.Drawing.Image Iamge_ = Get_Datamatrix(Typ, InHalt, ModuleSize, Marigin, Rotation, TextPlacement, HrText, HrFontName, HrFontSize);
            using (MemoryStream ms = new MemoryStream())
            {
                Iamge_.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                byte[] imageBytes = ms.ToArray();
                string base64 = Convert.ToBase64String(imageBytes);
                ms.Dispose();
                Iamge_.Dispose();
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
            Barcoded.qr.qrcode Iamge_ = new Barcoded.qr.qrcode(Typ, Inhalt);

            return Iamge_.RenderCode();
        }

        public string Get_QRCodeAsBase64(string Typ, string Inhalt)
        {
            System.Drawing.Image Iamge_ = Get_QRCode(Typ, Inhalt);
            using (MemoryStream ms = new MemoryStream())
            {
                Iamge_.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                byte[] imageBytes = ms.ToArray();
                string base64 = Convert.ToBase64String(imageBytes);
                ms.Dispose();
                Iamge_.Dispose();
                return base64;
            }
        }

        public System.Drawing.Image ScaleImg(System.Drawing.Image image, int maxWidth, int maxHeight)
        {
            var ratioX = (double)maxWidth / image.Width;
            var ratioY = (double)maxHeight / image.Height;
            var ratio = Math.Min(ratioX, ratioY);

            var newWidth = (int)(image.Width * ratio);
            var newHeight = (int)(image.Height * ratio);

            var newImage = new Bitmap(newWidth, newHeight);

            using (var graphics = Graphics.FromImage(newImage))
                graphics.DrawImage(image, 0, 0, newWidth, newHeight);

            return newImage;
        }
    }
}
