/*
 * Tests clsGetDoc and DocGen against stored sample documents. They cover type detection by path
 * and by base64 content, GetDoc filling in a missing type, and PDF output for Word and Excel, with
 * PDF passed through unchanged. Barcode output is checked by decoding it back, and the last test
 * checks a bookmark edit made with SynFWord.
 */
using System;
using System.IO;
using DOCGEN;
using DOCGEN.Klassen;
using Model;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;

namespace Tests
{
    public class clsGetDocTests
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own clsGetDoc.
        /// </summary>
        private readonly clsGetDoc getdoc = new clsGetDoc(Edoka.Verbindung);

        [Fact]
        public void Dateityp_von_Word_Excel_PDF_und_anderem()
        {
            string[] dateien = { "Daten/Vorlage.docx", "Daten/Tabelle.xlsx", "Daten/Auszug.pdf", "muster1.png" };
            Assert.Equal(new[] { "Word", "Excel", "PDF", "" }, Array.ConvertAll(dateien, getdoc.test_filetype));
            // Content detection gives one-letter codes, and the PNG matches neither way, giving an
            // empty string.
            Assert.Equal(new[] { "W", "X", "P", "" }, Array.ConvertAll(dateien, d => getdoc.Get_FileType(getdoc.ConvertFileToBase64(d))));
        }

        [Fact]
        public void GetDoc_erkennt_fehlenden_Typ()
        {
            // Stored with an empty type, the xlsx comes back as X with extension xlsx, while a
            // stored D is kept.
            clsdok dok = getdoc.GetDoc(Edoka.Gespeichert("Tabelle.xlsx", ""));
            Assert.Equal(("X", "xlsx"), (dok.doktype, dok.extension));
            Assert.Equal(getdoc.ConvertFileToBase64("Daten/Tabelle.xlsx"), dok.dokument);
            Assert.Equal("D", getdoc.GetDoc(Edoka.Gespeichert("Vorlage.docx", "D")).doktype);
        }

        [Fact]
        public void GetDocAsPDF_wandelt_Word_und_Excel_und_laesst_PDF()
        {
            Assert.Contains("Beispiel Regionalbank", Edoka.PdfText(getdoc.GetDocAsPDF(Edoka.Gespeichert("Vorlage.docx", "")).dokument));
            Assert.Contains("Konten\nKonto Saldo\nPrivatkonto 1250.5", Edoka.PdfText(getdoc.GetDocAsPDF(Edoka.Gespeichert("Tabelle.xlsx", "X")).dokument));
            // A PDF is returned as its unchanged base64 file content.
            Assert.Equal(getdoc.ConvertFileToBase64("Daten/Auszug.pdf"), getdoc.GetDocAsPDF(Edoka.Gespeichert("Auszug.pdf", "")).dokument);
        }

        [Fact]
        public void Convert_Word_To_PDF_schreibt_Absaetze_der_Reihe_nach()
        {
            string text = Edoka.PdfText(getdoc.Convert_Word_To_PDF(getdoc.ConvertFileToBase64("Daten/Vorlage.docx")));
            Assert.Matches("Kunde:\nBetreff:\nPLATZHALTER\n(.|\n)*Zelle A\nZelle B\nFreundliche Grüsse", text);
            // Excel content must make the Word converter throw.
            Assert.ThrowsAny<Exception>(() => getdoc.Convert_Word_To_PDF(getdoc.ConvertFileToBase64("Daten/Tabelle.xlsx")));
        }

        [Fact]
        public void DocGen_generate_pdf_und_Barcodetest()
        {
            string id = Edoka.Gespeichert("Vorlage.docx", "D");
            DocGen docgen = new DocGen(Edoka.Verbindung);
            Assert.Contains("Freundliche Grüsse", Edoka.PdfText(docgen.generate_pdf(id)));
            // The barcode holds the 13 id characters starting at index 9.
            Assert.Equal(id.Substring(9, 13), Lesen.DekodierenPng(docgen.Barcodetest(id)));
        }

        [Fact]
        public void ReplaceBookmarkText_ersetzt_nur_in_der_Textmarke()
        {
            using WordDocument dokument = new WordDocument(File.OpenRead("Daten/Vorlage.docx"), FormatType.Docx);
            SynFWord.ReplaceBookmarkText(dokument, "Zins", "alt", "neu");
            // A missing bookmark must not throw.
            SynFWord.ReplaceBookmarkText(dokument, "Fehlt", "alt", "neu");
            MemoryStream gespeichert = new MemoryStream();
            dokument.Save(gespeichert, FormatType.Docx);
            // The document is saved and reread so that only text inside Zins is shown to change.
            Assert.Contains("Zins alt Zins neu Zins alt", Edoka.Absaetze(Edoka.Word(Convert.ToBase64String(gespeichert.ToArray()))));
        }
    }
}
