/*
 * Dialog that changes the account password. On OK it checks that the new password is filled in and
 * confirmed, signs the shared connection in with the typed old password and calls ChangePassword.
 * On failure it signs in again with the stored password; on success it saves the new password to
 * the service's settings and to the local copy, then signs in with it. The shared state is
 * CommunicationService's credentials, which btnOk_Click replaces through SignIn, so every path out
 * leaves them set to a password the account holds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Service.Communication;
using DalnoVan.Utils.System;

namespace DalnoVan.Views
{
	/// <summary>
	/// Changes the account's password on the backup server: the request is signed in with the
	/// current password typed here, so a wrong one is refused; the new one is kept once the server
	/// has taken it.
	/// </summary>
	public class AccountView : Form
	{
		private readonly TextBox txtOldPassword;
		private readonly TextBox txtNewPassword;
		private readonly TextBox txtConfirmPassword;

		public AccountView()
		{
			Text = ResourceStrings.GetString("CHANGEPASSWORD");
			Icon = BAResources.Instance.GetTrayIcon("App.ico");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			ClientSize = new Size(380, 170);

			// The user name is read from RemoteServiceSettings.Settings once, when the dialog is
			// built.
			Label lblUserName = new Label { Text = ResourceStrings.GetString("LBLUSERNAME") + " " + RemoteServiceSettings.Settings.Account.UserName, Location = new Point(12, 12), AutoSize = true };
			txtOldPassword = AddPasswordRow("LBLOLDPASSWORD", 40);
			txtNewPassword = AddPasswordRow("LBLNEWPASSWORD", 68);
			txtConfirmPassword = AddPasswordRow("LBLCONFIRMPASSWORD", 96);
			Button btnOk = new Button { Text = ResourceStrings.GetString("BTNOK"), Location = new Point(212, 134), FlatStyle = FlatStyle.System };
			Button btnCancel = new Button { Text = ResourceStrings.GetString("CANCELBUTTON"), Location = new Point(293, 134), FlatStyle = FlatStyle.System, DialogResult = DialogResult.Cancel };
			btnOk.Click += btnOk_Click;
			Controls.AddRange(new Control[] { lblUserName, btnOk, btnCancel });
			// OK has no DialogResult of its own, so the dialog closes only when btnOk_Click sets
			// one; Cancel closes through its DialogResult.
			AcceptButton = btnOk;
			CancelButton = btnCancel;
		}

		private TextBox AddPasswordRow(string captionKey, int top)
		{
			Controls.Add(new Label { Text = ResourceStrings.GetString(captionKey), Location = new Point(12, top + 3), AutoSize = true });
			TextBox box = new TextBox { Location = new Point(160, top), Width = 208, UseSystemPasswordChar = true };
			Controls.Add(box);
			return box;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// The checks run in this order, so an empty new password is reported before a
			// mismatch; the old password is checked only by the server.
			if (txtNewPassword.Text.Length == 0)
			{
				MessageDialogs.ShowErrorMessage(ResourceStrings.GetString("PASSWORD_QUERY"));
				return;
			}
			if (txtNewPassword.Text != txtConfirmPassword.Text)
			{
				MessageDialogs.ShowErrorMessage(ResourceStrings.GetString("PASSWORDNOTCONFIRMEDMSG"));
				return;
			}
			Common.Entities.Settings.ServiceSettings settings = RemoteServiceSettings.Settings;
			// From here until the next SignIn, every call through CommunicationService.Service is
			// signed with the typed old password.
			SignIn(settings, txtOldPassword.Text);
			try
			{
				CommunicationService.Service.ChangePassword(txtNewPassword.Text);
			}
			catch (Exception)
			{
				// Any exception, not only a refused sign-in, restores the stored password and
				// shows the wrong user name or password message.
				SignIn(settings, settings.Account.Password);
				MessageDialogs.ShowErrorMessage(ResourceStrings.GetString("SIGN_IN_WRONG_USERNAME_OR_PASSWORD"));
				return;
			}
			// The service stores the new password alone; the options pages' copy, with their edits
			// not applied yet, takes it too.
			ISettingsManager manager = FactoryManager.Instance.RemoteObjectsFactory.SettingsManager;
			Common.Entities.Settings.ServiceSettings stored = manager.Settings;
			// The chained assignment sets the same text on both objects, but only stored is sent
			// back, by the setter on the next line.
			stored.Account.Password = settings.Account.Password = txtNewPassword.Text;
			manager.Settings = stored;
			// The new password is signed in only after the server has taken it, so a failure above
			// never leaves the connection on a password the server did not accept.
			SignIn(settings, txtNewPassword.Text);
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Everything but the password comes from settings, so the connection keeps its url,
		/// timeout and tracking options.
		/// </summary>
		private static void SignIn(Common.Entities.Settings.ServiceSettings settings, string password)
		{
			CommunicationService.InitCommunicationService(settings.Account.UserName, password, settings.ServiceTimeOut,
				settings.webref, settings.TrackLogsFolder, settings.TrackServerResponse);
		}
	}
}
