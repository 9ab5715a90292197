/*
 * Builds a finished document for an existing EDOKA document ID by looking up its stored template
 * and the template's application type. For Word types it first loads the document's field values
 * and macros from the database into clsDocData, then hands template and data to SynFWord.
 * PDF-family types are returned as stored, spreadsheet and unknown types as an empty clsdok.
 * generate_docdata can also be called on its own to fill a clsDocData, and DocToPDF converts an
 * already generated Word result in place.
 */
using System;
using System.Collections.Generic;
using System.Data;

using EDOKA_Database;
using Model;
using DOCGEN.Klassen;
using NLog;
namespace DOCGEN.Generator
{
    public class DocGenerator_from_EDOKA
    {
        public string connectionstring;
        public string DokumentID;
        public string tempdir;
        
        public DocGenerator_from_EDOKA(string connectionstring) { this.connectionstring = connectionstring; }
        public DocGenerator_from_EDOKA(string connectionstring,string tempdir) { this.connectionstring = connectionstring; this.tempdir = tempdir; }

        public clsdok Generate_Doc_EDOKA(string dokumentid, ref clsDocData docdata)
        {
            EDOKA_DB db = new EDOKA_DB(connectionstring);

            // Row 0 must exist: its column 0 holds the template as base64 and its column nr the
            // template number used next; an unknown ID throws IndexOutOfRangeException.
            DataTable dt = db.Get_Vorlage_By_DokumentID(dokumentid);
            // Drops the tables the lookup left in the shared dataset before the next query runs.
            db.dsdaten.Tables.Clear();
            DataTable dt1 = db.Get_ApplicationType_from_Vorlage(Convert.ToInt32(dt.Rows[0]["nr"].ToString()));
            // Column 0 of the application type row is the file type switched on below; column 1 is
            // the extension handed back with Word results.
            string filetype = dt1.Rows[0][0].ToString();
           
            switch (filetype.ToUpper())
            {
                case "DOCX":
                case "DOCM":
                case "DOC":
                case "DOT":
                case "WORD":
                case "DOTM":
                    SynFWord word = new SynFWord();
                    // docdata is passed by ref, so the values and macros loaded here are also
                    // visible to the caller, and they must be in place before Generate_Word reads
                    // them.
                    generate_docdata(dokumentid, ref docdata);
                    clsdok dokw = new clsdok("", "", "");
                    dokw.dokument = word.Generate_Word(dt.Rows[0][0].ToString(), docdata);
                    dokw.doktype = "D";
                    dokw.extension = dt1.Rows[0][1].ToString();
                    return dokw;
                case "XLSM":
                case "XLSX":
                case "XLST":
                case "XLS":
                case "XLT":
                    // Spreadsheet types are recognised but yield a clsdok with empty content.
                    clsdok dokx = new clsdok("", "", "");
                    return dokx;
                case "PDF":
                case "ACROBAT":
                case "FORMULAR":
                case "DOKUMENT":
                  // PDF-like types skip generation and return the stored content unchanged, with
                  // doktype and extension left as constructed.
                  clsdok dokpdf = new clsdok("", "", "");
                    dokpdf.dokument = dt.Rows[0][0].ToString();
                        return dokpdf;
                default:
                    // Unmatched types are logged and give an empty clsdok rather than an
                    // exception.
                    Logger.Info("DocGenerator_from_EDOKA: FileType unknown" + filetype);
                    clsdok dok = new clsdok("", "", "");
                    return dok;
            }
        }
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        public void generate_docdata(string dokumentid, ref clsDocData docdata)
        {
            List<clsDocValue> listvalues = new List<clsDocValue>();
            EDOKA_DB db = new EDOKA_DB(connectionstring);
            // Single quotes are doubled because the ID is spliced into SQL text; for example ab'c
            // becomes ab''c.
            string sqldokumentid = (dokumentid ?? "").Replace("'", "''");
            db.Get_Tabledata("exec sp_dokumentwerte '" + sqldokumentid + "',0", false, true, null);

            

            // The result of the call above is read from Tables[0]; each row becomes one value
            // aimed at a single bookmark, a bookmark pair or a form field.
            foreach (DataRow row in db.dsdaten.Tables[0].Rows)
            {     
                clsDocValue value = new clsDocValue();
                value.TMBeginn = row["beginntextmarke"].ToString();
                value.TMEnd = row["endetextmarke"].ToString();
                value.FieldName = row["feldname"].ToString();
                value.Value = row["xvalue"].ToString();
                listvalues.Add(value);
            }

            //Makros
            docdata.DocValues = listvalues;
            // Ordered by reihenfolge because SynFWord applies macros in list order, and a
            // protection macro changes how later bookmark macros are inserted.
            db.Get_Tabledata("Select * from view_ER_Makros where dokumentid='" + sqldokumentid + "' order by reihenfolge", false, true, null);
            List<clsDocMacro> makros = new List<clsDocMacro>();
            foreach (DataRow row in db.dsdaten.Tables[0].Rows)
            {
                clsDocMacro macro = new clsDocMacro();
                // Trimmed so that the macro name match and the empty-bookmark check in SynFWord
                // see no padding.
                macro.Name = row["makro"].ToString().Trim();
                macro.BookMark = row["BookMark"].ToString().Trim() ;
                makros.Add(macro);
            }

            docdata.DocMacros = makros;
            
        }

        public void DocToPDF(ref clsdok dok)
        {
            
            SynFWord  b = new SynFWord();
            // Replaces the Word base64 in dok with PDF base64; doktype and extension are left
            // unchanged.
            dok.dokument = b.DocToPDF(dok.dokument);
            
        }
    }
   
}
