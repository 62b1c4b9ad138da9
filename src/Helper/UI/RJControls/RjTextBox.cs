using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace id.go.torlator.fenlerio.khebat.Helper.UI.RJControls
{
    /// <summary>
    /// A text box with a rounded or underlined border, a focus colour and a placeholder. Texts is
    /// the typed text ("" while the placeholder shows); _TextChanged follows it.
    /// </summary>
    public class RjTextBox : UserControl
    {
        private readonly TextBox _textBox = new TextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill };
        private bool _placeholderShown;
        private string _placeholderText = "";
        private bool _focused;

        public event EventHandler _TextChanged;

        public RjTextBox()
        {
            Controls.Add(_textBox);
            _textBox.TextChanged += (s, e) => { if (!_placeholderShown) _TextChanged?.Invoke(this, e); };
            _textBox.Enter += (s, e) => { _focused = true; HidePlaceholder(); Invalidate(); };
            _textBox.Leave += (s, e) => { _focused = false; ShowPlaceholder(); Invalidate(); };
        }

        public Color BorderColor { get; set; } = Color.Silver;
        public Color BorderFocusColor { get; set; } = Color.DarkOrange;
        public int BorderSize { get; set; } = 1;
        public int BorderRadius { get; set; }
        public bool UnderlinedStyle { get; set; }
        public Color PlaceholderColor { get; set; } = Color.DarkGray;

        public bool Multiline
        {
            get => _textBox.Multiline;
            set => _textBox.Multiline = value;
        }

        public bool PasswordChar
        {
            get => _textBox.UseSystemPasswordChar;
            set => _textBox.UseSystemPasswordChar = value;
        }

        public string PlaceholderText
        {
            get => _placeholderText;
            set { _placeholderText = value ?? ""; ShowPlaceholder(); }
        }

        public string Texts
        {
            get => _placeholderShown ? "" : _textBox.Text;
            set
            {
                HidePlaceholder();
                _textBox.Text = value;
                ShowPlaceholder();
            }
        }

        public override Color ForeColor
        {
            get => base.ForeColor;
            set { base.ForeColor = value; if (!_placeholderShown) _textBox.ForeColor = value; }
        }

        public override Color BackColor
        {
            get => base.BackColor;
            set { base.BackColor = value; _textBox.BackColor = value; }
        }

        private void ShowPlaceholder()
        {
            if (_focused || _textBox.Text.Length > 0 || _placeholderText.Length == 0) return;
            _placeholderShown = true;
            _textBox.ForeColor = PlaceholderColor;
            _textBox.Text = _placeholderText;
        }

        private void HidePlaceholder()
        {
            if (!_placeholderShown) return;
            _placeholderShown = false;
            _textBox.Text = "";
            _textBox.ForeColor = ForeColor;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (var pen = new Pen(_focused ? BorderFocusColor : BorderColor, BorderSize))
            {
                if (UnderlinedStyle)
                    e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
                else
                    using (var path = RjButton.RoundedPath(new Rectangle(0, 0, Width - 1, Height - 1), BorderRadius))
                        e.Graphics.DrawPath(pen, path);
            }
        }
    }
}
