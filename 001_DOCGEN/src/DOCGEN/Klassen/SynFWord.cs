/*
 * Fills a Word template held as base64 with database values and returns the result as base64 Word
 * or PDF. Generate_Word loads the template once and then applies, in order, the bookmark and
 * form-field values from DocValues, facsimile clean-up, the macros in DocMacros and an optional
 * footer barcode. It saves the result in the template's own format. Text between two bookmarks is
 * replaced through ReplaceBookmarkContent, which wraps that span in a temporary bookmark.
 * ReplaceBookmarkText and IterateTextBody do a regex replace inside one bookmark, walking nested
 * tables and content controls. PDF output goes through clsGetDoc.Convert_Word_To_PDF.
 */
using Model;
using System;
using System.Collections.Generic;
using System.IO;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using DOCGEN;
using static Model.clsConst;
using System.Linq;
using VelriFen;
using Barcoded;
using Os = System.OperatingSystem;
using System.Drawing;

namespace DOCGEN.Klassen
{
    public class SynFWord
    {
        public string Generate_Word(string base64, clsDocData docdata)
        {
            // The base64 is decoded to bytes, and because FormatType.Automatic is passed, DocIO
            // detects the format from the content.
            MemoryStream stream = new MemoryStream(Helper.EncodeExtensions.DecodeBase642ByteArray(base64));

            WordDocument document = new WordDocument(stream, FormatType.Automatic);
            // Captured right after loading so the final save writes back in the template's format;
            // for example a DOCM template stays DOCM.
            FormatType formattype = document.ActualFormatType;
           

            // Each value triggers at most one bookmark case: a single bookmark when only TMBeginn
            // is set, or a bookmark pair when both TMBeginn and TMEnd are set. A non-empty
            // FieldName additionally sets a form field.
            foreach (var docvalue in docdata.DocValues)
            {
                if (docvalue.TMBeginn.ToString() != "" && docvalue.TMEnd.ToString() == "")
                {
                    //Bookmark replacement
                    try
                    {
                        // Any exception here, such as a missing bookmark, is swallowed so the
                        // remaining values are still applied.
                        BookmarksNavigator n = new BookmarksNavigator(document);
                        //Faksimile für nicht unterschriebene
                        if ((docvalue.TMBeginn.ToString() == "TGEDKVornameNameLinksB99" || docvalue.TMBeginn.ToString() == "TGEDKVornameNameRechtsB99") && docdata.As_Faksimile == "True")
                        {

                            // For the two named bookmarks, and only when As_Faksimile is exactly
                            // "True" (case-sensitive), a paragraph is inserted instead of plain
                            // text: line break, signature image loaded from a fixed file, line
                            // break, then the value text.
                            n.MoveToBookmark(docvalue.TMBeginn.ToString());
                            IWParagraph newPara = new WParagraph(document);
                            newPara.AppendBreak(BreakType.LineBreak);
                            Image img = Image.FromFile(@"x:\docdemo\unterschriften\muster1.png");
                            newPara.AppendPicture(img);
                            newPara.AppendBreak(BreakType.LineBreak);
                            newPara.AppendText(docvalue.Value.ToString());
                            n.InsertParagraph(newPara);
                        }
                        else
                        {
                            n.MoveToBookmark(docvalue.TMBeginn.ToString());
                            // Inserts the value where MoveToBookmark placed the navigator.
                            n.InsertText(docvalue.Value.ToString());
                        }

                    }
                    catch
                    {

                    }

                }
                //Bookmark replacement between
                if (docvalue.TMBeginn.ToString() != "" && docvalue.TMEnd.ToString() != "")
                {
                    //Bookmark replacement
                    try
                    {
                        // Replaces everything between the end of TMBeginn and the start of TMEnd;
                        // if either bookmark is missing the call throws and the empty catch skips
                        // this value.
                        ReplaceBookmarkContent(
                            document, //WordDocument
                            docvalue.TMBeginn.ToString(), //Bookmarksname 
                            docvalue.TMEnd.ToString(), //Bookmarksname 
                            docvalue.Value.ToString()); // Ersetzung  
                    }
                    catch
                    {
                    }
                }

                //FormFields
                if (docvalue.FieldName.ToString() != "")
                {
                    try
                    {
                        // Every text body of every section is searched; the break below leaves
                        // only the field loop of the current body, so the first matching field in
                        // each body receives the value.
                        foreach (IWSection section in document.Sections)
                        {
                            foreach (WTextBody item in section.ChildEntities)
                            {
                                foreach (WFormField formField in item.FormFields)
                                {
                                    // Fields are matched by exact, case-sensitive name, and the
                                    // value is written through the field's WTextRange text.
                                    if (formField.Name == docvalue.FieldName.ToString())
                                    {
                                        (formField as WTextRange).Text = docvalue.Value.ToString();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }


            // Facsimile clean-up: for each occurrence of a fixed text, matched case-insensitively
            // and as a whole word, the empty paragraphs around the match are removed.
            if (docdata.As_Faksimile == "True")
            {
                // FindAll returns null when nothing matches, hence the empty-array fallback.
                TextSelection[] selections = document.FindAll("Beispiel Regionalbank", false, true) ?? new TextSelection[0];

                foreach (TextSelection selection in selections)
                {
                    WTextRange textRange = selection.GetAsOneRange();
                    // The owner text body and the paragraph's index in it locate the neighbours to
                    // remove.
                    WTextBody ow = ((textRange as ParagraphItem).OwnerParagraph).OwnerTextBody;
                    int ownerParaIndex = ow.ChildEntities.IndexOf((textRange as ParagraphItem).OwnerParagraph);
                    // An empty paragraph directly before the match is removed, and the index is
                    // decremented so it still points at the matched paragraph.
                    if (ownerParaIndex > 0 && ow.ChildEntities[ownerParaIndex - 1] is WParagraph && (ow.ChildEntities[ownerParaIndex - 1] as WParagraph).Items.Count == 0)
                    {
                        ow.ChildEntities.RemoveAt(ownerParaIndex - 1);
                        ownerParaIndex--;
                    }
                    // If the next paragraph is empty, up to four entities after the match are
                    // removed, whatever their content. Example: with [empty, match, empty, A, B,
                    // C] the match sits at index 1; the leading empty is removed, and then empty,
                    // A, B and C go, leaving [match]. When fewer than four entities remain, the
                    // extra RemoveAt calls throw and are swallowed.
                    if (ownerParaIndex + 1 < ow.ChildEntities.Count && ow.ChildEntities[ownerParaIndex + 1] is WParagraph && (ow.ChildEntities[ownerParaIndex + 1] as WParagraph).Items.Count == 0)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            try
                            {
                                ow.ChildEntities.RemoveAt(ownerParaIndex + 1);
                            }
                            catch { }
                        }
                    }
                }
            }
            // Macros run in the order of DocMacros and names are compared upper-cased; only
            // DOKUMENTSCHUETZEN has an effect, protecting the document so that only form fields
            // can be edited.
            foreach (var macro in docdata.DocMacros)
            {
                switch (macro.Name.ToUpper())
                {
                    case "DOKUMENTSCHUETZEN":
                        document.Protect(ProtectionType.AllowOnlyFormFields, "PROTECTION-PASSWORD");
                        break;
                }
                // A non-empty BookMark adds a bookmark at the very start of the first paragraph of
                // the first section.
                if (macro.BookMark != "")
                {
                    // Unprotected document: only a BookmarkStart is inserted.
                    if (document.ProtectionType == Syncfusion.DocIO.ProtectionType.NoProtection)
                    {
                        WParagraph paragraph = document.Sections[0].Paragraphs[0];
                        Syncfusion.DocIO.DLS.BookmarkStart bmstart = new Syncfusion.DocIO.DLS.BookmarkStart(document, macro.BookMark);
                        paragraph.Items.Insert(0, bmstart); //Start of document 
                    }
                    else
                    {
                        // Protected document, either from the template or from an earlier macro in
                        // the list: protection is lifted and the start is inserted at item 0. The
                        // end goes at item 2, just after what was the first item (now at 1).
                        // Form-field-only protection is then set again.
                        document.Protect(Syncfusion.DocIO.ProtectionType.NoProtection, "PROTECTION-PASSWORD");
                        WParagraph paragraph = document.Sections[0].Paragraphs[0];
                        Syncfusion.DocIO.DLS.BookmarkStart bmstart = new Syncfusion.DocIO.DLS.BookmarkStart(document, macro.BookMark);
                        Syncfusion.DocIO.DLS.BookmarkEnd bmend = new Syncfusion.DocIO.DLS.BookmarkEnd(document, macro.BookMark);
                        paragraph.Items.Insert(0, bmstart); //Start of document 
                        paragraph.Items.Insert(2, bmend);
                        document.Protect(ProtectionType.AllowOnlyFormFields, "PROTECTION-PASSWORD");

                    }
                }
            }
            //Barcode EINFÜGEN
            if (docdata.Barcode)
            {
                // Runs only when docdata.Barcode is set; Insert_Barcode reads docdata.Dokumentid.
                Insert_Barcode(document, docdata);
            }


            MemoryStream data = new MemoryStream();

            if (formattype.ToString().ToUpper() == "DOTMXXX")
            {
                document.Save(data, FormatType.Docm);
            }
            else
            {
                // Saved in the format detected at load time.
                document.Save(data, formattype);
            }

            // The document is closed before the bytes are taken; the memory stream data already
            // holds the saved copy.
            document.Close();
            document.Dispose();
            byte[] b = data.ToArray();
            // Exact, case-sensitive match on "True"; clsGetDoc gets an empty connection string
            // because the conversion uses no database.
            if (docdata.Result_as_PDF == "True" )
            {
                clsGetDoc g = new clsGetDoc("");
                return g.Convert_Word_To_PDF(Convert.ToBase64String(b));
            }
            else
                return System.Convert.ToBase64String(b);
        }

      





        /// <summary>
        /// Regex-replaces text inside one bookmark. It returns without changes when the name is
        /// empty or not found. Otherwise it copies the bookmark content as a TextBodyPart, edits
        /// each body item through IterateTextBody, then writes the edited part back over the
        /// bookmark.
        /// </summary>
        public static void ReplaceBookmarkText(WordDocument document, string bookmarkName, string textToFind, string textToReplace)
        {

            //Checking whether document contains the specific bookmark   
            if (string.IsNullOrEmpty(bookmarkName) || document.Bookmarks.FindByName(bookmarkName) == null)
                return;
            //Navigate to Bookmark
            BookmarksNavigator nav = new BookmarksNavigator(document);
            nav.MoveToBookmark(bookmarkName);

            // Get the bookmark content
            TextBodyPart bodyPart = nav.GetBookmarkContent();
            foreach (TextBodyItem item in bodyPart.BodyItems)
            {
                // textToFind is a regex pattern, so for example "a.c" also matches "abc".
                IterateTextBody(item, textToFind, textToReplace);
            }

            nav.ReplaceBookmarkContent(bodyPart);
        }

        /// <summary>
        /// Recursive walk: paragraphs are replaced directly, tables are entered cell by cell, and
        /// block content controls through their text body; other entity types are left untouched.
        /// </summary>
        public static void IterateTextBody(TextBodyItem item, string textToFind, string textToReplace)
        {
            switch (item.EntityType)
            {
                //If the entity type is paragraph, then call the WParagraph replace method and pass the text to be replaced 
                case EntityType.Paragraph:
                    WParagraph paragraph = item as WParagraph;
                    paragraph.Replace(new System.Text.RegularExpressions.Regex(textToFind), textToReplace);
                    break;
                // If the entity type is table, then iterate the each row, cell in the table and call the method recursively.
                case EntityType.Table:
                    WTable table = item as WTable;
                    foreach (WTableRow row in table.Rows)
                    {
                        foreach (WTableCell cell in row.Cells)
                        {
                            foreach (TextBodyItem cellItem in cell.ChildEntities)
                            {
                                IterateTextBody(cellItem, textToFind, textToReplace);
                            }
                        }
                    }
                    break;
                //If the entity type is Block level content control, then call the IterateTextBody by passing its TextBody. 
                case EntityType.BlockContentControl:
                    WTextBody body = (item as IBlockContentControl).TextBody;
                    foreach (TextBodyItem textBodyItem in body.ChildEntities)
                        IterateTextBody(textBodyItem, textToFind, textToReplace);
                    break;
            }

        }

        public void ReplaceBookmarkContent(WordDocument document, string bookmark1, string bookmark2, string replacementContent)
        {
            //Application of bookmark1 and bookmark 2
            //The following logic is used for encapsulating the bookmark1 and bookmark2,
            //in a new bookmark by positioning bookmark start of bookmark1 near 
            //bookmark1's end and bookmark end of bookmark2 near bookmark2's start.

            string newBookmarkName = "tempBookmark";
            // Both bookmarks must exist; FindByName yields null for a missing name and the member
            // access that follows throws, which Generate_Word catches.
            Bookmark bookmark = document.Bookmarks.FindByName(bookmark1);

            //Get the owner paragraph of the bookmark end and the index of the end bookmark in the paragraph
            WParagraph para = bookmark.BookmarkEnd.OwnerParagraph;
            int index = para.Items.IndexOf(bookmark.BookmarkEnd);

            //Create new bookmark start and insert it after the end bookmark in the same paragraph
            BookmarkStart newBkmkStart = new BookmarkStart(document, newBookmarkName);
            // index + 1 places the new start after bookmark1's end, so bookmark1's own content is
            // kept.
            para.ChildEntities.Insert(index + 1, newBkmkStart);

            //Find the second bookmark and get the owner paragraph of the bookmark start 
            Bookmark secondBookmark = document.Bookmarks.FindByName(bookmark2);
            WParagraph para1 = secondBookmark.BookmarkStart.OwnerParagraph;
            index = para1.Items.IndexOf(secondBookmark.BookmarkStart);//Get the index position of the start bookmark

            //Create new bookmark end and insert it before the start bookmark in the same paragraph
            BookmarkEnd newBkmkEnd = new BookmarkEnd(document, newBookmarkName);
            // Inserting at index puts the new end before bookmark2's start, so bookmark2's content
            // is kept and only the span between the two is replaced.
            para1.ChildEntities.Insert(index, newBkmkEnd);

            //Navigates the content between the two bookmarks 
            BookmarksNavigator bNavigator = new BookmarksNavigator(document);
            bNavigator.MoveToBookmark(newBookmarkName);
            // Passing true keeps the formatting of the replaced content for the new text.
            bNavigator.ReplaceBookmarkContent(replacementContent, true);

            //Remove the bookmark which is created as temporary
            Bookmark bookmarkNew = document.Bookmarks.FindByName(newBookmarkName);
            // Removing the temporary bookmark leaves only the document's original bookmarks; the
            // replaced text stays.
            document.Bookmarks.Remove(bookmarkNew);
        }

        /// <summary>
        /// Method to remove empty paragraph in the section.
        /// </summary>
        /// <param name="curSection">Represents the section that contains bookmark</param>
        private void RemoveEmptyParagraph(IWSection curSection)
        {
            //Iterate the Paragraphs to find null paragraph and remove them
            int itemIndex = 0;
            int index = 0;

            while (itemIndex < curSection.Body.ChildEntities.Count)
            {
                WTextBody tempbody = curSection.Body;
                BodyItemCollection items = tempbody.ChildEntities as BodyItemCollection;


                if (items[itemIndex].EntityType == EntityType.Paragraph)
                {

                    IWParagraph curParagraph = items[itemIndex] as IWParagraph;
                    if (curParagraph.Items.Count == 0)
                    {
                        //Remove paragraph if the paragraph is empty
                        curSection.Paragraphs.RemoveAt(index);
                    }
                    else
                    {
                        index++;
                        itemIndex++;
                    }
                }
                else
                    itemIndex++;
            }
        }

        private static Entity GetOwnerEntity(BookmarkStart bookmarkStart)
        {
            //Gets the parent entity as bookmark stat generally present in any of the following entities
            //WSection
            //WTextBody
            //WParagraphItem
            Entity owner = bookmarkStart.Owner;
            while (!(owner is WSection))
            {
                if (owner == null)
                    return owner;
                owner = owner.Owner;
            }
            return owner;
        }

        /// <summary>
        /// Returns a new Bitmap scaled to size; the source image is not changed.
        /// </summary>
        public Image resizeImage(Image imgToResize, Size size)
        {

            return new Bitmap(imgToResize, size);

        }

        static void FindAndReplaceInTable(WTable table, TextSelection textSelection)
        {
            foreach (WTableRow row in table.Rows)
            {
                foreach (WTableCell cell in row.Cells)
                {
                    foreach (Entity cellEntity in cell.ChildEntities)
                    {
                        if (cellEntity.EntityType == EntityType.Paragraph)
                        {
                            WParagraph paragraph = cellEntity as WParagraph;
                            paragraph.Replace(new System.Text.RegularExpressions.Regex("<<(.*)>>"), textSelection);
                        }
                        else if (cellEntity.EntityType == EntityType.Table)
                        {
                            FindAndReplaceInTable(cellEntity as WTable, textSelection);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Builds one Code128 barcode image from characters 9 to 21 of Dokumentid, which must be at
        /// least 22 characters long. It places the image as a 140 by 40 picture in the footer and
        /// the first-page footer of every section.
        /// </summary>
        public void Insert_Barcode(WordDocument document,clsDocData docData)
        {
           
            VelriFen.BELTATRA_Barcode barc = new VelriFen.BELTATRA_Barcode();
           Image codeimage= barc.Get_LinerBarcode(Symbology.Code128, docData.Dokumentid.Substring(9,13), docData.Dokumentid.Substring(9, 13), "Below", "Arial", 8, 0);

            foreach (WSection section in document.Sections)
            {
                // Per the origins set below, x is measured from the page edge and y from the
                // margin; both footers use the same position.
                int x = 400;
                int y = 700;
                WPicture picture = new WPicture(document);
               
                picture.LoadImage(codeimage);
                picture.Height = 40;
                picture.Width = 140;
                picture.VerticalPosition = y;
                picture.HorizontalPosition = x;
                picture.HorizontalOrigin = HorizontalOrigin.Page;
                picture.VerticalOrigin = VerticalOrigin.Margin;
                picture.TextWrappingStyle = TextWrappingStyle.Square;

                // A second WPicture is needed because an entity has a single Owner, so one
                // instance cannot sit in both footers.
                WPicture picture1 = new WPicture(document);
              
                picture1.LoadImage(codeimage);
                picture1.Height =40;
                picture1.Width = 140;
                picture1.VerticalPosition = y;
                picture1.HorizontalPosition = x;
                picture1.HorizontalOrigin = HorizontalOrigin.Page;
                picture1.VerticalOrigin = VerticalOrigin.Margin;
                picture1.TextWrappingStyle = TextWrappingStyle.Square;

                // Each call appends a new paragraph to the footer, so running this method twice
                // adds a second barcode.
                section.HeadersFooters.Footer.AddParagraph().ChildEntities.Add(picture); 
                // FirstPageFooter is filled too, so the barcode also appears when a section uses a
                // different first-page footer.
                section.HeadersFooters.FirstPageFooter.AddParagraph().ChildEntities.Add(picture1);
            }
        }
        /// <summary>
        /// Takes and returns base64; no database connection is used.
        /// </summary>
        public string DocToPDF(string dokument) 
        {
            return new clsGetDoc("").Convert_Word_To_PDF(dokument);
        }

        public int GetPageNumber(string text, WordDocument wd)
        {

            return 0;

        }

    }
}
