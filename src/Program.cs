using System;
using System.Configuration;
using System.Windows.Forms;
using id.go.torlator.fenlerio.khebat.Helper;

namespace id.go.torlator.fenlerio.khebat
{
    internal static class Program
    {
        /// <summary>
        /// Reads the settings file, signs in the user it names, then runs the main window.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // An error that a screen leaves unhandled (e.g. no program to open a file with) is
            // logged and the program goes on.
            Application.ThreadException += (s, e) =>
                DebugHelper.ErrorLog("APLIKASI", nameof(Program), "ThreadException", e.Exception);

            if (!SignIn.Login(ConfigurationManager.AppSettings["UserName"]))
            {
                new NotifHelper().MsgBoxWarning("Pengguna tidak dikenal atau database tidak dapat dihubungi.", "Login");
                return;
            }

            Application.Run(new MainForm());
        }
    }
}
