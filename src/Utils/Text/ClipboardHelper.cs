using System.Windows.Forms;

namespace DalnoVan.Utils.Text
{
    /// <summary>
    /// Puts text on the clipboard.
    /// </summary>
    public static class ClipboardHelper
    {
        /// <summary>
        /// Copies the text; it stays on the clipboard after the program ends.
        /// </summary>
        public static void CopyToClipboard(string text)
        {
            Clipboard.SetDataObject(text, true);
        }
    }
}
