// Stand-in for DataMatrix.net (DmtxImageEncoder, DmtxImageEncoderOptions, DmtxScheme), which no registry
// serves: ZXing.Net encodes the Data Matrix, the modules are drawn here.
using System.Collections.Generic;
using System.Drawing;
using ZXing;
using ZXing.Datamatrix;
using ZXing.Datamatrix.Encoder;

namespace DataMatrix.net
{
    public enum DmtxScheme
    {
        DmtxSchemeAutoFast,
        DmtxSchemeAutoBest,
        DmtxSchemeAscii,
        DmtxSchemeC40,
        DmtxSchemeText,
        DmtxSchemeX12,
        DmtxSchemeEdifact,
        DmtxSchemeBase256,
        DmtxSchemeAnsiX12
    }

    public class DmtxImageEncoderOptions
    {
        public int ModuleSize { get; set; } = 5;
        public int MarginSize { get; set; } = 10;
        public Color BackColor { get; set; } = Color.White;
        public Color ForeColor { get; set; } = Color.Black;
        public DmtxScheme Scheme { get; set; } = DmtxScheme.DmtxSchemeAscii;
    }

    public class DmtxImageEncoder
    {
        private static readonly Dictionary<DmtxScheme, int> Encodations = new Dictionary<DmtxScheme, int>
        {
            { DmtxScheme.DmtxSchemeAscii, Encodation.ASCII },
            { DmtxScheme.DmtxSchemeC40, Encodation.C40 },
            { DmtxScheme.DmtxSchemeText, Encodation.TEXT },
            { DmtxScheme.DmtxSchemeX12, Encodation.X12 },
            { DmtxScheme.DmtxSchemeAnsiX12, Encodation.X12 },
            { DmtxScheme.DmtxSchemeEdifact, Encodation.EDIFACT },
            { DmtxScheme.DmtxSchemeBase256, Encodation.BASE256 }
        };

        public Bitmap EncodeImage(string val, DmtxImageEncoderOptions options)
        {
            Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>
            {
                { EncodeHintType.DATA_MATRIX_SHAPE, SymbolShapeHint.FORCE_SQUARE }
            };
            if (Encodations.TryGetValue(options.Scheme, out int encodation))
            {
                hints[EncodeHintType.DATA_MATRIX_DEFAULT_ENCODATION] = encodation;
            }
            return Barcoded.ModulBild.Zeichnen(new DataMatrixWriter().encode(val, BarcodeFormat.DATA_MATRIX, 0, 0, hints),
                options.ModuleSize, options.ModuleSize, options.MarginSize, options.ForeColor, options.BackColor);
        }
    }
}
