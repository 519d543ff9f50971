using System.Windows.Forms;

namespace DalnoVan.Views
{
    /// <summary>
    /// A list view that raises <see cref="DeleteAction"/> when Delete is pressed on selected items.
    /// </summary>
    public class BAListView : ListView
    {
        /// <summary>Raised when the user asks to delete the selected items.</summary>
        public event DalnoVan.Known.Objects.Framework.Action DeleteAction;

        public BAListView()
        {
            DoubleBuffered = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && e.KeyCode == Keys.Delete && e.Modifiers == Keys.None && SelectedItems.Count > 0 && DeleteAction != null)
            {
                DeleteAction();
                e.Handled = true;
            }
        }
    }
}
