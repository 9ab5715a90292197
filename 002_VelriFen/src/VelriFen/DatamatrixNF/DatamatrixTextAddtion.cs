/*
 * Places a caption beside a barcode bitmap on a new canvas as tall as the barcode, then optionally
 * rotates the result. UpdateText measures the text on a scratch bitmap, sizes the canvas width
 * from that measure and the barcode width, draws background, barcode and text by format code, and
 * applies the rotation last; the input bitmap is only drawn from.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System;

namespace DatamatrixNF
{
    public class DatamatrixTextAddtion
    {
        /// <summary>
        /// Colors of the caption and background brushes.
        /// </summary>
        private Color FontColor = Color.Black;
        private Color BackColor = Color.White;
        private string Fontname = "Arial";
        private int FontSize = 12;
        private int Height = 0;
        private int Width = 0;


        public Bitmap UpdateText(Bitmap img, int format, string text, string fontname, int fontsize, int margin, int rotation)
        {
            int h = 0;
            int w = 0;

            Font ft = new Font(fontname, fontsize);

            // Exists only to get a Graphics for measuring the text.
            Bitmap bmp = new Bitmap(400, 400);
            Bitmap barcode = img;

            Graphics gs = Graphics.FromImage(bmp);
            SizeF size = gs.MeasureString(text, ft);
            // Width: a barcode under 70 px adds text width plus a 10 px gap, else the width is
            // three barcode widths; e.g. a 50 px barcode with 80 px text gives 140, a 100 px
            // barcode gives 300.
            switch (format)
            {
                case 0:
                case 2:
                    if (barcode.Width < 70)
                        w = Convert.ToInt32(size.Width) + 10 + barcode.Width;
                    else
                        w = barcode.Width * 3;
                    break;
                case (1):
                case (3):
                    if (barcode.Width < 70)
                        w = Convert.ToInt32(size.Width) + 10 + barcode.Width;
                    else
                        w = barcode.Width * 3;
                    break;
                case (22):
                    if (barcode.Height < 70)
                        h = Convert.ToInt32(size.Height) + 10 + barcode.Height;
                    else
                        h = barcode.Height * 3;
                    break;
                case (33):
                    if (barcode.Height < 70)
                        h = Convert.ToInt32(size.Height) + 10 + barcode.Height;
                    else
                        h = barcode.Height * 3;
                    break;
            }
            // Canvas height is reset to the barcode height whatever the format, so the text must
            // fit that band.
            h = barcode.Height;
            Bitmap tempImage = new Bitmap(w, h);
            Graphics g = Graphics.FromImage(tempImage);
            SolidBrush textBrush = new SolidBrush(FontColor);
            SolidBrush backBrush = new SolidBrush(BackColor);

            switch (format)
            {
                case (0):
                    g.FillRectangle(backBrush, 0, 0, w, h);
                    g.DrawImage(barcode, new Point(0, 0));
                    // Text goes 10 px right of the barcode, its top at barcode height minus text
                    // height minus margin: 50, 18 and 2 give (60, 30).
                    w = barcode.Width + 10;
                    h = (barcode.Height - (int)size.Height) - margin;
                    Point mtpt = new Point(w, h);
                    g.DrawString(text, ft, textBrush, mtpt);
                    break;
                case (1):
                    g.FillRectangle(backBrush, 0, 0, w, h);
                    g.DrawImage(barcode, new Point(w - barcode.Width - margin, 0));
                    // Text x is the smaller of margin+20 and the room left beside barcode and
                    // text; w 140, barcode 50, text 80, margin 2 gives min(22, 0) = 0.
                    w = Math.Min(margin + 20, w - barcode.Width - Convert.ToInt32(size.Width) - 10);
                    h = (barcode.Height - (int)size.Height) - margin;
                    Point mbpt = new Point(w, h);
                    g.DrawString(text, ft, textBrush, mbpt);
                    break;
                case (2):
                    g.FillRectangle(backBrush, 0, 0, w, h);
                    PointF mtp = new PointF(barcode.Width + 10, h - size.Height);
                    g.DrawString(text, ft, textBrush, mtp);
                    // Drawn after the text, so the barcode covers any overlap; the canvas is then
                    // turned a quarter clockwise.
                    g.DrawImage(barcode, new Point(0, 0));
                    tempImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
                case (3):
                    StringFormat format1 = new StringFormat();
                    // Far alignment makes the point the text's right edge, so it ends 10 px left
                    // of the barcode.
                    format1.Alignment = StringAlignment.Far;
                    format1.LineAlignment = StringAlignment.Near;
                    g.FillRectangle(backBrush, 0, 0, w, h);
                    PointF mbp = new PointF(w - barcode.Width - 10, h - size.Height);
                    g.DrawString(text, ft, textBrush, mbp, format1);
                    g.DrawImage(barcode, new Point((w - barcode.Width), 0));
                    tempImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
            }
            // Only 90, 180 and 270 rotate; for formats 2 and 3 this stacks on the quarter turn
            // already applied.
            switch (rotation)
            {
                case 90:
                    tempImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
                case 180:
                    tempImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    break;
                case 270:
                    tempImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
            }

            return tempImage;
        }

    }
}
