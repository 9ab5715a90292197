// Stand-in for Syncfusion.XlsIO (ExcelEngine, IApplication, IWorkbook) and Syncfusion.ExcelToPdfConverter, paid
// libraries that no registry serves: opens real .xlsx/.xlsm files through DocumentFormat.OpenXml. Laying out sheets
// is a renderer's work, which is not rebuilt: the converter writes the cell texts row by row.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Syncfusion.Pdf;
using Syncfusion.XlsIO;

namespace Syncfusion.XlsIO
{
    public interface IApplication
    {
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Open(Stream stream);
    }

    public interface IWorkbook
    {
    }

    public class ExcelEngine : IDisposable
    {
        private readonly Anwendung Anwendung = new Anwendung();

        public IApplication Excel => Anwendung;

        public void Dispose() => Anwendung.Mappen.ForEach(m => m.Paket.Dispose());
    }

    internal class Anwendung : IApplication, IWorkbooks
    {
        internal readonly List<Arbeitsmappe> Mappen = new List<Arbeitsmappe>();

        public IWorkbooks Workbooks => this;

        // Öffnet eine echte Excel-Arbeitsmappe; alles andere wirft.
        public IWorkbook Open(Stream stream)
        {
            MemoryStream kopie = new MemoryStream();
            stream.CopyTo(kopie);
            Arbeitsmappe mappe = new Arbeitsmappe(SpreadsheetDocument.Open(kopie, false));
            if (mappe.Paket.WorkbookPart?.Workbook == null)
            {
                throw new ArgumentException("Not an Excel workbook.");
            }
            Mappen.Add(mappe);
            return mappe;
        }
    }

    internal class Arbeitsmappe : IWorkbook
    {
        internal readonly SpreadsheetDocument Paket;

        internal Arbeitsmappe(SpreadsheetDocument paket)
        {
            Paket = paket;
        }
    }
}

namespace Syncfusion.ExcelToPdfConverter
{
    public class ExcelToPdfConverter
    {
        private readonly Arbeitsmappe Mappe;

        public ExcelToPdfConverter(IWorkbook workbook)
        {
            Mappe = (Arbeitsmappe)workbook;
        }

        // Je Blatt sein Name, dann die Zelltexte Zeile für Zeile.
        public PdfDocument Convert()
        {
            WorkbookPart teil = Mappe.Paket.WorkbookPart;
            SharedStringTable texte = teil.SharedStringTablePart?.SharedStringTable;
            List<string> zeilen = new List<string>();
            foreach (Sheet blatt in teil.Workbook.Sheets.Elements<Sheet>())
            {
                zeilen.Add(blatt.Name);
                foreach (Row zeile in ((WorksheetPart)teil.GetPartById(blatt.Id)).Worksheet.Descendants<Row>())
                {
                    // Values come as stored, so numbers and dates stay unformatted, dates as
                    // serial numbers, unlike Syncfusion, which prints the displayed text.
                    zeilen.Add(string.Join(" ", zeile.Elements<Cell>().Select(z => z.DataType?.Value == CellValues.SharedString
                        ? texte.ElementAt(int.Parse(z.CellValue.Text)).InnerText : z.CellValue?.Text ?? z.InnerText)));
                }
            }
            return new PdfDocument(zeilen);
        }
    }
}
