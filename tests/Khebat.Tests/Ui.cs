/*
 * Supplies the base class every test class derives from, plus the assembly-wide switch that runs
 * tests one at a time, since each test reloads the same database. The constructor reloads the
 * schema and signs in. A 100 ms timer then keeps answering message boxes and file dialogs on the
 * UI thread. The static helpers pump messages (Wait, Run), poll from inside modal loops (Until,
 * When), reach controls and private fields by reflection (Find, Field, Raise, ClickRow) and query
 * the database (Scalar).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using id.go.torlator.fenlerio.khebat;
using MySql.Data.MySqlClient;
using Xunit;
using Timer = System.Windows.Forms.Timer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Khebat.Tests
{
    /// <summary>
    /// Each test: a fresh seeded database, signed in as the settings file's user, on a WinForms
    /// thread whose message boxes are answered with Answer (their texts land in Messages) and
    /// whose file dialogs are cancelled, or answered with SaveAs when it is set.
    /// </summary>
    public abstract class UiTest : IDisposable
    {
        /// <summary>
        /// Found once per run by FindRoot; tests use it for the schema, seed files and API storage.
        /// </summary>
        public static readonly string Root = FindRoot();
        protected readonly List<string> Messages = new List<string>();
        protected DialogResult Answer = DialogResult.Yes;
        protected string SaveAs;
        /// <summary>
        /// This is a WinForms timer, so its Tick runs on the thread that pumps messages and can
        /// answer dialogs shown modally from that thread.
        /// </summary>
        private readonly Timer _closer = new Timer { Interval = 100 };

        protected UiTest()
        {
            // Awaited work resumes on this thread, where Wait pumps its continuations.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Feeds the schema file to the mysql client through sh, and a nonzero exit fails the
            // test before it starts.
            var mysql = Process.Start(new ProcessStartInfo("sh", $"-c \"mysql -uroot < '{Root}/src/db/schema.sql'\"") { UseShellExecute = false });
            mysql.WaitForExit();
            Assert.Equal(0, mysql.ExitCode);
            // Each test signs in as the configured UserName.
            Assert.True(SignIn.Login(System.Configuration.ConfigurationManager.AppSettings["UserName"]));
            _closer.Tick += (s, e) => AnswerDialogs();
            _closer.Start();
        }

        private static string FindRoot()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src", "db", "schema.sql"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        private void AnswerDialogs()
        {
            // Dialogs are taken to be visible forms whose type is nested inside the WinForms
            // assembly. The list is copied because answering them changes OpenForms.
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().IsNested && f.GetType().Assembly == typeof(Form).Assembly).ToList())
            {
                // A form with a private msgbox_text field is a message box: Yes/No boxes get
                // Answer and all others get OK. Any other dialog is cancelled unless SaveAs is
                // set.
                var text = Private(form, "msgbox_text");
                if (text != null)
                {
                    Messages.Add((string)text);
                    var yesNo = Private(form, "msgbox_buttons") is MessageBoxButtons.YesNo;
                    form.DialogResult = yesNo ? Answer : DialogResult.OK;
                }
                else if (SaveAs != null)
                {
                    var all = Controls(form).ToList();
                    // For a file dialog, the path goes into the first editable combo and Save or
                    // Open is clicked. SaveAs is then cleared so only one dialog uses it.
                    all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = SaveAs;
                    all.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
                    SaveAs = null;
                }
                else form.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Returns null when the type has no such instance field, which is how file dialogs are
        /// told apart from message boxes.
        /// </summary>
        private static object Private(object o, string field) =>
            o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(o);

        /// <summary>
        /// Depth-first: each control is followed by all its descendants.
        /// </summary>
        private static IEnumerable<Control> Controls(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Controls(x)));

        /// <summary>
        /// Searches all descendants and throws unless exactly one has the name.
        /// </summary>
        protected static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>Pumps messages until cond holds (20 s at most).</summary>
        protected static void Wait(Func<bool> cond)
        {
            var watch = Stopwatch.StartNew();
            while (!cond() && watch.Elapsed.TotalSeconds < 20)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // The condition is checked again after the loop, so one that became true on the last
            // pass still passes.
            Assert.True(cond(), "timed out");
        }

        /// <summary>Waits, inside a dialog's own message loop, until cond holds (20 s at most).</summary>
        protected static async Task Until(Func<bool> cond)
        {
            // 400 tries of 50 ms make the 20 s. On timeout it returns without failing, leaving the
            // next assertion to catch it.
            for (var i = 0; i < 400 && !cond(); i++) await Task.Delay(50);
        }

        protected static void Run(Task task) => Wait(() => task.IsCompleted);

        protected static T Run<T>(Task<T> task)
        {
            Wait(() => task.IsCompleted);
            // Result rethrows a faulted task's error wrapped in an AggregateException.
            return task.Result;
        }

        /// <summary>Runs script on the first open T once it shows (e.g. inside its ShowDialog).</summary>
        protected static void When<T>(Action<T> script) where T : Form
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                // Disposing first stops further ticks, so the script runs once even if it shows
                // dialogs of its own.
                timer.Dispose();
                script(form);
            };
            timer.Start();
        }

        /// <summary>Raises a control's On{name} (Click, ItemActivate...), as the user's action does.</summary>
        protected static void Raise(Control control, string name) =>
            control.GetType().GetMethod("On" + name, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(EventArgs) }, null)
                .Invoke(control, new object[] { EventArgs.Empty });

        protected static T Field<T>(object o, string name) => (T)Private(o, name);

        /// <summary>A mouse click on a grid row, as the user selects it.</summary>
        protected static void ClickRow(Control grid, int row)
        {
            var view = grid.Controls.OfType<DataGridView>().Single();
            // Clicks 5 pixels inside the first cell of the row; the grid must hold exactly one
            // DataGridView.
            var rect = view.GetCellDisplayRectangle(0, row, false);
            var args = new MouseEventArgs(MouseButtons.Left, 1, rect.X + 5, rect.Y + 5, 0);
            foreach (var name in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(DataGridView).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { args });
        }

        protected static object Scalar(string sql)
        {
            // Each query gets a new connection, which the using block closes.
            using (var conn = new id.go.torlator.fenlerio.khebat.Helper.DbConnection().GetDbConnection())
            using (var cmd = new MySqlCommand(sql, conn))
            {
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        protected static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            // Disposes every form still open, including ones a failed test left behind, before
            // stopping the dialog timer.
            foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
            _closer.Dispose();
        }
    }
}
