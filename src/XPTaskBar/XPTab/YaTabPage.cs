using System.Windows.Forms;

namespace DalnoVan.XPTaskBar.XPTab
{
    /// <summary>
    /// A page of a <see cref="YaTabControl"/>; its Text and image are shown on its tab.
    /// </summary>
    public class YaTabPage : Panel
    {
        private int imageIndex = -1;

        /// <summary>Index in the tab control's Images of the tab's image; -1 for none.</summary>
        public int ImageIndex
        {
            get { return imageIndex; }
            set
            {
                imageIndex = value;
                if (Parent != null)
                    Parent.Invalidate();
            }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                if (Parent != null)
                    Parent.Invalidate();
            }
        }
    }
}
