using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using DalnoVan.Common.Entities.Settings;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.System;

namespace DalnoVan.Options.Facade
{
	/// <summary>
	/// Shows the options pages in a dialog of their own.
	/// </summary>
	public static class OptionsDialogController
	{
		/// <summary>
		/// Runs the dialog on the stored settings. OK copies the edited service settings into
		/// serviceSettings (the caller stores them), saves the client settings and applies the
		/// start-up option, and gives true; Cancel drops the client settings' edits and gives false.
		/// </summary>
		public static bool CallOptionsDialog(ServiceSettings serviceSettings)
		{
			RemoteServiceSettings.Load();
			using (Form dialog = CreateDialog())
			{
				if (dialog.ShowDialog() != DialogResult.OK)
				{
					ClientSettingsEngine.Instance.Load();
					return false;
				}
			}
			ServiceSettings edited = RemoteServiceSettings.Settings;
			foreach (PropertyInfo property in typeof(ServiceSettings).GetProperties())
			{
				if (property.CanRead && property.CanWrite)
				{
					property.SetValue(serviceSettings, property.GetValue(edited, null), null);
				}
			}
			ClientSettingsEngine.Instance.Save();
			if (ClientSettingsEngine.Instance.Settings.LaunchOnStartup)
			{
				Win32.AddApplicationToStartUp(Application.ExecutablePath, false);
			}
			else
			{
				Win32.RemoveApplicationPathFromStartUp(Application.ExecutablePath, false);
			}
			return true;
		}

		private static Form CreateDialog()
		{
			Form dialog = new Form
			{
				Text = ResourceStrings.GetString("VIEWOPTIONS_TRIMMED"),
				Icon = BAResources.Instance.GetTrayIcon("App.ico"),
				ClientSize = new Size(700, 480),
				StartPosition = FormStartPosition.CenterScreen,
				MinimizeBox = false,
				ShowInTaskbar = false
			};
			TabControl tabs = new TabControl { Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, Location = new Point(8, 8), Size = new Size(684, 430) };
			AddPage(tabs, "GENERAL_TAB_TEXT", new GeneralOptions());
			AddPage(tabs, "BACKUPANDRESTORE_TAB_TEXT", new VersioningOptions());
			AddPage(tabs, "ADVANCE_TAB_TEXT", new AdvancedBAServiceOptions());
			AddPage(tabs, "VSS_TAB_TEXT", new VSSSettings());
			Button ok = new Button { Text = ResourceStrings.GetString("BTNOK"), DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(536, 447), FlatStyle = FlatStyle.System };
			Button cancel = new Button { Text = ResourceStrings.GetString("CANCELBUTTON"), DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(617, 447), FlatStyle = FlatStyle.System };
			dialog.Controls.AddRange(new Control[] { tabs, ok, cancel });
			dialog.AcceptButton = ok;
			dialog.CancelButton = cancel;
			return dialog;
		}

		private static void AddPage(TabControl tabs, string textKey, Control page)
		{
			TabPage tab = new TabPage(ResourceStrings.GetString(textKey)) { BackColor = Color.White };
			page.Dock = DockStyle.Fill;
			tab.Controls.Add(page);
			tabs.TabPages.Add(tab);
		}
	}
}
