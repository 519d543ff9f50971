/*
 * Shows the general options page: a set of check boxes, a language list and account details, each
 * bound to a field of either the remote service settings or the client settings. The constructor
 * builds the controls, puts localized text on them, copies the stored settings into them and only
 * then hooks the check box events, so loading values does not count as a user change. Each handler
 * writes its control's new state straight back into the matching settings object and calls
 * OnOptionsChanged. LanguageItem wraps a language key so the combo box can show a readable name
 * while the handler reads back the key.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Options
{
	/// <summary>
	/// Options page that edits the settings objects in place; this class has no separate save step,
	/// since every change is written as soon as the control changes.
	/// </summary>
	public class GeneralOptions : BaseOptionsForm
	{
		#region Class Implementation

		#region Control Members
		private CheckBox SendBakupStatusReport;
		private CheckBox LaunchOnStartup;
		private CheckBox SendRestoreStatusReport;
		private Label lblLanguage;
		private ComboBox cbxLanguage;
		private CheckBox UpdateAutomatically;
		private Panel MainPanel;
		private Label lblGeneral;
		private Panel pnlSplitter3;
		private Label lblAccountInformation;
		private Label lblUserNameCaption;
		private Button btnChangePassword;
		private CheckBox ShowHiddenFiles;
		private CheckBox MinimizeToTray;
		private CheckBox checkBoxMinimizeOnStart;
		private Label lblUserName;
		private FlowLayoutPanel flowLayoutPanel1;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel panel1;
		private TableLayoutPanel tableLayoutPanel2;

		private Container components;
		#endregion

		public GeneralOptions()
		{
			InitializeComponent();
			// Localize runs before ApplyApplicationSettings because it sets lblUserName to the
			// caption string, which ApplyApplicationSettings then replaces with the account's user
			// name.
			Localize();

			ApplyApplicationSettings();
			// Check box handlers are wired only after values are loaded, since setting Checked
			// earlier would run them and raise OnOptionsChanged during construction. The language
			// handler is wired in InitializeComponent instead, so the language selection made
			// while loading does run it, though it writes nothing when the key already matches.
			SubscribeEvents();

			FillLanguageSettings();
			SelectLanguageSettings();
			ScaleControls();
            System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
            // Non-administrators still see the stored launch-on-startup value but cannot change
            // it.
            if (!principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
            {
                LaunchOnStartup.Enabled = false;
            }
		}

		private void SubscribeEvents()
		{
			LaunchOnStartup.CheckedChanged += new EventHandler(LaunchOnStartup_CheckedChanged);
			UpdateAutomatically.CheckedChanged += new EventHandler(UpdateAutomatically_CheckedChanged);
			SendBakupStatusReport.CheckedChanged += new EventHandler(SendBakupStatusReport_CheckedChanged);
			SendRestoreStatusReport.CheckedChanged += new EventHandler(SendRestoreStatusReport_CheckedChanged);
			ShowHiddenFiles.CheckedChanged += new EventHandler(ShowHiddenFiles_CheckedChanged);
			MinimizeToTray.CheckedChanged += new EventHandler(MinimizeToTray_CheckedChanged);
			checkBoxMinimizeOnStart.CheckedChanged += new EventHandler(checkBoxMinimizeOnStart_CheckedChanged);
		}//SubscribeEvents

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}//Dispose

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.MainPanel = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblGeneral = new System.Windows.Forms.Label();
            this.pnlSplitter3 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.cbxLanguage = new System.Windows.Forms.ComboBox();
            this.LaunchOnStartup = new System.Windows.Forms.CheckBox();
            this.UpdateAutomatically = new System.Windows.Forms.CheckBox();
            this.SendBakupStatusReport = new System.Windows.Forms.CheckBox();
            this.SendRestoreStatusReport = new System.Windows.Forms.CheckBox();
            this.ShowHiddenFiles = new System.Windows.Forms.CheckBox();
            this.MinimizeToTray = new System.Windows.Forms.CheckBox();
            this.checkBoxMinimizeOnStart = new System.Windows.Forms.CheckBox();
            this.lblAccountInformation = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnChangePassword = new System.Windows.Forms.Button();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblUserNameCaption = new System.Windows.Forms.Label();
            this.MainPanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MainPanel.BackColor = System.Drawing.Color.White;
            this.MainPanel.Controls.Add(this.flowLayoutPanel1);
            this.MainPanel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(689, 328);
            this.MainPanel.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this.lblGeneral);
            this.flowLayoutPanel1.Controls.Add(this.pnlSplitter3);
            this.flowLayoutPanel1.Controls.Add(this.tableLayoutPanel1);
            this.flowLayoutPanel1.Controls.Add(this.LaunchOnStartup);
            this.flowLayoutPanel1.Controls.Add(this.UpdateAutomatically);
            this.flowLayoutPanel1.Controls.Add(this.SendBakupStatusReport);
            this.flowLayoutPanel1.Controls.Add(this.SendRestoreStatusReport);
            this.flowLayoutPanel1.Controls.Add(this.ShowHiddenFiles);
            this.flowLayoutPanel1.Controls.Add(this.MinimizeToTray);
            this.flowLayoutPanel1.Controls.Add(this.checkBoxMinimizeOnStart);
            this.flowLayoutPanel1.Controls.Add(this.lblAccountInformation);
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.tableLayoutPanel2);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(666, 322);
            this.flowLayoutPanel1.TabIndex = 38;
            // 
            // lblGeneral
            // 
            this.lblGeneral.AutoSize = true;
            this.lblGeneral.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblGeneral.Location = new System.Drawing.Point(3, 3);
            this.lblGeneral.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblGeneral.Name = "lblGeneral";
            this.lblGeneral.Size = new System.Drawing.Size(51, 13);
            this.lblGeneral.TabIndex = 29;
            this.lblGeneral.Text = "General";
            // 
            // pnlSplitter3
            // 
            this.pnlSplitter3.BackColor = System.Drawing.Color.Black;
            this.pnlSplitter3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.pnlSplitter3.Location = new System.Drawing.Point(3, 16);
            this.pnlSplitter3.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.pnlSplitter3.Name = "pnlSplitter3";
            this.pnlSplitter3.Size = new System.Drawing.Size(650, 1);
            this.pnlSplitter3.TabIndex = 33;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.lblLanguage, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cbxLanguage, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(16, 23);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(16, 3, 3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(358, 27);
            this.tableLayoutPanel1.TabIndex = 39;
            // 
            // lblLanguage
            // 
            this.lblLanguage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblLanguage.Location = new System.Drawing.Point(0, 7);
            this.lblLanguage.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Size = new System.Drawing.Size(95, 13);
            this.lblLanguage.TabIndex = 26;
            this.lblLanguage.Text = "Language settings";
            this.lblLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbxLanguage
            // 
            this.cbxLanguage.DropDownHeight = 126;
            this.cbxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxLanguage.Location = new System.Drawing.Point(203, 3);
            this.cbxLanguage.Name = "cbxLanguage";
            this.cbxLanguage.Size = new System.Drawing.Size(152, 21);
            this.cbxLanguage.TabIndex = 6;
            this.cbxLanguage.SelectedIndexChanged += new System.EventHandler(this.cbxLanguage_SelectedIndexChanged);
            // 
            // LaunchOnStartup
            // 
            this.LaunchOnStartup.AutoSize = true;
            this.LaunchOnStartup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.LaunchOnStartup.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.LaunchOnStartup.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LaunchOnStartup.Location = new System.Drawing.Point(16, 56);
            this.LaunchOnStartup.Margin = new System.Windows.Forms.Padding(16, 3, 3, 3);
            this.LaunchOnStartup.Name = "LaunchOnStartup";
            this.LaunchOnStartup.Size = new System.Drawing.Size(257, 17);
            this.LaunchOnStartup.TabIndex = 1;
            this.LaunchOnStartup.Text = "Start program automatically on computer startup";
            // 
            // UpdateAutomatically
            // 
            this.UpdateAutomatically.AutoSize = true;
            this.UpdateAutomatically.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UpdateAutomatically.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.UpdateAutomatically.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.UpdateAutomatically.Location = new System.Drawing.Point(16, 79);
            this.UpdateAutomatically.Margin = new System.Windows.Forms.Padding(16, 3, 3, 3);
            this.UpdateAutomatically.Name = "UpdateAutomatically";
            this.UpdateAutomatically.Size = new System.Drawing.Size(232, 17);
            this.UpdateAutomatically.TabIndex = 2;
            this.UpdateAutomatically.Text = "Always install an update when it is available";
            // 
            // SendBakupStatusReport
            // 
            this.SendBakupStatusReport.AutoSize = true;
            this.SendBakupStatusReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SendBakupStatusReport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SendBakupStatusReport.Location = new System.Drawing.Point(16, 102);
            this.SendBakupStatusReport.Margin = new System.Windows.Forms.Padding(16, 3, 3, 3);
            this.SendBakupStatusReport.Name = "SendBakupStatusReport";
            this.SendBakupStatusReport.Size = new System.Drawing.Size(236, 17);
            this.SendBakupStatusReport.TabIndex = 3;
            this.SendBakupStatusReport.Text = "Send me an E-mail with backup status report";
            // 
            // SendRestoreStatusReport
            // 
            this.SendRestoreStatusReport.AutoSize = true;
            this.SendRestoreStatusReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SendRestoreStatusReport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SendRestoreStatusReport.Location = new System.Drawing.Point(16, 125);
            this.SendRestoreStatusReport.Margin = new System.Windows.Forms.Padding(16, 3, 3, 3);
            this.SendRestoreStatusReport.Name = "SendRestoreStatusReport";
            this.SendRestoreStatusReport.Size = new System.Drawing.Size(237, 17);
            this.SendRestoreStatusReport.TabIndex = 4;
            this.SendRestoreStatusReport.Text = "Send me an E-mail with restore status report";
            // 
            // ShowHiddenFiles
            // 
            this.ShowHiddenFiles.AutoSize = true;
            this.ShowHiddenFiles.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ShowHiddenFiles.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ShowHiddenFiles.Location = new System.Drawing.Point(16, 148);
            this.ShowHiddenFiles.Margin = new System.Windows.Forms.Padding(16, 3, 3, 3);
            this.ShowHiddenFiles.Name = "ShowHiddenFiles";
            this.ShowHiddenFiles.Size = new System.Drawing.Size(185, 17);
            this.ShowHiddenFiles.TabIndex = 5;
            this.ShowHiddenFiles.Text = "Show hidden files in data explorer";
            // 
            // MinimizeToTray
            // 
            this.MinimizeToTray.AutoSize = true;
            this.MinimizeToTray.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.MinimizeToTray.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.MinimizeToTray.Location = new System.Drawing.Point(16, 171);
            this.MinimizeToTray.Margin = new System.Windows.Forms.Padding(16, 3, 3, 3);
            this.MinimizeToTray.Name = "MinimizeToTray";
            this.MinimizeToTray.Size = new System.Drawing.Size(183, 17);
            this.MinimizeToTray.TabIndex = 35;
            this.MinimizeToTray.Text = "Minimize to tray on Window Close";
            // 
            // checkBoxMinimizeOnStart
            // 
            this.checkBoxMinimizeOnStart.AutoSize = true;
            this.checkBoxMinimizeOnStart.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxMinimizeOnStart.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxMinimizeOnStart.Location = new System.Drawing.Point(16, 194);
            this.checkBoxMinimizeOnStart.Margin = new System.Windows.Forms.Padding(16, 3, 3, 3);
            this.checkBoxMinimizeOnStart.Name = "checkBoxMinimizeOnStart";
            this.checkBoxMinimizeOnStart.Size = new System.Drawing.Size(140, 17);
            this.checkBoxMinimizeOnStart.TabIndex = 36;
            this.checkBoxMinimizeOnStart.Text = "Minimize to tray on Start";
            // 
            // lblAccountInformation
            // 
            this.lblAccountInformation.AutoSize = true;
            this.lblAccountInformation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblAccountInformation.Location = new System.Drawing.Point(3, 234);
            this.lblAccountInformation.Margin = new System.Windows.Forms.Padding(3, 20, 3, 0);
            this.lblAccountInformation.Name = "lblAccountInformation";
            this.lblAccountInformation.Size = new System.Drawing.Size(124, 13);
            this.lblAccountInformation.TabIndex = 32;
            this.lblAccountInformation.Text = "Account Information";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.panel1.Location = new System.Drawing.Point(3, 247);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(650, 1);
            this.panel1.TabIndex = 34;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = false;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 170F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 170F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.btnChangePassword, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblUserName, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblUserNameCaption, 0, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(16, 254);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(16, 3, 3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(490, 29);
            this.tableLayoutPanel2.TabIndex = 40;
            // 
            // btnChangePassword
            // 
            this.btnChangePassword.BackColor = System.Drawing.SystemColors.Control;
            this.btnChangePassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnChangePassword.Location = new System.Drawing.Point(343, 3);
            this.btnChangePassword.Name = "btnChangePassword";
            this.btnChangePassword.Size = new System.Drawing.Size(144, 23);
            this.btnChangePassword.TabIndex = 8;
            this.btnChangePassword.Text = "Change password...";
            this.btnChangePassword.UseVisualStyleBackColor = false;
            this.btnChangePassword.Click += new System.EventHandler(this.btnChangePassword_Click);
            // 
            // lblUserName
            // 
            this.lblUserName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(173, 8);
            this.lblUserName.MaximumSize = new System.Drawing.Size(151, 0);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(64, 13);
            this.lblUserName.TabIndex = 37;
            this.lblUserName.Text = "[UserName]";
            // 
            // lblUserNameCaption
            // 
            this.lblUserNameCaption.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblUserNameCaption.AutoSize = true;
            this.lblUserNameCaption.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUserNameCaption.Location = new System.Drawing.Point(0, 8);
            this.lblUserNameCaption.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblUserNameCaption.MaximumSize = new System.Drawing.Size(128, 0);
            this.lblUserNameCaption.Name = "lblUserNameCaption";
            this.lblUserNameCaption.Size = new System.Drawing.Size(59, 13);
            this.lblUserNameCaption.TabIndex = 34;
            this.lblUserNameCaption.Text = "Username:";
            this.lblUserNameCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // GeneralOptions
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.MainPanel);
            this.Name = "GeneralOptions";
            this.Size = new System.Drawing.Size(672, 328);
            this.MainPanel.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);

		}//InitializeComponent

		/// <summary>
		/// This method is public, so it may be called again later; once SubscribeEvents has run,
		/// each check box whose value differs from the stored one fires its handler, which writes
		/// that same value back and calls OnOptionsChanged.
		/// </summary>
		public void ApplyApplicationSettings()
		{
			// Overwrites the caption text that Localize put into this label.
			lblUserName.Text = RemoteServiceSettings.Settings.Account.UserName;

			SendBakupStatusReport.Checked = RemoteServiceSettings.Settings.SendBackupStatusReport;
			SendRestoreStatusReport.Checked = RemoteServiceSettings.Settings.SendRestoreStatusReport;
			UpdateAutomatically.Checked = RemoteServiceSettings.Settings.UpdateAutomatically;
			// From here on the values come from the client settings rather than the remote service
			// settings.
			LaunchOnStartup.Checked = ClientSettingsEngine.Instance.Settings.LaunchOnStartup;
			ShowHiddenFiles.Checked = ClientSettingsEngine.Instance.Settings.ShowHiddenFiles;
			MinimizeToTray.Checked = ClientSettingsEngine.Instance.Settings.MinimizeToTray;
			checkBoxMinimizeOnStart.Checked = ClientSettingsEngine.Instance.Settings.MinimizeToTrayOnStart;

			FillLanguageSettings();
			SelectLanguageSettings();
		}//ApplyApplicationSettings

		protected void Localize()
		{
			//Control defaults
			lblLanguage.Text = ResourceStrings.GetString("LANGBOX");
			LaunchOnStartup.Text = ResourceStrings.GetString("LAUNCHONSTARTUP");
			SendBakupStatusReport.Text = ResourceStrings.GetString("SENDBAKUPSTATUSREPORT");
			SendRestoreStatusReport.Text = ResourceStrings.GetString("SENDRESTORESTATUSREPORT");
			UpdateAutomatically.Text = ResourceStrings.GetString("UPDATEAUTOMATICALLY");

			lblUserNameCaption.Text = ResourceStrings.GetString("LBLUSERNAME");
			lblUserName.Text = ResourceStrings.GetString("LBLUSERNAME");
			btnChangePassword.Text = ResourceStrings.GetString("CHANGEPASSWORD");
			lblAccountInformation.Text = ResourceStrings.GetString("SHOWACCOUNTINFORMATION");
			lblGeneral.Text = ResourceStrings.GetString("GENERAL_TEXT");
			ShowHiddenFiles.Text = ResourceStrings.GetString("SHOW_HIDDEN_FILES_TEXT");
			MinimizeToTray.Text = ResourceStrings.GetString("MINIMIZE_TO_TRAY");
			checkBoxMinimizeOnStart.Text = ResourceStrings.GetString("MINIMIZE_TO_TRAY_ON_START");

			// The change-password button is hidden whenever BAResources reports ChangePassword as
			// false.
			btnChangePassword.Visible = BAResources.Instance.ChangePassword;
		}//Localize

		/// <summary>
		/// Rebuilds the list from scratch, so repeated calls leave 17 items rather than duplicates,
		/// and BeginUpdate and EndUpdate hold off redrawing while they are added. Order matters
		/// because SelectLanguageSettings falls back to index 0, the EN entry.
		/// </summary>
		private void FillLanguageSettings()
		{
			cbxLanguage.BeginUpdate();
			cbxLanguage.Items.Clear();
				cbxLanguage.Items.Add(new LanguageItem("EN"));		//English
				cbxLanguage.Items.Add(new LanguageItem("UK"));	//UK
				cbxLanguage.Items.Add(new LanguageItem("NL"));	//Nederlands
				cbxLanguage.Items.Add(new LanguageItem("FR"));		//French
				cbxLanguage.Items.Add(new LanguageItem("ES"));		//Spanish
				cbxLanguage.Items.Add(new LanguageItem("DE"));		//Germany
				cbxLanguage.Items.Add(new LanguageItem("IT"));		//Italian
                cbxLanguage.Items.Add(new LanguageItem("PL"));	//Polish
				cbxLanguage.Items.Add(new LanguageItem("DK"));	//Denmark
				cbxLanguage.Items.Add(new LanguageItem("HU"));	//Hungarian
				cbxLanguage.Items.Add(new LanguageItem("PT"));     // pt
                cbxLanguage.Items.Add(new LanguageItem("RO")); // ro
                cbxLanguage.Items.Add(new LanguageItem("RU"));     // ru
                cbxLanguage.Items.Add(new LanguageItem("TR")); // tr
                cbxLanguage.Items.Add(new LanguageItem("JA"));     // jp
                cbxLanguage.Items.Add(new LanguageItem("PTBR")); // pt-br
                cbxLanguage.Items.Add(new LanguageItem("VI")); // vi

			cbxLanguage.EndUpdate();
		}

		private void SelectLanguageSettings()
		{
			// Compares the stored language with each key using case-sensitive string equality; for
			// example a stored PTBR selects index 15, while a stored pt matches nothing and falls
			// through to EN.
			for (int i = 0, count = cbxLanguage.Items.Count; i < count; i++)
			{
				if (((LanguageItem)cbxLanguage.Items[i]).Extension == ClientSettingsEngine.Instance.Settings.Language)
				{
					cbxLanguage.SelectedItem = cbxLanguage.Items[i];
					return;
				}
			}

			// Fallback when no key matches; because this changes the selection, the
			// SelectedIndexChanged handler stores EN as the language and marks it changed.
			cbxLanguage.SelectedItem = cbxLanguage.Items[0];
		}//SelectLanguageSettings

		private void cbxLanguage_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The list holds only LanguageItem objects, so the cast holds while an item is
			// selected.
			string languageKey = ((LanguageItem)cbxLanguage.SelectedItem).Extension;
			if (ClientSettingsEngine.Instance.Settings.Language != languageKey)
			{
				ClientSettingsEngine.Instance.Settings.Language = languageKey;
				// The key goes to both settings stores, and LanguageChanged is set only when the
				// key really differs, so reselecting the current language leaves everything
				// untouched.
				ClientSettingsEngine.Instance.Settings.LanguageChanged = true;
				RemoteServiceSettings.Settings.Language = languageKey;
				OnOptionsChanged();
			}
		}//cbxLanguage_SelectedIndexChanged

		private void btnChangePassword_Click(object sender, EventArgs e)
		{
			DalnoVan.Views.AccountView dlg = new DalnoVan.Views.AccountView();
			// The dialog is shown modally and its result is not read here.
			dlg.ShowDialog();
		}//btnChangePassword_Click

		/// <summary>
		/// Every check box handler follows the same pattern: copy Checked into one setting, then
		/// call OnOptionsChanged from the base class.
		/// </summary>
		private void LaunchOnStartup_CheckedChanged(object sender, EventArgs e)
		{
			ClientSettingsEngine.Instance.Settings.LaunchOnStartup = LaunchOnStartup.Checked;

			OnOptionsChanged();
		}//LaunchOnStartup_CheckedChanged

		private void UpdateAutomatically_CheckedChanged(object sender, EventArgs e)
		{
			// Update, backup report and restore report flags go to the remote service settings;
			// the other check boxes go to the client settings.
			RemoteServiceSettings.Settings.UpdateAutomatically = UpdateAutomatically.Checked;

			OnOptionsChanged();
		}//UpdateAutomatically_CheckedChanged

		private void SendBakupStatusReport_CheckedChanged(object sender, EventArgs e)
		{
			RemoteServiceSettings.Settings.SendBackupStatusReport = SendBakupStatusReport.Checked;

			OnOptionsChanged();
		}//SendBakupStatusReport_CheckedChanged

		private void SendRestoreStatusReport_CheckedChanged(object sender, EventArgs e)
		{
			RemoteServiceSettings.Settings.SendRestoreStatusReport = SendRestoreStatusReport.Checked;
			OnOptionsChanged();
		}//SendRestoreStatusReport_CheckedChanged

		private void ShowHiddenFiles_CheckedChanged(object sender, EventArgs e)
		{
			ClientSettingsEngine.Instance.Settings.ShowHiddenFiles = ShowHiddenFiles.Checked;
			OnOptionsChanged();
		}

		private void MinimizeToTray_CheckedChanged(object sender, EventArgs e)
		{
			ClientSettingsEngine.Instance.Settings.MinimizeToTray = MinimizeToTray.Checked;
			OnOptionsChanged();
		}

		private void checkBoxMinimizeOnStart_CheckedChanged(object sender, EventArgs e)
		{
			ClientSettingsEngine.Instance.Settings.MinimizeToTrayOnStart = checkBoxMinimizeOnStart.Checked;
			OnOptionsChanged();
		}
		#endregion
	}//class GeneralOptions

	/// <summary>
	/// Combo box entry pairing a language key with its display name; the combo box shows the
	/// ToString result, so users see the caption from LanguageNames.GetName while code reads
	/// Extension.
	/// </summary>
	public class LanguageItem
	{
		#region Class Implementation

		#region Fields

		private readonly string extension;

		#endregion

		#region Constructors
		public LanguageItem(string extension)
		{
			this.extension = extension;
		}//LanguageItem

		#endregion

		#region Properties

		/// <summary>
		/// The key compared against, and stored into, the Language settings.
		/// </summary>
		public string Extension { get { return extension; } }

		#endregion

		#region Methods

		public override string ToString()
		{
			return GetCaption();
		}//ToString

		private string GetCaption()
		{
			return LanguageNames.GetName(extension);
		}//GetCaption
		#endregion

		#endregion
	}//class LanguageItem
}//namespace
