using System;
using System.Drawing;
using System.Windows.Forms;

using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Service.Communication;
using DalnoVan.Utils.System;

namespace DalnoVan.Views
{
	/// <summary>
	/// Takes the account's new password: it is kept only once the backup server accepts it.
	/// </summary>
	public class AccountView : Form
	{
		private readonly TextBox txtPassword;

		public AccountView()
		{
			Text = ResourceStrings.GetString("CHANGEPASSWORD");
			Icon = BAResources.Instance.GetTrayIcon("App.ico");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			ClientSize = new Size(340, 130);

			Label lblQuery = new Label { Text = ResourceStrings.GetString("PASSWORD_QUERY"), Location = new Point(12, 12), AutoSize = true };
			Label lblUserName = new Label { Text = ResourceStrings.GetString("LBLUSERNAME") + " " + RemoteServiceSettings.Settings.Account.UserName, Location = new Point(12, 36), AutoSize = true };
			Label lblPassword = new Label { Text = ResourceStrings.GetString("LBLPASSWORD"), Location = new Point(12, 63), AutoSize = true };
			txtPassword = new TextBox { Location = new Point(120, 60), Width = 208, UseSystemPasswordChar = true };
			Button btnOk = new Button { Text = ResourceStrings.GetString("BTNOK"), Location = new Point(172, 96), FlatStyle = FlatStyle.System };
			Button btnCancel = new Button { Text = ResourceStrings.GetString("CANCELBUTTON"), Location = new Point(253, 96), FlatStyle = FlatStyle.System, DialogResult = DialogResult.Cancel };
			btnOk.Click += btnOk_Click;
			Controls.AddRange(new Control[] { lblQuery, lblUserName, lblPassword, txtPassword, btnOk, btnCancel });
			AcceptButton = btnOk;
			CancelButton = btnCancel;
		}

		/// <summary>
		/// Signs in with the new password; on success it is stored, otherwise the old one stays in use.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			Common.Entities.Settings.ServiceSettings settings = RemoteServiceSettings.Settings;
			if (SignIn(settings, txtPassword.Text))
			{
				settings.Account.Password = txtPassword.Text;
				RemoteServiceSettings.Update();
				DialogResult = DialogResult.OK;
			}
			else
			{
				SignIn(settings, settings.Account.Password);
				MessageDialogs.ShowErrorMessage(ResourceStrings.GetString("SIGN_IN_WRONG_USERNAME_OR_PASSWORD"));
			}
		}

		private static bool SignIn(Common.Entities.Settings.ServiceSettings settings, string password)
		{
			CommunicationService.InitCommunicationService(settings.Account.UserName, password, settings.ServiceTimeOut,
				settings.webref, settings.TrackLogsFolder, settings.TrackServerResponse);
			try
			{
				CommunicationService.Service.GetAccountInfo(settings.Account.UserName);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
