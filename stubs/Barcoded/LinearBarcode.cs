// Stand-in for the Barcoded library (LinearBarcode, LinearEncoder, Symbology, ILinearValidator,
// LinearHelpers), which no registry serves: ZXing.Net encodes, the modules are drawn here.
using System.Drawing;
using System.Linq;
using ZXing;
using ZXing.OneD;

namespace Barcoded
{
    public enum Symbology
    {
        Code128
    }

    public interface ILinearValidator
    {
        string Parse(string text, Symbology symbology);
    }

    public static class LinearHelpers
    {
        public static string GetOnlyAscii(string text)
        {
            return new string(text.Where(c => c < 128).ToArray());
        }
    }

    public class LinearEncoder
    {
        public string HumanReadableValue { get; set; } = "";
        internal string Position = "Below";
        internal Font Font = new Font("Arial", 8);

        public void SetHumanReadablePosition(string position)
        {
            Position = position;
        }

        public void SetHumanReadableFont(string fontName, int size)
        {
            Font = new Font(fontName, size);
        }
    }

    public class LinearBarcode
    {
        private readonly string Value;
        private readonly Symbology Symbology;
        private Image Bild;

        public LinearBarcode(string value, Symbology symbology)
        {
            Value = value;
            Symbology = symbology;
        }

        public LinearEncoder Encoder { get; } = new LinearEncoder();

        // Einmal gezeichnet und behalten: Rotate dreht dieses Bild.
        public Image Image => Bild ??= Zeichnen();

        public void Rotate(Image image, int degrees)
        {
            image.RotateFlip((RotateFlipType)(degrees / 90 % 4));
        }

        private Image Zeichnen()
        {
            string inhalt = new Code128Validator().Parse(Value, Symbology);
            Bitmap balken = ModulBild.Zeichnen(new Code128Writer().encode(inhalt, BarcodeFormat.CODE_128, 0, 1), 2, 50, 0, Color.Black, Color.White);
            string text = Encoder.HumanReadableValue;
            if (string.IsNullOrEmpty(text))
            {
                return balken;
            }
            Size t;
            using (Graphics m = Graphics.FromImage(balken))
            {
                t = Size.Ceiling(m.MeasureString(text, Encoder.Font));
            }
            Bitmap bmp = new Bitmap(System.Math.Max(balken.Width, t.Width), balken.Height + t.Height);
            bool oben = Encoder.Position == "Above";
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.DrawImage(balken, (bmp.Width - balken.Width) / 2, oben ? t.Height : 0);
                g.DrawString(text, Encoder.Font, Brushes.Black, (bmp.Width - t.Width) / 2, oben ? 0 : balken.Height);
            }
            balken.Dispose();
            return bmp;
        }
    }
}
