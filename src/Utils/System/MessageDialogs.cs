using System.Windows.Forms;
using DalnoVan.Resources;

namespace DalnoVan.Utils.System
{
    /// <summary>
    /// Message boxes of the client. The caption is CustomLogo; the overloads with a bool
    /// "owned" flag make the box modal to the active form of the application, if there is one.
    /// </summary>
    public static class MessageDialogs
    {
        private static string customLogo;

        /// <summary>Caption of the client's message boxes; the branding title until set.</summary>
        public static string CustomLogo
        {
            get { return string.IsNullOrEmpty(customLogo) ? BAResources.Instance.Title : customLogo; }
            set { customLogo = value; }
        }

        private static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return owner == null
                ? MessageBox.Show(text, caption, buttons, icon)
                : MessageBox.Show(owner, text, caption, buttons, icon);
        }

        private static IWin32Window Owner(bool owned)
        {
            return owned ? Form.ActiveForm : null;
        }

        public static void ShowErrorMessage(string text)
        {
            ShowErrorMessage(text, false);
        }

        public static void ShowErrorMessage(string text, bool owned)
        {
            Show(Owner(owned), text, CustomLogo, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowErrorMessage(string text, string caption)
        {
            Show(null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowInformationMessage(string text)
        {
            ShowInformationMessage(text, false);
        }

        public static void ShowInformationMessage(string text, bool owned)
        {
            Show(Owner(owned), text, CustomLogo, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowWarningMessage(string text)
        {
            Show(null, text, CustomLogo, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>Warning modal to the given window; without one (null) the box has no owner.</summary>
        public static void ShowWarningMessageForOwner(IWin32Window owner, string text)
        {
            Show(owner, text, CustomLogo, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>Asks a Yes/No question; true when the user answers Yes.</summary>
        public static bool QueryMessage(string text)
        {
            return QueryMessage(text, false);
        }

        public static bool QueryMessage(string text, bool owned)
        {
            return Show(Owner(owned), text, CustomLogo, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }
}
