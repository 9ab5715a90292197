// Stand-in for Syncfusion.DocIO (WordDocument, FormatType, ProtectionType), a paid library that no registry
// serves: opens, edits and saves real .docx/.docm/.dotx/.dotm files through DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Syncfusion.Licensing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.DocIO
{
    public enum FormatType
    {
        Automatic,
        Doc,
        Docx,
        Docm,
        Dotx,
        Dotm,
        Word2013
    }

    public enum ProtectionType
    {
        NoProtection,
        AllowOnlyFormFields
    }
}

namespace Syncfusion.DocIO.DLS
{
    public class WordDocument : IDisposable
    {
        internal WordprocessingDocument Paket;
        internal readonly List<WPicture> Bilder = new List<WPicture>();

        public WordDocument()
        {
        }

        public WordDocument(Stream stream, FormatType formatType)
        {
            Open(stream, formatType);
        }

        // Öffnet jede OOXML-Word-Datei; alles andere wirft, wie auch FormatType.Doc (das binäre Word-Format, das der Stand-in nicht liest).
        public void Open(Stream stream, FormatType formatType)
        {
            if (formatType == FormatType.Doc)
            {
                throw new NotSupportedException("Binary Word (.doc) is not supported.");
            }
            MemoryStream kopie = new MemoryStream();
            stream.CopyTo(kopie);
            Paket = WordprocessingDocument.Open(kopie, true);
            if (Paket.MainDocumentPart?.Document?.Body == null)
            {
                throw new ArgumentException("Not a Word document.");
            }
        }

        public FormatType ActualFormatType => Paket.DocumentType switch
        {
            WordprocessingDocumentType.Template => FormatType.Dotx,
            WordprocessingDocumentType.MacroEnabledDocument => FormatType.Docm,
            WordprocessingDocumentType.MacroEnabledTemplate => FormatType.Dotm,
            _ => FormatType.Docx
        };

        internal W.Body Body => Paket.MainDocumentPart.Document.Body;

        /// <summary>
        /// There is always exactly one section, wrapping the whole body. DocIO's Sections, by
        /// contrast, lists each section of the document.
        /// </summary>
        public WSection[] Sections => new[] { new WSection(this) };

        public BookmarkCollection Bookmarks => new BookmarkCollection(this);

        // Alle Fundstellen; null, wenn es keine gibt.
        public TextSelection[] FindAll(string given, bool caseSensitive, bool wholeWord)
        {
            string muster = wholeWord ? @"\b" + Regex.Escape(given) + @"\b" : Regex.Escape(given);
            Regex regex = new Regex(muster, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
            TextSelection[] treffer = Body.Descendants<W.Paragraph>()
                .SelectMany(p => regex.Matches(Entity.TextVon(p)).Select(m => new TextSelection(new WParagraph(p, this), m.Index, m.Value)))
                .ToArray();
            return treffer.Length > 0 ? treffer : null;
        }

        private W.Settings Einstellungen
        {
            get
            {
                MainDocumentPart haupt = Paket.MainDocumentPart;
                DocumentSettingsPart teil = haupt.DocumentSettingsPart ?? haupt.AddNewPart<DocumentSettingsPart>();
                return teil.Settings ??= new W.Settings();
            }
        }

        public ProtectionType ProtectionType =>
            Einstellungen.GetFirstChild<W.DocumentProtection>()?.Edit?.Value == W.DocumentProtectionValues.Forms
                ? ProtectionType.AllowOnlyFormFields : ProtectionType.NoProtection;

        // Schreibt den Schutz "forms" in die Einstellungen; NoProtection entfernt ihn. Das Kennwort wird nicht gespeichert.
        public void Protect(ProtectionType type, string password)
        {
            W.Settings einstellungen = Einstellungen;
            einstellungen.RemoveAllChildren<W.DocumentProtection>();
            if (type == ProtectionType.AllowOnlyFormFields)
            {
                einstellungen.AddChild(new W.DocumentProtection { Edit = W.DocumentProtectionValues.Forms, Enforcement = true });
            }
        }

        // Die Kennung einer Textmarke: die einer vorhandenen gleichen Namens, sonst die nächste freie.
        internal string BookmarkId(string name)
        {
            IEnumerable<W.BookmarkStart> starts = Body.Descendants<W.BookmarkStart>();
            return starts.FirstOrDefault(b => b.Name?.Value == name)?.Id?.Value
                ?? (starts.Select(b => int.Parse(b.Id.Value)).DefaultIfEmpty(0).Max() + 1).ToString();
        }

        // Speichert eine echte Word-Datei der Art formatType, zuoberst mit dem Hinweis, dass sie ohne Lizenz entstand.
        public void Save(Stream stream, FormatType formatType)
        {
            foreach (WPicture bild in Bilder)
            {
                bild.Einbetten();
            }
            Bilder.Clear();
            using (WordprocessingDocument kopie = Paket.Clone(stream, true))
            {
                kopie.ChangeDocumentType(formatType switch
                {
                    FormatType.Docm => WordprocessingDocumentType.MacroEnabledDocument,
                    FormatType.Dotx => WordprocessingDocumentType.Template,
                    FormatType.Dotm => WordprocessingDocumentType.MacroEnabledTemplate,
                    _ => WordprocessingDocumentType.Document
                });
                kopie.MainDocumentPart.Document.Body.PrependChild(new W.Paragraph(Entity.Lauf(SyncfusionLicenseProvider.Hinweis)));
            }
        }

        public void Close()
        {
            Paket?.Dispose();
            Paket = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
