/*
 * Loads and saves the surat-related records of a WinForms app: templates, services (layanan),
 * surat and the attachment and identity files of a submission. It reads MySQL into Syncfusion
 * grids, combo boxes and list views, and moves files through SuratRest. Each database method opens
 * its own connection from the inherited GetDbConnection inside a WaitCursor scope, and catches its
 * own exceptions, logging them through DebugHelper.ErrorLog instead of rethrowing. The grid
 * loaders share BindData and set IsDataExist, and the list loaders set IsFilesExist, so callers
 * read those flags after a call finishes. Downloads write bytes into a temp folder and then open
 * or copy the file, while ProsesPengajuan and UpdateFileSurat read WorkFolder, make a unique QR
 * key, build the document with DocumentHelper and upload the result.
 */
using Syncfusion.Windows.Forms.Grid.Grouping;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using id.go.torlator.fenlerio.khebat.Helper;
using id.go.torlator.fenlerio.khebat.Helper.Interfaces;
using id.go.torlator.fenlerio.khebat.RestApi;
using MySql.Data.MySqlClient;

namespace id.go.torlator.fenlerio.khebat.Controllers
{
    /// <summary>
    /// Every query method here gets its connection from the inherited GetDbConnection and disposes
    /// it with a using block, so no connection is kept between calls.
    /// </summary>
    internal class SuratController : DbConnection
    {
        /// <summary>
        /// Shared binding source for GetDataTemplate, GetDataLayanan and GetDataSurat. Whichever of
        /// them ran last owns its DataSource, so a grid bound earlier shows the newer table if
        /// another loader runs on the same controller.
        /// </summary>
        public BindingSource BindData = new BindingSource();
        /// <summary>
        /// Set by the three grid loaders: true when the last load returned rows. If a load throws,
        /// the flag keeps its previous value.
        /// </summary>
        public bool IsDataExist;
        /// <summary>
        /// Set by GetLampiranPengajuan and GetIdentitas from whether the reader had rows. Like
        /// IsDataExist, it is left unchanged when the query throws.
        /// </summary>
        public bool IsFilesExist;
        /// <summary>
        /// Write-only from outside. ProsesPengajuan and UpdateFileSurat pass it to
        /// DocumentHelper.ProsesDokumen, so it has to be assigned before either of them runs.
        /// </summary>
        public string WorkFolder { private get; set; }

        /// <summary>
        /// One REST client, notifier, SQL helper and document helper per controller instance,
        /// reused by every method below.
        /// </summary>
        private readonly SuratRest _rest = new SuratRest();
        private readonly NotifHelper _notifHelper = new NotifHelper();
        private readonly DatabaseHelper _dbHelper = new DatabaseHelper();
        private readonly DocumentHelper _documentHelper = new DocumentHelper();

        // GABUNG NAMA FILE KE FOLDER, NULL JIKA HASILNYA DI LUAR FOLDER
        private static string PathInFolder(string folder, string fileName)
        {
            // Normalising the folder first means relative parts such as "." or ".." in tempFolder
            // are resolved before the prefix test.
            var baseDir = Path.GetFullPath(folder);
            // The trailing separator stops a sibling folder with a longer name from passing the
            // prefix test: with base "C:\tmp\" a path "C:\tmpX\a.pdf" does not match, which it
            // would against a bare "C:\tmp".
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString())) baseDir += Path.DirectorySeparatorChar;
            // Path.Combine returns fileName unchanged when it is rooted, and GetFullPath collapses
            // "..". So "..\x.pdf" under "C:\tmp" becomes "C:\x.pdf", and "D:\x.pdf" stays as it
            // is.
            var fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
            // Accepts only a path strictly inside the folder, compared without regard to case.
            // "a.pdf" gives "C:\tmp\a.pdf"; "..\x.pdf" or a rooted name gives null; an empty name
            // resolves to "C:\tmp\" itself, fails the length test and gives null.
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) && fullPath.Length > baseDir.Length ? fullPath : null;
        }

        #region TEMPLATE

        // TAMPILKAN DATA COMBO TEMPLATE
        public async Task FillComboTemplate(ComboBox comboBox, Form form)
        {
            // A combo that was filled before is detached from its old list first. IntegralHeight
            // is turned off here and only turned back on after rows were read, so an empty result
            // leaves the combo cleared.
            if (comboBox.Items.Count > 0)
            {
                comboBox.DataSource = null;
                comboBox.IntegralHeight = false;
            }

            using (new WaitCursor(form, false))
            {
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("sp_list_combobox", conn) { CommandType = CommandType.StoredProcedure })
                    {
                        try
                        {
                            conn.Open();
                            // The first argument is the fixed value "5", and the rows are limited
                            // by the logged-in user's kelurahan id from Globals.
                            cmd.Parameters.AddWithValue("@p_jenis_data", "5");
                            cmd.Parameters.AddWithValue("@p_data_id", Globals.UserKelurahanId);
                            using (var reader = await cmd.ExecuteReaderAsync())
                            {
                                // With no rows the method returns before DataSource is set. A
                                // combo that was cleared above therefore stays empty, and
                                // SelectedIndex is not touched.
                                if (!reader.HasRows) return;

                                var dsCombo = new List<ComboBoxHelper>();
                                while (await reader.ReadAsync())
                                {
                                    // Column 0 and column 1 of each row go into ComboBoxHelper in
                                    // that order. The property names bound below must match that
                                    // class's members.
                                    dsCombo.Add(new ComboBoxHelper(reader[0].ToString(), reader[1].ToString()));
                                }

                                comboBox.DataSource = dsCombo;
                                comboBox.DisplayMember = "Description";
                                comboBox.ValueMember = "Value";
                                comboBox.IntegralHeight = true;
                                // Set after binding because assigning DataSource selects the first
                                // item. -1 leaves nothing chosen until the user picks.
                                comboBox.SelectedIndex = -1;
                            }
                        }
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("FILL COMBO PEGAWAI", "PenggunaController", MethodBase.GetCurrentMethod()?.Name, e, true);
                        }
                    }
                }

            }
        }

        // TAMPILKAN DATA TEMPLATE PADA DATAGRID
        public void GetDataTemplate(GridGroupingControl dataGrid, Form form)
        {
            // Runs synchronously on the caller's thread: ExecuteReader blocks until the procedure
            // returns.
            using (new WaitCursor(form, false))
            {
                var dt = new DataTable();
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("sp_list_template", conn) { CommandType = CommandType.StoredProcedure })
                    {
                        try
                        {
                            conn.Open();

                            cmd.Parameters.AddWithValue("@p_user_id", Globals.UserId);

                            using (var reader = cmd.ExecuteReader())
                            {
                                dt.Load(reader);
                                // BindData is assigned even when the table is empty, but the grid
                                // is only rebound when rows exist. An empty result therefore
                                // leaves the grid on its old binding and hides it instead.
                                BindData.DataSource = dt;

                                if (dt.Rows.Count > 0)
                                {
                                    dataGrid.DataSource = BindData;
                                    dataGrid.GridGroupDropArea.DragColumnHeaderText = string.Format("Data Template Surat [ Total: {0} ]. Tarik judul kolom ke area ini untuk grup.", dt.Rows.Count);
                                    // The id and flag columns stay in the DataTable for callers
                                    // that read the selected row, but are hidden from view. The
                                    // names must match the columns sp_list_template returns.
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("template_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("kelurahan_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("flg");
                                    DataGridHelper.FormatTable(dataGrid, false, "");
                                    IsDataExist = true;
                                }
                                else
                                {
                                    IsDataExist = false;
                                }

                                // Visibility follows the row count, so a user with no templates
                                // sees no grid at all.
                                dataGrid.Visible = dt.Rows.Count > 0;
                            }
                        }
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("TEMPLATE", "SuratController", MethodBase.GetCurrentMethod()?.Name, e, true);
                        }
                    }
                }
            }
        }

        // SIMPAN TEMPLATE
        public async Task<bool> SimpanTemplate(string isNew, int idTemplate, string nama, string showQr, int qrX, int qrY, int qrSize, string showSign, string signTag, int signW, int signH, string isShare, string ket, string fileName, Form form)
        {
            // The form is disabled during the save and re-enabled in finally, whether the call
            // returns true, returns false or throws.
            using (new WaitCursor(form, false))
            {
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("p_save_template", conn) { CommandType = CommandType.StoredProcedure })
                    {
                        try
                        {
                            form.Enabled = false;
                            conn.Open();

                            cmd.Parameters.AddWithValue("@p_new", isNew);
                            // isNew must be exactly "1" to insert: then the id is sent as NULL.
                            // Any other string sends idTemplate and is treated by the procedure as
                            // an update of that row.
                            cmd.Parameters.AddWithValue("@p_template_id", isNew == "1" ? DBNull.Value : (object)idTemplate);
                            cmd.Parameters.AddWithValue("@p_nama", nama);
                            cmd.Parameters.AddWithValue("@p_kelurahan_id", Globals.UserKelurahanId);
                            cmd.Parameters.AddWithValue("@p_qr_flg", showQr);
                            // The QR page is always sent as 0; only the position and size come
                            // from the caller.
                            cmd.Parameters.AddWithValue("@p_qr_page", 0);
                            cmd.Parameters.AddWithValue("@p_qr_x", qrX);
                            cmd.Parameters.AddWithValue("@p_qr_y", qrY);
                            cmd.Parameters.AddWithValue("@p_qr_size", qrSize);
                            cmd.Parameters.AddWithValue("@p_sign_flg", showSign);
                            cmd.Parameters.AddWithValue("@p_sign_tag", signTag);
                            cmd.Parameters.AddWithValue("@p_sign_width", signW);
                            cmd.Parameters.AddWithValue("@p_sign_height", signH);
                            cmd.Parameters.AddWithValue("@p_share_flg", isShare);
                            cmd.Parameters.AddWithValue("@p_ket", ket);

                            // The procedure returns the template id.
                            var templateId = Convert.ToInt32(cmd.ExecuteScalar());

                            // A null scalar converts to 0, so a procedure that returns no value
                            // ends here too. The exception is caught below, logged, and turned
                            // into false.
                            if (templateId == 0) throw new Exception("Gagal simpan data template surat");
                            // An empty fileName skips the upload and keeps the file already
                            // stored. fileName must not be null, or Length throws after the row
                            // was saved and the method returns false.
                            if (fileName.Length > 0)
                            {
                                // A failed upload only warns: the database row is already saved,
                                // so the method still logs success and returns true.
                                if (!await _rest.UploadFileTemplate(templateId, fileName))
                                    _notifHelper.MsgBoxWarning("Gagal upload file template surat. Jika data baru, coba hapus dan input kembali data Template.");
                            }

                            DebugHelper.EventLog("TEMPLATE SURAT", "SUCCESS", (isNew == "1" ? $"[TAMBAH] Nama: '{nama}'" : $"[UPDATE] Nama: '{nama}'"));
                            return true;
                        }
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("TEMPLATE SURAT", "SuratController", MethodBase.GetCurrentMethod()?.Name, e, true);
                            return false;
                        }
                        finally
                        {
                            form.Enabled = true;
                        }
                    }
                }
            }
        }

        // HAPUS TEMPLATE
        public async Task<bool> HapusTemplate(int idTemplate, string nama, string status)
        {
            try
            {
                // Any answer other than Yes cancels and returns false without logging.
                if (_notifHelper.MsgBoxQuestion($"Hapus data template surat: '{nama}'?") != DialogResult.Yes) return false;

                bool deleted;
                // Status "N" is handed to the REST service, which removes the template together
                // with its file. Any other status only marks the row with flg 'D' in the database.
                if (status == "N")
                {
                    deleted = await _rest.HapusFileTemplate(idTemplate);
                }
                else
                {
                    var strSql = $"UPDATE template_surat SET flg = 'D' WHERE template_id = {idTemplate}";
                    deleted = _dbHelper.ExecuteSqlString(strSql);
                }

                // Both paths report failure as false, which is turned into an exception so that it
                // is logged and answered with false, the same as a thrown error.
                if (!deleted) throw new Exception($"Gagal hapus template surat: ID: #{idTemplate}, Nama: '{nama}'");
                DebugHelper.EventLog("TEMPLATE SURAT", "SUCCESS", $"[HAPUS] ID: #{idTemplate}, Nama: '{nama}'");
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                DebugHelper.ErrorLog("TEMPLATE SURAT", "SuratController", MethodBase.GetCurrentMethod()?.Name, e, true);
                return false;
            }
        }

        // DOWNLOAD FILE TEMPLATE
        public async void DownloadTemplate(string tempFolder, int idTemplate, string namaTemplate, Form form, bool openFile = true)
        {
            using (new WaitCursor(form, false))
            {
                try
                {
                    // The temp file is named after the current Unix time in seconds, so two
                    // downloads within the same second write to the same file, and the second
                    // overwrites the first.
                    var epoch = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();

                    if (!Directory.Exists(tempFolder)) Directory.CreateDirectory(tempFolder);
                    // The extension is always .docx here, whatever the stored template file is.
                    var destFn = Path.Combine(tempFolder, epoch + ".docx");

                    var contents = await _rest.DownloadFileTemplate(idTemplate);
                    // A null result from the REST call means the download failed. The method warns
                    // and writes nothing.
                    if (contents == null)
                    {
                        _notifHelper.MsgBoxWarning("Gagal download fotofile template.");
                        return;
                    }

                    var ok = new FileHelper().BytesToFile(contents, destFn);
                    if (!ok)
                    {
                        _notifHelper.MsgBoxWarning("Gagal buka file template.");
                        return;
                    }

                    if (openFile)
                    {
                        // Opens the file with the program Windows associates with .docx. The temp
                        // copy stays in tempFolder after that.
                        Process.Start(destFn);
                    }
                    else
                    {
                        // The filter is built from the temp file's extension, so here it is always
                        // "DOCX file|*.docx" and the dialog suggests namaTemplate as the file
                        // name.
                        var xt = Path.GetExtension(destFn).Replace(".", "");
                        var sf = new SaveFileDialog
                        {
                            Title = @"Simpan file template",
                            Filter = $@"{xt.ToUpper()} file|*.{xt}",
                            DefaultExt = $@"{xt}",
                            FileName = namaTemplate,
                            AddExtension = true
                        };

                        // The copy runs only when the user confirms. It overwrites an existing
                        // target, and the temp file is kept.
                        if (sf.ShowDialog() == DialogResult.OK && sf.CheckPathExists) File.Copy(destFn, sf.FileName, true);
                    }
                }
                catch (Exception e)
                {
                    DebugHelper.ErrorLog("TEMPLATE SURAT", "SuratController", MethodBase.GetCurrentMethod()?.Name, e);
                }
            }
        }

        #endregion

        #region Surat Pengajuan

        // TAMPILKAN DATA Lampiran Pengajuan
        public void GetLampiranPengajuan(int idLampiran, ListView listView, Form form)
        {
            using (new WaitCursor(form, false))
            {
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("sp_list_pengajuan_files", conn) { CommandType = CommandType.StoredProcedure })
                    {
                        try
                        {
                            conn.Open();

                            cmd.Parameters.AddWithValue("@p_pengajuan_id", idLampiran);

                            using (var reader = cmd.ExecuteReader())
                            {
                                // Items are cleared only when rows exist. With no rows the old
                                // items stay in the control, which is hidden below instead.
                                if (reader.HasRows)
                                {
                                    listView.Items.Clear();
                                    listView.View = View.LargeIcon;
                                    // A new image list is built on every load. Its order must
                                    // match the indexes set in the switch: 0 pdf, 1 Excel, 2 Word,
                                    // 3 image.
                                    listView.LargeImageList = new ImageHelper().ListViewIcon();
                                    listView.Refresh();
                                    while (reader.Read())
                                    {
                                        var item = new ListViewItem
                                        {
                                            Text = $@"#{reader.GetString(0)}",
                                            Tag = reader.GetString(1)
                                        };

                                        // The extension in column 2 is lowercased, so "PDF" and
                                        // "pdf" get the same icon. Unknown extensions leave
                                        // ImageIndex at its default of -1, which shows no icon.
                                        switch (reader.GetString(2).ToLower())
                                        {
                                            case "pdf":
                                                item.ImageIndex = 0;
                                                break;

                                            case "xls":
                                            case "xlsx":
                                                item.ImageIndex = 1;
                                                break;

                                            case "doc":
                                            case "docx":
                                                item.ImageIndex = 2;
                                                break;

                                            case "bmp":
                                            case "png":
                                            case "jpg":
                                            case "jpeg":
                                                item.ImageIndex = 3;
                                                break;
                                        }

                                        listView.Items.Add(item);
                                    }
                                }

                                // HasRows is read after the loop and still reports whether the
                                // result had any rows, so the flag and visibility match what was
                                // loaded.
                                IsFilesExist = reader.HasRows;
                                listView.Visible = IsFilesExist;
                            }
                        }
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("PENGAJUAN", "SuratController", MethodBase.GetCurrentMethod()?.Name, e);
                        }
                    }
                }
            }
        }

        // DOWNLOAD FILE LAMPIRAN SURAT PENGAJUAN
        public async void DownloadLampiranPengajuan(string tempFolder, int idPengajuan, int idPemohon, string fileName, Form form, bool openFile = true)
        {
            using (new WaitCursor(form, false))
            {
                try
                {
                    if (!Directory.Exists(tempFolder)) Directory.CreateDirectory(tempFolder);
                    // The server-provided file name is joined to tempFolder only if it resolves
                    // inside it. Anything that would land outside, or an empty name, is refused
                    // before any download happens.
                    var destFn = PathInFolder(tempFolder, fileName);
                    if (destFn == null)
                    {
                        _notifHelper.MsgBoxWarning("Gagal download file lampiran.");
                        return;
                    }

                    // The REST call needs both the submission id and the applicant id, plus the
                    // stored file name.
                    var contents = await _rest.DownloadLampiranPengajuan(idPengajuan, idPemohon, fileName);

                    if (contents == null)
                    {
                        _notifHelper.MsgBoxWarning("Gagal download file lampiran.");
                        return;
                    }

                    // Unlike the template download, the file keeps its own name, so a second
                    // download of the same name overwrites the earlier copy in tempFolder.
                    var ok = new FileHelper().BytesToFile(contents, destFn);
                    if (!ok)
                    {
                        _notifHelper.MsgBoxWarning("Gagal buka lampiran surat masuk.");
                        return;
                    }

                    if (openFile)
                    {
                        Process.Start(destFn);
                    }
                    else
                    {
                        // The dialog filter comes from the real extension: "ktp.JPG" gives "JPG
                        // file|*.JPG". No default file name is set here, so the user has to type
                        // one.
                        var xt = Path.GetExtension(destFn).Replace(".", "");
                        var sf = new SaveFileDialog
                        {
                            Title = @"Simpan file lampiran",
                            Filter = $@"{xt.ToUpper()} file|*.{xt}",
                            DefaultExt = $@"{xt}",
                            AddExtension = true
                        };

                        if (sf.ShowDialog() == DialogResult.OK && sf.CheckPathExists) File.Copy(destFn, sf.FileName, true);
                    }
                }
                catch (Exception e)
                {
                    DebugHelper.ErrorLog("PENGAJUAN", "SuratController", MethodBase.GetCurrentMethod()?.Name, e);
                }
            }
        }

        // TAMPILKAN DATA Lampiran Identitas
        public void GetIdentitas(int idPemohon, ListView listView, Form form)
        {
            using (new WaitCursor(form, false))
            {
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("sp_list_identitas", conn) { CommandType = CommandType.StoredProcedure })
                    {
                        try
                        {
                            conn.Open();

                            // The applicant id is sent as the user id parameter of
                            // sp_list_identitas.
                            cmd.Parameters.AddWithValue("@p_user_id", idPemohon);

                            using (var reader = cmd.ExecuteReader())
                            {
                                if (reader.HasRows)
                                {
                                    listView.Items.Clear();
                                    listView.View = View.LargeIcon;
                                    listView.LargeImageList = new ImageHelper().ListViewIcon();
                                    listView.Refresh();
                                    while (reader.Read())
                                    {
                                        var item = new ListViewItem
                                        {
                                            Text = reader.GetString(0),
                                            Tag = reader.GetString(2)
                                        };

                                        // Uses the same icon mapping as GetLampiranPengajuan and
                                        // depends on the same image list order.
                                        switch (reader.GetString(3).ToLower())
                                        {
                                            case "pdf":
                                                item.ImageIndex = 0;
                                                break;

                                            case "xls":
                                            case "xlsx":
                                                item.ImageIndex = 1;
                                                break;

                                            case "doc":
                                            case "docx":
                                                item.ImageIndex = 2;
                                                break;

                                            case "bmp":
                                            case "png":
                                            case "jpg":
                                            case "jpeg":
                                                item.ImageIndex = 3;
                                                break;
                                        }

                                        listView.Items.Add(item);
                                    }
                                }

                                IsFilesExist = reader.HasRows;
                                listView.Visible = IsFilesExist;
                            }
                        }
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("IDENTITAS", "SuratController", MethodBase.GetCurrentMethod()?.Name, e);
                        }
                    }
                }
            }
        }

        // DOWNLOAD FOTO IDENTITAS
        public async void DownloadIdentitas(string tempFolder, int idPemohon, string fileName, Form form, bool openFile = true)
        {
            using (new WaitCursor(form, false))
            {
                try
                {
                    if (!Directory.Exists(tempFolder)) Directory.CreateDirectory(tempFolder);
                    // Same containment check as the attachment download: names that resolve
                    // outside tempFolder stop with the warning before any request is sent.
                    var destFn = PathInFolder(tempFolder, fileName);
                    if (destFn == null)
                    {
                        _notifHelper.MsgBoxWarning("Gagal download foto identitas.");
                        return;
                    }

                    // Only the applicant id and file name identify the identity file.
                    var contents = await _rest.DownloadIdentitas(idPemohon, fileName);

                    if (contents == null)
                    {
                        _notifHelper.MsgBoxWarning("Gagal download foto identitas.");
                        return;
                    }

                    var ok = new FileHelper().BytesToFile(contents, destFn);
                    if (!ok)
                    {
                        _notifHelper.MsgBoxWarning("Gagal buka foto identitas.");
                        return;
                    }

                    if (openFile)
                    {
                        Process.Start(destFn);
                    }
                    else
                    {
                        // The save dialog reuses the attachment title, and its filter follows the
                        // downloaded file's own extension.
                        var xt = Path.GetExtension(destFn).Replace(".", "");
                        var sf = new SaveFileDialog
                        {
                            Title = @"Simpan file lampiran",
                            Filter = $@"{xt.ToUpper()} file|*.{xt}",
                            DefaultExt = $@"{xt}",
                            AddExtension = true
                        };

                        if (sf.ShowDialog() == DialogResult.OK && sf.CheckPathExists) File.Copy(destFn, sf.FileName, true);
                    }
                }
                catch (Exception e)
                {
                    DebugHelper.ErrorLog("IDENTITAS", "SuratController", MethodBase.GetCurrentMethod()?.Name, e);
                }
            }
        }

        // TOLAK PENGAJUAN
        public Task<bool> TolakPengajuan(int idDisposisi, string pesan, int logIdPengajuan, Form form)
        {
            using (new WaitCursor(form, false))
            {
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("sp_kelurahan_tolak", conn) { CommandType = CommandType.StoredProcedure })
                    {
                        try
                        {
                            form.Enabled = false;
                            conn.Open();

                            // The current user, the disposition id and the message text are passed
                            // to the procedure. No result value is read, so only an exception
                            // counts as failure.
                            cmd.Parameters.AddWithValue("@p_user_id", Globals.UserId);
                            cmd.Parameters.AddWithValue("@p_disposisi_id", idDisposisi);
                            cmd.Parameters.AddWithValue("@p_pesan", pesan);
                            cmd.ExecuteNonQuery();

                            // The log records the acting user's id and name, with logIdPengajuan
                            // as the data id. idDisposisi does not appear in the log.
                            DebugHelper.EventLog("PENGAJUAN", "SUCCESS", $"[TOLAK] ID: #{Globals.UserId}, Nama: '{Globals.UserNamaLengkap}' | ID_DATA: {logIdPengajuan}");
                            return Task.FromResult(true);
                        }
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("PENGAJUAN", "SuratController", MethodBase.GetCurrentMethod()?.Name, e, true);
                            return Task.FromResult(false);
                        }
                        finally
                        {
                            form.Enabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the finished document from the chosen file and template, then submits it with its
        /// metadata through REST. It returns false on every failure path, after a warning or an
        /// error log.
        /// </summary>
        public async Task<bool> ProsesPengajuan(int idPemohon, int idDisposisi, int idTemplate, string tanggalSurat, string nomorSurat, string perihal, string ket, string namaFile, Form form)
        {
            using (new WaitCursor(form, false))
            {
                try
                {
                    form.Enabled = false;

                    // Draws 15-character keys until one is not yet in surat_pengajuan.qr_code, so
                    // the key later placed in the document is not already in that table.
                    var qrkey = AppHelper.GetUniqueKey(15);
                    while (_dbHelper.CheckDataExist("qr_code", "surat_pengajuan", "qr_code", qrkey)) qrkey = AppHelper.GetUniqueKey(15);

                    // WorkFolder must already be set. A null result means the document could not
                    // be built, and the user is told to check both the template format and the
                    // chosen file.
                    var docFn = await _documentHelper.ProsesDokumen(WorkFolder, namaFile, nomorSurat, idTemplate, qrkey);
                    if (docFn == null)
                    {
                        _notifHelper.MsgBoxWarning("Gagal proses file surat. Periksa Format Surat jika sudah terisi dengan benar. Periksa juga file surat yang dipilih jika sudah benar.");
                        return false;
                    }

                    // The same qrkey goes to the server with the built file, which ties the stored
                    // record to the code printed in the document.
                    var status = await _rest.ProsesPengajuan(idPemohon, idDisposisi, idTemplate, tanggalSurat, nomorSurat, perihal, qrkey, ket, docFn);
                    if (status) return true;
                    _notifHelper.MsgBoxWarning("Gagal simpan Surat Pengajuan.");
                    return false;
                }
                catch (Exception e)
                {
                    DebugHelper.ErrorLog("PENGAJUAN", "SuratController", MethodBase.GetCurrentMethod()?.Name, e, true, null, true);
                    return false;
                }
                finally
                {
                    form.Enabled = true;
                }
            }
        }

        #endregion

        #region Surat Layanan Kelurahan

        // TAMPILKAN DATA LAYANAN
        public async void GetDataLayanan(GridGroupingControl dataGrid, Form form)
        {
            using (new WaitCursor(form, false))
            {
                var dt = new DataTable();
                using (var conn = GetDbConnection())
                {
                    // Deleted rows (flg 'D') are left out. The columns get display aliases, and
                    // the hidden flg and layanan_id stay in the table for the caller.
                    var query = @"SELECT nama_layanan as 'Nama Layanan', IFNULL(ket, '-') as 'Keterangan', flg, layanan_id"
                        + " FROM mslayanan WHERE flg <> 'D' ORDER BY nama_layanan <> 'Lainnya' DESC";
                    using (var cmd = new MySqlCommand(query, conn) { CommandType = CommandType.Text })
                    {
                        try
                        {
                            conn.Open();
                            using (var reader = await cmd.ExecuteReaderAsync())
                            {
                                dt.Load(reader);
                                BindData.DataSource = dt;

                                // Same binding rules as GetDataTemplate: an empty result sets
                                // BindData but leaves the grid on its old source and hides it.
                                if (dt.Rows.Count > 0)
                                {
                                    dataGrid.DataSource = BindData;
                                    dataGrid.GridGroupDropArea.DragColumnHeaderText = string.Format("Data Template Surat [ Total: {0} ]. Tarik judul kolom ke area ini untuk grup.", dt.Rows.Count);
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("layanan_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("flg");
                                    DataGridHelper.FormatTable(dataGrid, false, "");
                                    IsDataExist = true;
                                }
                                else
                                {
                                    IsDataExist = false;
                                }

                                dataGrid.Visible = dt.Rows.Count > 0;
                            }
                        }
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("LAYANAN", "SuratController", MethodBase.GetCurrentMethod()?.Name, e, true);
                        }
                    }
                }
            }
        }

        // SIMPAN LAYANAN
        public async Task<bool> SimpanLayanan(string namaLayanan, string ket, Form form)
        {
            using (new WaitCursor(form, false))
            {
                using (var conn = GetDbConnection())
                {
                    // New services are always stored with flg 'N'. This insert does not look for
                    // duplicate names; CekDataLayanan is the separate check for that.
                    var query = "INSERT INTO mslayanan (nama_layanan, ket, flg) VALUES (@p_nama, @p_ket, 'N')";
                    using (var cmd = new MySqlCommand(query, conn) { CommandType = CommandType.Text })
                    {
                        try
                        {
                            form.Enabled = false;
                            conn.Open();

                            cmd.Parameters.AddWithValue("@p_nama", namaLayanan);
                            cmd.Parameters.AddWithValue("@p_ket", ket);

                            // The row count is not read, so only an exception leads to false.
                            await cmd.ExecuteNonQueryAsync();

                            DebugHelper.EventLog("LAYANAN", "SUCCESS", $"[TAMBAH] Nama: '{namaLayanan}'");
                            return true;
                        }
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("LAYANAN", "SuratController", MethodBase.GetCurrentMethod()?.Name, e, true);
                            return false;
                        }
                        finally
                        {
                            form.Enabled = true;
                        }
                    }
                }
            }
        }

        // CEK JIKA DATA SUDAH ADA
        public Task<bool> CekDataLayanan(string namaLayanan)
        {
            var check = _dbHelper.CheckDataExist("nama_layanan", "mslayanan", "nama_layanan", namaLayanan);
            return Task.FromResult(check);
        }

        // HAPUS LAYANAN
        public Task<bool> HapusLayanan(int idLayanan, string namaLayanan, Form form)
        {
            try
            {
                // The form is disabled before the confirmation question and re-enabled in finally,
                // which also runs when the user cancels.
                form.Enabled = false;
                // Only an explicit No cancels. Any other dialog result goes on to delete.
                if (_notifHelper.MsgBoxQuestion($"Hapus data layanan '{namaLayanan}'?") == DialogResult.No) return Task.FromResult(false);

                // Services are removed with a real DELETE, unlike templates, which are marked 'D'
                // unless their status is "N".
                var strSql = $"DELETE FROM mslayanan WHERE layanan_id = {idLayanan}";
                // A false result is turned into an exception so that it is logged and answered
                // with false.
                if (!_dbHelper.ExecuteSqlString(strSql)) throw new Exception("ExecuteSqlString(query) ERROR");

                DebugHelper.EventLog("LAYANAN", "SUCCESS", $"[HAPUS] ID: #{idLayanan}, Nama: '{namaLayanan}'");
                return Task.FromResult(true);
            }
            catch (Exception e)
            {
                DebugHelper.ErrorLog("LAYANAN", "SuratController", MethodBase.GetCurrentMethod()?.Name, e, true);
                return Task.FromResult(false);
            }
            finally
            {
                form.Enabled = true;
            }
        }

        #endregion

        #region SURAT

        // TAMPILKAN SURAT KELURAHAN
        public async void GetDataSurat(GridGroupingControl dataGrid, Form form)
        {
            using (new WaitCursor(form, false))
            {
                var dt = new DataTable();
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("sp_list_surat_pengajuan", conn) { CommandType = CommandType.StoredProcedure })
                    {
                        try
                        {
                            conn.Open();

                            cmd.Parameters.AddWithValue("@p_user_id", Globals.UserId);

                            // Loads the surat visible to the current user; the rows come from
                            // sp_list_surat_pengajuan.
                            using (var reader = await cmd.ExecuteReaderAsync())
                            {
                                dt.Load(reader);
                                BindData.DataSource = dt;

                                if (dt.Rows.Count > 0)
                                {
                                    dataGrid.DataSource = BindData;
                                    dataGrid.GridGroupDropArea.DragColumnHeaderText = string.Format("Data Surat [ Total: {0} ]. Tarik judul kolom ke area ini untuk grup.", dt.Rows.Count);
                                    // Six id, file and flag columns are hidden, but they stay in
                                    // the DataTable for row-based actions such as DownloadSurat
                                    // and UpdateFileSurat.
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("surat_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pengajuan_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("file_surat");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pengguna_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("template_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("flg");
                                    DataGridHelper.FormatTable(dataGrid, false, "");
                                    IsDataExist = true;
                                }
                                else
                                {
                                    IsDataExist = false;
                                }

                                dataGrid.Visible = dt.Rows.Count > 0;
                            }
                        }
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("LAYANAN", "SuratController", MethodBase.GetCurrentMethod()?.Name, e, true);
                        }
                    }
                }
            }
        }

        // DOWNLOAD FILE SURAT
        public async void DownloadSurat(string tempFolder, int idData, int idPembuat, Form form)
        {
            using (new WaitCursor(form, false))
            {
                try
                {
                    // As in DownloadTemplate, the temp name is the Unix time in seconds, here with
                    // .pdf, so same-second downloads share a file.
                    var epoch = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();

                    if (!Directory.Exists(tempFolder)) Directory.CreateDirectory(tempFolder);
                    var destFn = Path.Combine(tempFolder, epoch + ".pdf");

                    var contents = await _rest.DownloadSurat(idData, idPembuat);
                    if (contents == null)
                    {
                        _notifHelper.MsgBoxWarning("Gagal download file surat.");
                        return;
                    }

                    var ok = new FileHelper().BytesToFile(contents, destFn);
                    if (!ok)
                    {
                        _notifHelper.MsgBoxWarning("Gagal simpan file surat.");
                        return;
                    }

                    // Unlike the other downloads this has no open option: the user is always asked
                    // where to save, and cancelling leaves only the temp copy.
                    var sf = new SaveFileDialog
                    {
                        Title = @"Simpan file template",
                        Filter = @"PDF File|*.pdf",
                        DefaultExt = @"pdf",
                        AddExtension = true
                    };

                    // The copy runs only when the user confirms and overwrites an existing target.
                    if (sf.ShowDialog() == DialogResult.OK && sf.CheckPathExists) File.Copy(destFn, sf.FileName, true);
                }
                catch (Exception e)
                {
                    DebugHelper.ErrorLog("DOWNLOAD SURAT", "SuratController", MethodBase.GetCurrentMethod()?.Name, e);
                }
            }
        }

        // UPDATE FILE SURAT
        public async Task<bool> UpdateFileSurat(int idData, int idTemplate, int idPemohon, string perihal, string fileName, Form form)
        {
            using (new WaitCursor(form, false))
            {
                try
                {
                    form.Enabled = false;

                    // A new QR key is drawn even for an update, using the same uniqueness loop as
                    // ProsesPengajuan, so the rebuilt document carries a fresh code.
                    var qrkey = AppHelper.GetUniqueKey(15);
                    while (_dbHelper.CheckDataExist("qr_code", "surat_pengajuan", "qr_code", qrkey)) qrkey = AppHelper.GetUniqueKey(15);

                    // The surat number is passed as an empty string, so the rebuild uses only the
                    // file, the template and the new key. WorkFolder must already be set.
                    var docFn = await _documentHelper.ProsesDokumen(WorkFolder, fileName, "", idTemplate, qrkey);
                    if (docFn == null)
                    {
                        _notifHelper.MsgBoxWarning("Gagal proses file surat. Periksa Format Surat jika sudah terisi dengan benar. Periksa juga file surat yang dipilih jika sudah benar.");
                        return false;
                    }

                    // Only the id, applicant id and rebuilt file are sent. perihal is used for the
                    // success log and not sent to the server.
                    var status = await _rest.UpdateFileSurat(idData, idPemohon, docFn);
                    if (status)
                    {
                        // Success is logged only after the server accepts the file; a refusal
                        // shows a warning and returns false.
                        DebugHelper.EventLog("PENGAJUAN", "SUCCESS", $"[UPDATE FILE] ID: {idData}; Perihal: {perihal}");
                        return true;
                    }

                    _notifHelper.MsgBoxWarning("Gagal update file Surat Keluar.");
                    return false;
                }
                catch (Exception e)
                {
                    DebugHelper.ErrorLog("PENGAJUAN", "SuratKeluarController", "UpdateFileSurat", e, true);
                    return false;
                }
                finally
                {
                    form.Enabled = true;
                }
            }
        }

        #endregion
    }
}
