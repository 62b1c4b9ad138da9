using id.go.torlator.fenlerio.khebat.Controllers;
using id.go.torlator.fenlerio.khebat.Helper;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace id.go.torlator.fenlerio.khebat.Views.Common
{
    /// <summary>
    /// The files of a request: JenisLampiran "1" its attachments (IdData), "2" the applicant's
    /// identity files (IdPemohon). An item opens on activation or is saved through the menu.
    /// </summary>
    public sealed class DaftarLampiran : Form
    {
        private readonly SuratController _controller = new SuratController();
        private readonly string _tempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public string JenisLampiran;
        public int IdData, IdPemohon;

        private ListView ListFiles;
        private Label LabelKosong;

        public DaftarLampiran()
        {
            InitializeComponent();
            BackColor = Globals.PrimaryBgColor;
        }

        private void DaftarLampiran_Load(object sender, EventArgs e)
        {
            Text = JenisLampiran == "1" ? "Lampiran Pengajuan" : "Identitas Pemohon";
            if (JenisLampiran == "1")
                _controller.GetLampiranPengajuan(IdData, ListFiles, this);
            else
                _controller.GetIdentitas(IdPemohon, ListFiles, this);
            LabelKosong.Visible = !_controller.IsFilesExist;
        }

        private void Download(bool openFile)
        {
            if (ListFiles.SelectedItems.Count == 0) return;
            var fileName = (string)ListFiles.SelectedItems[0].Tag;
            if (JenisLampiran == "1")
                _controller.DownloadLampiranPengajuan(_tempFolder, IdData, IdPemohon, fileName, this, openFile);
            else
                _controller.DownloadIdentitas(_tempFolder, IdPemohon, fileName, this, openFile);
        }

        private void InitializeComponent()
        {
            var menu = new ContextMenuStrip();
            menu.Items.Add("Buka", null, (s, e) => Download(true));
            menu.Items.Add("Simpan sebagai...", null, (s, e) => Download(false));
            ListFiles = new ListView { Name = "ListFiles", Dock = DockStyle.Fill, MultiSelect = false, ContextMenuStrip = menu };
            ListFiles.ItemActivate += (s, e) => Download(true);
            LabelKosong = new Label
            {
                Dock = DockStyle.Fill, Text = "Tidak ada data", TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 20.25F, FontStyle.Bold), ForeColor = Color.Silver, Visible = false
            };
            Controls.Add(ListFiles);
            Controls.Add(LabelKosong);
            ClientSize = new Size(520, 320);
            Font = new Font("Segoe UI", 9F);
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "DaftarLampiran";
            Text = "Daftar Lampiran";
            Load += DaftarLampiran_Load;
        }
    }
}
