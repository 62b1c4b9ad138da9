/*
 * Drives the RT/RW officials screen end to end. Each test opens MainForm, clicks the first item of
 * the first menu to open the screen as an MDI child, and waits until its grid is shown. The tests
 * then act through named controls and read results from the grid's filtered records, the messages
 * gathered by the base class, and Scalar queries. Dialogs opened by a button are handled by a When
 * callback registered before the click. The export tests reach private menu items by reflection
 * and open the newest matching file in the temp folder with ClosedXML or PdfPig.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClosedXML.Excel;
using id.go.torlator.fenlerio.khebat;
using id.go.torlator.fenlerio.khebat.Helper.UI.RJControls;
using id.go.torlator.fenlerio.khebat.Views.Common;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Xunit;

namespace Khebat.Tests
{
    public class DataRtRwTests : UiTest
    {
        private readonly DataRtRw _form;
        private readonly GridGroupingControl _grid;

        public DataRtRwTests()
        {
            var main = new MainForm();
            main.Show();
            ((ToolStripMenuItem)main.MainMenuStrip.Items[0]).DropDownItems[0].PerformClick();
            // Single fails the test if the menu click opened no such screen, or more than one.
            _form = main.MdiChildren.OfType<DataRtRw>().Single();
            _grid = Find<GridGroupingControl>(_form, "DataGGC");
            // The grid becomes visible only once the data is loaded, so every test starts from a
            // full list.
            Wait(() => _grid.Visible);
        }

        private List<string> Names() => _grid.Table.FilteredRecords.Select(r => (string)r.GetValue("Nama Lengkap")).ToList();
        private void Click(string button) => Find<RjButton>(_form, button).PerformClick();

        [Fact]
        public void ListsTheOfficialsAndRefreshHidesTheGridWhenThereAreNone()
        {
            Assert.Equal(new[] { "Agus Salim", "Ma'ruf Hidayat", "Siti Aminah" }, Names());
            var shown = _grid.TableDescriptor.VisibleColumns.Cast<GridVisibleColumnDescriptor>().Select(c => c.Name);
            // Only these five columns are shown, so the id columns stay hidden.
            Assert.Equal(new[] { "Nama Lengkap", "N.I.K", "Email", "No. Telp", "RT/RW" }, shown);
            // After every official is deleted, Refresh hides the grid and shows label3 instead.
            Scalar("DELETE FROM pengguna");
            Click("ButtonRefresh");
            Assert.False(_grid.Visible);
            Assert.True(_form.Controls.Find("label3", true).Single().Visible);
        }

        [Fact]
        public void SearchFiltersOnFourColumnsTakingWildcardsAndQuotesLiterally()
        {
            var cari = Find<RjTextBox>(_form, "TextCari");
            // Setting Texts filters the list on its own. The quote is matched literally and the
            // match ignores case. "%" matches nothing, so it is not treated as a LIKE wildcard. A
            // phone number shared by three officials returns all three.
            cari.Texts = "ma'ruf";
            Assert.Equal(new[] { "Ma'ruf Hidayat" }, Names());
            cari.Texts = "%";
            Assert.Empty(Names());
            cari.Texts = "siti.aminah@";
            Assert.Equal(new[] { "Siti Aminah" }, Names());
            cari.Texts = "08123450000";
            Assert.Equal(3, Names().Count);
        }

        [Fact]
        public void TambahAddsAResidentByNikAndRefusesEmptyUnknownAndDuplicate()
        {
            // The handler notes the message count, enters the NIK and clicks Cari. It then waits
            // for a new message, or for the label that shows the resident was found. Without
            // saving, the final wait condition, count + (-1), is already met, so the dialog is
            // closed at once. With saving, it waits until the dialog disposes itself or a message
            // appears.
            void Input(string nik, bool save)
            {
                When<InputRtRw>(async input =>
                {
                    var count = Messages.Count;
                    Find<TextBox>(input, "TextNik").Text = nik;
                    Find<RjButton>(input, "ButtonCari").PerformClick();
                    await Until(() => Messages.Count > count || input.Controls.OfType<Label>().Any(l => l.Text.Contains("Kecamatan: Sukamaju")));
                    Find<RadioButton>(input, "RadioRt").Checked = true;
                    if (save) Find<RjButton>(input, "ButtonSimpan").PerformClick();
                    await Until(() => input.IsDisposed || Messages.Count > count + (save ? 0 : -1));
                    input.Close();
                });
                Click("ButtonTambah");
            }

            // An empty NIK and an unknown NIK each produce one message. The valid NIK saves Dewi
            // Lestari as RT, and exactly two messages in total prove that the save added none.
            Input("", false);
            Input("1111222233334444", false);
            Input("3507016608920004", true);
            Assert.Equal(new[] { "Masukan NIK penduduk.", "NIK tidak ditemukan." }, Messages);
            Assert.Contains("Dewi Lestari", Names());
            Assert.Equal("RT", Scalar("SELECT grup FROM pengguna WHERE pengguna_id = 4"));
            // Saving the same NIK again is refused with the duplicate message, and the row count
            // stays at one.
            Input("3507016608920004", true);
            Assert.Equal("Data RT atau RW sudah ada.", Messages.Last());
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM pengguna WHERE pengguna_id = 4"));
        }

        [Fact]
        public void HapusWarnsWithoutASelectionAndDeletesTheClickedRowAfterTheQuestion()
        {
            Click("ButtonHapus");
            Assert.Equal(new[] { "Pilih data yang akan dihpaus." }, Messages);
            // Row index 2 is the third name in the list: Agus Salim, Ma'ruf Hidayat, Siti Aminah.
            // So the question asked before the delete names Siti Aminah.
            ClickRow(_grid, 2);
            Click("ButtonHapus");
            Assert.Equal("Hapus data pejabat RT/RW kelurahan a/n Siti Aminah?", Messages.Last());
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM pengguna WHERE pengguna_id = 2"));
            Assert.Equal(new[] { "Agus Salim", "Ma'ruf Hidayat" }, Names());
        }

        private string Export(string menuItem, string ext)
        {
            // The filter is set first so that the export holds exactly one official.
            Find<RjTextBox>(_form, "TextCari").Texts = "siti";
            // One second is subtracted so that a file time rounded down still counts as written
            // after this point. Single then fails the test if no new export file is found, or more
            // than one.
            var before = DateTime.Now.AddSeconds(-1);
            var item = (ToolStripMenuItem)typeof(DataRtRw).GetField(menuItem, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_form);
            // Opening the file needs a desktop opener, which the test machine may not have.
            try { item.PerformClick(); } catch (System.ComponentModel.Win32Exception) { }
            return new DirectoryInfo(Path.GetTempPath()).GetFiles("Data Pejabat *." + ext)
                .Single(f => f.LastWriteTime >= before).FullName;
        }

        [Fact]
        public void ExportToExcelWritesTheTitleVisibleColumnsAndFilteredRows()
        {
            using (var wb = new XLWorkbook(Export("TsmExportXls", "xlsx")))
            {
                var ws = wb.Worksheet(1);
                Assert.Equal("Data Pejabat", ws.Cell(1, 1).GetString());
                // The title is in row 1, the headers in row 3 and the data from row 4. An empty
                // row 5 shows that only the filtered row was exported.
                Assert.Equal(new[] { "Nama Lengkap", "N.I.K", "Email", "No. Telp", "RT/RW" }, ws.Row(3).CellsUsed().Select(c => c.GetString()));
                Assert.Equal("Siti Aminah", ws.Cell(4, 1).GetString());
                Assert.True(ws.Cell(5, 1).IsEmpty());
            }
        }

        [Fact]
        public void ExportToPdfWritesTheTitleVisibleColumnsAndFilteredRows()
        {
            using (var pdf = UglyToad.PdfPig.PdfDocument.Open(Export("TsmExportPdf", "pdf")))
            {
                var text = pdf.GetPage(1).Text;
                // The PDF text must begin with the title and contain the header and the filtered
                // row. It must not contain a resident who was filtered out, or the hidden row_id
                // column.
                Assert.StartsWith("Data Pejabat", text);
                Assert.Contains("RT/RW", text);
                Assert.Contains("Siti Aminah", text);
                Assert.DoesNotContain("Agus", text);
                Assert.DoesNotContain("row_id", text);
            }
        }
    }
}
