// Part of the stand-ins for Barcoded and DataMatrix.net: draws a ZXing module matrix into a Bitmap.
using System.Drawing;
using ZXing.Common;

namespace Barcoded
{
    internal static class ModulBild
    {
        internal static Bitmap Zeichnen(BitMatrix matrix, int breite, int hoehe, int rand, Color vorne, Color hinten)
        {
            Bitmap bmp = new Bitmap(matrix.Width * breite + 2 * rand, matrix.Height * hoehe + 2 * rand);
            using (Graphics g = Graphics.FromImage(bmp))
            using (SolidBrush pinsel = new SolidBrush(vorne))
            {
                g.Clear(hinten);
                for (int y = 0; y < matrix.Height; y++)
                {
                    for (int x = 0; x < matrix.Width; x++)
                    {
                        if (matrix[x, y])
                        {
                            g.FillRectangle(pinsel, rand + x * breite, rand + y * hoehe, breite, hoehe);
                        }
                    }
                }
            }
            return bmp;
        }
    }
}
