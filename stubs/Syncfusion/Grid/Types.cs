// Stand-in for the Syncfusion types (not served here) that the grid and the designers name.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Drawing
{
    public class BrushInfo
    {
        public BrushInfo(Color color) => BackColor = color;
        public Color BackColor { get; }
    }
}

namespace Syncfusion.Grouping
{
    public delegate void SelectedRecordsChangedEventHandler(object sender, SelectedRecordsChangedEventArgs e);

    public class SelectedRecordsChangedEventArgs : EventArgs
    {
    }
}

namespace Syncfusion.Windows.Forms
{
    public enum ColorStyles { Office2016Colorful }
    public enum OfficeScrollBars { Office2016 }
    public enum GridVisualStyles { Office2016Colorful }
    public enum ScrollBarOffice2016ColorScheme { Colorful }
}

namespace Syncfusion.Windows.Forms.Grid
{
    public enum GridShowCurrentCellBorder { GrayWhenLostFocus }

    public class GridCurrentCellActivatingEventArgs : EventArgs
    {
        public GridCurrentCellActivatingEventArgs(int rowIndex, int colIndex)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
        }

        public int RowIndex { get; }
        public int ColIndex { get; set; }
    }
}

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>A panel with a border of BorderColor.</summary>
    public class GradientPanel : Panel, ISupportInitialize
    {
        public Color BorderColor { get; set; } = Color.Silver;
        /// <summary>
        /// Border3DStyle is only stored. The border that is drawn is a single line of BorderColor,
        /// and no gradient fill is painted, unlike Syncfusion's panel.
        /// </summary>
        public Border3DStyle Border3DStyle { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (BorderStyle == BorderStyle.None) return;
            using (var pen = new Pen(BorderColor))
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
    }

    public class TextBoxExt : TextBox, ISupportInitialize
    {
        public Size BeforeTouchSize { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
