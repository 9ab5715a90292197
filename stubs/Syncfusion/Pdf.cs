// Stand-in for Syncfusion.Pdf, Syncfusion.Pdf.Parsing, Syncfusion.DocToPDFConverter and Syncfusion.Licensing,
// paid libraries that no registry serves: real PDF files through PdfSharpCore. Laying out Word pages is a
// renderer's work, which is not rebuilt: the converter writes the paragraph texts in order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf.IO;
using Syncfusion.DocIO.DLS;
using Syncfusion.Licensing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        internal const string Hinweis = "Created without a Syncfusion licence (stand-in).";

        // Der Stand-in hat keinen Schlüssel und nimmt keinen an: jede Datei, die er speichert, trägt den Hinweis.
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}

namespace Syncfusion.Pdf
{
    public class PdfDocument : IDisposable
    {
        private readonly PdfSharpCore.Pdf.PdfDocument Pdf = new PdfSharpCore.Pdf.PdfDocument();

        // Schreibt die Absätze, zuoberst den Lizenzhinweis, umbrochen auf so viele Seiten, wie sie brauchen.
        internal PdfDocument(IEnumerable<string> absaetze)
        {
            XFont schrift = new XFont("DejaVu Sans", 10);
            XGraphics g = XGraphics.FromPdfPage(Pdf.AddPage());
            double y = 40;
            void Zeile(string text)
            {
                if (y > 780)
                {
                    g.Dispose();
                    g = XGraphics.FromPdfPage(Pdf.AddPage());
                    y = 40;
                }
                g.DrawString(text, schrift, XBrushes.Black, 40, y, XStringFormats.TopLeft);
                y += 14;
            }
            foreach (string absatz in absaetze.Prepend(SyncfusionLicenseProvider.Hinweis))
            {
                string zeile = "";
                foreach (string wort in absatz.Split(' '))
                {
                    if (zeile != "" && g.MeasureString(zeile + " " + wort, schrift).Width > 515)
                    {
                        Zeile(zeile);
                        zeile = wort;
                    }
                    else
                    {
                        zeile = zeile == "" ? wort : zeile + " " + wort;
                    }
                }
                Zeile(zeile);
            }
            g.Dispose();
        }

        public void Save(Stream stream) => Pdf.Save(stream, false);

        public void Dispose() => Pdf.Dispose();
    }
}

namespace Syncfusion.Pdf.Parsing
{
    public class PdfLoadedDocument
    {
        internal readonly PdfSharpCore.Pdf.PdfDocument Pdf;

        // Öffnet ein echtes PDF; alles andere wirft.
        public PdfLoadedDocument(byte[] file)
        {
            Pdf = PdfReader.Open(new MemoryStream(file), PdfDocumentOpenMode.Import);
        }
    }
}

namespace Syncfusion.DocToPDFConverter
{
    public class DocToPDFConverterSettings
    {
        public bool EmbedFonts { get; set; }
    }

    public class DocToPDFConverter : IDisposable
    {
        public DocToPDFConverterSettings Settings { get; } = new DocToPDFConverterSettings();

        // Die Texte der Absätze der Reihe nach, Tabellenzellen eingeschlossen.
        public Pdf.PdfDocument ConvertToPDF(WordDocument document) =>
            new Pdf.PdfDocument(document.Body.Descendants<W.Paragraph>().Select(p => Entity.TextVon(p)));

        public void Dispose()
        {
        }
    }
}
