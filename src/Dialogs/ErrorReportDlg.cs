/*
 * Shows an unexpected exception's message and error report in a modal dialog and lets the user
 * e-mail the report through the service. The report is built once in the constructor and kept, so
 * the text shown is the text sent. CreateInstance builds, shows and disposes the dialog.
 * SendReport connects to the service first when no remote factory exists, and closes the dialog
 * only after a successful send.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Common;
using DalnoVan.Common.Utils;
using DalnoVan.Facade;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.System;

namespace DalnoVan.Dialogs
{
    /// <summary>
    /// Shows an unexpected error with its error report, which the user may send to the backup provider.
    /// </summary>
    public class ErrorReportDlg : Form
    {
        private readonly string report;

        private ErrorReportDlg(Exception exception)
        {
            report = ErrorReportSystem.RetrieveErrorReport(exception);

            Text = Application.ProductName;
            ClientSize = new Size(560, 380);
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;

            Label message = new Label { Text = exception.Message, Dock = DockStyle.Top, Height = 40, Padding = new Padding(8) };
            TextBox details = new TextBox
            {
                Text = report, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill
            };
            Button send = new Button { Text = ResourceStrings.GetString("SENDREPORTBUTTON"), AutoSize = true };
            // DialogResult Cancel closes the modal dialog without a handler; CancelButton below
            // lets Esc do the same.
            Button close = new Button { Text = ResourceStrings.GetString("BTNCLOSE"), AutoSize = true, DialogResult = DialogResult.Cancel };
            send.Click += delegate { SendReport(); };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            // Right-to-left flow puts Close, added first, at the right edge and Send to its left.
            buttons.Controls.Add(close);
            buttons.Controls.Add(send);

            // details is added first so it fills only what the top label and bottom buttons leave;
            // docking places later-added controls first.
            Controls.Add(details);
            Controls.Add(message);
            Controls.Add(buttons);
            CancelButton = close;
            // Initial focus is on Close rather than Send.
            ActiveControl = close;
        }

        /// <summary>
        /// Shows the dialog for the exception and returns when the user closes it.
        /// </summary>
        public static void CreateInstance(Exception exception)
        {
            using (ErrorReportDlg dialog = new ErrorReportDlg(exception))
            {
                dialog.ShowDialog();
            }
        }

        private void SendReport()
        {
            try
            {
                // With no factory yet, the service is started and waited for, then the factory
                // used for the mail is created.
                if (Singleton<FactoryManager>.Instance.RemoteObjectsFactory == null)
                {
                    // An error at start can come before Bootstrap has started the service and
                    // connected to it.
                    BAServiceClient.Instance.StartService();
                    ServiceHelper.WaitServiceForStart(60, 1000);
                    Singleton<FactoryManager>.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                }
                Singleton<FactoryManager>.Instance.RemoteObjectsFactory.EMailService.SendEMail("error", report);
                MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("NOTIFICATION_REPORT_SUCCESS"));
                Close();
            }
            catch (Exception)
            {
                // Any failure, including while starting the service, ends here; the dialog stays
                // open so sending can be tried again.
                MessageDialogs.ShowErrorMessage(ResourceStrings.GetString("SERVICE_IS_NOT_ACCESSIBLE"));
            }
        }
    }
}
