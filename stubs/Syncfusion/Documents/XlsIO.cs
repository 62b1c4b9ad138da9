// Stand-in for the Syncfusion XlsIO and Excel-to-PDF libraries (not served here): ClosedXML reads and edits the workbook.
using System;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    /// <summary>
    /// Syncfusion's Excel-to-PDF converter lays out the sheet's cells as printed pages. This stub
    /// keeps only the cells' formatted text: widths, styles, borders and pictures are dropped, and
    /// the tabs between cells come out as spaces in the PDF.
    /// </summary>
    public class ExcelEngine : IDisposable
    {
        public ExcelApplication Excel { get; } = new ExcelApplication();

        public void Dispose() => Excel.Workbooks.Opened.ForEach(w => w.Dispose());
    }

    public class ExcelApplication
    {
        public Workbooks Workbooks { get; } = new Workbooks();
    }

    public class Workbooks
    {
        internal readonly List<XLWorkbook> Opened = new List<XLWorkbook>();

        public Workbook Open(string path)
        {
            var workbook = new XLWorkbook(path);
            Opened.Add(workbook);
            return new Workbook(workbook);
        }
    }

    public class Workbook
    {
        internal Workbook(XLWorkbook workbook) => Worksheets = workbook.Worksheets.Select(w => new Worksheet(w)).ToList();

        public IReadOnlyList<Worksheet> Worksheets { get; }
    }

    public class Worksheet
    {
        internal readonly IXLWorksheet Sheet;

        internal Worksheet(IXLWorksheet sheet) => Sheet = sheet;

        /// <summary>Replaces oldValue inside every text cell.</summary>
        public void Replace(string oldValue, string newValue)
        {
            foreach (var cell in Sheet.CellsUsed(c => !c.HasFormula && c.DataType == XLDataType.Text))
            {
                var text = cell.GetString();
                if (text.Contains(oldValue))
                    cell.Value = text.Replace(oldValue, newValue);
            }
        }
    }
}

namespace Syncfusion.ExcelToPdfConverter
{
    public class ExcelToPdfConverter
    {
        private readonly Syncfusion.XlsIO.Worksheet _worksheet;

        public ExcelToPdfConverter(Syncfusion.XlsIO.Worksheet worksheet) => _worksheet = worksheet;

        /// <summary>Not a rendering: the sheet's used rows as lines, cells apart by tabs.</summary>
        public Syncfusion.Pdf.PdfDocument Convert() =>
            new Syncfusion.Pdf.PdfDocument(_worksheet.Sheet.RowsUsed()
                .Select(r => string.Join("\t", r.CellsUsed().Select(c => c.GetFormattedString()))));
    }
}
