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
        internal abstract void Draw(Graphics g);
    }

    public class RectangleShape : Shape
    {
        public Color FillColor { get; set; } = Color.Transparent;
        public FillStyle FillStyle { get; set; }

        internal override void Draw(Graphics g)
        {
            var rect = new Rectangle(Location, Size);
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

        public ShapeCollection Shapes { get; } = new ShapeCollection();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (var shape in Shapes)
                shape.Draw(e.Graphics);
        }
    }
}
