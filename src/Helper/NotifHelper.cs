using System.Windows.Forms;

namespace id.go.torlator.fenlerio.khebat.Helper
{
    /// <summary>
    /// The program's message boxes; an empty title shows the product name.
    /// </summary>
    public class NotifHelper
    {
        public void MsgBoxInfo(string message, string title = "") =>
            MessageBox.Show(message, Title(title), MessageBoxButtons.OK, MessageBoxIcon.Information);

        public void MsgBoxWarning(string message, string title = "") =>
            MessageBox.Show(message, Title(title), MessageBoxButtons.OK, MessageBoxIcon.Warning);

        public DialogResult MsgBoxQuestion(string message, string title = "") =>
            MessageBox.Show(message, Title(title), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

        private static string Title(string title) => string.IsNullOrEmpty(title) ? Application.ProductName : title;
    }
}
