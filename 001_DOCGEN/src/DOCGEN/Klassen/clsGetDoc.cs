/*
 * Fetches stored documents from the EDOKA database as base64 and converts them to PDF, detecting
 * the file type when the record has none. GetDoc loads the record and, when doktype is empty,
 * fills it through Get_FileType. Get_FileType tries to open the bytes as Word, then Excel, then
 * PDF, and takes the first that loads. GetDocAsPDF routes on the first letter of doktype to the
 * Word or Excel converter. The constructor registers the Syncfusion license before any of this
 * runs.
 */
using Model;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;



using EDOKA_Database;

using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.XlsIO;
using Syncfusion.DocToPDFConverter;
using Syncfusion.ExcelToPdfConverter;
using Syncfusion.Pdf.Parsing;
using System.Net.Http;
using Syncfusion.Licensing;

namespace DOCGEN
{
    public class clsGetDoc
    {
        private string connectionstring = "";
        
        string URI = "https://localhost:44334/";

        public clsGetDoc(string Connectionstring) {
            connectionstring = Connectionstring;
            Lic();
        }

        /// <summary>
        /// Called from the constructor, so every instance registers the license before any DocIO,
        /// XlsIO or PDF call.
        /// </summary>
        public void Lic()
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

        }

        /// <summary>
        /// Same probe as Get_FileType, but it reads a file first and returns a readable type name;
        /// a missing file throws from ConvertFileToBase64 outside the try.
        /// </summary>
        public string test_filetype(string filename) {
            string b64 = ConvertFileToBase64(filename);
            MemoryStream stream = new MemoryStream(Convert.FromBase64String(b64));
            MemoryStream stream2 = new MemoryStream(Convert.FromBase64String(b64));
            try
            {
                if (Is_WordDocument(stream))
                {
                    return "Word";
                }
                if (Is_ExcelDocument(stream2))
                {
                    return "Excel";
                }
                if (Is_PDFDocument(b64))
                {
                    return "PDF";
                }

            }
            catch
            {
                return "";
            }
            finally
            {
                stream.Dispose();
                stream2.Dispose();
            }

            return "";
        }
        /// <summary>
        /// Each probe gets a fresh stream at position 0 over its own copy of the bytes. Invalid
        /// base64 throws FormatException here, before the try. The first probe that loads wins, and
        /// an empty string means none did.
        /// </summary>
        public string Get_FileType(string b64)
        {
            MemoryStream stream = new MemoryStream(Convert.FromBase64String(b64));
            MemoryStream stream2 = new MemoryStream(Convert.FromBase64String(b64));
            try
            {
                if (Is_WordDocument(stream))
                {
                    return "W";
                }
                if (Is_ExcelDocument(stream2))
                {
                    return "X";
                }
                if (Is_PDFDocument(b64))
                {
                    return "P";
                }
            }
            catch
            {
                return "";
            }
            finally
            {
                stream.Dispose();
                stream2.Dispose();
            }
            return "";
        }

        public clsdok GetDocAsPDF(string Docid)
        {
            clsdok dok = GetDoc(Docid);
            try
            {
                // Uses the first letter of doktype, upper-cased: W and D go to the Word converter,
                // X to Excel, and P or any other letter returns the content unchanged. An empty
                // doktype makes Substring throw, and the catch turns that into an unconverted
                // return.
                switch (dok.doktype.ToUpper().Substring(0, 1))
                {
                    case "W":
                    case "D":
                        dok.dokument = Convert_Word_To_PDF(dok.dokument.ToString());
                        return dok;

                    case "X":
                        dok.dokument = Convert_Excel_To_PDF(dok.dokument.ToString());
                        return dok;

                    case "P":

                        return dok;

                    default:

                        return dok;
                }
            }
            catch
            {
                // A failed conversion returns dok with its original content, because dokument is
                // assigned only after a converter returns.
                return dok;
            }
        }
        public clsdok GetDoc(string Docid)
        {
            EDOKA_DB db = new EDOKA_DB(connectionstring);
            clsdok dok = db.GetDocumentAsBase64(Docid);
            // Type detection runs only when the stored record carries no type; the result may
            // still be empty when no probe succeeds.
            if (dok.doktype == "")
            {
                dok.doktype = Get_FileType(dok.dokument);
            }
            return dok;
        }
        public string ConvertFileToBase64(string fileName)
        {
            string base64String = "";
            // FileMode.Open throws when the file does not exist. The whole file is read into
            // memory, and Convert.ToInt32 throws OverflowException for files larger than
            // int.MaxValue bytes.
            using (System.IO.FileStream inFile = new System.IO.FileStream(fileName, System.IO.FileMode.Open))
            {
                System.IO.BinaryReader binReader = new System.IO.BinaryReader(inFile);
                byte[] binFile = binReader.ReadBytes(Convert.ToInt32(inFile.Length));
                base64String = Convert.ToBase64String(binFile);
                inFile.Close();
            }
            return base64String;

        }
        private bool Is_WordDocument(MemoryStream stream)
        {
            WordDocument document = new WordDocument();
            try
            {
                // A stream counts as Word when DocIO can open it as Word2013; any exception counts
                // as not Word.
                document.Open(stream, FormatType.Word2013);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                document.Dispose();
                document = null;
            }
        }

        private bool Is_ExcelDocument(MemoryStream stream)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            IWorkbook workbook;
            try
            {
                // Any exception while opening counts as not Excel; the engine is disposed in every
                // case.
                workbook = application.Workbooks.Open(stream);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                //Dispose the Excel engine.
                excelEngine.Dispose();
                workbook = null;
                application = null;
                excelEngine = null;
            }
        }
        private bool Is_PDFDocument(string b64)
        {
            try
            {
                // Succeeds if the decoded bytes load as a PDF; any exception counts as not PDF.
                PdfLoadedDocument doc = new PdfLoadedDocument(Helper.EncodeExtensions.DecodeBase642ByteArray(b64));
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {

            }

        }

        /// <summary>
        /// Takes a Word document as base64, opened as Word2013, and returns the PDF as base64 with
        /// fonts embedded.
        /// </summary>
        public string Convert_Word_To_PDF(string document)
        {
            MemoryStream stream = new MemoryStream(Convert.FromBase64String(document));

            //Loads an existing Word document.
            WordDocument wdocument = new WordDocument(stream, FormatType.Word2013);

                //Instantiates the DocToPDFConverter
                using (DocToPDFConverter converter = new DocToPDFConverter())
                {
                    converter.Settings.EmbedFonts = true;
                    //Converts Word document into PDF document
                    using (Syncfusion.Pdf.PdfDocument pdfDocument = converter.ConvertToPDF(wdocument))
                    {
                        MemoryStream _stream = new MemoryStream();
                    

                    //Saves the PDF file 
                    pdfDocument.Save(_stream);
                        byte[] b = _stream.ToArray();
                        return Convert.ToBase64String(b);
                }
                }
            
        }

        /// <summary>
        /// Opens the base64 workbook, converts it with ExcelToPdfConverter and returns the PDF as
        /// base64; the ExcelEngine is disposed when the using block ends.
        /// </summary>
        private string Convert_Excel_To_PDF(string document)
        {
            MemoryStream stream = new MemoryStream(Convert.FromBase64String(document));

            //Loads an existing Excel workbook.
            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IWorkbook workbook = excelEngine.Excel.Workbooks.Open(stream);

                //Converts the workbook into PDF document
                ExcelToPdfConverter converter = new ExcelToPdfConverter(workbook);
                using (Syncfusion.Pdf.PdfDocument pdfDocument = converter.Convert())
                {
                    MemoryStream _stream = new MemoryStream();
                    pdfDocument.Save(_stream);
                    return Convert.ToBase64String(_stream.ToArray());
                }
            }
        }
    }
}
