// Stand-in for the entity tree of Syncfusion.DocIO.DLS (sections, text bodies, paragraphs, tables, text ranges,
// form fields, pictures): thin wrappers around the DocumentFormat.OpenXml elements of a WordDocument.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.DocIO.DLS
{
    public enum EntityType
    {
        Undefined,
        Paragraph,
        Table,
        BlockContentControl
    }

    public enum BreakType
    {
        LineBreak
    }

    public enum HorizontalOrigin
    {
        Page
    }

    public enum VerticalOrigin
    {
        Margin
    }

    public enum TextWrappingStyle
    {
        Inline,
        Square
    }

    public class Entity
    {
        internal readonly OpenXmlElement Element;
        internal readonly WordDocument Document;

        internal Entity(OpenXmlElement element, WordDocument document)
        {
            Element = element;
            Document = document;
        }

        /// <summary>
        /// Each access wraps the parent in a new object, so two entities for the same element are
        /// not reference-equal. This is unlike Syncfusion, whose entities are persistent objects.
        /// </summary>
        public virtual Entity Owner => Element.Parent == null ? null : Wrap(Element.Parent, Document);

        public EntityType EntityType => Element switch
        {
            W.Paragraph => EntityType.Paragraph,
            W.Table => EntityType.Table,
            W.SdtBlock => EntityType.BlockContentControl,
            _ => EntityType.Undefined
        };

        internal static Entity Wrap(OpenXmlElement element, WordDocument document) => element switch
        {
            W.TableCell => new WTableCell(element, document),
            W.Body or W.SdtContentBlock => new WTextBody(element, document),
            W.TableRow => new WTableRow(element, document),
            W.Table => new WTable(element, document),
            W.SdtBlock => new BlockContentControl(element, document),
            W.Paragraph => new WParagraph(element, document),
            W.BookmarkStart => new BookmarkStart(element, document),
            W.BookmarkEnd => new BookmarkEnd(element, document),
            W.Run => new WTextRange(element, document),
            _ => new ParagraphItem(element, document)
        };

        internal static string TextVon(OpenXmlElement element) => string.Concat(element.Descendants<W.Text>().Select(t => t.Text));

        internal static W.Run Lauf(string text) => new W.Run(new W.Text(text) { Space = SpaceProcessingModeValues.Preserve });
    }

    public class EntityCollection<T> : IEnumerable<T> where T : Entity
    {
        private readonly OpenXmlElement Besitzer;
        private readonly WordDocument Dokument;
        private readonly Func<OpenXmlElement, bool> Filter;

        internal EntityCollection(OpenXmlElement besitzer, WordDocument dokument, Func<OpenXmlElement, bool> filter)
        {
            Besitzer = besitzer;
            Dokument = dokument;
            Filter = filter;
        }

        private List<OpenXmlElement> Elemente => Besitzer.ChildElements.Where(Filter).ToList();

        public int Count => Elemente.Count;

        public T this[int index] => (T)Entity.Wrap(Elemente[index], Dokument);

        public int IndexOf(Entity entity) => Elemente.IndexOf(entity.Element);

        public void RemoveAt(int index) => Elemente[index].Remove();

        public void Insert(int index, Entity entity)
        {
            List<OpenXmlElement> elemente = Elemente;
            if (index < elemente.Count)
            {
                elemente[index].InsertBeforeSelf(entity.Element);
            }
            else
            {
                Besitzer.AppendChild(entity.Element);
            }
        }

        public void Add(Entity entity) => Insert(Count, entity);

        public IEnumerator<T> GetEnumerator() => Elemente.Select(e => (T)Entity.Wrap(e, Dokument)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BodyItemCollection : EntityCollection<TextBodyItem>
    {
        internal BodyItemCollection(OpenXmlElement besitzer, WordDocument dokument)
            : base(besitzer, dokument, e => e is W.Paragraph or W.Table or W.SdtBlock)
        {
        }
    }

    public interface IWSection
    {
        WTextBody Body { get; }
        EntityCollection<WParagraph> Paragraphs { get; }
        IEnumerable<WTextBody> ChildEntities { get; }
    }

    // Ein Abschnitt für den ganzen Textkörper des Dokuments.
    public class WSection : Entity, IWSection
    {
        internal WSection(WordDocument document) : base(document.Body, document)
        {
        }

        public override Entity Owner => null;

        public WTextBody Body => new WTextBody(Element, Document);

        public EntityCollection<WParagraph> Paragraphs => new EntityCollection<WParagraph>(Element, Document, e => e is W.Paragraph);

        public IEnumerable<WTextBody> ChildEntities => new[] { Body };

        public HeadersFooters HeadersFooters => new HeadersFooters(Document);
    }

    public class HeadersFooters
    {
        private readonly WordDocument Dokument;

        internal HeadersFooters(WordDocument dokument)
        {
            Dokument = dokument;
        }

        public WTextBody Footer => Fusszeile(W.HeaderFooterValues.Default);

        public WTextBody FirstPageFooter => Fusszeile(W.HeaderFooterValues.First);

        // Die Fusszeile dieser Art; fehlt sie, wird sie angelegt und vom Abschnitt verwiesen.
        private WTextBody Fusszeile(W.HeaderFooterValues art)
        {
            MainDocumentPart haupt = Dokument.Paket.MainDocumentPart;
            W.SectionProperties abschnitt = Dokument.Body.Elements<W.SectionProperties>().LastOrDefault()
                ?? Dokument.Body.AppendChild(new W.SectionProperties());
            W.FooterReference verweis = abschnitt.Elements<W.FooterReference>()
                .FirstOrDefault(f => (f.Type?.Value ?? W.HeaderFooterValues.Default) == art);
            if (verweis != null)
            {
                return new WTextBody(((FooterPart)haupt.GetPartById(verweis.Id)).Footer, Dokument);
            }
            FooterPart teil = haupt.AddNewPart<FooterPart>();
            teil.Footer = new W.Footer();
            abschnitt.PrependChild(new W.FooterReference { Type = art, Id = haupt.GetIdOfPart(teil) });
            return new WTextBody(teil.Footer, Dokument);
        }
    }

    public class WTextBody : Entity
    {
        internal WTextBody(OpenXmlElement element, WordDocument document) : base(element, document)
        {
        }

        public override Entity Owner => Element is W.Body ? new WSection(Document) : base.Owner;

        public BodyItemCollection ChildEntities => new BodyItemCollection(Element, Document);

        /// <summary>
        /// Only text-input form fields are returned here, while Syncfusion's FormFields also holds
        /// check box and drop-down fields.
        /// </summary>
        public IEnumerable<WFormField> FormFields => Element.Descendants<W.FormFieldData>()
            .Where(f => f.GetFirstChild<W.TextInput>() != null)
            .Select(f => new WFormField(f.Ancestors<W.Run>().First(), Document));

        public WParagraph AddParagraph() => new WParagraph(Element.AppendChild(new W.Paragraph()), Document);
    }

    public class TextBodyItem : Entity
    {
        internal TextBodyItem(OpenXmlElement element, WordDocument document) : base(element, document)
        {
        }
    }

    public interface IWParagraph
    {
        EntityCollection<ParagraphItem> Items { get; }
        WTextRange AppendText(string text);
        void AppendBreak(BreakType type);
        WPicture AppendPicture(Image image);
    }

    public class WParagraph : TextBodyItem, IWParagraph
    {
        public WParagraph(WordDocument document) : base(new W.Paragraph(), document)
        {
        }

        internal WParagraph(OpenXmlElement element, WordDocument document) : base(element, document)
        {
        }

        // Der Inhalt des Absatzes, ohne seine Eigenschaften.
        public EntityCollection<ParagraphItem> Items => new EntityCollection<ParagraphItem>(Element, Document, e => e is not W.ParagraphProperties);

        public EntityCollection<ParagraphItem> ChildEntities => Items;

        public WTextBody OwnerTextBody => Owner as WTextBody;

        public WTextRange AppendText(string text) => new WTextRange(Element.AppendChild(Lauf(text)), Document);

        /// <summary>
        /// The type argument is ignored and a line break is always added; the enum here offers only
        /// LineBreak, while Syncfusion's also has page and column breaks.
        /// </summary>
        public void AppendBreak(BreakType type) => Element.AppendChild(new W.Run(new W.Break()));

        public WPicture AppendPicture(Image image)
        {
            WPicture bild = new WPicture(Document);
            bild.LoadImage(image);
            Items.Add(bild);
            return bild;
        }

        // Ersetzt im ganzen Text des Absatzes; der neue Text steht danach im ersten Textelement.
        public void Replace(Regex pattern, string replace)
        {
            // Unlike Syncfusion, this returns no count of replacements, and text that was in later
            // runs takes on the formatting of the first run.
            List<W.Text> texte = Element.Descendants<W.Text>().ToList();
            string alt = string.Concat(texte.Select(t => t.Text));
            string neu = pattern.Replace(alt, m => replace);
            if (neu != alt)
            {
                texte.ForEach(t => t.Text = "");
                texte[0].Text = neu;
                texte[0].Space = SpaceProcessingModeValues.Preserve;
            }
        }

        public void Replace(Regex pattern, TextSelection textSelection) => Replace(pattern, textSelection.SelectedText);
    }

    public class WTable : TextBodyItem
    {
        internal WTable(OpenXmlElement element, WordDocument document) : base(element, document)
        {
        }

        public IEnumerable<WTableRow> Rows => Element.Elements<W.TableRow>().Select(r => new WTableRow(r, Document));
    }

    public class WTableRow : Entity
    {
        internal WTableRow(OpenXmlElement element, WordDocument document) : base(element, document)
        {
        }

        public IEnumerable<WTableCell> Cells => Element.Elements<W.TableCell>().Select(c => new WTableCell(c, Document));
    }

    public class WTableCell : WTextBody
    {
        internal WTableCell(OpenXmlElement element, WordDocument document) : base(element, document)
        {
        }
    }

    public interface IBlockContentControl
    {
        WTextBody TextBody { get; }
    }

    public class BlockContentControl : TextBodyItem, IBlockContentControl
    {
        internal BlockContentControl(OpenXmlElement element, WordDocument document) : base(element, document)
        {
        }

        public WTextBody TextBody => new WTextBody(Element.GetFirstChild<W.SdtContentBlock>(), Document);
    }

    public class ParagraphItem : Entity
    {
        internal ParagraphItem(OpenXmlElement element, WordDocument document) : base(element, document)
        {
        }

        public WParagraph OwnerParagraph => Element.Ancestors<W.Paragraph>().Select(p => new WParagraph(p, Document)).FirstOrDefault();
    }

    public class WTextRange : ParagraphItem
    {
        internal WTextRange(OpenXmlElement element, WordDocument document) : base(element, document)
        {
        }

        public virtual string Text
        {
            get => TextVon(Element);
            set
            {
                Element.RemoveAllChildren<W.Text>();
                Element.AppendChild(new W.Text(value) { Space = SpaceProcessingModeValues.Preserve });
            }
        }
    }

    // Ein altes Textformularfeld; Element ist der Lauf, der das Feld beginnt.
    public class WFormField : WTextRange
    {
        internal WFormField(OpenXmlElement element, WordDocument document) : base(element, document)
        {
        }

        public string Name => Element.Descendants<W.FormFieldName>().First().Val;

        // Setzt das Ergebnis des Felds: den Text zwischen "separate" und "end".
        public override string Text
        {
            set
            {
                OpenXmlElement trenner = null;
                List<OpenXmlElement> ergebnis = new List<OpenXmlElement>();
                for (OpenXmlElement e = Element.NextSibling(); e != null; e = e.NextSibling())
                {
                    W.FieldCharValues? art = e.GetFirstChild<W.FieldChar>()?.FieldCharType?.Value;
                    if (art == W.FieldCharValues.End)
                    {
                        break;
                    }
                    if (trenner != null)
                    {
                        ergebnis.Add(e);
                    }
                    if (art == W.FieldCharValues.Separate)
                    {
                        trenner = e;
                    }
                }
                ergebnis.ForEach(e => e.Remove());
                W.Run lauf = Lauf(value);
                W.RunProperties format = Element.GetFirstChild<W.RunProperties>();
                if (format != null)
                {
                    lauf.PrependChild(format.CloneNode(true));
                }
                trenner.InsertAfterSelf(lauf);
            }
        }
    }

    public class TextSelection
    {
        private readonly WParagraph Absatz;
        private readonly int Anfang;
        internal readonly string SelectedText;

        internal TextSelection(WParagraph absatz, int anfang, string text)
        {
            Absatz = absatz;
            Anfang = anfang;
            SelectedText = text;
        }

        // Der Textbereich, in dem der gefundene Text beginnt.
        public WTextRange GetAsOneRange()
        {
            // Unlike Syncfusion, which splits runs so that the range holds only the selected text,
            // this returns the whole run, including any text before or after the match.
            int ende = 0;
            foreach (W.Run lauf in Absatz.Element.Descendants<W.Run>())
            {
                ende += Entity.TextVon(lauf).Length;
                if (ende > Anfang)
                {
                    return new WTextRange(lauf, Absatz.Document);
                }
            }
            return null;
        }
    }

    // Ein Bild; es wird beim Speichern in den Teil eingebettet (Dokument, Fusszeile), in dem es dann steht.
    public class WPicture : ParagraphItem
    {
        private const string Namensraeume = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" "
            + "xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" "
            + "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" "
            + "xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\" "
            + "xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"";
        private static int Nummer;
        private byte[] Png;

        public WPicture(WordDocument document) : base(new W.Run(), document)
        {
            document.Bilder.Add(this);
        }

        public float Width { get; set; }
        public float Height { get; set; }
        public float HorizontalPosition { get; set; }
        public float VerticalPosition { get; set; }
        public HorizontalOrigin HorizontalOrigin { get; set; }
        public VerticalOrigin VerticalOrigin { get; set; }
        public TextWrappingStyle TextWrappingStyle { get; set; }

        public void LoadImage(Image image)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                Png = ms.ToArray();
            }
            Width = image.Width * 0.75f;
            Height = image.Height * 0.75f;
        }

        internal void Einbetten()
        {
            OpenXmlPart teil = (Element.Ancestors().LastOrDefault() as OpenXmlPartRootElement)?.OpenXmlPart;
            if (teil == null || Png == null)
            {
                return;
            }
            ImagePart bild = teil.AddNewPart<ImagePart>("image/png", null);
            bild.FeedData(new MemoryStream(Png));
            long cx = (long)(Width * 12700), cy = (long)(Height * 12700);
            int n = ++Nummer;
            string masse = $"<wp:extent cx=\"{cx}\" cy=\"{cy}\"/>";
            string kennung = $"<wp:docPr id=\"{n}\" name=\"Bild {n}\"/>";
            string grafik = "<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic>"
                + $"<pic:nvPicPr><pic:cNvPr id=\"{n}\" name=\"bild{n}.png\"/><pic:cNvPicPr/></pic:nvPicPr>"
                + $"<pic:blipFill><a:blip r:embed=\"{teil.GetIdOfPart(bild)}\"/><a:stretch><a:fillRect/></a:stretch></pic:blipFill>"
                + $"<pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"{cx}\" cy=\"{cy}\"/></a:xfrm><a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom></pic:spPr>"
                + "</pic:pic></a:graphicData></a:graphic>";
            string zeichnung = TextWrappingStyle == TextWrappingStyle.Inline
                ? $"<wp:inline>{masse}{kennung}{grafik}</wp:inline>"
                : "<wp:anchor simplePos=\"0\" relativeHeight=\"1\" behindDoc=\"0\" locked=\"0\" layoutInCell=\"1\" allowOverlap=\"1\"><wp:simplePos x=\"0\" y=\"0\"/>"
                    + $"<wp:positionH relativeFrom=\"{HorizontalOrigin.ToString().ToLower()}\"><wp:posOffset>{(long)(HorizontalPosition * 12700)}</wp:posOffset></wp:positionH>"
                    + $"<wp:positionV relativeFrom=\"{VerticalOrigin.ToString().ToLower()}\"><wp:posOffset>{(long)(VerticalPosition * 12700)}</wp:posOffset></wp:positionV>"
                    + $"{masse}<wp:wrapSquare wrapText=\"bothSides\"/>{kennung}{grafik}</wp:anchor>";
            Element.AppendChild(new W.Drawing($"<w:drawing {Namensraeume}>{zeichnung}</w:drawing>"));
        }
    }
}
