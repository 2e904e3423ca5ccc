// Stand-in for SourceGrid.Cells.Views.Cell (SourceGrid library): how a cell is drawn and measured — colours, font,
// alignment, word wrap and image. Empty colours and a null font take the grid's own.
using System;
using System.Drawing;
using System.Windows.Forms;
using ContentAlignment = DevAge.Drawing.ContentAlignment;

namespace SourceGrid.Cells.Views
{
    public class Cell : ICloneable
    {
        private const int Padding = 2;

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public Font Font { get; set; }

        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;

        public ContentAlignment ImageAlignment { get; set; } = ContentAlignment.MiddleLeft;

        public bool ImageStretch { get; set; }

        public bool WordWrap { get; set; }

        public object Clone() => MemberwiseClone();

        internal void Draw(Graphics g, Rectangle bounds, string text, Image image, bool selected, Control grid)
        {
            Color back = selected ? SystemColors.Highlight : (BackColor.IsEmpty ? DefaultBackColor(grid) : BackColor);
            Color fore = selected ? SystemColors.HighlightText : (ForeColor.IsEmpty ? DefaultForeColor(grid) : ForeColor);
            DrawBackground(g, bounds, back);

            Rectangle content = Rectangle.Inflate(bounds, -Padding, -Padding);
            if (image != null)
            {
                Rectangle imageRect = ImageStretch
                    ? content
                    : new Rectangle(content.X, Top(content, image.Height, ImageAlignment), image.Width, image.Height);
                g.DrawImage(image, imageRect);
                content.X += imageRect.Width + Padding;
                content.Width -= imageRect.Width + Padding;
            }
            if (!string.IsNullOrEmpty(text) && content.Width > 0)
                TextRenderer.DrawText(g, text, Font ?? grid.Font, content, fore, Flags());
        }

        /// <summary>Height the cell needs at the given width (wrapped text when WordWrap is on).</summary>
        internal int MeasureHeight(string text, Image image, int width, Control grid)
        {
            Font font = Font ?? grid.Font;
            int height = font.Height;
            if (!string.IsNullOrEmpty(text) && WordWrap)
            {
                int textWidth = Math.Max(1, width - 3 * Padding - (image == null ? 0 : image.Width + Padding));
                height = TextRenderer.MeasureText(text, font, new Size(textWidth, int.MaxValue), Flags()).Height;
            }
            if (image != null && !ImageStretch)
                height = Math.Max(height, image.Height);
            return height + 2 * Padding;
        }

        protected virtual Color DefaultBackColor(Control grid) => grid.BackColor;

        protected virtual Color DefaultForeColor(Control grid) => grid.ForeColor;

        protected virtual void DrawBackground(Graphics g, Rectangle bounds, Color back)
        {
            using (var brush = new SolidBrush(back))
                g.FillRectangle(brush, bounds);
        }

        private TextFormatFlags Flags()
        {
            TextFormatFlags flags = TextFormatFlags.Left | TextFormatFlags.NoPrefix;
            flags |= TextAlignment == ContentAlignment.TopLeft ? TextFormatFlags.Top : TextFormatFlags.VerticalCenter;
            flags |= WordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            return flags;
        }

        private static int Top(Rectangle content, int height, ContentAlignment alignment)
        {
            return alignment == ContentAlignment.TopLeft ? content.Y : content.Y + (content.Height - height) / 2;
        }
    }
}
