using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using id.go.torlator.fenlerio.khebat.Helper;
using id.go.torlator.fenlerio.khebat.Views.Common;
using id.go.torlator.fenlerio.khebat.Views.Dinas;
using MySql.Data.MySqlClient;

namespace id.go.torlator.fenlerio.khebat
{
    /// <summary>
    /// The MDI parent. Its home panel lists the requests whose disposition waits for the signed-in
    /// user; a screen opened from the menu hides the panel while it is open.
    /// </summary>
    public sealed class MainForm : Form
    {
        private readonly Panel _homePanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12) };
        private readonly DataGridView _gridDisposisi = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, MultiSelect = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, BackgroundColor = Color.White,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells
        };
        private readonly Label _labelKosong = new Label
        {
            Dock = DockStyle.Fill, Text = "Tidak ada data", TextAlign = ContentAlignment.MiddleCenter,
            Font = new Font("Segoe UI", 20.25F, FontStyle.Bold), ForeColor = Color.Silver
        };
        private readonly Button _buttonProses = new Button { Text = "PROSES PENGAJUAN", Dock = DockStyle.Bottom, Height = 36 };

        public MainForm()
        {
            IsMdiContainer = true;
            Text = $"{Application.ProductName} - {Globals.UserNamaLengkap} ({Globals.UserJabatan}, Kelurahan {Globals.UserKelurahan})";
            ClientSize = new Size(1000, 680);
            StartPosition = FormStartPosition.CenterScreen;

            var menu = new MenuStrip();
            var menuData = new ToolStripMenuItem("Data");
            menuData.DropDownItems.Add("Data Pejabat RT/RW", null, (s, e) => OpenDataRtRw());
            menu.Items.Add(menuData);
            menu.Items.Add("Pengajuan", null, (s, e) => LoadDisposisi());

            var header = new Label
            {
                Dock = DockStyle.Top, Height = 32, Text = "Pengajuan yang menunggu proses",
                Font = new Font("Segoe UI", 11.25F, FontStyle.Bold), ForeColor = Color.DimGray
            };
            _homePanel.BackColor = Globals.PrimaryBgColor;
            _homePanel.Controls.Add(_gridDisposisi);
            _homePanel.Controls.Add(_labelKosong);
            _homePanel.Controls.Add(_buttonProses);
            _homePanel.Controls.Add(header);
            _gridDisposisi.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) OpenPengajuan(); };
            _buttonProses.Click += (s, e) => OpenPengajuan();

            Controls.Add(_homePanel);
            Controls.Add(menu);
            MainMenuStrip = menu;
            Load += (s, e) => LoadDisposisi();
        }

        public bool ShowPanel
        {
            get => _homePanel.Visible;
            set => _homePanel.Visible = value;
        }

        /// <summary>
        /// Children fill the MDI area without a frame (managed code: no user32 under Mono).
        /// </summary>
        public void RemoveChildBorder()
        {
            foreach (var child in MdiChildren)
            {
                child.FormBorderStyle = FormBorderStyle.None;
                child.Dock = DockStyle.Fill;
            }
        }

        private void OpenDataRtRw()
        {
            var open = MdiChildren.OfType<DataRtRw>().FirstOrDefault();
            if (open != null)
            {
                open.Activate();
                return;
            }
            new DataRtRw { MdiParent = this }.Show();
        }

        private void LoadDisposisi()
        {
            var dt = new DataTable();
            try
            {
                using (var conn = new DbConnection().GetDbConnection())
                using (var cmd = new MySqlCommand("sp_list_disposisi", conn) { CommandType = CommandType.StoredProcedure })
                {
                    cmd.Parameters.AddWithValue("@p_user_id", Globals.UserId);
                    new MySqlDataAdapter(cmd).Fill(dt);
                }
            }
            catch (Exception e)
            {
                DebugHelper.ErrorLog("PENGAJUAN", nameof(MainForm), MethodBase.GetCurrentMethod()?.Name, e, true, null, true);
            }

            _gridDisposisi.DataSource = dt;
            _gridDisposisi.AutoResizeColumns();
            foreach (var hidden in new[] { "disposisi_id", "pengajuan_id", "user_id" })
                if (_gridDisposisi.Columns.Contains(hidden)) _gridDisposisi.Columns[hidden].Visible = false;
            _gridDisposisi.Visible = _buttonProses.Visible = dt.Rows.Count > 0;
            _labelKosong.Visible = dt.Rows.Count == 0;
        }

        private void OpenPengajuan()
        {
            if (!(_gridDisposisi.CurrentRow?.DataBoundItem is DataRowView row)) return;
            using var form = new ProsesPengajuan
            {
                IdDisposisi = (int)row["disposisi_id"],
                IdPengajuan = (int)row["pengajuan_id"],
                IdPemohon = (int)row["user_id"],
                JenisLayanan = row["Layanan"].ToString(),
                NamaPemohon = row["Nama Pemohon"].ToString(),
                NikPemohon = row["N.I.K"].ToString(),
                NoTelp = row["No. Telp"].ToString(),
                AlamatPemohon = row["Alamat"].ToString(),
                KetPengajuan = row["Keterangan"].ToString()
            };
            form.ShowDialog(this);
            if (form.IsDataSaved) LoadDisposisi();
        }
    }
}
