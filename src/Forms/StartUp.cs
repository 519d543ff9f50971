using System.Windows.Forms;

namespace DalnoVan.Forms
{
    /// <summary>
    /// Returned by Controller.StartUp once the main form holds its first view.
    /// </summary>
    public class StartUp
    {
        internal StartUp()
        {
        }

        /// <summary>Brings the main form on screen and to the front.</summary>
        public void Show()
        {
            Form form = Controller.MainForm;
            form.Show();
            if (form.WindowState == FormWindowState.Minimized)
                form.WindowState = FormWindowState.Normal;
            form.Activate();
        }
    }
}
