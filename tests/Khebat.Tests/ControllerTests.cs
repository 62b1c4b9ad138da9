/*
 * Calls the user and letter controllers and the registry helper directly, without going through
 * their screens. Each test works on one shown form that holds a grid and a combo box for the
 * controllers to fill. Grid results are read back the way a user sees them: through the filtered
 * records and the names of the visible columns. Database side effects are checked with the base
 * class's Scalar queries, and messages and dialog answers go through its Messages and Answer.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using id.go.torlator.fenlerio.khebat.Controllers;
using id.go.torlator.fenlerio.khebat.Helper;
using id.go.torlator.fenlerio.khebat.Helper.Interfaces;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Xunit;

namespace Khebat.Tests
{
    /// <summary>The controller calls that no screen of the first commit reaches.</summary>
    public class ControllerTests : UiTest
    {
        private readonly PenggunaController _pengguna = new PenggunaController();
        private readonly SuratController _surat = new SuratController();
        private readonly Form _form = new Form();
        private readonly GridGroupingControl _grid = new GridGroupingControl();
        private readonly ComboBox _combo = new ComboBox();

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with a fresh form, grid
        /// and combo box. The form is shown so its controls get handles, because the grid clears
        /// its selection after binding only when a handle exists.
        /// </summary>
        public ControllerTests()
        {
            _form.Controls.Add(_grid);
            _form.Controls.Add(_combo);
            _form.Show();
        }

        /// <summary>
        /// Values are read by field name from the bound rows, so hidden fields can still be
        /// asserted on. ToString turns numbers into text for the comparison.
        /// </summary>
        private string[] Column(string name) => _grid.Table.FilteredRecords.Select(r => r.GetValue(name).ToString()).ToArray();
        /// <summary>
        /// This gives the visible column names in display order. The tests use it to check that the
        /// id columns are hidden.
        /// </summary>
        private string[] Shown() => _grid.TableDescriptor.VisibleColumns.Cast<GridVisibleColumnDescriptor>().Select(c => c.Name).ToArray();

        [Fact]
        public void FillComboOpdPegawaiListsUnitsAndStaffAndLeavesAnUnknownKindEmpty()
        {
            // Kind 1 lists units: one unit, and nothing selected. Kind 2 lists staff, and the
            // first item's value is "1". Kind 9 is unknown. Because the items from kind 2 are gone
            // afterwards, the controller must clear the list before filling it.
            Run(_pengguna.FillComboOpdPegawai(_combo, 1, 1, _form));
            Assert.Equal(new[] { "Sukamaju Utara" }, _combo.Items.Cast<ComboBoxHelper>().Select(i => i.Description));
            Assert.Equal(-1, _combo.SelectedIndex);
            Run(_pengguna.FillComboOpdPegawai(_combo, 2, 1, _form));
            Assert.Equal("1", ((ComboBoxHelper)_combo.Items[0]).Value);
            Run(_pengguna.FillComboOpdPegawai(_combo, 9, 1, _form));
            Assert.Empty(_combo.Items);
        }

        [Fact]
        public void GetDataPegawaiShowsTheKelurahanStaffAndHidesTheGridForAUserWithoutOne()
        {
            _pengguna.GetDataPegawai(_grid, _form);
            Assert.Equal(new[] { "Budi Santoso" }, Column("Nama Lengkap"));
            Assert.DoesNotContain("row_id", Shown());
            // The current user is switched to one that has no kelurahan. The same call then hides
            // the grid and reports that no data exists.
            Globals.UserId = 4;
            _pengguna.GetDataPegawai(_grid, _form);
            Assert.False(_grid.Visible);
            Assert.False(_pengguna.IsDataExist);
        }

        [Fact]
        public void SimpanDataPegawaiAddsAUserOnceOnly()
        {
            // The second, identical call is refused with a message. The count query proves that
            // only one row was written.
            Assert.True(_pengguna.SimpanDataPegawai(6, 2, 1, "Ma'ruf Hidayat", _form));
            Assert.False(_pengguna.SimpanDataPegawai(6, 2, 1, "Ma'ruf Hidayat", _form));
            Assert.Equal(new[] { "Data pegawai sudah ada." }, Messages);
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM pegawai WHERE user_id = 6 AND grup = 2"));
        }

        [Fact]
        public void GetDataPendudukListsTheKelurahanResidentsAndUnlocksTheForm()
        {
            _pengguna.GetDataPenduduk(_grid, _form);
            // The residents arrive later, so the test waits until there is data and the form is
            // enabled again. The names are expected in alphabetical order.
            Wait(() => _pengguna.IsDataExist && _form.Enabled);
            Assert.Equal(new[] { "Agus Salim", "Dewi Lestari", "Ma'ruf Hidayat", "Rudi Hartono", "Siti Aminah" }, Column("Nama Lengkap"));
        }

        [Fact]
        public void TemplatesListAndAnUpdateWithoutAFileKeepsTheFile()
        {
            _surat.GetDataTemplate(_grid, _form);
            Assert.Equal(new[] { "Keterangan Domisili", "Pengantar Umum" }, Column("Nama Template"));
            Assert.DoesNotContain("template_id", Shown());
            // A file name is set first, so the update can be seen to keep it when an empty file
            // argument is passed. In the expected "Pengantar 1 90 lama.docx", the name, qr_flg and
            // qr_size come from the third, fourth and seventh arguments, and lama.docx is the
            // untouched file name.
            Scalar("UPDATE template_surat SET file_template = 'lama.docx' WHERE template_id = 2");
            Assert.True(Run(_surat.SimpanTemplate("0", 2, "Pengantar", "1", 10, 20, 90, "0", "", 0, 0, "1", "ubah", "", _form)));
            Assert.Equal("Pengantar 1 90 lama.docx", Scalar("SELECT CONCAT_WS(' ', nama_template, qr_flg, qr_size, file_template) FROM template_surat WHERE template_id = 2"));
        }

        [Fact]
        public void LayananListLainnyaLastAndAreAddedCheckedAndDeleted()
        {
            Assert.True(Run(_surat.SimpanLayanan("Surat Keterangan Ahli Waris", "Baru", _form)));
            Assert.True(Run(_surat.CekDataLayanan("Surat Keterangan Ahli Waris")));
            _surat.GetDataLayanan(_grid, _form);
            Wait(() => _surat.IsDataExist);
            // With the new service there are five rows, and "Lainnya" still sorts last after the
            // added name.
            Assert.Equal(5, Column("Nama Layanan").Length);
            Assert.Equal("Lainnya", Column("Nama Layanan").Last());
            var id = (int)Scalar("SELECT layanan_id FROM mslayanan WHERE nama_layanan = 'Surat Keterangan Ahli Waris'");
            // Answering No makes the delete return false and leaves the row in place. Answering
            // Yes deletes it, and afterwards the existence check returns false.
            Answer = DialogResult.No;
            Assert.False(Run(_surat.HapusLayanan(id, "Surat Keterangan Ahli Waris", _form)));
            Answer = DialogResult.Yes;
            Assert.True(Run(_surat.HapusLayanan(id, "Surat Keterangan Ahli Waris", _form)));
            Assert.False(Run(_surat.CekDataLayanan("Surat Keterangan Ahli Waris")));
        }

        [Fact]
        public void SettingsAreSavedAndReadUnderTheRegistryRootWithAndWithoutASubkey()
        {
            // The same value name is stored under the root and under the "Cadangan" subkey, and
            // the two are read back separately. A name that is missing under the subkey reads as
            // null.
            RegistryHelper.SaveSettings("Server", "127.0.0.1");
            RegistryHelper.SaveSettings("Server", "10.0.0.5", "Cadangan");
            Assert.Equal("127.0.0.1", RegistryHelper.ReadSettings("Server"));
            Assert.Equal("10.0.0.5", RegistryHelper.ReadSettings("Server", "Cadangan"));
            Assert.Null(RegistryHelper.ReadSettings("TidakAda", "Cadangan"));
        }
    }
}
