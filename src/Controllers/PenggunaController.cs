/*
 * Loads staff, RT/RW official and resident lists from MySQL stored procedures into a Syncfusion
 * grouping grid, fills combo boxes, looks up one resident by NIK, and inserts staff or official
 * rows after a duplicate check. Every method opens its own connection from the inherited
 * GetDbConnection and holds a WaitCursor on the passed form until it finishes. Errors are logged
 * through DebugHelper and turned into a false or plain return, never rethrown. BindData and
 * IsDataExist are shared by the three list loaders, so they reflect whichever loader ran last. The
 * Pd* properties are set only by GetDetailRtRw, so callers read them after it returns true.
 */
using id.go.torlator.fenlerio.khebat.Helper;
using id.go.torlator.fenlerio.khebat.Helper.Interfaces;
using Syncfusion.Windows.Forms.Grid.Grouping;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.Threading.Tasks;
using MySql.Data.MySqlClient;

namespace id.go.torlator.fenlerio.khebat.Controllers
{
    internal class PenggunaController : DbConnection
    {
        /// <summary>
        /// Resident details from the last successful GetDetailRtRw; a failed or not-found lookup
        /// leaves the previous values in place.
        /// </summary>
        public int PdId { get; private set; }
        public string PdNik { get; private set; }
        public string PdNama { get; private set; }
        public string PdEmail { get; private set; }
        public string PdNoTelp { get; private set; }
        public string PdRt { get; private set; }
        public string PdRw { get; private set; }
        public string PdKelurahan { get; private set; }
        public string PdKecamatan { get; private set; }
        /// <summary>
        /// Shared binding source: each list loader replaces its DataSource, even with an empty
        /// table, so it always holds the last list loaded.
        /// </summary>
        public BindingSource BindData = new BindingSource();
        private readonly NotifHelper _notifHelper = new NotifHelper();
        private readonly DatabaseHelper _dbHelper = new DatabaseHelper();
        /// <summary>
        /// True only when the last list load returned rows; a load that throws leaves it unchanged,
        /// because the catch blocks do not reset it.
        /// </summary>
        public bool IsDataExist = false;

        /// <summary>
        /// Calls sp_list_combobox, where jenisData picks the kind of list and idData is passed as
        /// its data id. Each row becomes a ComboBoxHelper built from its first two columns, shown
        /// through Description and keyed by Value.
        /// </summary>
        public async Task FillComboOpdPegawai(ComboBox comboBox, int jenisData, int idData, Form form)
        {
            // A combo that already has items is detached first, so an empty result or an error
            // leaves it cleared and not showing stale items. IntegralHeight is set back to true
            // only when new rows are bound.
            if (comboBox.Items.Count > 0)
            {
                comboBox.DataSource = null;
                comboBox.IntegralHeight = false;
            }

            // The usings dispose in reverse order, so the cursor is restored only after the
            // command and connection are closed, including on the early returns.
            using (new WaitCursor(form))
            using (MySqlConnection conn = GetDbConnection())
            using (MySqlCommand cmd = new MySqlCommand("sp_list_combobox", conn) { CommandType = CommandType.StoredProcedure })
            {
                try
                {
                    // The connection opens synchronously, so the UI thread waits for the connect
                    // step even though the query itself is awaited.
                    conn.Open();
                    cmd.Parameters.AddWithValue("@p_jenis_data", jenisData);
                    cmd.Parameters.AddWithValue("@p_data_id", idData);

                    using (var reader = await cmd.ExecuteReaderAsync())
                    {
                        // With no rows the combo keeps whatever state the clearing step above
                        // left, which is empty if it had items before.
                        if (!reader.HasRows)
                            return;

                        var dsCombo = new List<ComboBoxHelper>();
                        while (await reader.ReadAsync())
                        {
                            dsCombo.Add(new ComboBoxHelper(reader[0].ToString(), reader[1].ToString()));
                        }

                        comboBox.DataSource = dsCombo;
                        comboBox.DisplayMember = "Description";
                        comboBox.ValueMember = "Value";
                        comboBox.IntegralHeight = true;
                        // Setting -1 after binding leaves nothing selected, so the user must pick
                        // an item.
                        comboBox.SelectedIndex = -1;

                        return;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is swallowed, so the awaiting caller sees a normal completion
                    // and cannot tell an error from an empty list.
                    DebugHelper.ErrorLog("FILL COMBO PEGAWAI", nameof(PenggunaController), MethodBase.GetCurrentMethod()?.Name, ex);
                    return;
                }
            }
        }

        /// <summary>
        /// Synchronous load of sp_list_pegawai for Globals.UserId; the grid is bound and shown only
        /// when at least one row comes back.
        /// </summary>
        public void GetDataPegawai(GridGroupingControl dataGrid, Form form)
        {
            using (new WaitCursor(form))
            {
                DataTable dt = new DataTable();
                using (MySqlConnection conn = GetDbConnection())
                using (MySqlCommand cmd = new MySqlCommand("sp_list_pegawai", conn) { CommandType = CommandType.StoredProcedure })
                {
                    try
                    {
                        conn.Open();
                        cmd.Parameters.AddWithValue("@p_user_id", Globals.UserId);
                        using (var reader = cmd.ExecuteReader())
                        {
                            // All rows are read into the table before any binding, so the grid
                            // never sees a partly loaded result.
                            dt.Load(reader);
                            BindData.DataSource = dt;
                            if (dt.Rows.Count > 0)
                            {
                                // With zero rows the grid is not rebound and keeps its old data
                                // source, but the line setting Visible below hides it.
                                dataGrid.DataSource = BindData;
                                dataGrid.GridGroupDropArea.DragColumnHeaderText = $"Data Pegawai [ Total: {dt.Rows.Count} ]. Tarik judul kolom ke area ini untuk grup.";

                                // These id columns are hidden only from the grid view; they stay
                                // in the DataTable behind BindData.
                                dataGrid.TableDescriptor.VisibleColumns.Remove("user_id");
                                dataGrid.TableDescriptor.VisibleColumns.Remove("grup");
                                dataGrid.TableDescriptor.VisibleColumns.Remove("kelurahan_id");
                                dataGrid.TableDescriptor.VisibleColumns.Remove("row_id");

                                DataGridHelper.FormatTable(dataGrid);
                                IsDataExist = true;
                            }
                            else
                            {
                                IsDataExist = false;
                            }

                            // Visibility follows the row count, for example 0 rows hides the grid
                            // and 12 rows shows it with "Total: 12" in the drop area.
                            dataGrid.Visible = dt.Rows.Count > 0;
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        DebugHelper.ErrorLog("DATA PEGAWAI", "PegawaiController", MethodBase.GetCurrentMethod()?.Name, ex);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false with an info message when user_id is already in pegawai, false after
        /// logging if the insert throws, and true after the insert and a success event log entry.
        /// logNama is used only in that log text.
        /// </summary>
        public bool SimpanDataPegawai(int idUser, int grup, int idKelurahan, string logNama, Form form)
        {
            using (new WaitCursor(form))
            {
                // The duplicate check runs before a connection is opened, so an existing staff row
                // costs no insert attempt.
                if (_dbHelper.CheckDataExist("user_id", "pegawai", "user_id", idUser))
                {
                    _notifHelper.MsgBoxInfo("Data pegawai sudah ada.", "");
                    return false;
                }

                using (MySqlConnection conn = GetDbConnection())
                using (MySqlCommand cmd = new MySqlCommand("INSERT INTO pegawai (user_id, grup, kelurahan_id) VALUES (@p_user_id, @p_grup, @p_kelurahan_id)", conn) { CommandType = CommandType.Text })
                {
                    try
                    {
                        conn.Open();
                        cmd.Parameters.AddWithValue("@p_user_id", idUser);
                        cmd.Parameters.AddWithValue("@p_grup", grup);
                        cmd.Parameters.AddWithValue("@p_kelurahan_id", idKelurahan);
                        // The affected-row count is ignored; success means only that no exception
                        // was thrown.
                        cmd.ExecuteNonQuery();

                        DebugHelper.EventLog("DATA PEGAWAI", "SUCCESS", $"[TAMBAH] ID: #{idUser}, Nama: '{logNama}'");
                        return true;
                    }
                    catch (Exception ex)
                    {
                        DebugHelper.ErrorLog("DATA PEGAWAI", nameof(PenggunaController), MethodBase.GetCurrentMethod()?.Name, ex);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as GetDataPegawai, but it uses sp_list_rtrw filtered by
        /// Globals.UserKelurahanId and hides pengguna_id and row_id.
        /// </summary>
        public void GetDataRtRw(GridGroupingControl dataGrid, Form form)
        {
            using (new WaitCursor(form))
            {
                DataTable dt = new DataTable();
                using (MySqlConnection conn = GetDbConnection())
                using (MySqlCommand cmd = new MySqlCommand("sp_list_rtrw", conn) { CommandType = CommandType.StoredProcedure })
                {
                    try
                    {
                        conn.Open();
                        cmd.Parameters.AddWithValue("@p_kelurahan_id", Globals.UserKelurahanId);
                        using (var reader = cmd.ExecuteReader())
                        {
                            dt.Load(reader);
                            BindData.DataSource = dt;
                            if (dt.Rows.Count > 0)
                            {
                                dataGrid.DataSource = BindData;
                                dataGrid.GridGroupDropArea.DragColumnHeaderText = $"Data Pejabat RT/RW Kelurahan [ Total: {dt.Rows.Count} ]. Tarik judul kolom ke area ini untuk grup.";

                                dataGrid.TableDescriptor.VisibleColumns.Remove("pengguna_id");
                                dataGrid.TableDescriptor.VisibleColumns.Remove("row_id");

                                DataGridHelper.FormatTable(dataGrid);
                                IsDataExist = true;
                            }
                            else
                            {
                                IsDataExist = false;
                            }
                            dataGrid.Visible = dt.Rows.Count > 0;
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        DebugHelper.ErrorLog("DATA PEJABAT", "PegawaiController", MethodBase.GetCurrentMethod()?.Name, ex);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up one resident through sp_detail_pengguna. A missing NIK gives a "not found"
        /// warning and a thrown error gives a "lookup failed" warning; either way it returns false.
        /// True means all nine Pd* properties were just set from the first matching row.
        /// </summary>
        public async Task<bool> GetDetailRtRw(string nik, Form form)
        {
            using (new WaitCursor(form))
            using (MySqlConnection conn = GetDbConnection())
            using (MySqlCommand cmd = new MySqlCommand("sp_detail_pengguna", conn) { CommandType = CommandType.StoredProcedure })
            {
                try
                {
                    conn.Open();
                    cmd.Parameters.AddWithValue("@p_nik", nik);

                    using (var reader = await cmd.ExecuteReaderAsync())
                    {
                        if (!reader.HasRows)
                        {
                            _notifHelper.MsgBoxWarning("NIK tidak ditemukan.", "");
                            return false;
                        }

                        // Only the first row is read, so if several rows match the NIK, the others
                        // are ignored.
                        await reader.ReadAsync();
                        if (!reader.HasRows)
                            return false;

                        // Columns are read by position, so the procedure's select order must stay
                        // as NIK, name, email, phone, RT, RW, kelurahan, kecamatan, then the
                        // integer id at index 8. GetString throws on a NULL column, which lands in
                        // the catch and shows the lookup-failed message. All columns are read
                        // before any property is set, so a failed read leaves them as they were.
                        (PdNik, PdNama, PdEmail, PdNoTelp, PdRt, PdRw, PdKelurahan, PdKecamatan, PdId) =
                            (reader.GetString(0), reader.GetString(1), reader.GetString(2), reader.GetString(3),
                             reader.GetString(4), reader.GetString(5), reader.GetString(6), reader.GetString(7),
                             reader.GetInt32(8));
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    _notifHelper.MsgBoxWarning("Gagal cari NIK Penduduk.", "");
                    DebugHelper.ErrorLog("DATA PEJABAT", "PegawaiController", MethodBase.GetCurrentMethod()?.Name, ex);
                    return false;
                }
            }
        }

        public async Task<bool> SimpanPejabatRtRw(int idPenduduk, string grup, int idKelurahan, string logNama,
            Form form)
        {
            using (new WaitCursor(form))
            {
                if (_dbHelper.CheckDataExist("pengguna_id", "pengguna", "pengguna_id", idPenduduk))
                {
                    _notifHelper.MsgBoxInfo("Data RT atau RW sudah ada.", "");
                    return false;
                }

                using (MySqlConnection conn = GetDbConnection())
                using (MySqlCommand cmd =
                       new MySqlCommand(
                           "INSERT INTO pengguna (pengguna_id, grup, kelurahan_id) VALUES (@p_user_id, @p_grup, @p_kelurahan_id)", conn) { CommandType = CommandType.Text })
                {
                    try
                    {
                        conn.Open();
                        cmd.Parameters.AddWithValue("@p_user_id", idPenduduk);
                        cmd.Parameters.AddWithValue("@p_grup", grup);
                        cmd.Parameters.AddWithValue("@p_kelurahan_id", idKelurahan);
                        // The insert is awaited, but the duplicate check above runs synchronously
                        // while the wait cursor is shown.
                        await cmd.ExecuteNonQueryAsync();

                        DebugHelper.EventLog("DATA PEJABAT", "SUCCESS", $"[TAMBAH] ID: #{idPenduduk}, Nama: '{logNama}'");
                        return true;
                    }
                    catch (Exception ex)
                    {
                        DebugHelper.ErrorLog("DATA PEJABAT", nameof(PenggunaController), MethodBase.GetCurrentMethod()?.Name, ex);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// async void, so the caller cannot await it: control returns at the first await, and the
        /// grid, BindData and IsDataExist are updated later. Any code reading IsDataExist right
        /// after the call may see the previous value.
        /// </summary>
        public async void GetDataPenduduk(GridGroupingControl dataGrid, Form form)
        {
            using (new WaitCursor(form))
            {
                DataTable dt = new DataTable();
                using (MySqlConnection conn = GetDbConnection())
                using (MySqlCommand cmd = new MySqlCommand("sp_list_penduduk", conn) { CommandType = CommandType.StoredProcedure })
                {
                    try
                    {
                        // The form is disabled before connecting so no input reaches it while the
                        // query runs; the finally block re-enables it on success, early return or
                        // error.
                        form.Enabled = false;
                        conn.Open();
                        cmd.Parameters.AddWithValue("@p_user_id", Globals.UserId);
                        // 3600 seconds allows the query up to one hour, against the 30-second
                        // default command timeout of ADO.NET commands.
                        cmd.CommandTimeout = 3600;
                        using (var reader = await cmd.ExecuteReaderAsync())
                        {
                            // Loading the table is synchronous, so after the awaited execute the
                            // rows are still read on the calling thread.
                            dt.Load(reader);
                            BindData.DataSource = dt;
                            if (dt.Rows.Count > 0)
                            {
                                dataGrid.DataSource = BindData;
                                dataGrid.GridGroupDropArea.DragColumnHeaderText = $"Data Penduduk [ Total: {dt.Rows.Count} ]. Tarik judul kolom ke area ini untuk grup.";
                                // Unlike the other two lists, no columns are hidden here, so every
                                // column the procedure returns is shown.
                                DataGridHelper.FormatTable(dataGrid);
                                IsDataExist = true;
                            }
                            else
                            {
                                IsDataExist = false;
                            }
                            dataGrid.Visible = dt.Rows.Count > 0;
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Logged only; with the form re-enabled by the finally block, the user
                        // gets no message, and the grid's earlier state remains.
                        DebugHelper.ErrorLog("DATA PENDUDUK", "PegawaiController", MethodBase.GetCurrentMethod()?.Name, ex);
                        return;
                    }
                    finally
                    {
                        form.Enabled = true;
                    }
                }
            }
        }
    }
}
