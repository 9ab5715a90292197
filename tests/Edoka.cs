/*
 * Helpers that play the caller's side for the tests. Sql opens a fresh Npgsql connection for each
 * statement; Vorlage and Gespeichert build on it to insert rows and return their keys. Dokument
 * stores the Word test template and creates a document through DocGen.GenDoc. Word, Absaetze and
 * PdfText decode the Base64 results for assertions.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Model;
using Npgsql;

namespace Tests
{
    // Die Seite des Aufrufers: Vorlagen in die EDOKA-Datenbank stellen, Dokumente anlegen, Ergebnisse lesen.
    internal static class Edoka
    {
        /// <summary>
        /// The environment variable EDOKA_CONNECTION wins; without it, a local default connection
        /// is used.
        /// </summary>
        internal static readonly string Verbindung = Environment.GetEnvironmentVariable("EDOKA_CONNECTION")
            ?? "Host=localhost;Username=edoka;Password=edoka;Database=edoka";

        /// <summary>
        /// Values bind by position to $1, $2 and so on, in the order given. The result is the first
        /// column of the first row, for example the key from a RETURNING clause.
        /// </summary>
        internal static object Sql(string sql, params object[] werte)
        {
            using NpgsqlConnection conn = new NpgsqlConnection(Verbindung);
            conn.Open();
            using NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.AddRange(werte.Select(w => new NpgsqlParameter { Value = w }).ToArray());
            return cmd.ExecuteScalar();
        }

        /// <summary>
        /// Each call inserts a new template row and returns its nr. The file is stored as Base64
        /// text.
        /// </summary>
        internal static int Vorlage(byte[] inhalt, string dateityp, string extension) =>
            (int)Sql("insert into vorlage (inhalt, dateityp, extension) values ($1, $2, $3) returning nr", Convert.ToBase64String(inhalt), dateityp, extension);

        // Ein in EDOKA gespeichertes Dokument aus der Testdatei, mit dem Dokumenttyp doktype ("" = keiner).
        internal static string Gespeichert(string datei, string doktype)
        {
            // The path is relative, so tests must run with the directory holding Daten as the
            // working directory.
            byte[] inhalt = File.ReadAllBytes("Daten/" + datei);
            // The same bytes are stored twice, as a new template and as the document's content.
            // The extension is taken from the file name without its dot, for example "docx".
            return (string)Sql("insert into dokument (vorlage_nr, inhalt, doktype, extension) values ($1, $2, $3, $4) returning dokumentid",
                Vorlage(inhalt, "DOCX", "docx"), Convert.ToBase64String(inhalt), doktype, Path.GetExtension(datei).TrimStart('.'));
        }

        // Legt mit DocGen.GenDoc ein Dokument der Word-Testvorlage an.
        internal static string Dokument(params clsDocValue[] werte)
        {
            // Each call stores a fresh copy of Vorlage.docx, so every document gets its own
            // template row.
            clsDocData daten = new clsDocData { UseEDOKA_Values = "TRUE", VorlageNr = Vorlage(File.ReadAllBytes("Daten/Vorlage.docx"), "DOCX", "docx") };
            daten.DocValues.AddRange(werte);
            // Every document made here carries these two macros, whatever values are passed.
            daten.DocMacros.Add(new clsDocMacro { Name = "DOKUMENTSCHUETZEN" });
            daten.DocMacros.Add(new clsDocMacro { Name = "Textmarke", BookMark = "Anfang" });
            return new DOCGEN.DocGen(Verbindung).GenDoc(daten);
        }

        /// <summary>
        /// Opens read-only from memory; the caller must dispose the returned document.
        /// </summary>
        internal static WordprocessingDocument Word(string base64) => WordprocessingDocument.Open(new MemoryStream(Convert.FromBase64String(base64)), false);

        /// <summary>
        /// Only paragraphs directly under the body are returned, not those in tables, headers or
        /// footers. Their text includes field instruction text.
        /// </summary>
        internal static string[] Absaetze(WordprocessingDocument word) =>
            word.MainDocumentPart.Document.Body.Elements<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Select(p => p.InnerText).ToArray();

        internal static string PdfText(string base64)
        {
            // Words with the same bottom edge, rounded to a whole unit, form one line. The lines
            // are joined with newlines, page by page in page order.
            using var pdf = UglyToad.PdfPig.PdfDocument.Open(Convert.FromBase64String(base64));
            return string.Join("\n", pdf.GetPages().SelectMany(s => s.GetWords().GroupBy(w => Math.Round(w.BoundingBox.Bottom)).Select(z => string.Join(" ", z.Select(w => w.Text)))));
        }
    }
}
