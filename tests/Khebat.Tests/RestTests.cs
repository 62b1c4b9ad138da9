/*
 * Calls SuratController methods directly against the seeded database and the API server, with a
 * shown form as owner. Upload and delete calls return tasks that Run waits on. Downloads return
 * nothing, so their files are awaited by polling the target folder with WaitForFile, or the SaveAs
 * path when a file dialog is used. Each test then checks rows with Scalar and compares downloaded
 * bytes with what was sent.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using id.go.torlator.fenlerio.khebat.Controllers;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Xunit;

namespace Khebat.Tests
{
    /// <summary>The controller calls that go through the API server stand-in.</summary>
    public class RestTests : UiTest
    {
        private readonly SuratController _controller = new SuratController();
        private readonly Form _form = new Form();
        private readonly string _dir = NewFolder();

        /// <summary>
        /// Shown up front so the controller is handed a visible window.
        /// </summary>
        public RestTests() => _form.Show();

        /// <summary>
        /// Writes 3000 bytes of (i * 31) mod 256 starting at i = seed, so different seeds give
        /// different content.
        /// </summary>
        private string NewFile(string name, int seed)
        {
            var path = Path.Combine(_dir, name);
            File.WriteAllBytes(path, Enumerable.Range(seed, 3000).Select(i => (byte)(i * 31 % 256)).ToArray());
            return path;
        }

        /// <summary>
        /// Waits for a non-empty match, which skips a file still at zero length, then requires
        /// exactly one match.
        /// </summary>
        private static byte[] WaitForFile(string folder, string pattern)
        {
            Wait(() => Directory.Exists(folder) && Directory.GetFiles(folder, pattern).Any(f => new FileInfo(f).Length > 0));
            return File.ReadAllBytes(Directory.GetFiles(folder, pattern).Single());
        }

        [Fact]
        public void ATemplateUploadedBySimpanTemplateDownloadsBackToOpenAndToSave()
        {
            var file = NewFile("surat.docx", 1);
            // Only the file name, not its path, is stored in file_template.
            Assert.True(Run(_controller.SimpanTemplate("1", 0, "Keterangan Usaha", "1", 380, 60, 100, "1", "LURAH", 0, 0, "0", "", file, _form)));
            var id = (int)Scalar("SELECT template_id FROM template_surat WHERE nama_template = 'Keterangan Usaha'");
            Assert.Equal("surat.docx", Scalar($"SELECT file_template FROM template_surat WHERE template_id = {id}"));

            var opened = Path.Combine(_dir, "open");
            _controller.DownloadTemplate(opened, id, "Keterangan Usaha", _form);
            Assert.Equal(File.ReadAllBytes(file), WaitForFile(opened, "*.docx"));

            SaveAs = Path.Combine(_dir, "disimpan.docx");
            // With false as the last argument the file comes through a save dialog, which is
            // answered with SaveAs.
            _controller.DownloadTemplate(Path.Combine(_dir, "save"), id, "Keterangan Usaha", _form, false);
            Wait(() => File.Exists(Path.Combine(_dir, "disimpan.docx")));
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(_dir, "disimpan.docx")));
        }

        [Fact]
        public void HapusTemplateWithStatusNDeletesItOnTheServerAndOtherwiseFlagsItD()
        {
            // Status N removes the row, and deleting the same id again returns false.
            Assert.True(Run(_controller.HapusTemplate(2, "Pengantar Umum", "N")));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM template_surat WHERE template_id = 2"));
            Assert.False(Run(_controller.HapusTemplate(2, "Pengantar Umum", "N")));
            // Status A keeps the row and sets flg to D.
            Assert.True(Run(_controller.HapusTemplate(1, "Keterangan Domisili", "A")));
            Assert.Equal("D", Scalar("SELECT flg FROM template_surat WHERE template_id = 1"));
            // Answering No to the confirmation makes the call return false without deleting the
            // row.
            Answer = DialogResult.No;
            Assert.False(Run(_controller.HapusTemplate(1, "Keterangan Domisili", "N")));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM template_surat WHERE template_id = 1"));
        }

        [Fact]
        public void AProcessedLetterIsListedDownloadsAndItsFileIsReplaced()
        {
            _controller.WorkFolder = Path.Combine(_dir, "work");
            var letter = DocumentTests.MakePdf(Path.Combine(_dir, "surat.pdf"), "Surat nomor 1");
            // Processing request 1 for applicant 4 with the letter marks the request S.
            Assert.True(Run(_controller.ProsesPengajuan(4, 1, 2, "2026-12-14", "470/1/2026", "DOMISILI", "Selesai", letter, _form)));
            Assert.Equal("S", Scalar("SELECT status FROM pengajuan WHERE pengajuan_id = 1"));

            var grid = new GridGroupingControl();
            _form.Controls.Add(grid);
            _controller.GetDataSurat(grid, _form);
            // Waiting on IsDataExist lets the grid fill before its single record is read.
            Wait(() => _controller.IsDataExist);
            var record = grid.Table.FilteredRecords.Single();
            Assert.Equal("470/1/2026", record.GetValue("Nomor Surat"));
            var id = (int)record.GetValue("surat_id");

            _controller.DownloadSurat(Path.Combine(_dir, "dl1"), id, (int)record.GetValue("pengguna_id"), _form);
            Assert.Equal(File.ReadAllBytes(letter), WaitForFile(Path.Combine(_dir, "dl1"), "*.pdf"));

            var newer = DocumentTests.MakePdf(Path.Combine(_dir, "baru.pdf"), "Surat nomor 1 (perbaikan)");
            // UpdateFileSurat replaces the stored file, so a second download yields the new bytes.
            Assert.True(Run(_controller.UpdateFileSurat(id, 2, 4, "DOMISILI", newer, _form)));
            _controller.DownloadSurat(Path.Combine(_dir, "dl2"), id, 4, _form);
            Assert.Equal(File.ReadAllBytes(newer), WaitForFile(Path.Combine(_dir, "dl2"), "*.pdf"));
        }

        [Fact]
        public void AFileNameOutsideTheTempFolderIsRefusedBeforeAnythingIsFetched()
        {
            // Names with a parent-directory step are refused in either separator style, and each
            // call adds one failure message.
            _controller.DownloadLampiranPengajuan(_dir, 1, 4, @"..\x", _form);
            Assert.Equal(new[] { "Gagal download file lampiran." }, Messages);
            _controller.DownloadIdentitas(_dir, 4, "../x", _form);
            Assert.Equal("Gagal download foto identitas.", Messages.Last());
        }
    }
}
