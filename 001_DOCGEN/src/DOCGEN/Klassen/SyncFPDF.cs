/*
 * Placeholder class for PDF handling; it holds only an empty constructor.
 */
using Model;
using System;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Parsing;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIO;
using Os = System.OperatingSystem;

namespace DOCGEN.Klassen
{
    public class SyncFPDF
    {
        public SyncFPDF()

        {
        }
    }
}
