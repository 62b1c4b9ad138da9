/*
 * A window listing RT/RW officials in a Syncfusion grouping grid, with buttons to add, delete and
 * refresh, a search box that filters rows, and XLS/PDF export. Loading and every reload go through
 * _controller.GetDataRtRw, which fills DataGGC. The grid's selection handler stores the row id and
 * name in _idData and _namaPejabat, and the delete handler reads them. When shown, the form hides
 * the parent's panel, and it shows the panel again when closed, so it must be hosted as an MDI
 * child of a MainForm.
 */
using id.go.torlator.fenlerio.khebat.Controllers;
using id.go.torlator.fenlerio.khebat.Helper;
using id.go.torlator.fenlerio.khebat.Helper.UI.RJControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace id.go.torlator.fenlerio.khebat.Views.Common
{
    public sealed class DataRtRw : Form
    {
        readonly PenggunaController _controller = new PenggunaController();
        readonly DatabaseHelper _dbHelper = new DatabaseHelper();
        readonly NotifHelper _notifHelper = new NotifHelper();

        /// <summary>
        /// Id of the selected record. It stays null until a row is selected and is reset after a
        /// delete, so the delete button can only act on a fresh selection.
        /// </summary>
        private int? _idData;
        private string _namaPejabat;

        private IContainer components;
        private RjButton ButtonTambah;
        private RjButton ButtonHapus;
        private RjButton ButtonRefresh;
        private RjButton ButtonMenu;
        private RjButton ButtonClose;
        private RjTextBox TextCari;
        private Syncfusion.Windows.Forms.Tools.GradientPanel gradientPanel1;
        private Label label3;
        private Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl DataGGC;
        private ContextMenuStrip cmsMenu;
        private ToolStripMenuItem TsmExportXls;
        private ToolStripMenuItem TsmExportPdf;

        public DataRtRw()
        {
            InitializeComponent();
            BackColor = Globals.PrimaryBgColor;
        }

        private void InitData() => _controller.GetDataRtRw(DataGGC, this);
        private void DataRtRw_Load(object sender, EventArgs e)
        {
            Dock = DockStyle.Fill;
            InitData();
        }

        /// <summary>
        /// Both casts require MdiParent to be a MainForm; any other parent makes them throw.
        /// </summary>
        private void DataRtRw_Shown(object sender, EventArgs e)
        {
            ((MainForm)MdiParent).ShowPanel = false;
            ((MainForm)MdiParent).RemoveChildBorder();
        }

        /// <summary>
        /// Shows again the parent panel that DataRtRw_Shown hid.
        /// </summary>
        private void DataRtRw_FormClosed(object sender, FormClosedEventArgs e) => ((MainForm)MdiParent).ShowPanel = true;

        private void ButtonTambah_Click(object sender, EventArgs e)
        {
            using InputRtRw inputForm = new InputRtRw();
            inputForm.ShowDialog(this);
            // The grid is reloaded only when the dialog reports a save, so cancelling runs no
            // query.
            if (inputForm.IsDataSaved)
                _controller.GetDataRtRw(DataGGC, this);
        }

        private void ButtonHapus_Click(object sender, EventArgs e)
        {
            try
            {
                if (!_idData.HasValue)
                {
                    _notifHelper.MsgBoxWarning("Pilih data yang akan dihpaus.", "");
                    return;
                }

                // Answering No leaves the grid and the selection unchanged.
                if (_notifHelper.MsgBoxQuestion($"Hapus data pejabat RT/RW kelurahan a/n {_namaPejabat}?", "") == DialogResult.No)
                    return;

                // A false result is turned into an exception, so the catch block shows the warning
                // and writes the log. _idData is an int, so the query text contains only digits.
                if (!_dbHelper.ExecuteSqlString($"DELETE FROM pengguna WHERE row_id = {_idData}"))
                    throw new Exception("ExecuteSqlString(query) ERROR");

                DebugHelper.EventLog("DATA PEJABAT", "SUCCESS", $"[HAPUS] ID: #{_idData}, Nama: '{_namaPejabat}'");
                _controller.GetDataRtRw(DataGGC, this);
                // Cleared after the reload, so a second click warns instead of deleting again.
                _idData = null;
            }
            catch (Exception ex)
            {
                _notifHelper.MsgBoxWarning("Gagal hapus data RT/RW Kelurahan.", "");
                DebugHelper.ErrorLog("DATA PEGAWAI", Name, MethodBase.GetCurrentMethod()?.Name, ex, true, null, false);
            }
        }

        private void ButtonRefresh_Click(object sender, EventArgs e) => _controller.GetDataRtRw(DataGGC, this);
        /// <summary>
        /// Opens the menu just under the button: x = 315 and y = 12 + 36 = 48 with the designer
        /// values.
        /// </summary>
        private void ButtonMenu_Click(object sender, EventArgs e) => cmsMenu.Show(this, ButtonMenu.Left, ButtonMenu.Top + ButtonMenu.Height);
        private void ButtonClose_Click(object sender, EventArgs e) => Close();

        #region context-menu

        private void TsmExportXls_Click(object sender, EventArgs e)
        {
            // Export is skipped while the grid is hidden; the designer starts it hidden above the
            // "no data" label.
            if (!DataGGC.Visible)
                return;

            //export grid menjadi file xls
            string filepath = DataGridHelper.ExportDataGridToXls(DataGGC, Text);
            if (string.IsNullOrEmpty(filepath))
                return;

            //buka file xls menggunakan software excel, atau bisa juga dibuka menggunakan software bawaan
            System.Diagnostics.Process.Start(filepath);
        }

        private void TsmExportPdf_Click(object sender, EventArgs e)
        {
            if (!DataGGC.Visible)
                return;

            //export grid menjadi file pdf
            string filepath = DataGridHelper.ExportDataGridToPdf(DataGGC, Text);
            if (string.IsNullOrEmpty(filepath))
                return;

            //buka file pdf menggunakan software bawaan
            System.Diagnostics.Process.Start(filepath);
        }

        #endregion context-menu

        #region datagrid

        private void DataGGC_TableControlCurrentCellActivating(object sender,
        Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCurrentCellActivatingEventArgs e)
        {
            // Keeps the current cell in the first column whatever cell is clicked.
            e.Inner.ColIndex = 0;
        }

        private void DataGGC_SelectedRecordsChanged(object sender, Syncfusion.Grouping.SelectedRecordsChangedEventArgs e)
        {
            // Reads the row_id and "Nama Lengkap" cells of the current selection. Delete uses
            // both, and the name appears in its confirmation prompt and log.
            _idData = DataGridHelper.GetCellValue<int>(DataGGC, "row_id");
            _namaPejabat = DataGridHelper.GetCellValue<string>(DataGGC, "Nama Lengkap");
        }

        #endregion datagrid

        #region text-filter

        private void TextCari__TextChanged(object sender, EventArgs e)
        {
            // Builds a filter on the controller's BindData that ORs LIKE '%text%' over four
            // columns. The text is trimmed and escaped once for each column.
            if (DataGGC.Visible)
                _controller.BindData.Filter = "([Nama Lengkap]) LIKE '%" + EscapeFilter(TextCari.Texts.Trim()) + "%' OR [N.I.K] LIKE '%" + EscapeFilter(TextCari.Texts.Trim()) + "%' OR [Email] LIKE '%" + EscapeFilter(TextCari.Texts.Trim()) + "%' OR [No. Telp] LIKE '%" + EscapeFilter(TextCari.Texts.Trim()) + "%'";
        }

        /// <summary>
        /// Wraps *, %, [ and ] in brackets so they match literally, and doubles single quotes so
        /// the quoted literal is not cut short. For example, "O'Neil*" becomes "O''Neil[*]".
        /// </summary>
        private static string EscapeFilter(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    sb.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    sb.Append("''");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        #endregion text-filter

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The form's Name is set to "DataPejabat", and that is the value ErrorLog
        /// receives in the delete handler.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DataRtRw));
            gradientPanel1 = new Syncfusion.Windows.Forms.Tools.GradientPanel();
            DataGGC = new Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl();
            label3 = new Label();
            cmsMenu = new ContextMenuStrip(components);
            TsmExportXls = new ToolStripMenuItem();
            TsmExportPdf = new ToolStripMenuItem();
            TextCari = new RjTextBox();
            ButtonClose = new RjButton();
            ButtonMenu = new RjButton();
            ButtonRefresh = new RjButton();
            ButtonHapus = new RjButton();
            ButtonTambah = new RjButton();
            ((ISupportInitialize)gradientPanel1).BeginInit();
            gradientPanel1.SuspendLayout();
            ((ISupportInitialize)DataGGC).BeginInit();
            cmsMenu.SuspendLayout();
            SuspendLayout();
            // 
            // gradientPanel1
            // 
            gradientPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gradientPanel1.BorderColor = Color.Silver;
            gradientPanel1.BorderStyle = BorderStyle.FixedSingle;
            gradientPanel1.Controls.Add(DataGGC);
            gradientPanel1.Controls.Add(label3);
            gradientPanel1.Location = new Point(12, 61);
            gradientPanel1.Name = "gradientPanel1";
            gradientPanel1.Size = new Size(876, 527);
            gradientPanel1.TabIndex = 8;
            // 
            // DataGGC
            // 
            DataGGC.AlphaBlendSelectionColor = Color.FromArgb(130, 240, 240, 240);
            DataGGC.Appearance.ColumnHeaderCell.Interior = new Syncfusion.Drawing.BrushInfo(SystemColors.Control);
            DataGGC.BackColor = SystemColors.Window;
            DataGGC.BorderStyle = BorderStyle.None;
            DataGGC.ColorStyles = Syncfusion.Windows.Forms.ColorStyles.Office2016Colorful;
            DataGGC.Dock = DockStyle.Fill;
            DataGGC.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            DataGGC.GridOfficeScrollBars = Syncfusion.Windows.Forms.OfficeScrollBars.Office2016;
            DataGGC.GridVisualStyles = Syncfusion.Windows.Forms.GridVisualStyles.Office2016Colorful;
            DataGGC.Location = new Point(0, 0);
            DataGGC.Name = "DataGGC";
            DataGGC.Office2016ScrollBarsColorScheme = Syncfusion.Windows.Forms.ScrollBarOffice2016ColorScheme.Colorful;
            DataGGC.ShowCurrentCellBorderBehavior = Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder.GrayWhenLostFocus;
            DataGGC.ShowGroupDropArea = true;
            DataGGC.Size = new Size(874, 525);
            DataGGC.TabIndex = 25;
            DataGGC.TableDescriptor.AllowNew = false;
            DataGGC.TableDescriptor.TableOptions.CaptionRowHeight = 32;
            DataGGC.TableDescriptor.TableOptions.ColumnHeaderRowHeight = 28;
            DataGGC.TableDescriptor.TableOptions.RecordRowHeight = 28;
            DataGGC.TableOptions.SelectionBackColor = Color.FromArgb(240, 240, 240);
            DataGGC.TableOptions.SelectionTextColor = Color.DimGray;
            DataGGC.TopLevelGroupOptions.ShowColumnHeaders = true;
            DataGGC.UseRightToLeftCompatibleTextBox = true;
            DataGGC.VersionInfo = "17.3460.0.26";
            DataGGC.Visible = false;
            DataGGC.TableControlCurrentCellActivating += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCurrentCellActivatingEventHandler(DataGGC_TableControlCurrentCellActivating);
            DataGGC.SelectedRecordsChanged += new Syncfusion.Grouping.SelectedRecordsChangedEventHandler(DataGGC_SelectedRecordsChanged);
            // 
            // label3
            // 
            label3.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            label3.Font = new Font("Segoe UI", 20.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label3.ForeColor = Color.Silver;
            label3.Location = new Point(3, 242);
            label3.Name = "label3";
            label3.Size = new Size(868, 41);
            label3.TabIndex = 24;
            label3.Text = "Tidak ada data";
            label3.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // cmsMenu
            // 
            cmsMenu.Items.AddRange(new ToolStripItem[] { TsmExportXls, TsmExportPdf });
            cmsMenu.Name = "cmsMenu";
            cmsMenu.Size = new Size(171, 64);
            // 
            // TsmExportXls
            // 
            TsmExportXls.Image = (Image)resources.GetObject("TsmExportXls.Image");
            TsmExportXls.ImageScaling = ToolStripItemImageScaling.None;
            TsmExportXls.Name = "TsmExportXls";
            TsmExportXls.Size = new Size(170, 30);
            TsmExportXls.Text = "Export ke Excel...";
            TsmExportXls.Click += new EventHandler(TsmExportXls_Click);
            // 
            // TsmExportPdf
            // 
            TsmExportPdf.Image = (Image)resources.GetObject("TsmExportPdf.Image");
            TsmExportPdf.ImageScaling = ToolStripItemImageScaling.None;
            TsmExportPdf.Name = "TsmExportPdf";
            TsmExportPdf.Size = new Size(170, 30);
            TsmExportPdf.Text = "Export ke PDF...";
            TsmExportPdf.Click += new EventHandler(TsmExportPdf_Click);
            // 
            // TextCari
            // 
            TextCari.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            TextCari.BackColor = SystemColors.Window;
            TextCari.BorderColor = Color.Silver;
            TextCari.BorderFocusColor = Color.DarkOrange;
            TextCari.BorderRadius = 5;
            TextCari.BorderSize = 1;
            TextCari.Font = new Font("Segoe UI", 10.5F);
            TextCari.ForeColor = Color.FromArgb(64, 64, 64);
            TextCari.Location = new Point(598, 13);
            TextCari.Margin = new Padding(4);
            TextCari.Multiline = false;
            TextCari.Name = "TextCari";
            TextCari.Padding = new Padding(10, 7, 10, 7);
            TextCari.PasswordChar = false;
            TextCari.PlaceholderColor = Color.DarkGray;
            TextCari.PlaceholderText = "CARI DATA";
            TextCari.Size = new Size(250, 34);
            TextCari.TabIndex = 6;
            TextCari.Texts = "";
            TextCari.UnderlinedStyle = false;
            TextCari._TextChanged += new EventHandler(TextCari__TextChanged);
            // 
            // ButtonClose
            // 
            ButtonClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ButtonClose.BackColor = Color.White;
            ButtonClose.BackgroundColor = Color.White;
            ButtonClose.BorderColor = Color.Silver;
            ButtonClose.BorderRadius = 5;
            ButtonClose.BorderSize = 1;
            ButtonClose.FlatAppearance.BorderSize = 0;
            ButtonClose.FlatStyle = FlatStyle.Flat;
            ButtonClose.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            ButtonClose.ForeColor = Color.White;
            ButtonClose.Image = (Image)resources.GetObject("ButtonClose.Image");
            ButtonClose.ImageAlign = ContentAlignment.MiddleLeft;
            ButtonClose.Location = new Point(855, 12);
            ButtonClose.Name = "ButtonClose";
            ButtonClose.Size = new Size(33, 36);
            ButtonClose.TabIndex = 5;
            ButtonClose.TextAlign = ContentAlignment.MiddleRight;
            ButtonClose.TextColor = Color.White;
            ButtonClose.UseVisualStyleBackColor = false;
            ButtonClose.Click += new EventHandler(ButtonClose_Click);
            // 
            // ButtonMenu
            // 
            ButtonMenu.BackColor = Color.CornflowerBlue;
            ButtonMenu.BackgroundColor = Color.CornflowerBlue;
            ButtonMenu.BorderColor = Color.DarkOrchid;
            ButtonMenu.BorderRadius = 5;
            ButtonMenu.BorderSize = 0;
            ButtonMenu.FlatAppearance.BorderSize = 0;
            ButtonMenu.FlatStyle = FlatStyle.Flat;
            ButtonMenu.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            ButtonMenu.ForeColor = Color.White;
            ButtonMenu.Image = (Image)resources.GetObject("ButtonMenu.Image");
            ButtonMenu.ImageAlign = ContentAlignment.MiddleLeft;
            ButtonMenu.Location = new Point(315, 12);
            ButtonMenu.Name = "ButtonMenu";
            ButtonMenu.Size = new Size(33, 36);
            ButtonMenu.TabIndex = 4;
            ButtonMenu.TextAlign = ContentAlignment.MiddleRight;
            ButtonMenu.TextColor = Color.White;
            ButtonMenu.UseVisualStyleBackColor = false;
            ButtonMenu.Click += new EventHandler(ButtonMenu_Click);
            // 
            // ButtonRefresh
            // 
            ButtonRefresh.BackColor = Color.DarkOrchid;
            ButtonRefresh.BackgroundColor = Color.DarkOrchid;
            ButtonRefresh.BorderColor = Color.DarkOrchid;
            ButtonRefresh.BorderRadius = 5;
            ButtonRefresh.BorderSize = 0;
            ButtonRefresh.FlatAppearance.BorderSize = 0;
            ButtonRefresh.FlatStyle = FlatStyle.Flat;
            ButtonRefresh.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            ButtonRefresh.ForeColor = Color.White;
            ButtonRefresh.Image = (Image)resources.GetObject("ButtonRefresh.Image");
            ButtonRefresh.ImageAlign = ContentAlignment.MiddleLeft;
            ButtonRefresh.Location = new Point(210, 12);
            ButtonRefresh.Name = "ButtonRefresh";
            ButtonRefresh.Size = new Size(99, 36);
            ButtonRefresh.TabIndex = 3;
            ButtonRefresh.Text = "REFRESH";
            ButtonRefresh.TextAlign = ContentAlignment.MiddleRight;
            ButtonRefresh.TextColor = Color.White;
            ButtonRefresh.UseVisualStyleBackColor = false;
            ButtonRefresh.Click += new EventHandler(ButtonRefresh_Click);
            // 
            // ButtonHapus
            // 
            ButtonHapus.BackColor = Color.Red;
            ButtonHapus.BackgroundColor = Color.Red;
            ButtonHapus.BorderColor = Color.Red;
            ButtonHapus.BorderRadius = 5;
            ButtonHapus.BorderSize = 0;
            ButtonHapus.FlatAppearance.BorderSize = 0;
            ButtonHapus.FlatStyle = FlatStyle.Flat;
            ButtonHapus.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            ButtonHapus.ForeColor = Color.White;
            ButtonHapus.Image = (Image)resources.GetObject("ButtonHapus.Image");
            ButtonHapus.ImageAlign = ContentAlignment.MiddleLeft;
            ButtonHapus.Location = new Point(116, 12);
            ButtonHapus.Name = "ButtonHapus";
            ButtonHapus.Size = new Size(88, 36);
            ButtonHapus.TabIndex = 2;
            ButtonHapus.Text = "HAPUS";
            ButtonHapus.TextAlign = ContentAlignment.MiddleRight;
            ButtonHapus.TextColor = Color.White;
            ButtonHapus.UseVisualStyleBackColor = false;
            ButtonHapus.Click += new EventHandler(ButtonHapus_Click);
            // 
            // ButtonTambah
            // 
            ButtonTambah.BackColor = Color.SeaGreen;
            ButtonTambah.BackgroundColor = Color.SeaGreen;
            ButtonTambah.BorderColor = Color.SeaGreen;
            ButtonTambah.BorderRadius = 5;
            ButtonTambah.BorderSize = 0;
            ButtonTambah.FlatAppearance.BorderSize = 0;
            ButtonTambah.FlatStyle = FlatStyle.Flat;
            ButtonTambah.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            ButtonTambah.ForeColor = Color.White;
            ButtonTambah.Image = (Image)resources.GetObject("ButtonTambah.Image");
            ButtonTambah.ImageAlign = ContentAlignment.MiddleLeft;
            ButtonTambah.Location = new Point(12, 12);
            ButtonTambah.Name = "ButtonTambah";
            ButtonTambah.Size = new Size(98, 36);
            ButtonTambah.TabIndex = 0;
            ButtonTambah.Text = "TAMBAH";
            ButtonTambah.TextAlign = ContentAlignment.MiddleRight;
            ButtonTambah.TextColor = Color.White;
            ButtonTambah.UseVisualStyleBackColor = false;
            ButtonTambah.Click += new EventHandler(ButtonTambah_Click);
            // 
            // DataRtRw
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(900, 600);
            Controls.Add(gradientPanel1);
            Controls.Add(TextCari);
            Controls.Add(ButtonClose);
            Controls.Add(ButtonMenu);
            Controls.Add(ButtonRefresh);
            Controls.Add(ButtonHapus);
            Controls.Add(ButtonTambah);
            FormBorderStyle = FormBorderStyle.None;
            Name = "DataPejabat";
            Text = "Data Pejabat";
            FormClosed += new FormClosedEventHandler(DataRtRw_FormClosed);
            Load += new EventHandler(DataRtRw_Load);
            Shown += new EventHandler(DataRtRw_Shown);
            ((ISupportInitialize)gradientPanel1).EndInit();
            gradientPanel1.ResumeLayout(false);
            ((ISupportInitialize)DataGGC).EndInit();
            cmsMenu.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
