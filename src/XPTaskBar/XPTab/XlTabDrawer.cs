using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DalnoVan.XPTaskBar.XPTab
{
    /// <summary>
    /// Draws tabs as the sheet tabs of a spreadsheet: a trapezoid whose long edge lies on the
    /// page. The tab of the selected page joins the page without a line between them.
    /// </summary>
    public class XlTabDrawer : Component
    {
        /// <summary>Horizontal run of each slanted side of a tab this high.</summary>
        internal static int Slant(int height)
        {
            return height / 3;
        }

        public void DrawTab(Graphics g, Rectangle tab, Color fill, Color border, bool active, DockStyle dock)
        {
            int s = Slant(tab.Height);
            bool bottom = dock == DockStyle.Bottom;
            int baseY = bottom ? tab.Top : tab.Bottom;
            int farY = bottom ? tab.Bottom : tab.Top;
            Point[] outline =
            {
                new Point(tab.Left, baseY),
                new Point(tab.Left + s, farY),
                new Point(tab.Right - s, farY),
                new Point(tab.Right, baseY)
            };

            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush brush = new SolidBrush(fill))
                g.FillPolygon(brush, outline);
            using (Pen pen = new Pen(border))
            {
                g.DrawLines(pen, outline);
                if (!active)
                    g.DrawLine(pen, outline[0], outline[3]);
            }
            if (active)
            {
                using (Pen joint = new Pen(fill))
                    g.DrawLine(joint, tab.Left + 1, baseY, tab.Right - 1, baseY);
            }
            g.SmoothingMode = mode;
        }
    }
}
