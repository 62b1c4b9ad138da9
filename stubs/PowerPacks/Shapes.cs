// Stand-in for the VB PowerPacks shapes (not on this machine): a container that draws its filled
// rectangles behind the form's other controls.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.PowerPacks
{
    public enum FillStyle { Transparent, Solid }

    public abstract class Shape
    {
        public string Name { get; set; }
        public AnchorStyles Anchor { get; set; }
        public Color BorderColor { get; set; } = Color.Black;
        public Point Location { get; set; }
        public Size Size { get; set; }
        internal abstract void Draw(Graphics g, Rectangle rect);
    }

    public class RectangleShape : Shape
    {
        public Color FillColor { get; set; } = Color.Transparent;
        public FillStyle FillStyle { get; set; }

        internal override void Draw(Graphics g, Rectangle rect)
        {
            if (FillStyle == FillStyle.Solid)
                using (var brush = new SolidBrush(FillColor))
                    g.FillRectangle(brush, rect);
            using (var pen = new Pen(BorderColor))
                g.DrawRectangle(pen, rect);
        }
    }

    public class ShapeCollection : List<Shape>
    {
    }

    public class ShapeContainer : Control
    {
        public ShapeContainer()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            Dock = DockStyle.Fill;
        }

        private Size _designSize;

        public ShapeCollection Shapes { get; } = new ShapeCollection();

        // The first size is the one the shapes were placed in; anchored shapes follow later sizes.
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            if (_designSize.IsEmpty) _designSize = Size;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int dw = Width - _designSize.Width, dh = Height - _designSize.Height;
            foreach (var shape in Shapes)
            {
                var rect = new Rectangle(shape.Location, shape.Size);
                if ((shape.Anchor & AnchorStyles.Right) != 0)
                {
                    if ((shape.Anchor & AnchorStyles.Left) != 0) rect.Width += dw; else rect.X += dw;
                }
                if ((shape.Anchor & AnchorStyles.Bottom) != 0)
                {
                    if ((shape.Anchor & AnchorStyles.Top) != 0) rect.Height += dh; else rect.Y += dh;
                }
                shape.Draw(e.Graphics, rect);
            }
        }
    }
}
