/*
 * Entry point that registers the Syncfusion license on construction, then creates a document
 * record in the EDOKA database or returns stored documents as PDF. GenDoc keeps the passed
 * clsDocData and asks EDOKA_DB for a new document ID. generate_pdf and Barcodetest both start from
 * an existing ID. The connection string given to the constructor is copied to the database helper
 * and reused for clsGetDoc.
 */
using System;
using edoka_dms;
using Model;
using NLog;
using DOCGEN.Klassen;
using DOCGEN.Generator;
using EDOKA_Database;
using Syncfusion.Licensing;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.Pdf.Parsing;
using static System.Net.Mime.MediaTypeNames;
using System.Security.Policy;
using Syncfusion.DocToPDFConverter;
using static Model.clsConst;
using Syncfusion.Pdf;
using Syncfusion.XlsIO;
using TextSelection = Syncfusion.DocIO.DLS.TextSelection;
using WTextRange = Syncfusion.DocIO.DLS.WTextRange;

namespace DOCGEN
{
    public class DocGen
    {
        public edoka_dms.clsConnectionProvider conn_edoka = new edoka_dms.clsConnectionProvider();
        public string DokumentID = "";
        public string connectionstring = "";
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        public clsDocData DocData = new clsDocData();
        EDOKA_DB db = new EDOKA_DB();

        public  void Lic()
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

        }
        /// <summary>
        /// Leaves connectionstring empty, so generate_pdf then builds clsGetDoc with an empty
        /// connection string.
        /// </summary>
        public DocGen() {
            Lic();
        }
        public DocGen(string Connectionstring) {
           this.connectionstring = Connectionstring;
            db.connectionstring = connectionstring;
            Lic();
        }

        public string GenDoc(clsDocData docdata)
        {
            DocData = docdata;

                // The comparison ignores case, so "True" and "TRUE" both create a record; any
                // other value returns an empty ID, and a null value throws.
                if (DocData.UseEDOKA_Values.ToUpper() == "TRUE")
                {
                    DokumentID = db.Create_EDOKA_Doc(DocData);
                }
                else
                {
                    DokumentID = "";
                }
            return DokumentID;
        }
        public string Barcodetest(string  dokumentid)
        {
            VelriFen.BELTATRA_Barcode barc = new VelriFen.BELTATRA_Barcode();
            // Characters 9 to 21 of the ID (Substring(9, 13)) are passed both as the data and as
            // the printed text; an ID shorter than 22 characters throws
            // ArgumentOutOfRangeException.
            return barc.Get_LinerBarcodeAsBase64(Barcoded.Symbology.Code128, dokumentid.Substring(9, 13), dokumentid.Substring(9, 13), "Below", "Arial", 8, 0);
        }
        public string generate_pdf(string dokumentid) {
            clsGetDoc getdoc = new clsGetDoc(connectionstring);
            return getdoc.GetDocAsPDF(dokumentid).dokument;
        }
    }
}
