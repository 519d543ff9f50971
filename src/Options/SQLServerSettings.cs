/*
 * A WinForms options page that shows SQL Server instances taken from the saved remote-service
 * settings, merged with instances listed in the local machine's registry. It lets the user tick
 * instances and edit the login details of the selected one. GetServers builds the shared
 * sqlServers list, binds it to the server list box and writes it back to
 * RemoteServiceSettings.Settings. The list-box selection then decides CurrentServer, which the
 * checkbox and textbox handlers edit in place. Edits set SQLSettingsChanged and call
 * OnOptionsChanged, which copies the list into the settings as an array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DalnoVan.Diagnostics;
using DalnoVan.Entities.Settings;
using DalnoVan.Facade.Options;
using DalnoVan.Plugins.SQLServer;
using Microsoft.Win32;
using Constants = DalnoVan.Resources.Constants;

namespace DalnoVan.Options
{
	public class SQLServerSettings : BaseOptionsForm
	{
		#region Private Members

		private Panel panelMain;
		private Panel panelTop;
		private Label lblSQLServer;
		private CheckBox activateSQLServer;
		private GroupBox optionsBox;
		private Button testConnection;
		private Label lblPassword;
		private TextBox sqlPassword;
		private TextBox sqlUser;
		private CheckBox useIntegratedSecurity;
		private Label lblUser;
		private Panel panelAvailableServers;
		private TableLayoutPanel tableLayoutPanelAvailableServers;
		private Label lblSqlServerLocations;
		private CheckedListBox checkedListBoxSQLServer;
		private SqlVerifiedConnectionMessage sqlVerifiedConnectionMessage;
		private Label lblNoServerSelected;
		/// <summary>
		/// Same objects are the server list box's DataSource, are edited through CurrentServer and
		/// are copied into the settings by OnOptionsChanged.
		/// </summary>
		private List<SqlServerSettings> sqlServers;
		/// <summary>
		/// Holds one item whose check state mirrors the server list: checked, unchecked, or
		/// indeterminate when the ticks are mixed.
		/// </summary>
		private CheckedListBox checkedListBoxCheckAll;
		private System.ComponentModel.Container components;
		private string checkAllString = "All";

		#endregion

		public SQLServerSettings()
		{
			InitializeComponent();

			// Runs before ApplyApplicationSettings so that checkAllString already holds the
			// localized text when it is added as the only "All" item.
			Localize();

			ApplyApplicationSettings();
		}

		#region Dispose

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelMain = new System.Windows.Forms.Panel();
			this.lblNoServerSelected = new System.Windows.Forms.Label();
			this.panelAvailableServers = new System.Windows.Forms.Panel();
			this.tableLayoutPanelAvailableServers = new System.Windows.Forms.TableLayoutPanel();
			this.checkedListBoxSQLServer = new System.Windows.Forms.CheckedListBox();
			this.lblSqlServerLocations = new System.Windows.Forms.Label();
			this.checkedListBoxCheckAll = new System.Windows.Forms.CheckedListBox();
			this.panelTop = new System.Windows.Forms.Panel();
			this.lblSQLServer = new System.Windows.Forms.Label();
			this.activateSQLServer = new System.Windows.Forms.CheckBox();
			this.optionsBox = new System.Windows.Forms.GroupBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.sqlVerifiedConnectionMessage = new DalnoVan.Facade.Options.SqlVerifiedConnectionMessage();
			this.testConnection = new System.Windows.Forms.Button();
			this.sqlPassword = new System.Windows.Forms.TextBox();
			this.sqlUser = new System.Windows.Forms.TextBox();
			this.useIntegratedSecurity = new System.Windows.Forms.CheckBox();
			this.lblUser = new System.Windows.Forms.Label();
			this.panelMain.SuspendLayout();
			this.panelAvailableServers.SuspendLayout();
			this.tableLayoutPanelAvailableServers.SuspendLayout();
			this.optionsBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelMain
			// 
			this.panelMain.AutoScroll = true;
			this.panelMain.BackColor = System.Drawing.Color.White;
			this.panelMain.Controls.Add(this.lblNoServerSelected);
			this.panelMain.Controls.Add(this.panelAvailableServers);
			this.panelMain.Controls.Add(this.panelTop);
			this.panelMain.Controls.Add(this.lblSQLServer);
			this.panelMain.Controls.Add(this.activateSQLServer);
			this.panelMain.Controls.Add(this.optionsBox);
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMain.Location = new System.Drawing.Point(0, 0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(580, 451);
			this.panelMain.TabIndex = 5;
			// 
			// lblNoServerSelected
			// 
			this.lblNoServerSelected.AutoSize = true;
			this.lblNoServerSelected.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblNoServerSelected.Location = new System.Drawing.Point(282, 173);
			this.lblNoServerSelected.Name = "lblNoServerSelected";
			this.lblNoServerSelected.Size = new System.Drawing.Size(116, 26);
			this.lblNoServerSelected.TabIndex = 41;
			this.lblNoServerSelected.Text = "Select a SQL instance \nin the list on the left ";
			this.lblNoServerSelected.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panelAvailableServers
			// 
			this.panelAvailableServers.BackColor = System.Drawing.Color.WhiteSmoke;
			this.panelAvailableServers.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelAvailableServers.Controls.Add(this.tableLayoutPanelAvailableServers);
			this.panelAvailableServers.Location = new System.Drawing.Point(11, 62);
			this.panelAvailableServers.Name = "panelAvailableServers";
			this.panelAvailableServers.Size = new System.Drawing.Size(155, 274);
			this.panelAvailableServers.TabIndex = 40;
			// 
			// tableLayoutPanelAvailableServers
			// 
			this.tableLayoutPanelAvailableServers.ColumnCount = 1;
			this.tableLayoutPanelAvailableServers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelAvailableServers.Controls.Add(this.checkedListBoxSQLServer, 0, 2);
			this.tableLayoutPanelAvailableServers.Controls.Add(this.lblSqlServerLocations, 0, 0);
			this.tableLayoutPanelAvailableServers.Controls.Add(this.checkedListBoxCheckAll, 0, 1);
			this.tableLayoutPanelAvailableServers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelAvailableServers.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanelAvailableServers.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanelAvailableServers.Name = "tableLayoutPanelAvailableServers";
			this.tableLayoutPanelAvailableServers.RowCount = 3;
			this.tableLayoutPanelAvailableServers.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.tableLayoutPanelAvailableServers.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this.tableLayoutPanelAvailableServers.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelAvailableServers.Size = new System.Drawing.Size(153, 272);
			this.tableLayoutPanelAvailableServers.TabIndex = 0;
			// 
			// checkedListBoxSQLServer
			// 
			this.checkedListBoxSQLServer.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.checkedListBoxSQLServer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkedListBoxSQLServer.FormattingEnabled = true;
			this.checkedListBoxSQLServer.Location = new System.Drawing.Point(0, 41);
			this.checkedListBoxSQLServer.Margin = new System.Windows.Forms.Padding(0);
			this.checkedListBoxSQLServer.Name = "checkedListBoxSQLServer";
			this.checkedListBoxSQLServer.Size = new System.Drawing.Size(153, 225);
			this.checkedListBoxSQLServer.TabIndex = 42;
			this.checkedListBoxSQLServer.MouseClick += new System.Windows.Forms.MouseEventHandler(this.checkedListBoxSQLServer_MouseClick);
			this.checkedListBoxSQLServer.SelectedIndexChanged += new System.EventHandler(this.checkedListBoxSQLServer_SelectedIndexChanged);
			this.checkedListBoxSQLServer.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxSQLServer_ItemCheck);
			// 
			// lblSqlServerLocations
			// 
			this.lblSqlServerLocations.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblSqlServerLocations.Location = new System.Drawing.Point(3, 0);
			this.lblSqlServerLocations.Name = "lblSqlServerLocations";
			this.lblSqlServerLocations.Size = new System.Drawing.Size(147, 25);
			this.lblSqlServerLocations.TabIndex = 40;
			this.lblSqlServerLocations.Text = "SQL Server locations";
			this.lblSqlServerLocations.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkedListBoxCheckAll
			// 
			this.checkedListBoxCheckAll.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.checkedListBoxCheckAll.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkedListBoxCheckAll.FormattingEnabled = true;
			this.checkedListBoxCheckAll.Location = new System.Drawing.Point(0, 25);
			this.checkedListBoxCheckAll.Margin = new System.Windows.Forms.Padding(0);
			this.checkedListBoxCheckAll.Name = "checkedListBoxCheckAll";
			this.checkedListBoxCheckAll.Size = new System.Drawing.Size(153, 15);
			this.checkedListBoxCheckAll.TabIndex = 43;
			this.checkedListBoxCheckAll.MouseClick += new System.Windows.Forms.MouseEventHandler(this.checkedListBoxCheckAll_MouseClick);
			this.checkedListBoxCheckAll.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxCheckAll_ItemCheck);
			// 
			// panelTop
			// 
			this.panelTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panelTop.BackColor = System.Drawing.Color.Black;
			this.panelTop.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.panelTop.Location = new System.Drawing.Point(8, 24);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(918, 1);
			this.panelTop.TabIndex = 34;
			// 
			// lblSQLServer
			// 
			this.lblSQLServer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblSQLServer.Location = new System.Drawing.Point(8, 8);
			this.lblSQLServer.Name = "lblSQLServer";
			this.lblSQLServer.Size = new System.Drawing.Size(104, 16);
			this.lblSQLServer.TabIndex = 33;
			this.lblSQLServer.Text = "SQL Server";
			// 
			// activateSQLServer
			// 
			this.activateSQLServer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.activateSQLServer.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.activateSQLServer.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.activateSQLServer.Location = new System.Drawing.Point(11, 40);
			this.activateSQLServer.Name = "activateSQLServer";
			this.activateSQLServer.Size = new System.Drawing.Size(304, 16);
			this.activateSQLServer.TabIndex = 1;
			this.activateSQLServer.Text = "Activate SQL Server Backup";
			this.activateSQLServer.Click += new System.EventHandler(this.ActivateSQLServer_Click);
			this.activateSQLServer.CheckedChanged += new System.EventHandler(this.ActivateSQLServer_CheckedChanged);
			// 
			// optionsBox
			// 
			this.optionsBox.Controls.Add(this.lblPassword);
			this.optionsBox.Controls.Add(this.sqlVerifiedConnectionMessage);
			this.optionsBox.Controls.Add(this.testConnection);
			this.optionsBox.Controls.Add(this.sqlPassword);
			this.optionsBox.Controls.Add(this.sqlUser);
			this.optionsBox.Controls.Add(this.useIntegratedSecurity);
			this.optionsBox.Controls.Add(this.lblUser);
			this.optionsBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.optionsBox.Location = new System.Drawing.Point(172, 62);
			this.optionsBox.Name = "optionsBox";
			this.optionsBox.Size = new System.Drawing.Size(339, 273);
			this.optionsBox.TabIndex = 27;
			this.optionsBox.TabStop = false;
			this.optionsBox.Text = "Connection Settings";
			// 
			// lblPassword
			// 
			this.lblPassword.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.lblPassword.Location = new System.Drawing.Point(14, 95);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(152, 14);
			this.lblPassword.TabIndex = 34;
			this.lblPassword.Text = "Database password:";
			// 
			// sqlVerifiedConnectionMessage
			// 
			this.sqlVerifiedConnectionMessage.AutoSize = true;
			this.sqlVerifiedConnectionMessage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
			this.sqlVerifiedConnectionMessage.Location = new System.Drawing.Point(174, 146);
			this.sqlVerifiedConnectionMessage.Margin = new System.Windows.Forms.Padding(0);
			this.sqlVerifiedConnectionMessage.MessageType = DalnoVan.Facade.Options.SqlVerifiedConnectionMessageTypeEnum.Successful;
			this.sqlVerifiedConnectionMessage.Name = "sqlVerifiedConnectionMessage";
			this.sqlVerifiedConnectionMessage.Padding = new System.Windows.Forms.Padding(2);
			this.sqlVerifiedConnectionMessage.Size = new System.Drawing.Size(159, 43);
			this.sqlVerifiedConnectionMessage.TabIndex = 38;
			this.sqlVerifiedConnectionMessage.Visible = false;
			// 
			// testConnection
			// 
			this.testConnection.BackColor = System.Drawing.SystemColors.Control;
			this.testConnection.Location = new System.Drawing.Point(18, 146);
			this.testConnection.Name = "testConnection";
			this.testConnection.Size = new System.Drawing.Size(145, 23);
			this.testConnection.TabIndex = 37;
			this.testConnection.Text = "Verify connection";
			this.testConnection.UseVisualStyleBackColor = false;
			this.testConnection.Click += new System.EventHandler(this.TestConnection_Click);
			// 
			// sqlPassword
			// 
			this.sqlPassword.Location = new System.Drawing.Point(174, 95);
			this.sqlPassword.Name = "sqlPassword";
			this.sqlPassword.PasswordChar = '*';
			this.sqlPassword.Size = new System.Drawing.Size(159, 21);
			this.sqlPassword.TabIndex = 5;
			this.sqlPassword.TextChanged += new System.EventHandler(this.SQLPassword_TextChanged);
			// 
			// sqlUser
			// 
			this.sqlUser.Location = new System.Drawing.Point(174, 68);
			this.sqlUser.Name = "sqlUser";
			this.sqlUser.Size = new System.Drawing.Size(159, 21);
			this.sqlUser.TabIndex = 4;
			this.sqlUser.TextChanged += new System.EventHandler(this.SQLUser_TextChanged);
			// 
			// useIntegratedSecurity
			// 
			this.useIntegratedSecurity.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.useIntegratedSecurity.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.useIntegratedSecurity.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.useIntegratedSecurity.Location = new System.Drawing.Point(16, 33);
			this.useIntegratedSecurity.Name = "useIntegratedSecurity";
			this.useIntegratedSecurity.Size = new System.Drawing.Size(317, 16);
			this.useIntegratedSecurity.TabIndex = 3;
			this.useIntegratedSecurity.Text = "Use Integrated Security";
			this.useIntegratedSecurity.Click += new System.EventHandler(this.UseIntegratedSecurity_Click);
			this.useIntegratedSecurity.CheckedChanged += new System.EventHandler(this.UseIntegratedSecurity_CheckedChanged);
			// 
			// lblUser
			// 
			this.lblUser.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.lblUser.Location = new System.Drawing.Point(14, 68);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(152, 14);
			this.lblUser.TabIndex = 31;
			this.lblUser.Text = "Database user:";
			// 
			// SQLServerSettings
			// 
			this.Controls.Add(this.panelMain);
			this.Name = "SQLServerSettings";
			this.Size = new System.Drawing.Size(580, 451);
			this.panelMain.ResumeLayout(false);
			this.panelMain.PerformLayout();
			this.panelAvailableServers.ResumeLayout(false);
			this.tableLayoutPanelAvailableServers.ResumeLayout(false);
			this.optionsBox.ResumeLayout(false);
			this.optionsBox.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region Settings

		public void ApplyApplicationSettings()
		{
			optionsBox.Visible = false;

			checkedListBoxCheckAll.Items.Clear();
			checkedListBoxCheckAll.Items.Add(checkAllString);
			checkedListBoxSQLServer.SelectedIndex = -1;

			GetServers();
			
			activateSQLServer.Checked = RemoteServiceSettings.Settings.ActivateSQLServer;

			// These lines enable the editing controls only while backup is activated, and the
			// label only when there is at least one server.
			useIntegratedSecurity.Enabled = activateSQLServer.Checked;
			sqlUser.Enabled = activateSQLServer.Checked;
			sqlPassword.Enabled = activateSQLServer.Checked;
			testConnection.Enabled = activateSQLServer.Checked;
			panelAvailableServers.Enabled = activateSQLServer.Checked;
			lblNoServerSelected.Enabled = activateSQLServer.Checked && sqlServers.Count > 0;

			sqlUser.Enabled = !useIntegratedSecurity.Checked;
			sqlPassword.Enabled = !useIntegratedSecurity.Checked;
		}

		public void GetServers()
		{
			sqlServers = new List<SqlServerSettings>();

			if (RemoteServiceSettings.Settings.SqlServers != null)
			{
				sqlServers.AddRange(RemoteServiceSettings.Settings.SqlServers);
			}

			// Both the native and the Wow6432Node registry paths are read, so instances registered
			// in either view are found.
			var registryKeyNames = new List<string>
                                   {
                                       @"SOFTWARE\Microsoft\Microsoft SQL Server",
                                       @"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server"
                                   };

			foreach (var registryKeyName in registryKeyNames)
			{
				var registryKey = Registry.LocalMachine.OpenSubKey(registryKeyName);

				if (registryKey == null)
				{
					continue;
				}

				// InstalledInstances holds the instance names. A missing key or an empty value
				// skips that path.
				var instanceNames = (string[]) registryKey.GetValue("InstalledInstances");
				if (instanceNames == null || instanceNames.Length <= 0)
				{
					continue;
				}

				foreach (var instanceName in instanceNames)
				{
					var server = FindSqlInstanceInServiceSettings(sqlServers, instanceName);

					if (server == null)
					{
						// A new entry is named machine\instance via Path.Combine, e.g. "HOST" and
						// "SQLEXPRESS" give "HOST\SQLEXPRESS".
						sqlServers.Add(new SqlServerSettings(Path.Combine(Environment.MachineName, instanceName)));
					}
					else if (server.Type == SqlServerType.NotSet)
					{
						// A saved entry that is still NotSet becomes SqlServer here, which marks
						// it as found in the registry.
						server.Type = SqlServerType.SqlServer;
					}
				}
			}

			// remove the instances that were not retrieved from registry

			sqlServers.RemoveAll(sqlServer => sqlServer.Type == SqlServerType.NotSet);

			// With no servers, the settings keep their previous array instead of being overwritten
			// by an empty one.
			if (sqlServers.Count != 0)
			{
				RemoteServiceSettings.Settings.SqlServers = sqlServers.ToArray();
			}

			checkedListBoxSQLServer.DataSource = sqlServers;
			checkedListBoxSQLServer.DisplayMember = "ServerName";

			if (checkedListBoxSQLServer.SelectedIndex == -1)
			{
				lblNoServerSelected.Visible = true;
				optionsBox.Visible = true;
			}

			if (sqlServers.Count == 0)
			{
				// With an empty list there is nothing to select, so the list is disabled and the
				// options box hidden.
				tableLayoutPanelAvailableServers.Enabled = false;
				lblNoServerSelected.Enabled = false;
				optionsBox.Visible = false;
			}

			sqlServers.ForEach(sqServer =>
			                   {
			                       // Null user and password become empty strings, so the text
			                       // boxes and the TextChanged comparisons always see strings.
			                       sqServer.SqlUser = sqServer.SqlUser ?? string.Empty;
			                       sqServer.SqlPassword = sqServer.SqlPassword ?? string.Empty;
			                   });

			// Clears the selection so that no server is current while the check marks are restored
			// below.
			checkedListBoxSQLServer.SelectedIndex = -1;

			for (var i = 0; i < sqlServers.Count; i++)
			{
				// SetItemChecked raises ItemCheck, but that handler acts only when an item is
				// selected, and none is, so restoring marks no change.
				checkedListBoxSQLServer.SetItemChecked(i, sqlServers[i].IsChecked);
			}
			SetCheckedListBoxCheckAllStatus();
		}


        /// <summary>
        /// Compares upper-cased names. For machine "host" and instance "mssqlserver" the key is
        /// "HOST\MSSQLSERVER".
        /// </summary>
        private static SqlServerSettings FindSqlInstanceInServiceSettings(List<SqlServerSettings> sqlServers, string sqlInstanceName)
        {
            sqlInstanceName = Path.Combine(Environment.MachineName.ToUpper(), sqlInstanceName.ToUpper());
            var serverSetting = sqlServers.Find(
                server => server.SqlServer.ToUpper().Equals(sqlInstanceName)
                );

            // A default instance may be saved as the bare machine name, so that form is tried
            // second.
            if (serverSetting == null && sqlInstanceName.EndsWith("MSSQLSERVER"))
            {
                // in this case, by default is equivalent to the name of the machine without any trailing '\instance_name'
                serverSetting = sqlServers.Find(server => server.SqlServer.ToUpper().Equals(Environment.MachineName));
            }

            return serverSetting;
        }

		private void Localize()
		{
			optionsBox.Text = Constants.Language.ResourceStrings.GetString("CONNECTION_SETTINGS");
			useIntegratedSecurity.Text = Constants.Language.ResourceStrings.GetString("INTEGRATEDSECURITY");
			activateSQLServer.Text = Constants.Language.ResourceStrings.GetString("ACTIVATESQLSERVER");
			lblUser.Text = Constants.Language.ResourceStrings.GetString("DBUSER");
			lblPassword.Text = Constants.Language.ResourceStrings.GetString("DBPASSWORD");
			lblSQLServer.Text = Constants.Language.ResourceStrings.GetString("SQLSETTINGS_TAB_TEXT");
			// The resource text takes the line break as its format argument.
			lblNoServerSelected.Text = string.Format(Constants.Language.ResourceStrings.GetString("SQL_NO_SERVER_SELECTED"), "\n");
			lblSqlServerLocations.Text = Constants.Language.ResourceStrings.GetString("SQL_SERVER_LOCATIONS");
			testConnection.Text = Constants.Language.ResourceStrings.GetString("SQL_VERIFY_CONNECTION");
			checkAllString =  Constants.Language.ResourceStrings.GetString("SQL_CHECKEDLISTBOX_CHECK_ALL");
		}

		#endregion

		#region Chececkbox Event Handler

		private void UseIntegratedSecurity_CheckedChanged(object sender, System.EventArgs e)
		{
			// Writes only when the value differs. Loading a server in the selection handler sets
			// Checked from that server, so it does not mark the settings changed.
			if (CurrentServer.UseIntegratedSecurity != useIntegratedSecurity.Checked)
			{
			    CurrentServer.UseIntegratedSecurity = useIntegratedSecurity.Checked;
				RemoteServiceSettings.Settings.SQLSettingsChanged = true;
				OnOptionsChanged();
			}

			sqlUser.Enabled = !CurrentServer.UseIntegratedSecurity;
			sqlPassword.Enabled = !CurrentServer.UseIntegratedSecurity;
		}

		private void ActivateSQLServer_CheckedChanged(object sender, System.EventArgs e)
		{
			if (RemoteServiceSettings.Settings.ActivateSQLServer != activateSQLServer.Checked)
			{
				RemoteServiceSettings.Settings.ActivateSQLServer = activateSQLServer.Checked;
				RemoteServiceSettings.Settings.SQLSettingsChanged = true;
			}

			// Controls are toggled only when servers exist; otherwise only the flag is stored.
			if (sqlServers.Count > 0)
			{
				panelAvailableServers.Enabled = activateSQLServer.Checked;
				checkedListBoxSQLServer.Enabled = activateSQLServer.Checked;
				lblNoServerSelected.Enabled = activateSQLServer.Checked;

				useIntegratedSecurity.Enabled = activateSQLServer.Checked;
				sqlUser.Enabled = activateSQLServer.Checked;
				sqlPassword.Enabled = activateSQLServer.Checked;
				testConnection.Enabled = activateSQLServer.Checked;
				sqlVerifiedConnectionMessage.Visible = false;

				// With integrated security on, user and password stay disabled even while backup
				// is active.
				if (useIntegratedSecurity.Checked && activateSQLServer.Checked)
				{					
					sqlUser.Enabled = false;
					sqlPassword.Enabled = false;
				}
				else if (!useIntegratedSecurity.Checked && activateSQLServer.Checked)
				{					
					sqlUser.Enabled = true;
					sqlPassword.Enabled = true;
				}
			}

			OnOptionsChanged();
		}

		#endregion

		#region Textbox Event Handler

		private void SQLUser_TextChanged(object sender, System.EventArgs e)
		{
			// Same guard as for integrated security: filling the box from the selected server
			// compares equal and changes nothing.
			if (CurrentServer.SqlUser != sqlUser.Text)
			{
			    CurrentServer.SqlUser = sqlUser.Text;
				RemoteServiceSettings.Settings.SQLSettingsChanged = true;

				OnOptionsChanged();
			}
		}

		private void SQLPassword_TextChanged(object sender, System.EventArgs e)
		{
			if (CurrentServer.SqlPassword != sqlPassword.Text)
			{
			    CurrentServer.SqlPassword = sqlPassword.Text;
				RemoteServiceSettings.Settings.SQLSettingsChanged = true;

				OnOptionsChanged();
			}
		}
		#endregion

		#region ButtonClick

		private void ActivateSQLServer_Click(object sender, System.EventArgs e)
		{
			OnOptionsChanged();
		}

		private void UseIntegratedSecurity_Click(object sender, System.EventArgs e)
		{			
			CurrentServer.UseIntegratedSecurity = useIntegratedSecurity.Checked;
			OnOptionsChanged();
		}

		private void TestConnection_Click(object sender, System.EventArgs e)
		{
			var sqlServerBackend = new SQLServerBackend();
            // Tests the values currently typed in the boxes, not the saved ones, and shows the
            // result label in either case.
            if (sqlServerBackend.TestConnection(CurrentServer.Hostname, sqlUser.Text, sqlPassword.Text, useIntegratedSecurity.Checked))
			{
				sqlVerifiedConnectionMessage.MessageType = SqlVerifiedConnectionMessageTypeEnum.Successful;
			}
			else
			{
				sqlVerifiedConnectionMessage.MessageType = SqlVerifiedConnectionMessageTypeEnum.Unsuccessful;
			}

			sqlVerifiedConnectionMessage.Visible = true;
		}
		#endregion

		#region CheckedListBox -> SelectIndex event handler

		private void checkedListBoxSQLServer_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			sqlVerifiedConnectionMessage.Visible = false;
			if (checkedListBoxSQLServer.SelectedIndex != -1)
			{
				optionsBox.Visible = true;
                // Loading these fields raises the change handlers, whose equality checks keep this
                // from counting as an edit.
                useIntegratedSecurity.Checked = CurrentServer.UseIntegratedSecurity;
				sqlUser.Text = CurrentServer.SqlUser;
				sqlPassword.Text = CurrentServer.SqlPassword;
				lblNoServerSelected.Visible = false;

				// The title is rebuilt only when it does not already contain the server name,
				// using the name as the format argument.
				if (!optionsBox.Text.Contains(CurrentServer.SqlServer))
				{
				    optionsBox.Text = string.Format(Constants.Language.ResourceStrings.GetString("CONNECTION_SETTINGS"), CurrentServer.ServerName);
				}
			}
			else
			{
				// Hidden with no selection, since CurrentServer is null then.
				optionsBox.Visible = false;
				lblNoServerSelected.Visible = true;
			}
		}
		#endregion

		#region Utils

		/// <summary>
		/// Null whenever no item of the server list is selected.
		/// </summary>
		private SqlServerSettings CurrentServer
		{
			get
			{
				return checkedListBoxSQLServer.SelectedItem as SqlServerSettings;
			}
		}

		protected override void OnOptionsChanged()
		{
			base.OnOptionsChanged();
			// Runs after the base notification and copies the whole list, so in-place edits and
			// check marks reach the shared settings.
			RemoteServiceSettings.Settings.SqlServers = sqlServers.ToArray();
		}
		#endregion

		private void checkedListBoxCheckAll_MouseClick(object sender, MouseEventArgs e)
		{
			// Keeps a selection in only one of the two list boxes. Clearing the server selection
			// hides the options box through SelectedIndexChanged.
			if (checkedListBoxCheckAll.SelectedIndex != -1)
			{
				checkedListBoxSQLServer.SelectedIndex = -1;
			}
		}

		private void checkedListBoxSQLServer_MouseClick(object sender, MouseEventArgs e)
		{
			if (checkedListBoxSQLServer.SelectedIndex != -1)
			{
				checkedListBoxCheckAll.SelectedIndex = -1;
			}
		}

		/// <summary>
		/// ItemCheck fires before the check state changes, so the new state comes from e.NewValue
		/// and not from the item.
		/// </summary>
		private void checkedListBoxSQLServer_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if ((sender as CheckedListBox).SelectedItem != null)
			{
				if (CurrentServer != null)
				{
					// The state is written to the selected server.
					CurrentServer.IsChecked = e.NewValue == CheckState.Checked;
				}

				RemoteServiceSettings.Settings.SQLSettingsChanged = true;
				OnOptionsChanged();
				// Recomputes the "All" box from the IsChecked values just updated.
				SetCheckedListBoxCheckAllStatus();
			}
		}

		private void checkedListBoxCheckAll_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if ((sender as CheckedListBox).SelectedItem != null)
			{
				// The server list has no selection after an "All" click, so its ItemCheck handler
				// ignores these calls, and IsChecked is set in the loop below instead.
				for (var i = 0; i < checkedListBoxSQLServer.Items.Count; i++)
				{
					checkedListBoxSQLServer.SetItemCheckState(i, e.NewValue);
				}

				foreach (var sqlServer in sqlServers)
				{
					sqlServer.IsChecked = e.NewValue == CheckState.Checked;
				}

				RemoteServiceSettings.Settings.SQLSettingsChanged = true;
				OnOptionsChanged();
			}
		}

		/// <summary>
		/// Example: three servers with two ticked set both flags, so the "All" item ends
		/// Indeterminate. No servers, or none ticked, gives Unchecked.
		/// </summary>
		private void SetCheckedListBoxCheckAllStatus()
		{
			var checkedFlag = false;
			var uncheckedFlag = false;
			foreach (SqlServerSettings sqlServer in checkedListBoxSQLServer.Items)
			{
				if (sqlServer.IsChecked)
				{
					checkedFlag = true;
				}
				else
				{
					uncheckedFlag = true;
				}
			}

			if (checkedFlag)
			{
				checkedListBoxCheckAll.SetItemCheckState(0, CheckState.Checked);

				if (uncheckedFlag)
				{
					checkedListBoxCheckAll.SetItemCheckState(0, CheckState.Indeterminate);
				}
			}
			else
			{
				checkedListBoxCheckAll.SetItemCheckState(0, CheckState.Unchecked);
			}
		}
	}
}
