/*
 * Drives the ProsesPengajuan request form and the dialogs it opens, checking what it shows and
 * what it writes to the database and API storage. Open fills the form's request properties, shows
 * it and waits until the template combo has loaded its two entries; tests then click its controls.
 * Modal dialogs (the form opened from the home list, the attachment list, the chat) are scripted
 * through When. That script runs on a timer tick inside the dialog's own message loop. Message
 * boxes and file dialogs are answered by the base class, so their texts collect in Messages and
 * SaveAs picks a file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using id.go.torlator.fenlerio.khebat;
using id.go.torlator.fenlerio.khebat.Views.Common;
using id.go.torlator.fenlerio.khebat.Views.Dinas;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace Khebat.Tests
{
    public class ProsesPengajuanTests : UiTest
    {
        private readonly string _dir = NewFolder();
        private ProsesPengajuan _form;

        /// <summary>
        /// Applicant 4 is the default because the seed has identity files for that id; 6 is used
        /// where an applicant has none.
        /// </summary>
        private ProsesPengajuan Open(int idPemohon = 4)
        {
            _form = new ProsesPengajuan
            {
                IdDisposisi = 1, IdPengajuan = 1, IdPemohon = idPemohon, JenisLayanan = "Surat Keterangan Domisili",
                NamaPemohon = "Dewi Lestari", NikPemohon = "3507016608920004", NoTelp = "081234500004",
                AlamatPemohon = "Jl. Mawar 12", KetPengajuan = "Untuk keperluan pendaftaran sekolah anak."
            };
            _form.Show();
            // Later clicks assume the template list is filled; the last test picks index 0 from
            // it.
            Wait(() => Find<ComboBox>(_form, "ComboFormatSurat").Items.Count == 2);
            return _form;
        }

        private T Get<T>(string name) where T : Control => Find<T>(_form, name);

        [Fact]
        public void TheHomeListOpensTheRequestWithTheApplicantAndTolakNeedsAReason()
        {
            var main = new MainForm();
            main.Show();
            // The home grid lists two pending dispositions, and rejecting one must leave a single
            // row.
            var list = Field<DataGridView>(main, "_gridDisposisi");
            Assert.Equal(2, list.Rows.Count);
            var shown = new List<string>();
            When<ProsesPengajuan>(async p =>
            {
                _form = p;
                // The photo and templates arrive after the form shows, so reading them earlier
                // would find them empty; Until waits without blocking the dialog's loop.
                await Until(() => Get<PictureBox>("PictureProfil").Image != null && Get<ComboBox>("ComboFormatSurat").Items.Count == 2);
                shown.AddRange(new[] { "LabelNama", "LabelNik", "LabelNoTelp", "LabelAlamat", "LabelJenis" }.Select(n => Get<Label>(n).Text));
                shown.Add(Get<PictureBox>("PictureProfil").Image.Width.ToString());
                // The first click, with no reason typed, only shows a prompt. The second, with a
                // reason, asks for confirmation, which the default Yes answer accepts.
                Get<Button>("ButtonBatal").PerformClick();
                Get<TextBoxExt>("TextPesan").Text = "FOTO KTP TIDAK TERBACA";
                Get<Button>("ButtonBatal").PerformClick();
            });
            // This click opens the request form for the selected row; the gathered values are
            // asserted only after it returns.
            Field<Button>(main, "_buttonProses").PerformClick();

            Assert.Equal(new[] { "Dewi Lestari", "3507016608920004", "081234500004", "Jl. Mawar 12", "Surat Keterangan Domisili", "16" }, shown);
            Assert.Equal(new[] { "Masukan pesan/alasan tolak pengajuan ini.", "Tolak pengajuan ini?" }, Messages);
            // Rejection stores status T with the reason in the disposition, and status T on the
            // request.
            Assert.Equal("T FOTO KTP TIDAK TERBACA", Scalar("SELECT CONCAT(status, ' ', pesan) FROM disposisi WHERE disposisi_id = 1"));
            Assert.Equal("T", Scalar("SELECT status FROM pengajuan WHERE pengajuan_id = 1"));
            Assert.Equal("Rudi Hartono", Assert.Single(list.Rows.Cast<DataGridViewRow>()).Cells["Nama Pemohon"].Value);
        }

        /// <summary>
        /// Returns the list's item texts, then "Tidak ada data" if the form's only label is showing
        /// or "" otherwise. When an item index is given, it also returns the path of the file that
        /// opening or saving wrote into the list form's temp folder.
        /// </summary>
        private List<string> Lampiran(string picture, int item, bool save)
        {
            var seen = new List<string>();
            When<DaftarLampiran>(async d =>
            {
                var list = Find<ListView>(d, "ListFiles");
                seen.AddRange(list.Items.Cast<ListViewItem>().Select(i => i.Text));
                seen.Add(d.Controls.OfType<Label>().Single().Visible ? "Tidak ada data" : "");
                if (item >= 0)
                {
                    list.Items[item].Selected = true;
                    // Context menu item 1 saves through a file dialog answered with SaveAs;
                    // activation opens the file instead.
                    if (save) list.ContextMenuStrip.Items[1].PerformClick(); else Raise(list, "ItemActivate");
                    var folder = Field<string>(d, "_tempFolder");
                    // SaveAs turns null once the base class has used it for the dialog. When
                    // nothing was set it is already null, so only the file in the temp folder is
                    // waited for.
                    await Until(() => SaveAs == null && Directory.Exists(folder) && Directory.GetFiles(folder).Any());
                    seen.Add(Directory.GetFiles(folder).Single());
                }
                d.Close();
            });
            Raise(Get<PictureBox>(picture), "Click");
            return seen;
        }

        /// <summary>
        /// Seed files that downloaded bytes are compared with, byte for byte.
        /// </summary>
        private static string Seed(string path) => Path.Combine(Root, "stubs", "ApiServer", "seed", path);

        [Fact]
        public void IdentityFilesListAndSaveWhereTheUserSays()
        {
            Open();
            SaveAs = Path.Combine(_dir, "kk-dewi.pdf");
            // Item 1 is the second identity file; with SaveAs set it is written to that path.
            var seen = Lampiran("PictureIdentitas", 1, true);
            // Only the first three entries are checked, because the fourth is the temp file path.
            Assert.Equal(new[] { "KTP", "Kartu Keluarga", "" }, seen.Take(3));
            Wait(() => File.Exists(Path.Combine(_dir, "kk-dewi.pdf")));
            Assert.Equal(File.ReadAllBytes(Seed("identitas/4/kk.pdf")), File.ReadAllBytes(Path.Combine(_dir, "kk-dewi.pdf")));

            // Changing the applicant on the open form makes the next listing use id 6, which has
            // no identity files, so only the empty-list marker comes back.
            _form.IdPemohon = 6;
            Assert.Equal(new[] { "Tidak ada data" }, Lampiran("PictureIdentitas", -1, false));
        }

        [Fact]
        public void AttachmentsListAndOpenFromTheApiServer()
        {
            Open();
            var seen = Lampiran("PictureLampiran", 0, false);
            // Attachment names come back with a leading #, and item 0's downloaded temp copy must
            // match the seed file.
            Assert.Equal(new[] { "#Surat Pengantar RT", "#Foto Rumah", "" }, seen.Take(3));
            Assert.Equal(File.ReadAllBytes(Seed("lampiran/1/pengantar_rt.pdf")), File.ReadAllBytes(seen[3]));
        }

        [Fact]
        public void TheRemarkShowsInAMessageBox()
        {
            // Clicking the remark icon shows the request's remark text in a message box.
            Raise(Open().Controls.Find("PictureKet", true).Single(), "Click");
            Assert.Equal(new[] { "Untuk keperluan pendaftaran sekolah anak." }, Messages);
        }

        [Fact]
        public void ChatShowsTheMessagesWithTheirWritersAndSendsANonEmptyOne()
        {
            Open();
            var texts = new List<string>();
            When<ChatPengajuan>(c =>
            {
                var chat = Find<TextBox>(c, "TextChat");
                texts.Add(chat.Text);
                // With the message box empty, sending shows a prompt and posts nothing; the second
                // send posts the typed text.
                Find<Button>(c, "ButtonKirim").PerformClick();
                Find<TextBox>(c, "TextPesan").Text = "Sudah kami terima.";
                Find<Button>(c, "ButtonKirim").PerformClick();
                texts.Add(chat.Text);
                c.Close();
            });
            Raise(Get<PictureBox>("PictureChat"), "Click");

            // Each entry is a bracketed time, the writer's name, "(Pemohon)" for the applicant,
            // and the text on the next line; the staff reply has no role suffix.
            Assert.Equal("[01/12/2026 09:20] Dewi Lestari (Pemohon):\r\nMohon diproses, terima kasih.", texts[0].Trim());
            Assert.Equal(new[] { "Tulis pesan terlebih dahulu." }, Messages);
            Assert.EndsWith("] Budi Santoso:\r\nSudah kami terima.", texts[1].Trim());
            // A count of one shows only the non-empty send was stored for user 1.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM chat_pengajuan WHERE pengajuan_id = 1 AND user_id = 1"));
        }

        [Fact]
        public void WithoutAPhotoTheTemplatesStillFill()
        {
            // Open already waited for the templates, so this shows they still load for an
            // applicant without a photo.
            Open(6);
            Assert.Null(Get<PictureBox>("PictureProfil").Image);
        }

        [Fact]
        public void TheCounterShowsTheCharactersLeft()
        {
            Open();
            // The label shows 3500 minus the text length: "ABC" gives 3497, and empty gives 3500.
            Get<TextBoxExt>("TextPesan").Text = "ABC";
            Assert.Equal("3497", Get<Label>("LabelCount").Text);
            Get<TextBoxExt>("TextPesan").Text = "";
            Assert.Equal("3500", Get<Label>("LabelCount").Text);
        }

        [Fact]
        public void ProsesChecksEachFieldThenMakesAndStoresTheLetter()
        {
            Open();
            var docx = DocumentTests.MakeDocx(Path.Combine(_dir, "surat.docx"), "Nomor: ${NOMORSURAT}", "LURAH SUKAMAJU UTARA");
            var proses = Get<Button>("ButtonSimpan");
            // Each click with a field still missing shows one prompt and leaves the form open. The
            // prompts come in the order number, subject, template, file.
            proses.PerformClick();
            Get<TextBoxExt>("TextNoSurat").Text = "470/7/2026";
            proses.PerformClick();
            Get<TextBoxExt>("TextPerihal").Text = "KETERANGAN DOMISILI";
            proses.PerformClick();
            Get<ComboBox>("ComboFormatSurat").SelectedIndex = 0;
            proses.PerformClick();
            SaveAs = docx;
            // SaveAs answers the open-file dialog, and the text box then shows only the file name.
            Get<Button>("ButtonOpen").PerformClick();
            Assert.Equal("surat.docx", Get<TextBoxExt>("TextFileSurat").Text);
            proses.PerformClick();
            // A complete submission closes and disposes the form.
            Wait(() => _form.IsDisposed);

            Assert.Equal(new[] { "Masukan nomor surat.", "Masukan perihal surat.", "Pilih template/format surat.", "Pilih file surat." }, Messages);
            Assert.True(_form.IsDataSaved);
            Assert.Equal("S S", Scalar("SELECT CONCAT(p.status, ' ', d.status) FROM pengajuan p JOIN disposisi d ON d.pengajuan_id = p.pengajuan_id WHERE d.disposisi_id = 1"));
            // Template index 0 in the combo is stored as template_id 1.
            var qr = (string)Scalar("SELECT qr_code FROM surat_pengajuan WHERE nomor_surat = '470/7/2026' AND template_id = 1 AND perihal = 'KETERANGAN DOMISILI'");
            // The stored letter lies under the applicant's folder 4 and is named from its qr_code
            // plus 11. It must have the number filled in and one image on page 1.
            using (var pdf = UglyToad.PdfPig.PdfDocument.Open(Path.Combine(Root, ".api-storage", "surat", "4", qr + "11.pdf")))
            {
                Assert.Contains("Nomor: 470/7/2026", pdf.GetPage(1).Text);
                Assert.Single(pdf.GetPage(1).GetImages());
            }
        }
    }
}
