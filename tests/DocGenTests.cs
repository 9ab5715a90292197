/*
 * End-to-end tests against the EDOKA database named by Edoka.Verbindung. Each test stores a
 * template, creates a document with DocGen.GenDoc, and generates it with DocGenerator_from_EDOKA.
 * It then opens the Base64 result as Word with OpenXml or reads it as PDF text with Edoka.PdfText.
 * The tests need a reachable database and the files under Daten in the working directory.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using DOCGEN;
using DOCGEN.Generator;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Model;

namespace Tests
{
    public class DocGenTests
    {
        /// <summary>
        /// Covers each kind of value once: a single bookmark, a range between two bookmarks, and a
        /// form field with no bookmark at all.
        /// </summary>
        private static readonly clsDocValue[] Werte =
        {
            new clsDocValue { TMBeginn = "Kunde", Value = "Muster AG" },
            new clsDocValue { TMBeginn = "BetreffAnfang", TMEnd = "BetreffEnde", Value = "Kontoeröffnung" },
            new clsDocValue { FieldName = "Betrag", Value = "1000 CHF" }
        };

        /// <summary>
        /// The id goes in twice, as the argument and as daten.Dokumentid; daten is passed by ref,
        /// so the generator may change the caller's object.
        /// </summary>
        private static clsdok Generieren(string id, clsDocData daten)
        {
            daten.Dokumentid = id;
            return new DocGenerator_from_EDOKA(Edoka.Verbindung).Generate_Doc_EDOKA(id, ref daten);
        }

        [Fact]
        public void GenDoc_legt_Dokument_mit_Werten_und_Makros_an()
        {
            // Edoka.Dokument always adds the two macros, DOKUMENTSCHUETZEN and Textmarke/Anfang,
            // that the read-back below expects.
            string id = Edoka.Dokument(Werte);
            // The id is 22 characters, and positions 9 to 21 hold 13 digits. The barcode test
            // below expects exactly that part in the footer code.
            Assert.Equal(22, id.Length);
            Assert.Matches("^[0-9]{13}$", id.Substring(9, 13));
            clsDocData gelesen = new clsDocData();
            new DocGenerator_from_EDOKA(Edoka.Verbindung).generate_docdata(id, ref gelesen);
            // Values must come back in the order they were stored, with empty TMEnd and FieldName
            // read back as they were written.
            Assert.Equal(Werte.Select(w => (w.TMBeginn, w.TMEnd, w.FieldName, w.Value)), gelesen.DocValues.Select(w => (w.TMBeginn, w.TMEnd, w.FieldName, w.Value)));
            // The macro stored without a bookmark reads back with BookMark "" rather than null.
            Assert.Equal(new[] { ("DOKUMENTSCHUETZEN", ""), ("Textmarke", "Anfang") }, gelesen.DocMacros.Select(m => (m.Name, m.BookMark)));

            // With UseEDOKA_Values "false" no document is created, and the id is the empty string.
            Assert.Equal("", new DocGen(Edoka.Verbindung).GenDoc(new clsDocData { UseEDOKA_Values = "false" }));
        }

        [Fact]
        public void Word_Vorlage_mit_Werten_Makros_und_Barcode()
        {
            string id = Edoka.Dokument(Werte);
            clsdok dok = Generieren(id, new clsDocData { Barcode = true });
            Assert.Equal(("D", "docx"), (dok.doktype, dok.extension));
            using WordprocessingDocument word = Edoka.Word(dok.dokument);
            string[] absaetze = Edoka.Absaetze(word);
            Assert.Contains("Kunde: Muster AG", absaetze);
            Assert.Contains("Betreff:Kontoeröffnung", absaetze);
            // The check is on whole paragraphs, so it only proves that no paragraph consists of
            // exactly "PLATZHALTER".
            Assert.DoesNotContain("PLATZHALTER", absaetze);
            // InnerText includes the field instruction text, which is why " FORMTEXT " sits
            // between the label and the inserted value.
            Assert.Contains("Betrag:  FORMTEXT 1000 CHF", absaetze);

            // Expects the DOKUMENTSCHUETZEN macro to show up as forms-only protection in the
            // document settings.
            Assert.Equal(DocumentProtectionValues.Forms, word.MainDocumentPart.DocumentSettingsPart.Settings.GetFirstChild<DocumentProtection>().Edit.Value);
            // Single fails if the bookmark Anfang is missing or appears twice. Its end must pair
            // with its start by id, and it must sit in the paragraph that starts with "Kunde".
            BookmarkStart anfang = word.MainDocumentPart.Document.Descendants<BookmarkStart>().Single(b => b.Name == "Anfang");
            Assert.Single(word.MainDocumentPart.Document.Descendants<BookmarkEnd>(), e => e.Id.Value == anfang.Id.Value);
            Assert.StartsWith("Kunde", anfang.Parent.InnerText);

            // Both footers must carry exactly one image each, and each image must decode to the
            // 13-digit part of the id.
            Assert.Equal(2, word.MainDocumentPart.FooterParts.Count());
            foreach (FooterPart fuss in word.MainDocumentPart.FooterParts)
            {
                using Stream bild = fuss.ImageParts.Single().GetStream();
                Assert.Equal(id.Substring(9, 13), Lesen.Dekodieren(Image.FromStream(bild)));
            }
        }

        [Fact]
        public void Faksimile_setzt_Bild_und_Namen_und_entfernt_Leerzeilen()
        {
            // The signature image is copied to a fixed folder on drive x:. File.Copy throws if
            // that folder does not exist.
            File.Copy("muster1.png", @"x:\docdemo\unterschriften\muster1.png", true);
            string id = Edoka.Dokument(
                new clsDocValue { TMBeginn = "TGEDKVornameNameLinksB99", Value = "Hans Muster" },
                new clsDocValue { TMBeginn = "TGEDKVornameNameRechtsB99", Value = "Eva Beispiel" });
            clsdok dok = Generieren(id, new clsDocData { As_Faksimile = "True" });
            using WordprocessingDocument word = Edoka.Word(dok.dokument);
            string[] absaetze = Edoka.Absaetze(word);
            // The lines around the bank name must follow each other directly, so no empty
            // paragraph may remain between them. The names are expected on one line.
            int bank = Array.IndexOf(absaetze, "Beispiel Regionalbank");
            Assert.Equal("Freundliche Grüsse", absaetze[bank - 1]);
            Assert.Equal("Hans Muster Eva Beispiel", absaetze[bank + 1]);
            Assert.Equal("Beilagen", absaetze[bank + 2]);
            // Two drawings and two image parts are expected, for the two name bookmarks filled
            // above.
            Assert.Equal(2, word.MainDocumentPart.Document.Descendants<Drawing>().Count());
            Assert.Equal(2, word.MainDocumentPart.ImageParts.Count());

            using MemoryStream ohneBank = new MemoryStream();
            using (WordprocessingDocument neu = WordprocessingDocument.Create(ohneBank, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                neu.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text("Andere Bank")))));
            }
            string ohne = new DOCGEN.Klassen.SynFWord().Generate_Word(Convert.ToBase64String(ohneBank.ToArray()), new clsDocData { As_Faksimile = "True" });
            Assert.Contains("Andere Bank", Edoka.Absaetze(Edoka.Word(ohne)));
        }

        [Fact]
        public void Result_as_PDF_gibt_PDF()
        {
            // With Result_as_PDF "True" the generator returns PDF bytes directly, which PdfText
            // must be able to open.
            clsdok dok = Generieren(Edoka.Dokument(Werte), new clsDocData { Result_as_PDF = "True" });
            Assert.Contains("Kunde: Muster AG", Edoka.PdfText(dok.dokument));
        }

        [Fact]
        public void DocToPDF_wandelt_das_erzeugte_Dokument()
        {
            clsdok dok = Generieren(Edoka.Dokument(Werte), new clsDocData());
            // DocToPDF replaces dok.dokument by ref. "Zelle A" is expected as well, so text in
            // table cells must reach the PDF.
            new DocGenerator_from_EDOKA(Edoka.Verbindung).DocToPDF(ref dok);
            string text = Edoka.PdfText(dok.dokument);
            Assert.Contains("Betreff:Kontoeröffnung", text);
            Assert.Contains("Zelle A", text);
        }

        /// <summary>
        /// Both templates have extension "pdf". Only the type decides the outcome: "PDF" returns
        /// the stored bytes unchanged as Base64, while the unknown "TXT" gives an empty document.
        /// </summary>
        [Fact]
        public void PDF_Vorlage_kommt_zurueck_unbekannter_Typ_leer()
        {
            byte[] pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 Vorlage");
            foreach ((string typ, string erwartet) in new[] { ("PDF", Convert.ToBase64String(pdf)), ("TXT", "") })
            {
                clsDocData daten = new clsDocData { UseEDOKA_Values = "TRUE", VorlageNr = Edoka.Vorlage(pdf, typ, "pdf") };
                string id = new DocGen(Edoka.Verbindung).GenDoc(daten);
                Assert.Equal(erwartet, Generieren(id, new clsDocData()).dokument);
            }
        }
    }
}
