// Stand-in for the bookmarks of Syncfusion.DocIO.DLS (BookmarkStart, BookmarkEnd, Bookmark, BookmarksNavigator,
// TextBodyPart): bookmarks are looked up live in the OpenXml body of a WordDocument.
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.DocIO.DLS
{
    public class BookmarkStart : ParagraphItem
    {
        public BookmarkStart(WordDocument document, string name)
            : base(new W.BookmarkStart { Name = name, Id = document.BookmarkId(name) }, document)
        {
        }

        internal BookmarkStart(OpenXmlElement element, WordDocument document) : base(element, document)
        {
        }
    }

    public class BookmarkEnd : ParagraphItem
    {
        public BookmarkEnd(WordDocument document, string name)
            : base(new W.BookmarkEnd { Id = document.BookmarkId(name) }, document)
        {
        }

        internal BookmarkEnd(OpenXmlElement element, WordDocument document) : base(element, document)
        {
        }
    }

    public class Bookmark
    {
        internal Bookmark(BookmarkStart start, BookmarkEnd end)
        {
            BookmarkStart = start;
            BookmarkEnd = end;
        }

        public BookmarkStart BookmarkStart { get; }
        public BookmarkEnd BookmarkEnd { get; }
    }

    public class BookmarkCollection
    {
        private readonly WordDocument Dokument;

        internal BookmarkCollection(WordDocument dokument)
        {
            Dokument = dokument;
        }

        public Bookmark FindByName(string name)
        {
            W.BookmarkStart start = Dokument.Body.Descendants<W.BookmarkStart>().FirstOrDefault(b => b.Name?.Value == name);
            W.BookmarkEnd ende = start == null ? null : Dokument.Body.Descendants<W.BookmarkEnd>().FirstOrDefault(b => b.Id?.Value == start.Id?.Value);
            return ende == null ? null : new Bookmark(new BookmarkStart(start, Dokument), new BookmarkEnd(ende, Dokument));
        }

        // Entfernt nur die Marken, nicht den Inhalt.
        public void Remove(Bookmark bookmark)
        {
            bookmark.BookmarkStart.Element.Remove();
            bookmark.BookmarkEnd.Element.Remove();
        }
    }

    public class TextBodyPart
    {
        public List<TextBodyItem> BodyItems { get; } = new List<TextBodyItem>();
    }

    public class BookmarksNavigator
    {
        private readonly WordDocument Dokument;
        private Bookmark Aktuell;

        public BookmarksNavigator(WordDocument document)
        {
            Dokument = document;
        }

        private OpenXmlElement Start => Aktuell.BookmarkStart.Element;
        private OpenXmlElement Ende => Aktuell.BookmarkEnd.Element;
        private bool EinAbsatz => Start.Parent == Ende.Parent;

        public void MoveToBookmark(string bookmarkName)
        {
            Aktuell = Dokument.Bookmarks.FindByName(bookmarkName) ?? throw new ArgumentException("Bookmark not found: " + bookmarkName);
        }

        // Fügt nach dem Anfang der Textmarke ein.
        public void InsertText(string text) => Einfuegen(Start, new[] { Entity.Lauf(text) });

        public void InsertParagraph(IWParagraph paragraph) => Einfuegen(Start, Inhalt(((WParagraph)paragraph).Element));

        // Der Inhalt zwischen Anfang und Ende, als Kopie: je Absatz ein Element.
        public TextBodyPart GetBookmarkContent()
        {
            List<OpenXmlElement> teile = new List<OpenXmlElement>();
            if (EinAbsatz)
            {
                teile.Add(new W.Paragraph(Zwischen(Start, Ende).Select(e => e.CloneNode(true))));
            }
            else
            {
                teile.Add(new W.Paragraph(Start.ElementsAfter().Select(e => e.CloneNode(true))));
                teile.AddRange(Zwischen(Absatz(Start), Absatz(Ende)).Select(e => e.CloneNode(true)));
                teile.Add(new W.Paragraph(Ende.ElementsBefore().Where(e => e is not W.ParagraphProperties).Select(e => e.CloneNode(true))));
            }
            TextBodyPart teil = new TextBodyPart();
            teil.BodyItems.AddRange(teile.Select(e => (TextBodyItem)Entity.Wrap(e, Dokument)));
            return teil;
        }

        public void ReplaceBookmarkContent(TextBodyPart bodyPart)
        {
            Loeschen();
            List<OpenXmlElement> teile = bodyPart.BodyItems.Select(i => i.Element).ToList();
            Einfuegen(Start, Inhalt(teile[0]));
            if (teile.Count > 1)
            {
                Einfuegen(Absatz(Start), teile.Skip(1).SkipLast(1).ToList());
                Inhalt(teile[teile.Count - 1]).ForEach(e => Ende.InsertBeforeSelf(e));
            }
        }

        /// <summary>
        /// saveFormatting is ignored here: the old content is deleted and the text goes in as a
        /// plain run without formatting, whereas Syncfusion keeps the formatting of the replaced
        /// content when saveFormatting is true.
        /// </summary>
        public void ReplaceBookmarkContent(string text, bool saveFormatting)
        {
            Loeschen();
            InsertText(text);
        }

        private void Loeschen()
        {
            List<OpenXmlElement> weg = EinAbsatz
                ? Zwischen(Start, Ende).ToList()
                : Start.ElementsAfter().Concat(Ende.ElementsBefore().Where(e => e is not W.ParagraphProperties))
                    .Concat(Zwischen(Absatz(Start), Absatz(Ende))).ToList();
            weg.ForEach(e => e.Remove());
        }

        private static IEnumerable<OpenXmlElement> Zwischen(OpenXmlElement von, OpenXmlElement bis) => von.ElementsAfter().TakeWhile(e => e != bis);

        private static OpenXmlElement Absatz(OpenXmlElement element) => element.Ancestors<W.Paragraph>().First();

        // Der Inhalt eines Absatzes ohne Eigenschaften, aus ihm gelöst.
        private static List<OpenXmlElement> Inhalt(OpenXmlElement absatz)
        {
            List<OpenXmlElement> inhalt = absatz.ChildElements.Where(e => e is not W.ParagraphProperties).ToList();
            inhalt.ForEach(e => e.Remove());
            return inhalt;
        }

        private static void Einfuegen(OpenXmlElement nach, IEnumerable<OpenXmlElement> neu)
        {
            foreach (OpenXmlElement e in neu)
            {
                nach = nach.InsertAfterSelf(e);
            }
        }
    }
}
