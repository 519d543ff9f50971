using System.Windows.Forms;

namespace DalnoVan.Views.Details
{
    public class DetailsHeightController 
    {
        private readonly TableLayoutPanel layoutPanel;
        private int neededHeight;

        /// <summary>
        /// Requests the an update of the NeededHeight
        /// </summary>
        public void Update()
        {
            // A value that Height can never return forces the setter to raise NeededSizeChanged
            // even when the height is unchanged.
            neededHeight = int.MinValue;
            NeededHeight = Height;
        }

        public DetailsHeightController (TableLayoutPanel layoutPanel)
        {
            this.layoutPanel = layoutPanel;
            neededHeight = Height; // initialize neededHeight
            layoutPanel.Layout += layoutPanel_Layout;
        }

        private void layoutPanel_Layout(object sender, LayoutEventArgs e)
        {
            NeededHeight = Height;
        }

        /// <summary>
        /// Gets the height of the table layout.
        /// Calculated by: Sum of all but the last rowheights + the size for the last row
        /// </summary>
        /// <value>The height of the table layout.</value>
        protected int Height
        {
            // The last row is counted as a fixed 30 pixels instead of its actual height; rows of
            // 20, 40 and 100 give 30 + 60 = 90.
            get { return 30 + SumExceptLast(layoutPanel.GetRowHeights()); }
        }

        #region NeededSizeChanged

        private void FireNeededSizeChanged(int value)
        {
            if (NeededSizeChanged != null)
                NeededSizeChanged(value);
        }

        /// <summary>
        /// Sum of all values in list except the last value
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns></returns>
        protected static int SumExceptLast(int[] list)
        {
            // For an empty array max is -1 and the sum is 0, so Height is then 30.
            int max = list.Length - 1;
            int sum = 0;
            for (int i = 0; i < max; i++)
            {
                sum = sum + list[i];
            }
            return sum;
        }

        #endregion

        /// <summary>
        /// Occurs when the needed height changes.
        /// </summary>
        public event NeededSizeChangedHandler NeededSizeChanged;

        public int NeededHeight
        {
            get
            {
                return neededHeight;
            }
            protected set
            {
                // Raises the event only on a real change, so layout passes that return the same
                // height stay quiet.
                if (value != neededHeight)
                {
                    neededHeight = value;
                    FireNeededSizeChanged(neededHeight);
                }
            }
        }
    }
}
