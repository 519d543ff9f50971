/*
 * Paints a one-pixel frame in BorderColor over the base panel's painting; the setter and
 * ResizeRedraw both repaint, so the frame follows colour and size changes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DalnoVan.Common.Controls
{
    /// <summary>
    /// A panel framed by a one pixel line in <see cref="BorderColor"/>.
    /// </summary>
    public class BAPanel : PaintPanel
    {
        private Color borderColor = SystemColors.ControlDark;

        public BAPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(borderColor))
            {
                // Minus one keeps the right and bottom lines inside the client area.
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }
    }
}
