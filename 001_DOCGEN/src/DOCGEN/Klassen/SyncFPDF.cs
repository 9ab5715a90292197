using Model;
using System;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Grid;
using Syncfusion.Pdf.Parsing;
using Syncfusion.Pdf.Barcode;
using Syncfusion.Pdf.Exporting;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIO;
using Os = System.OperatingSystem;
using Syncfusion.Pdf.Tables;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Security;

namespace DOCGEN.Klassen
{
    public class SyncFPDF
    {
        public SyncFPDF()

        {
        }
    }
}
