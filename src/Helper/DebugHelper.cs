using System;
using System.IO;
using System.Windows.Forms;

namespace id.go.torlator.fenlerio.khebat.Helper
{
    /// <summary>
    /// Writes errors and events to the console and to logs/khebat.log beside the program.
    /// </summary>
    public static class DebugHelper
    {
        private static readonly string LogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "khebat.log");

        public static void ErrorLog(string title, string source, string method, Exception ex, bool writeLog = true,
            string info = null, bool showMsg = false)
        {
            var line = $"[ERROR] {title} {source}.{method}: {info ?? ex?.Message}{Environment.NewLine}{ex}";
            Console.Error.WriteLine(line);
            if (writeLog) Write(line);
            if (showMsg) new NotifHelper().MsgBoxWarning(info ?? ex?.Message, title);
        }

        public static void EventLog(string title, string status, string message)
        {
            var line = $"[{status}] {title}: {message} (user #{Globals.UserId})";
            Console.WriteLine(line);
            Write(line);
        }

        private static void Write(string line)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                File.AppendAllText(LogFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {line}{Environment.NewLine}");
            }
            catch (IOException)
            {
                // The log is best effort; the job goes on without it.
            }
        }
    }
}
