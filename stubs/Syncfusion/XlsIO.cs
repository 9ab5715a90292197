// Stand-in for Syncfusion.XlsIO (ExcelEngine, IApplication, IWorkbook), a paid library that no registry serves:
// opens real .xlsx/.xlsm files through DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using DocumentFormat.OpenXml.Packaging;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion
    {
        Xlsx
    }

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
        ExcelVersion Version { get; }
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

        public ExcelVersion Version => ExcelVersion.Xlsx;
    }
}
