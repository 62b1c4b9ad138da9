using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClosedXML.Excel;
using Syncfusion.Windows.Forms.Grid.Grouping;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace id.go.torlator.fenlerio.khebat.Helper
{
    /// <summary>
    /// Shared grid work: the look of a loaded grid, the selected record's values and the exports
    /// of what the grid shows (visible columns, filtered rows).
    /// </summary>
    public static class DataGridHelper
    {
        /// <summary>
        /// Read-only, one record selected at a time; dateFormat (when not empty) formats the date
        /// columns.
        /// </summary>
        public static void FormatTable(GridGroupingControl grid, bool allowEdit = false, string dateFormat = "dd/MM/yyyy")
        {
            grid.TableDescriptor.AllowEdit = allowEdit;
            grid.TableOptions.ListBoxSelectionMode = SelectionMode.One;
            if (dateFormat.Length == 0) return;
            foreach (PropertyDescriptor field in ListBindingHelper.GetListItemProperties(grid.DataSource))
                if (field.PropertyType == typeof(DateTime))
                    grid.TableDescriptor.Columns[field.Name].Appearance.AnyRecordFieldCell.Format = dateFormat;
        }

        /// <summary>
        /// The selected record's value of column (hidden columns included); default when no record
        /// is selected or the value is empty.
        /// </summary>
        public static T GetCellValue<T>(GridGroupingControl grid, string column)
        {
            var value = grid.Table.CurrentRecord?.GetValue(column);
            if (value == null || value == DBNull.Value) return default;
            return (T)Convert.ChangeType(value, typeof(T));
        }

        private static (List<string> Columns, List<List<string>> Rows) GridData(GridGroupingControl grid)
        {
            var columns = grid.TableDescriptor.VisibleColumns.Cast<GridVisibleColumnDescriptor>().Select(c => c.Name).ToList();
            var rows = grid.Table.FilteredRecords
                .Select(r => columns.Select(c => Convert.ToString(r.GetValue(c), Globals.CultureInfo)).ToList()).ToList();
            return (columns, rows);
        }

        private static string ExportFile(string title, string ext)
        {
            var name = string.Concat(title.Split(Path.GetInvalidFileNameChars()));
            return Path.Combine(Path.GetTempPath(), $"{name} {DateTime.Now:yyyyMMdd-HHmmss}.{ext}");
        }

        /// <summary>
        /// Writes the grid to an .xlsx under the title; its path, or "" when nothing was written.
        /// </summary>
        public static string ExportDataGridToXls(GridGroupingControl grid, string title)
        {
            try
            {
                var (columns, rows) = GridData(grid);
                var path = ExportFile(title, "xlsx");
                using (var wb = new XLWorkbook())
                {
                    var ws = wb.Worksheets.Add("Data");
                    ws.Cell(1, 1).Value = title;
                    ws.Cell(1, 1).Style.Font.Bold = true;
                    for (var c = 0; c < columns.Count; c++)
                    {
                        ws.Cell(3, c + 1).Value = columns[c];
                        ws.Cell(3, c + 1).Style.Font.Bold = true;
                        for (var r = 0; r < rows.Count; r++)
                            ws.Cell(r + 4, c + 1).Value = rows[r][c];
                    }
                    ws.Columns().AdjustToContents();
                    wb.SaveAs(path);
                }
                return path;
            }
            catch (Exception e)
            {
                DebugHelper.ErrorLog("EXPORT", nameof(DataGridHelper), MethodBase.GetCurrentMethod()?.Name, e, true, null, true);
                return "";
            }
        }

        /// <summary>
        /// Writes the grid to a landscape A4 PDF under the title, one line per row; its path, or ""
        /// when nothing was written.
        /// </summary>
        public static string ExportDataGridToPdf(GridGroupingControl grid, string title)
        {
            try
            {
                var (columns, rows) = GridData(grid);
                var path = ExportFile(title, "pdf");
                var builder = new PdfDocumentBuilder();
                var font = builder.AddStandard14Font(Standard14Font.Helvetica);
                var bold = builder.AddStandard14Font(Standard14Font.HelveticaBold);
                const double left = 30, top = 560, lineHeight = 16;
                var colWidth = (842 - 2 * left) / Math.Max(1, columns.Count);
                var maxChars = (int)(colWidth / 5.2);
                PdfPageBuilder page = null;
                var y = 0.0;

                void Line(IList<string> cells, PdfDocumentBuilder.AddedFont f)
                {
                    if (page == null || y < 30)
                    {
                        page = builder.AddPage(PageSize.A4, false);
                        page.AddText(title, 14, new PdfPoint(left, top), bold);
                        y = top - 2 * lineHeight;
                        if (f != bold) Line(columns, bold);
                    }
                    for (var c = 0; c < cells.Count; c++)
                    {
                        var text = cells[c].Length > maxChars ? cells[c].Substring(0, maxChars) : cells[c];
                        page.AddText(text, 9, new PdfPoint(left + c * colWidth, y), f);
                    }
                    y -= lineHeight;
                }

                Line(columns, bold);
                foreach (var row in rows)
                    Line(row, font);
                File.WriteAllBytes(path, builder.Build());
                return path;
            }
            catch (Exception e)
            {
                DebugHelper.ErrorLog("EXPORT", nameof(DataGridHelper), MethodBase.GetCurrentMethod()?.Name, e, true, null, true);
                return "";
            }
        }
    }
}
