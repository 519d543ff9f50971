/*
 * Shows the outcome of a connection check as one wrapping label on a tinted background. Setting
 * MessageType picks both the resource text and the colour: light green for Successful and light
 * red for any other value. The constructor sets Successful, so the label is never empty.
 */
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Facade.Options
{
    /// <summary>
    /// The result of "Verify connection" on the SQL Server options page: green with the success
    /// text, or red with the failure text.
    /// </summary>
    public class SqlVerifiedConnectionMessage : UserControl
    {
        private readonly Label lblMessage;
        private SqlVerifiedConnectionMessageTypeEnum messageType;

        public SqlVerifiedConnectionMessage()
        {
            lblMessage = new Label();
            lblMessage.AutoSize = true;
            // A maximum width of 155 with height 0 lets the auto-sized label grow downward only. A
            // long text therefore wraps at 155 pixels instead of widening the control.
            lblMessage.MaximumSize = new Size(155, 0);
            lblMessage.Dock = DockStyle.Fill;
            Controls.Add(lblMessage);
            MessageType = SqlVerifiedConnectionMessageTypeEnum.Successful;
        }

        public SqlVerifiedConnectionMessageTypeEnum MessageType
        {
            get { return messageType; }
            set
            {
                messageType = value;
                bool successful = value == SqlVerifiedConnectionMessageTypeEnum.Successful;
                lblMessage.Text = ResourceStrings.GetString(successful ? "CONNECTION_SUCCESSFUL" : "CONNECTION_FAILED");
                BackColor = successful ? Color.FromArgb(192, 255, 192) : Color.FromArgb(255, 192, 192);
            }
        }
    }
}
