/*
 * Panel that paints itself entirely in WM_PAINT into an off-screen buffer, which cuts flicker
 * during repaints.
 */
using System.Windows.Forms;

namespace DalnoVan.Common.Controls
{
    public class PaintPanel : Panel
    {
        public PaintPanel()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }
    }
}
