/*
 * A dialog for handling one applicant's request. The caller fills the public fields before showing
 * it. On Load, InitData copies those fields into the labels, fills the template list through the
 * shared SuratController and downloads the applicant's photo. Icons open attachment lists, the
 * request note and a chat dialog. PROSES checks the letter fields and the chosen file, then passes
 * them to the controller's ProsesPengajuan. TOLAK needs a reason and a confirmation, then calls
 * TolakPengajuan. Either success sets IsDataSaved and closes the form, so the caller can read the
 * flag after the dialog returns.
 */
namespace id.go.torlator.fenlerio.khebat.Views.Dinas;

using Helper;
using Helper.Extensions;
using Helper.Interfaces;
using Helper.UI.RJControls;
using id.go.torlator.fenlerio.khebat.Controllers;
using id.go.torlator.fenlerio.khebat.RestApi;
using id.go.torlator.fenlerio.khebat.Views.Common;
using Microsoft.VisualBasic.PowerPacks;
using Syncfusion.Windows.Forms.Tools;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

public sealed class ProsesPengajuan : Form
{
    private readonly SuratController _controller = new();
    private readonly ImageHelper _imageHelper = new();
    private readonly NotifHelper _notifHelper = new();
    private readonly DatabaseHelper _dbHelper = new();
    /// <summary>
    /// The temp path plus a random name, handed to the controller as its WorkFolder in InitData.
    /// </summary>
    private readonly string _tempFolder = Path.GetTempPath() + Path.GetRandomFileName();
    /// <summary>
    /// InitData reads these on Load, so they must be set before the form is shown.
    /// </summary>
    public int IdDisposisi, IdPengajuan, IdPemohon;
    public string JenisLayanan, NamaPemohon, NikPemohon, NoTelp, AlamatPemohon, KetPengajuan;
    public bool IsDataSaved;

    private IContainer components;
    private Label LabelH1;
    private Label LabelCari;
    private GradientPanel gradientPanel1;
    private RectangleShape rectangleShape1;
    private ShapeContainer shapeContainer1;
    private RjButton ButtonSimpan;
    private PictureBox PictureProfil;
    private Label LabelNama;
    private Label LabelAlamat;
    private Label LabelNoTelp;
    private Label LabelNik;
    private PictureBox pictureBox4;
    private PictureBox pictureBox3;
    private PictureBox pictureBox2;
    private GradientPanel gradientPanel2;
    private Label label8;
    private TextBoxExt TextFileSurat;
    private RjButton ButtonBatal;
    private Label label1;
    private PictureBox PictureIdentitas;
    private PictureBox PictureLampiran;
    private ToolTip toolTip1;
    private Label LabelJenis;
    private Label label2;
    private Label label4;
    private Label label3;
    private TextBoxExt TextPerihal;
    private Label label5;
    private TextBoxExt TextPesan;
    private TextBoxExt TextNoSurat;
    private Label LabelCount;
    private DateTimePicker TanggalSurat;
    private ComboBox ComboFormatSurat;
    private RjButton ButtonOpen;
    private Label label6;
    private PictureBox PictureKet;
    private PictureBox PictureChat;

    public ProsesPengajuan()
    {
        InitializeComponent();
        BackColor = Globals.PrimaryBgColor;
    }

    /// <summary>
    /// Checks run in order and the first failure is thrown, caught and shown as a warning,
    /// returning false. An empty combo text means no template was picked, since the list is
    /// DropDownList. The file check uses Tag, which holds the full path, not Text, which holds only
    /// the name.
    /// </summary>
    private bool ValidasiInput()
    {
        try
        {
            if (TextNoSurat.Text.Trim().Length == 0)
                throw new Exception("Masukan nomor surat.");

            if (TextPerihal.Text.Trim().Length == 0)
                throw new Exception("Masukan perihal surat.");

            if (ComboFormatSurat.Text.Length == 0)
                throw new Exception("Pilih template/format surat.");

            if (TextFileSurat.Tag == null)
                throw new Exception("Pilih file surat.");

            return true;
        }
        catch (Exception ex)
        {
            _notifHelper.MsgBoxWarning(ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Exceptions are only written to the console. If the download or the image conversion throws,
    /// the photo box stays empty and the rest of the form still works. WaitCursor is disposed only
    /// after both awaits finish.
    /// </summary>
    private async void InitData()
    {
        using (new WaitCursor(this, false))
        {
            try
            {
                _controller.WorkFolder = _tempFolder;
                this.TanggalSurat.Value = DateTime.Today;
                this.LabelNama.Text = this.NamaPemohon;
                this.LabelNik.Text = this.NikPemohon;
                this.LabelNoTelp.Text = this.NoTelp;
                this.LabelAlamat.Text = this.AlamatPemohon;
                this.LabelJenis.Text = this.JenisLayanan;

                // The templates come first, so an applicant without a photo can still be processed.
                await _controller.FillComboTemplate(this.ComboFormatSurat, this);

                var profil = await new InfoRest().DownloadFotoPemohon(this.IdPemohon);
                this.PictureProfil.Image = (Image)new ImageConverter().ConvertFrom(profil);
                return;
            }
            catch (Exception ex)
            {
                Console.Write(ex);
                return;
            }
        }
    }

    /// <summary>
    /// InitData is async void and is not awaited, so the form appears while data is still loading.
    /// </summary>
    private void ProsesPengajuan_Load(object sender, EventArgs e)
    {
        this.InitData();
        return;
    }

    /// <summary>
    /// JenisLampiran "2" selects the list shown for the identity icon. The attachment icon below
    /// passes "1".
    /// </summary>
    private void PictureIdentitas_Click(object sender, EventArgs e)
    {
        using var viewLampiran = new DaftarLampiran()
        {
            JenisLampiran = "2",
            IdData = this.IdPengajuan,
            IdPemohon = this.IdPemohon
        };
        viewLampiran.ShowDialog();
        return;
    }

    private void PictureLampiran_Click(object sender, EventArgs e)
    {
        using var viewLampiran = new DaftarLampiran()
        {
            JenisLampiran = "1",
            IdData = this.IdPengajuan,
            IdPemohon = this.IdPemohon
        };
        viewLampiran.ShowDialog();
        return;
    }

    private void PictureKet_Click(object sender, EventArgs e)
    {
        _notifHelper.MsgBoxInfo(this.KetPengajuan, "Ket. Pengajuan");
    }

    /// <summary>
    /// The avatar is whatever PictureProfil holds now. It may be null if the download has not
    /// finished or has failed.
    /// </summary>
    private void PictureChat_Click(object sender, EventArgs e)
    {
        using var viewChat = new ChatPengajuan
        {
            IdPengajuan = this.IdPengajuan,
            Perihal = this.JenisLayanan,
            AvatarPemohon = PictureProfil.Image,
            IdPemohon = this.IdPemohon
        };
        viewChat.ShowDialog();
        return;
    }

    /// <summary>
    /// Only .docx or .pdf can be chosen. Cancelling keeps any earlier selection in the Text and Tag
    /// fields.
    /// </summary>
    private void ButtonOpen_Click(object sender, EventArgs e)
    {
        var browse = new OpenFileDialog
        {
            Title = "File Surat",
            Filter = "Word File (*.docx)|*.docx|PDF File (*.pdf)|*.pdf"
        };
        if (browse.ShowDialog() != DialogResult.OK) { return; }
        TextFileSurat.Text = Path.GetFileName(browse.FileName);
        TextFileSurat.Tag = browse.FileName;
        return;
    }

    /// <summary>
    /// The trimmed message is sent as the rejection reason. If the controller returns false, a
    /// warning is shown and the form stays open.
    /// </summary>
    private async void ButtonBatal_Click(object sender, EventArgs e)
    {
        if (TextPesan.Text.Trim().Length == 0)
        {
            _notifHelper.MsgBoxWarning("Masukan pesan/alasan tolak pengajuan ini.");
            TextPesan.Focus();
            return;
        }

        if (_notifHelper.MsgBoxQuestion("Tolak pengajuan ini?") != DialogResult.Yes)
        {
            return;
        }
        if (!await _controller.TolakPengajuan(this.IdDisposisi, TextPesan.Text.Trim(), this.IdPengajuan, this))
        {
            _notifHelper.MsgBoxWarning("Gagal tolak pengajuan.");
            return;
        }
        this.IsDataSaved = true;
        this.Close();
    }

    /// <summary>
    /// The form is disabled while the controller works, which blocks repeated clicks. It is
    /// re-enabled before the result is checked, so a failure leaves the input intact for a retry.
    /// SelectedValue must parse as an int, or int.Parse throws.
    /// </summary>
    private async void ButtonSimpan_Click(object sender, EventArgs e)
    {
        if (!ValidasiInput())
        {
            return;
        }
        this.Enabled = false;
        var isSaved = await _controller.ProsesPengajuan(
            this.IdPemohon,
            this.IdDisposisi,
            int.Parse(ComboFormatSurat.SelectedValue.ToString()),
            TanggalSurat.Value.ToMySqlDate(),
            TextNoSurat.Text.Trim(),
            TextPerihal.Text.Trim(),
            TextPesan.Text.Trim(),
            TextFileSurat.Tag.ToString(),
            this
        );
        this.Enabled = true;
        if (!isSaved) { return; }
        this.IsDataSaved = true;
        this.Close();
        return;
    }

    /// <summary>
    /// Shows the characters left. For example, with MaxLength 3500 and 120 typed, it shows 3380.
    /// The empty branch gives the same value as the formula.
    /// </summary>
    private void TextPesan_TextChanged(object sender, EventArgs e)
    {
        if (TextPesan.Text.Length <= 0)
        {
            this.LabelCount.Text = TextPesan.MaxLength.ToString();
            return;
        }
        this.LabelCount.Text = (TextPesan.MaxLength - TextPesan.Text.Length).ToString();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// TextPesan has MaxLength 3500, which matches the starting text of LabelCount. TextPerihal and
    /// TextPesan force upper case, so the values the handlers send are upper case.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        var resources = new ComponentResourceManager(typeof(ProsesPengajuan));
        this.LabelH1 = new Label();
        this.LabelCari = new Label();
        this.gradientPanel1 = new GradientPanel();
        this.LabelAlamat = new Label();
        this.LabelNoTelp = new Label();
        this.LabelNik = new Label();
        this.LabelNama = new Label();
        this.rectangleShape1 = new RectangleShape();
        this.shapeContainer1 = new ShapeContainer();
        this.gradientPanel2 = new GradientPanel();
        this.label6 = new Label();
        this.ComboFormatSurat = new ComboBox();
        this.TanggalSurat = new DateTimePicker();
        this.LabelCount = new Label();
        this.TextNoSurat = new TextBoxExt();
        this.TextPerihal = new TextBoxExt();
        this.label5 = new Label();
        this.label4 = new Label();
        this.label3 = new Label();
        this.label2 = new Label();
        this.TextFileSurat = new TextBoxExt();
        this.label1 = new Label();
        this.LabelJenis = new Label();
        this.TextPesan = new TextBoxExt();
        this.label8 = new Label();
        this.toolTip1 = new ToolTip(this.components);
        this.ButtonBatal = new RjButton();
        this.ButtonSimpan = new RjButton();
        this.PictureChat = new PictureBox();
        this.PictureKet = new PictureBox();
        this.ButtonOpen = new RjButton();
        this.PictureIdentitas = new PictureBox();
        this.PictureLampiran = new PictureBox();
        this.pictureBox4 = new PictureBox();
        this.pictureBox3 = new PictureBox();
        this.pictureBox2 = new PictureBox();
        this.PictureProfil = new PictureBox();
        ((ISupportInitialize)this.gradientPanel1).BeginInit();
        this.gradientPanel1.SuspendLayout();
        ((ISupportInitialize)this.gradientPanel2).BeginInit();
        this.gradientPanel2.SuspendLayout();
        ((ISupportInitialize)this.TextNoSurat).BeginInit();
        ((ISupportInitialize)this.TextPerihal).BeginInit();
        ((ISupportInitialize)this.TextFileSurat).BeginInit();
        ((ISupportInitialize)this.TextPesan).BeginInit();
        ((ISupportInitialize)this.PictureChat).BeginInit();
        ((ISupportInitialize)this.PictureKet).BeginInit();
        ((ISupportInitialize)this.PictureIdentitas).BeginInit();
        ((ISupportInitialize)this.PictureLampiran).BeginInit();
        ((ISupportInitialize)this.pictureBox4).BeginInit();
        ((ISupportInitialize)this.pictureBox3).BeginInit();
        ((ISupportInitialize)this.pictureBox2).BeginInit();
        ((ISupportInitialize)this.PictureProfil).BeginInit();
        this.SuspendLayout();
        // 
        // LabelH1
        // 
        this.LabelH1.AutoSize = true;
        this.LabelH1.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.LabelH1.ForeColor = Color.DimGray;
        this.LabelH1.Location = new Point(15, 15);
        this.LabelH1.Name = "LabelH1";
        this.LabelH1.Size = new Size(132, 20);
        this.LabelH1.TabIndex = 17;
        this.LabelH1.Text = "Proses Pengajuan";
        this.LabelH1.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // LabelCari
        // 
        this.LabelCari.AutoSize = true;
        this.LabelCari.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.LabelCari.Location = new Point(16, 70);
        this.LabelCari.Name = "LabelCari";
        this.LabelCari.Size = new Size(83, 15);
        this.LabelCari.TabIndex = 19;
        this.LabelCari.Text = "Info Pemohon";
        // 
        // gradientPanel1
        // 
        this.gradientPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.gradientPanel1.BackColor = Color.White;
        this.gradientPanel1.Border3DStyle = Border3DStyle.Flat;
        this.gradientPanel1.BorderColor = Color.LightGray;
        this.gradientPanel1.BorderStyle = BorderStyle.FixedSingle;
        this.gradientPanel1.Controls.Add(this.PictureIdentitas);
        this.gradientPanel1.Controls.Add(this.PictureLampiran);
        this.gradientPanel1.Controls.Add(this.LabelAlamat);
        this.gradientPanel1.Controls.Add(this.LabelNoTelp);
        this.gradientPanel1.Controls.Add(this.LabelNik);
        this.gradientPanel1.Controls.Add(this.pictureBox4);
        this.gradientPanel1.Controls.Add(this.pictureBox3);
        this.gradientPanel1.Controls.Add(this.pictureBox2);
        this.gradientPanel1.Controls.Add(this.LabelNama);
        this.gradientPanel1.Controls.Add(this.PictureProfil);
        this.gradientPanel1.Location = new Point(19, 88);
        this.gradientPanel1.Name = "gradientPanel1";
        this.gradientPanel1.Size = new Size(671, 123);
        this.gradientPanel1.TabIndex = 0;
        // 
        // LabelAlamat
        // 
        this.LabelAlamat.BackColor = Color.Transparent;
        this.LabelAlamat.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.LabelAlamat.ForeColor = Color.Gray;
        this.LabelAlamat.Location = new Point(145, 88);
        this.LabelAlamat.Name = "LabelAlamat";
        this.LabelAlamat.Size = new Size(444, 15);
        this.LabelAlamat.TabIndex = 89;
        this.LabelAlamat.Text = "Mengambil data...";
        // 
        // LabelNoTelp
        // 
        this.LabelNoTelp.BackColor = Color.Transparent;
        this.LabelNoTelp.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.LabelNoTelp.ForeColor = Color.Gray;
        this.LabelNoTelp.Location = new Point(145, 65);
        this.LabelNoTelp.Name = "LabelNoTelp";
        this.LabelNoTelp.Size = new Size(444, 15);
        this.LabelNoTelp.TabIndex = 88;
        this.LabelNoTelp.Text = "Mengambil data...";
        // 
        // LabelNik
        // 
        this.LabelNik.BackColor = Color.Transparent;
        this.LabelNik.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.LabelNik.ForeColor = Color.Gray;
        this.LabelNik.Location = new Point(145, 41);
        this.LabelNik.Name = "LabelNik";
        this.LabelNik.Size = new Size(444, 15);
        this.LabelNik.TabIndex = 87;
        this.LabelNik.Text = "Mengambil data...";
        // 
        // LabelNama
        // 
        this.LabelNama.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.LabelNama.ForeColor = Color.DimGray;
        this.LabelNama.Location = new Point(115, 12);
        this.LabelNama.Name = "LabelNama";
        this.LabelNama.Size = new Size(451, 20);
        this.LabelNama.TabIndex = 18;
        this.LabelNama.Text = "Mengambil data...";
        // 
        // rectangleShape1
        // 
        this.rectangleShape1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.rectangleShape1.BorderColor = Color.White;
        this.rectangleShape1.FillColor = Color.White;
        this.rectangleShape1.FillStyle = FillStyle.Solid;
        this.rectangleShape1.Location = new Point(-8, 597);
        this.rectangleShape1.Name = "rectangleShape1";
        this.rectangleShape1.Size = new Size(724, 70);
        // 
        // shapeContainer1
        // 
        this.shapeContainer1.Location = new Point(0, 0);
        this.shapeContainer1.Margin = new Padding(0);
        this.shapeContainer1.Name = "shapeContainer1";
        this.shapeContainer1.Shapes.AddRange(new Shape[] { this.rectangleShape1 });
        this.shapeContainer1.Size = new Size(709, 661);
        this.shapeContainer1.TabIndex = 33;
        this.shapeContainer1.TabStop = false;
        // 
        // gradientPanel2
        // 
        this.gradientPanel2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.gradientPanel2.BackColor = Color.Transparent;
        this.gradientPanel2.Border3DStyle = Border3DStyle.Flat;
        this.gradientPanel2.BorderColor = Color.LightGray;
        this.gradientPanel2.BorderStyle = BorderStyle.FixedSingle;
        this.gradientPanel2.Controls.Add(this.PictureChat);
        this.gradientPanel2.Controls.Add(this.PictureKet);
        this.gradientPanel2.Controls.Add(this.ButtonOpen);
        this.gradientPanel2.Controls.Add(this.label6);
        this.gradientPanel2.Controls.Add(this.ComboFormatSurat);
        this.gradientPanel2.Controls.Add(this.TanggalSurat);
        this.gradientPanel2.Controls.Add(this.LabelCount);
        this.gradientPanel2.Controls.Add(this.TextNoSurat);
        this.gradientPanel2.Controls.Add(this.TextPerihal);
        this.gradientPanel2.Controls.Add(this.label5);
        this.gradientPanel2.Controls.Add(this.label4);
        this.gradientPanel2.Controls.Add(this.label3);
        this.gradientPanel2.Controls.Add(this.label2);
        this.gradientPanel2.Controls.Add(this.TextFileSurat);
        this.gradientPanel2.Controls.Add(this.label1);
        this.gradientPanel2.Controls.Add(this.LabelJenis);
        this.gradientPanel2.Controls.Add(this.TextPesan);
        this.gradientPanel2.Location = new Point(19, 239);
        this.gradientPanel2.Name = "gradientPanel2";
        this.gradientPanel2.Size = new Size(671, 321);
        this.gradientPanel2.TabIndex = 1;
        // 
        // label6
        // 
        this.label6.AutoSize = true;
        this.label6.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.label6.Location = new Point(336, 159);
        this.label6.Name = "label6";
        this.label6.Size = new Size(55, 15);
        this.label6.TabIndex = 47;
        this.label6.Text = "File Surat";
        // 
        // ComboFormatSurat
        // 
        this.ComboFormatSurat.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.ComboFormatSurat.DropDownStyle = ComboBoxStyle.DropDownList;
        this.ComboFormatSurat.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.ComboFormatSurat.FormattingEnabled = true;
        this.ComboFormatSurat.Location = new Point(15, 177);
        this.ComboFormatSurat.Name = "ComboFormatSurat";
        this.ComboFormatSurat.Size = new Size(311, 28);
        this.ComboFormatSurat.TabIndex = 3;
        // 
        // TanggalSurat
        // 
        this.TanggalSurat.CustomFormat = "ddd, dd/MM/yyyy";
        this.TanggalSurat.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.TanggalSurat.Format = DateTimePickerFormat.Custom;
        this.TanggalSurat.Location = new Point(15, 67);
        this.TanggalSurat.Name = "TanggalSurat";
        this.TanggalSurat.Size = new Size(231, 27);
        this.TanggalSurat.TabIndex = 0;
        // 
        // LabelCount
        // 
        this.LabelCount.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 0);
        this.LabelCount.Location = new Point(510, 214);
        this.LabelCount.Name = "LabelCount";
        this.LabelCount.Size = new Size(142, 15);
        this.LabelCount.TabIndex = 44;
        this.LabelCount.Text = "3500";
        this.LabelCount.TextAlign = ContentAlignment.MiddleRight;
        // 
        // TextNoSurat
        // 
        this.TextNoSurat.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.TextNoSurat.BackColor = Color.White;
        this.TextNoSurat.BeforeTouchSize = new Size(634, 69);
        this.TextNoSurat.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.TextNoSurat.Location = new Point(259, 67);
        this.TextNoSurat.Name = "TextNoSurat";
        this.TextNoSurat.Size = new Size(390, 27);
        this.TextNoSurat.TabIndex = 1;
        // 
        // TextPerihal
        // 
        this.TextPerihal.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.TextPerihal.BackColor = Color.White;
        this.TextPerihal.BeforeTouchSize = new Size(634, 69);
        this.TextPerihal.CharacterCasing = CharacterCasing.Upper;
        this.TextPerihal.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.TextPerihal.Location = new Point(15, 122);
        this.TextPerihal.Name = "TextPerihal";
        this.TextPerihal.Size = new Size(634, 27);
        this.TextPerihal.TabIndex = 2;
        // 
        // label5
        // 
        this.label5.AutoSize = true;
        this.label5.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.label5.Location = new Point(12, 214);
        this.label5.Name = "label5";
        this.label5.Size = new Size(109, 15);
        this.label5.TabIndex = 43;
        this.label5.Text = "Pesan / Keterangan";
        // 
        // label4
        // 
        this.label4.AutoSize = true;
        this.label4.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.label4.Location = new Point(12, 104);
        this.label4.Name = "label4";
        this.label4.Size = new Size(43, 15);
        this.label4.TabIndex = 41;
        this.label4.Text = "Perihal";
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.label3.Location = new Point(256, 49);
        this.label3.Name = "label3";
        this.label3.Size = new Size(75, 15);
        this.label3.TabIndex = 39;
        this.label3.Text = "Nomor Surat";
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.label2.Location = new Point(12, 49);
        this.label2.Name = "label2";
        this.label2.Size = new Size(78, 15);
        this.label2.TabIndex = 37;
        this.label2.Text = "Tanggal Surat";
        // 
        // TextFileSurat
        // 
        this.TextFileSurat.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.TextFileSurat.BackColor = Color.White;
        this.TextFileSurat.BeforeTouchSize = new Size(634, 69);
        this.TextFileSurat.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.TextFileSurat.Location = new Point(339, 177);
        this.TextFileSurat.Name = "TextFileSurat";
        this.TextFileSurat.ReadOnly = true;
        this.TextFileSurat.Size = new Size(284, 27);
        this.TextFileSurat.TabIndex = 4;
        this.TextFileSurat.TabStop = false;
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.label1.Location = new Point(12, 159);
        this.label1.Name = "label1";
        this.label1.Size = new Size(85, 15);
        this.label1.TabIndex = 33;
        this.label1.Text = "Template Surat";
        // 
        // LabelJenis
        // 
        this.LabelJenis.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.LabelJenis.ForeColor = Color.DimGray;
        this.LabelJenis.Location = new Point(10, 14);
        this.LabelJenis.Name = "LabelJenis";
        this.LabelJenis.Size = new Size(571, 20);
        this.LabelJenis.TabIndex = 35;
        this.LabelJenis.Text = "Mengambil data...";
        // 
        // TextPesan
        // 
        this.TextPesan.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.TextPesan.BackColor = Color.White;
        this.TextPesan.BeforeTouchSize = new Size(634, 69);
        this.TextPesan.CharacterCasing = CharacterCasing.Upper;
        this.TextPesan.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.TextPesan.Location = new Point(15, 232);
        this.TextPesan.MaxLength = 3500;
        this.TextPesan.Multiline = true;
        this.TextPesan.Name = "TextPesan";
        this.TextPesan.Size = new Size(634, 69);
        this.TextPesan.TabIndex = 6;
        this.TextPesan.TextChanged += new EventHandler(this.TextPesan_TextChanged);
        // 
        // label8
        // 
        this.label8.AutoSize = true;
        this.label8.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.label8.Location = new Point(16, 221);
        this.label8.Name = "label8";
        this.label8.Size = new Size(93, 15);
        this.label8.TabIndex = 34;
        this.label8.Text = "Surat Pengajuan";
        // 
        // ButtonBatal
        // 
        this.ButtonBatal.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.ButtonBatal.BackColor = Color.OrangeRed;
        this.ButtonBatal.BackgroundColor = Color.OrangeRed;
        this.ButtonBatal.BorderColor = Color.Red;
        this.ButtonBatal.BorderRadius = 5;
        this.ButtonBatal.BorderSize = 0;
        this.ButtonBatal.FlatAppearance.BorderSize = 0;
        this.ButtonBatal.FlatStyle = FlatStyle.Flat;
        this.ButtonBatal.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.ButtonBatal.ForeColor = Color.White;
        this.ButtonBatal.Location = new Point(488, 611);
        this.ButtonBatal.Name = "ButtonBatal";
        this.ButtonBatal.Size = new Size(98, 38);
        this.ButtonBatal.TabIndex = 2;
        this.ButtonBatal.Text = "TOLAK";
        this.ButtonBatal.TextColor = Color.White;
        this.ButtonBatal.UseVisualStyleBackColor = false;
        this.ButtonBatal.Click += new EventHandler(this.ButtonBatal_Click);
        // 
        // ButtonSimpan
        // 
        this.ButtonSimpan.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.ButtonSimpan.BackColor = Color.SteelBlue;
        this.ButtonSimpan.BackgroundColor = Color.SteelBlue;
        this.ButtonSimpan.BorderColor = Color.OrangeRed;
        this.ButtonSimpan.BorderRadius = 7;
        this.ButtonSimpan.BorderSize = 0;
        this.ButtonSimpan.FlatAppearance.BorderSize = 0;
        this.ButtonSimpan.FlatStyle = FlatStyle.Flat;
        this.ButtonSimpan.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.ButtonSimpan.ForeColor = Color.White;
        this.ButtonSimpan.Location = new Point(592, 611);
        this.ButtonSimpan.Name = "ButtonSimpan";
        this.ButtonSimpan.Size = new Size(98, 38);
        this.ButtonSimpan.TabIndex = 3;
        this.ButtonSimpan.Text = "PROSES";
        this.ButtonSimpan.TextColor = Color.White;
        this.ButtonSimpan.UseVisualStyleBackColor = false;
        this.ButtonSimpan.Click += new EventHandler(this.ButtonSimpan_Click);
        // 
        // PictureChat
        // 
        this.PictureChat.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.PictureChat.Cursor = Cursors.Hand;
        this.PictureChat.Image = (Image)resources.GetObject("PictureChat.Image");
        this.PictureChat.Location = new Point(621, 9);
        this.PictureChat.Name = "PictureChat";
        this.PictureChat.Size = new Size(28, 28);
        this.PictureChat.SizeMode = PictureBoxSizeMode.CenterImage;
        this.PictureChat.TabIndex = 92;
        this.PictureChat.TabStop = false;
        this.toolTip1.SetToolTip(this.PictureChat, "Chat / Komentar Pengajuan...");
        this.PictureChat.Click += new EventHandler(this.PictureChat_Click);
        // 
        // PictureKet
        // 
        this.PictureKet.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.PictureKet.Cursor = Cursors.Hand;
        this.PictureKet.Image = (Image)resources.GetObject("PictureKet.Image");
        this.PictureKet.Location = new Point(587, 9);
        this.PictureKet.Name = "PictureKet";
        this.PictureKet.Size = new Size(28, 28);
        this.PictureKet.SizeMode = PictureBoxSizeMode.CenterImage;
        this.PictureKet.TabIndex = 91;
        this.PictureKet.TabStop = false;
        this.toolTip1.SetToolTip(this.PictureKet, "Keterangan Pengajuan");
        this.PictureKet.Click += new EventHandler(this.PictureKet_Click);
        // 
        // ButtonOpen
        // 
        this.ButtonOpen.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.ButtonOpen.BackColor = Color.White;
        this.ButtonOpen.BackgroundColor = Color.White;
        this.ButtonOpen.BorderColor = Color.FromArgb(171, 171, 171);
        this.ButtonOpen.BorderRadius = 0;
        this.ButtonOpen.BorderSize = 1;
        this.ButtonOpen.FlatAppearance.BorderSize = 0;
        this.ButtonOpen.FlatStyle = FlatStyle.Flat;
        this.ButtonOpen.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.ButtonOpen.ForeColor = Color.White;
        this.ButtonOpen.Image = (Image)resources.GetObject("ButtonOpen.Image");
        this.ButtonOpen.Location = new Point(622, 177);
        this.ButtonOpen.Name = "ButtonOpen";
        this.ButtonOpen.Size = new Size(27, 27);
        this.ButtonOpen.TabIndex = 5;
        this.ButtonOpen.TextColor = Color.White;
        this.ButtonOpen.UseVisualStyleBackColor = false;
        this.ButtonOpen.Click += new EventHandler(this.ButtonOpen_Click);
        // 
        // PictureIdentitas
        // 
        this.PictureIdentitas.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.PictureIdentitas.Cursor = Cursors.Hand;
        this.PictureIdentitas.Image = (Image)resources.GetObject("PictureIdentitas.Image");
        this.PictureIdentitas.Location = new Point(587, 8);
        this.PictureIdentitas.Name = "PictureIdentitas";
        this.PictureIdentitas.Size = new Size(28, 28);
        this.PictureIdentitas.TabIndex = 91;
        this.PictureIdentitas.TabStop = false;
        this.toolTip1.SetToolTip(this.PictureIdentitas, "Identitas Pemohon...");
        this.PictureIdentitas.Click += new EventHandler(this.PictureIdentitas_Click);
        // 
        // PictureLampiran
        // 
        this.PictureLampiran.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.PictureLampiran.Cursor = Cursors.Hand;
        this.PictureLampiran.Image = (Image)resources.GetObject("PictureLampiran.Image");
        this.PictureLampiran.Location = new Point(621, 8);
        this.PictureLampiran.Name = "PictureLampiran";
        this.PictureLampiran.Size = new Size(28, 28);
        this.PictureLampiran.SizeMode = PictureBoxSizeMode.CenterImage;
        this.PictureLampiran.TabIndex = 90;
        this.PictureLampiran.TabStop = false;
        this.toolTip1.SetToolTip(this.PictureLampiran, "Lampiran Pengajuan...");
        this.PictureLampiran.Click += new EventHandler(this.PictureLampiran_Click);
        // 
        // pictureBox4
        // 
        this.pictureBox4.Image = (Image)resources.GetObject("pictureBox4.Image");
        this.pictureBox4.Location = new Point(119, 86);
        this.pictureBox4.Name = "pictureBox4";
        this.pictureBox4.Size = new Size(20, 20);
        this.pictureBox4.SizeMode = PictureBoxSizeMode.Zoom;
        this.pictureBox4.TabIndex = 21;
        this.pictureBox4.TabStop = false;
        // 
        // pictureBox3
        // 
        this.pictureBox3.Image = (Image)resources.GetObject("pictureBox3.Image");
        this.pictureBox3.Location = new Point(119, 38);
        this.pictureBox3.Name = "pictureBox3";
        this.pictureBox3.Size = new Size(20, 20);
        this.pictureBox3.SizeMode = PictureBoxSizeMode.Zoom;
        this.pictureBox3.TabIndex = 20;
        this.pictureBox3.TabStop = false;
        // 
        // pictureBox2
        // 
        this.pictureBox2.Image = (Image)resources.GetObject("pictureBox2.Image");
        this.pictureBox2.Location = new Point(119, 62);
        this.pictureBox2.Name = "pictureBox2";
        this.pictureBox2.Size = new Size(20, 20);
        this.pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
        this.pictureBox2.TabIndex = 19;
        this.pictureBox2.TabStop = false;
        // 
        // PictureProfil
        // 
        this.PictureProfil.BackColor = Color.WhiteSmoke;
        this.PictureProfil.Location = new Point(15, 15);
        this.PictureProfil.Name = "PictureProfil";
        this.PictureProfil.Size = new Size(91, 91);
        this.PictureProfil.SizeMode = PictureBoxSizeMode.Zoom;
        this.PictureProfil.TabIndex = 0;
        this.PictureProfil.TabStop = false;
        // 
        // ProsesPengajuan
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(709, 661);
        this.Controls.Add(this.ButtonBatal);
        this.Controls.Add(this.gradientPanel2);
        this.Controls.Add(this.label8);
        this.Controls.Add(this.ButtonSimpan);
        this.Controls.Add(this.gradientPanel1);
        this.Controls.Add(this.LabelCari);
        this.Controls.Add(this.LabelH1);
        this.Controls.Add(this.shapeContainer1);
        this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.Icon = (Icon)resources.GetObject("$this.Icon");
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ProsesPengajuan";
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Proses Pengajuan";
        this.Load += new EventHandler(this.ProsesPengajuan_Load);
        ((ISupportInitialize)this.gradientPanel1).EndInit();
        this.gradientPanel1.ResumeLayout(false);
        ((ISupportInitialize)this.gradientPanel2).EndInit();
        this.gradientPanel2.ResumeLayout(false);
        this.gradientPanel2.PerformLayout();
        ((ISupportInitialize)this.TextNoSurat).EndInit();
        ((ISupportInitialize)this.TextPerihal).EndInit();
        ((ISupportInitialize)this.TextFileSurat).EndInit();
        ((ISupportInitialize)this.TextPesan).EndInit();
        ((ISupportInitialize)this.PictureChat).EndInit();
        ((ISupportInitialize)this.PictureKet).EndInit();
        ((ISupportInitialize)this.PictureIdentitas).EndInit();
        ((ISupportInitialize)this.PictureLampiran).EndInit();
        ((ISupportInitialize)this.pictureBox4).EndInit();
        ((ISupportInitialize)this.pictureBox3).EndInit();
        ((ISupportInitialize)this.pictureBox2).EndInit();
        ((ISupportInitialize)this.PictureProfil).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
