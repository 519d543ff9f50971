/*
 * A settings page, built on BaseOptionsForm, for Exchange backup at two levels: whole mailstore
 * and single folders over MAPI, with an optional remote server. The constructor builds the
 * controls, replaces their captions with localized text, and then loads the shared
 * RemoteServiceSettings.Settings object. Loading checks the registry for a local Exchange install.
 * The event handlers write user changes back to that same settings object and raise
 * OnOptionsChanged. CheckMapiConfiguration is the one place that tests MAPI prerequisites, and on
 * a remote setup it also registers the server through the web service.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

using DalnoVan.Common.Entities;
using DalnoVan.Common.AppServer;
using DalnoVan.Common.Entities.Claims;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.TemporaryStorage;
using MAPIPlugin.Helpers;
using DalnoVan.Utils.DalnoVan.Services;
using DalnoVan.Utils.FileIO;
using DalnoVan.Utils.System;
using DalnoVan.Utils.System.Entities;
using DalnoVan.WebService.BAService;
using DalnoVan.Entities.ClientService.Versions;
using Microsoft.Win32;

namespace DalnoVan.Options
{
	/// <summary>
	/// Summary description for ExchangeSettings.
	/// </summary>
	public class ExchangeSettings : BaseOptionsForm
	{
        #region Variables
        private System.Windows.Forms.Panel MainPanel;
        private System.Windows.Forms.CheckBox ActivateExchange;
        
        private System.Windows.Forms.CheckBox PluginExchangeAutoFinalize;
        private System.Windows.Forms.Panel pnlSplitter;
        private System.Windows.Forms.Label lblExchangeServer;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblFolderLevel;
        /// <summary>
        /// Hidden unless a MAPI check fails; MAPIComment_Label inside it carries the error text.
        /// </summary>
        private System.Windows.Forms.GroupBox gbInfoBox;
        private System.Windows.Forms.Label MAPIComment_Label;
        private System.Windows.Forms.CheckBox ActivateMAPIBackup_Check;
        private System.Windows.Forms.CheckBox RemoteMAPI_check;
        private System.Windows.Forms.TextBox RemoteExchangeServer;
        private System.Windows.Forms.Button TestConnection;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion

		public ExchangeSettings()
		{
			InitializeComponent();
            // Localize must run after InitializeComponent, because it writes into the controls
            // created there. Settings are loaded last, because their Checked assignments fire the
            // handlers wired in InitializeComponent.
            Localize();
			ApplyApplicationSettings();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.MainPanel = new System.Windows.Forms.Panel();
            this.TestConnection = new System.Windows.Forms.Button();
            this.RemoteExchangeServer = new System.Windows.Forms.TextBox();
            this.RemoteMAPI_check = new System.Windows.Forms.CheckBox();
            this.gbInfoBox = new System.Windows.Forms.GroupBox();
            this.MAPIComment_Label = new System.Windows.Forms.Label();
            this.ActivateMAPIBackup_Check = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblFolderLevel = new System.Windows.Forms.Label();
            this.ActivateExchange = new System.Windows.Forms.CheckBox();
            this.PluginExchangeAutoFinalize = new System.Windows.Forms.CheckBox();
            this.pnlSplitter = new System.Windows.Forms.Panel();
            this.lblExchangeServer = new System.Windows.Forms.Label();
            this.MainPanel.SuspendLayout();
            this.gbInfoBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MainPanel.BackColor = System.Drawing.Color.White;
            this.MainPanel.Controls.Add(this.TestConnection);
            this.MainPanel.Controls.Add(this.RemoteExchangeServer);
            this.MainPanel.Controls.Add(this.RemoteMAPI_check);
            this.MainPanel.Controls.Add(this.gbInfoBox);
            this.MainPanel.Controls.Add(this.ActivateMAPIBackup_Check);
            this.MainPanel.Controls.Add(this.panel1);
            this.MainPanel.Controls.Add(this.lblFolderLevel);
            this.MainPanel.Controls.Add(this.ActivateExchange);
            this.MainPanel.Controls.Add(this.PluginExchangeAutoFinalize);
            this.MainPanel.Controls.Add(this.pnlSplitter);
            this.MainPanel.Controls.Add(this.lblExchangeServer);
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(448, 397);
            this.MainPanel.TabIndex = 0;
            // 
            // TestConnection
            // 
            this.TestConnection.BackColor = System.Drawing.SystemColors.Control;
            this.TestConnection.Enabled = false;
            this.TestConnection.Location = new System.Drawing.Point(64, 223);
            this.TestConnection.Name = "TestConnection";
            this.TestConnection.Size = new System.Drawing.Size(150, 23);
            this.TestConnection.TabIndex = 50;
            this.TestConnection.Text = "Verify connection";
            this.TestConnection.UseVisualStyleBackColor = false;
            this.TestConnection.Click += new System.EventHandler(this.TestConnection_Click);
            // 
            // RemoteExchangeServer
            // 
            this.RemoteExchangeServer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.RemoteExchangeServer.Location = new System.Drawing.Point(64, 197);
            this.RemoteExchangeServer.Name = "RemoteExchangeServer";
            this.RemoteExchangeServer.Size = new System.Drawing.Size(240, 20);
            this.RemoteExchangeServer.TabIndex = 49;
            this.RemoteExchangeServer.TextChanged += new System.EventHandler(this.RemoteExchangeServer_TextChanged);
            // 
            // RemoteMAPI_check
            // 
            this.RemoteMAPI_check.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RemoteMAPI_check.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.RemoteMAPI_check.Location = new System.Drawing.Point(48, 174);
            this.RemoteMAPI_check.Name = "RemoteMAPI_check";
            this.RemoteMAPI_check.Size = new System.Drawing.Size(421, 17);
            this.RemoteMAPI_check.TabIndex = 48;
            this.RemoteMAPI_check.Text = "Connect to remote Exchange Server (in domain):";
            this.RemoteMAPI_check.CheckedChanged += new System.EventHandler(this.RemoteMAPI_check_CheckedChanged);
            // 
            // gbInfoBox
            // 
            this.gbInfoBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbInfoBox.Controls.Add(this.MAPIComment_Label);
            this.gbInfoBox.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.gbInfoBox.Location = new System.Drawing.Point(24, 256);
            this.gbInfoBox.Name = "gbInfoBox";
            this.gbInfoBox.Size = new System.Drawing.Size(408, 128);
            this.gbInfoBox.TabIndex = 4;
            this.gbInfoBox.TabStop = false;
            this.gbInfoBox.Text = "Info";
            // 
            // MAPIComment_Label
            // 
            this.MAPIComment_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MAPIComment_Label.ForeColor = System.Drawing.SystemColors.ControlText;
            this.MAPIComment_Label.Location = new System.Drawing.Point(3, 16);
            this.MAPIComment_Label.Name = "MAPIComment_Label";
            this.MAPIComment_Label.Size = new System.Drawing.Size(402, 109);
            this.MAPIComment_Label.TabIndex = 4;
            // 
            // ActivateMAPIBackup_Check
            // 
            this.ActivateMAPIBackup_Check.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ActivateMAPIBackup_Check.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ActivateMAPIBackup_Check.Location = new System.Drawing.Point(24, 152);
            this.ActivateMAPIBackup_Check.Name = "ActivateMAPIBackup_Check";
            this.ActivateMAPIBackup_Check.Size = new System.Drawing.Size(408, 16);
            this.ActivateMAPIBackup_Check.TabIndex = 5;
            this.ActivateMAPIBackup_Check.Text = "Activate Exchange Server backup on folder level";
            this.ActivateMAPIBackup_Check.Click += new System.EventHandler(this.ActiveExchangeServerFolderLevel_Click);
            this.ActivateMAPIBackup_Check.CheckedChanged += new System.EventHandler(this.ActivateMAPIBackup_Check_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.panel1.Location = new System.Drawing.Point(8, 136);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(426, 1);
            this.panel1.TabIndex = 47;
            // 
            // lblFolderLevel
            // 
            this.lblFolderLevel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblFolderLevel.Location = new System.Drawing.Point(8, 120);
            this.lblFolderLevel.Name = "lblFolderLevel";
            this.lblFolderLevel.Size = new System.Drawing.Size(256, 16);
            this.lblFolderLevel.TabIndex = 46;
            this.lblFolderLevel.Text = "Folder level";
            // 
            // ActivateExchange
            // 
            this.ActivateExchange.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ActivateExchange.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ActivateExchange.Location = new System.Drawing.Point(24, 40);
            this.ActivateExchange.Name = "ActivateExchange";
            this.ActivateExchange.Size = new System.Drawing.Size(410, 16);
            this.ActivateExchange.TabIndex = 1;
            this.ActivateExchange.Text = "Activate Exchange Backup";
            this.ActivateExchange.Click += new System.EventHandler(this.ExchangeSettings_Click);
            this.ActivateExchange.CheckedChanged += new System.EventHandler(this.ActivateExchange_CheckedChanged);
            // 
            // PluginExchangeAutoFinalize
            // 
            this.PluginExchangeAutoFinalize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.PluginExchangeAutoFinalize.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.PluginExchangeAutoFinalize.Location = new System.Drawing.Point(48, 62);
            this.PluginExchangeAutoFinalize.Name = "PluginExchangeAutoFinalize";
            this.PluginExchangeAutoFinalize.Size = new System.Drawing.Size(384, 16);
            this.PluginExchangeAutoFinalize.TabIndex = 2;
            this.PluginExchangeAutoFinalize.Text = "Use Exchange restore Auto Completion";
            this.PluginExchangeAutoFinalize.Click += new System.EventHandler(this.PluginExchangeAutoFinalize_Click);
            this.PluginExchangeAutoFinalize.CheckedChanged += new System.EventHandler(this.PluginExchangeAutoFinalize_CheckedChanged);
            // 
            // pnlSplitter
            // 
            this.pnlSplitter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSplitter.BackColor = System.Drawing.Color.Black;
            this.pnlSplitter.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.pnlSplitter.Location = new System.Drawing.Point(8, 24);
            this.pnlSplitter.Name = "pnlSplitter";
            this.pnlSplitter.Size = new System.Drawing.Size(426, 1);
            this.pnlSplitter.TabIndex = 41;
            // 
            // lblExchangeServer
            // 
            this.lblExchangeServer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblExchangeServer.Location = new System.Drawing.Point(8, 8);
            this.lblExchangeServer.Name = "lblExchangeServer";
            this.lblExchangeServer.Size = new System.Drawing.Size(296, 16);
            this.lblExchangeServer.TabIndex = 40;
            this.lblExchangeServer.Text = "Mailstore level";
            // 
            // ExchangeSettings
            // 
            this.Controls.Add(this.MainPanel);
            this.Name = "ExchangeSettings";
            this.Size = new System.Drawing.Size(432, 384);
            this.Click += new System.EventHandler(this.ExchangeSettings_Click);
            this.MainPanel.ResumeLayout(false);
            this.MainPanel.PerformLayout();
            this.gbInfoBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Puts the controls in the state the registry and stored settings call for. Assigning
		/// Checked fires CheckedChanged only when the value really changes.
		/// </summary>
		public void ApplyApplicationSettings()
		{
            // Exchange counts as installed locally if any one of these three registry keys exists.
            // Only when all three are missing is the mailstore backup locked off, and folder-level
            // backup too outside a domain.
            using (RegistryKey key2007 = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ExchangeServer\\v14"))
            {
                using (RegistryKey key2003 = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Exchange\\v8.0"))
                {
                    using (RegistryKey keySetup = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Exchange\\Setup"))
                    {
                        if ((keySetup == null) && (key2003 == null) && (key2007 == null))
                        {
                            ActivateExchange.Checked = false;
                            ActivateExchange.Enabled = false;

                            ActivateMAPIBackup_Check.Checked = false;
                            // Folder-level backup can still be turned on when the machine is in a
                            // domain. Outside a domain, the remote options below are switched off
                            // as well.
                            ActivateMAPIBackup_Check.Enabled = Win32.IsInDomain();
                            gbInfoBox.Visible = false;

                            if (!Win32.IsInDomain())
                            {
                                RemoteMAPI_check.Enabled = false;
                                RemoteMAPI_check.Checked = false;
                                // Mirrors RemoteMAPI_check.Enabled, which is false at this point.
                                RemoteExchangeServer.Enabled = RemoteMAPI_check.Enabled;
                            }
                        }
                        else
                        {
                            // These Checked assignments fire the CheckedChanged handlers, but each
                            // handler compares against the same stored value and so does nothing.
                            ActivateExchange.Checked = RemoteServiceSettings.Settings.ActivateExchange;

                            ActivateMAPIBackup_Check.Checked = RemoteServiceSettings.Settings.ActivateMAPI;
                            RemoteMAPI_check.Enabled = ActivateMAPIBackup_Check.Checked;
                            // A stored true fires RemoteMAPI_check_CheckedChanged, which sets
                            // MAPISettingsChanged and enables the server box; the next step then
                            // ties Enabled back to the MAPI checkbox.
                            RemoteMAPI_check.Checked = RemoteServiceSettings.Settings.RemoteMAPI;
                            RemoteExchangeServer.Enabled = ActivateMAPIBackup_Check.Checked;
                            // Setting Text fires RemoteExchangeServer_TextChanged, which enables
                            // TestConnection when the stored name is non-empty.
                            RemoteExchangeServer.Text = RemoteServiceSettings.Settings.RemoteExchangeServer;

                            // Auto completion is forced off and locked, whatever value is stored.
                            PluginExchangeAutoFinalize.Checked = false;
                            PluginExchangeAutoFinalize.Enabled = false;

                            if (ActivateMAPIBackup_Check.Checked)
                            {
                                // The result is ignored here; a failing check shows its message in
                                // the info box and may clear the MAPI checkboxes.
                                CheckMapiConfiguration(RemoteMAPI_check.Checked, RemoteExchangeServer.Text);
                            }
                            else
                                gbInfoBox.Visible = false;
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Runs the MAPI prerequisite checks for a local or remote server and updates the info box.
        /// It returns true only when the folder-level box is checked, the checks pass, and any
        /// remote registration succeeds. When the box is unchecked it stores ActivateMAPI = false
        /// and returns false.
        /// </summary>
        private bool CheckMapiConfiguration(bool remote, string exchangeServer)
        {
            #region Variables
            ServiceSettings settings = RemoteServiceSettings.Settings;
            bool serviceSettingsChanged = false;
            #endregion

            if (ActivateMAPIBackup_Check.Checked)
            {
                string strError = string.Empty;
                try
                {
                    // The using block disposes the wrapper even when a check throws.
                    using (MAPIPlugin.Wrapper.Mapi33Wrapper oMapiWrapper = new MAPIPlugin.Wrapper.Mapi33Wrapper(RemoteServiceSettings.Settings.Exchange2007AdminAccount, RemoteServiceSettings.Settings.FolderLevelMailBatchSize))
                    {
                        // Both checks report problems by throwing, so reaching the next assignment
                        // means both passed.
                        oMapiWrapper.CheckFor64Bits();

                        oMapiWrapper.CheckPrerequisites(remote, exchangeServer);

                        serviceSettingsChanged = true;
                    }
                }
                catch (BAMAPIException be)
                {
                    // A non-empty BAMessage is put in front of the exception text, so "A" and "B"
                    // give "A - B".
                    if (be.BAMessage.Length > 0)
                    {
                        strError = be.BAMessage + " - ";
                    }
                    strError += be.Message;
                    DalnoVan.Diagnostics.Interfaces.DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DalnoVan.Diagnostics.Interfaces.DiagnosticLevel.Error, new object[0], Thread.CurrentThread.Name + " - BAMAPIException: " + strError);

                }
                catch (BAMAPIConfigurationException be)
                {
                    if (be.BAMessage.Length > 0)
                    {
                        strError = be.BAMessage + " - ";
                    }
                    strError += be.Message;
                    DalnoVan.Diagnostics.Interfaces.DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DalnoVan.Diagnostics.Interfaces.DiagnosticLevel.Error, new object[0], Thread.CurrentThread.Name + " - BAMAPIConfigurationException: " + strError);

                }
                catch (Exception ex)
                {
                    strError = ex.Message;
                    DalnoVan.Diagnostics.Interfaces.DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DalnoVan.Diagnostics.Interfaces.DiagnosticLevel.Error, new object[0], Thread.CurrentThread.Name + " - Exception: " + strError);
                }

                // A non-empty error text is the only sign of failure used from here on.
                if (strError.Length > 0)
                {
                    serviceSettingsChanged = false;

                    if (RemoteMAPI_check.Checked)
                    {
                        // If ActivateMAPI was stored as true, this uncheck re-enters through
                        // ActivateMAPIBackup_Check_CheckedChanged. Its nested call takes the
                        // unchecked branch and hides the info box, and the steps after this block
                        // show it again.
                        ActivateMAPIBackup_Check.Checked = false;
                        // This fires RemoteMAPI_check_CheckedChanged, which also hides the info
                        // box and blanks its caption.
                        RemoteMAPI_check.Checked = false;
                        RemoteMAPI_check.Enabled = false;
                        RemoteExchangeServer.Enabled = false;
                        TestConnection.Enabled = false;
                    }
                    MAPIComment_Label.Text = strError;
                    gbInfoBox.Visible = true;
                }
                else
                {
                    settings.ActivateMAPI = true;
                    gbInfoBox.Visible = false;
                    serviceSettingsChanged = true;
                    if (remote)
                    {
                        settings.RemoteMAPI = RemoteMAPI_check.Checked;
                        settings.RemoteExchangeServer = RemoteExchangeServer.Text;
                        try
                        {
                            // Registers the remote server name as a computer through the secure
                            // web service instance.
                            RegistrationWizardModel wwModule = new RegistrationWizardModel();
                            BAWebService2 webServiceSecure = wwModule.GetWebServiceSecureInstance();
                            webServiceSecure.AddComputer(RemoteExchangeServer.Text);
                        }
                        catch (Exception ex)
                        {
                            // The failure text goes into the group box caption, not into
                            // MAPIComment_Label.
                            gbInfoBox.Text = "Failed to register computer: " + ex.Message;
                            gbInfoBox.Visible = true;

                            serviceSettingsChanged = false;
                            // Clearing the stored flag before unchecking keeps
                            // ActivateMAPIBackup_Check_CheckedChanged from seeing a mismatch, so
                            // it does nothing.
                            settings.ActivateMAPI = false;
                            ActivateMAPIBackup_Check.Checked = false;
                            RemoteMAPI_check.Checked = false;
                            RemoteMAPI_check.Enabled = false;
                            RemoteExchangeServer.Enabled = false;
                        }
                    }
                }
            }
            else
            {
                settings.ActivateMAPI = false;
                gbInfoBox.Visible = false;
            }
            return serviceSettingsChanged;
        }

        /// <summary>
        /// Replaces the designer's fixed English captions with resource strings.
        /// </summary>
        private void Localize()
        {
            PluginExchangeAutoFinalize.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("EXCH_AUTOCOMPLETE_OPTION");
            ActivateExchange.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("ACTIVATEEXCHANGE");
            ActivateMAPIBackup_Check.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("ACTIVATE_MAPI_BACKUP");
            gbInfoBox.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("INFORMATION");
            lblExchangeServer.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("MAILSTORE_TEXT");
            lblFolderLevel.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("FOLDER_LEVEL");
            RemoteMAPI_check.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("REMOTE_MAPI_BACKUP");
            TestConnection.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("VERIFY_CONNECTION_EXCHANGE");
        }
        #region Options_Events

        private void PluginExchangeAutoFinalize_CheckedChanged(object sender, EventArgs e)
        {
            ServiceSettings settings = RemoteServiceSettings.Settings;
            // On any mismatch the stored value becomes false, whichever way the box moved.
            // OnOptionsChanged is raised only by the Click handler.
            if (settings.PluginExchangeAutoFinalize != PluginExchangeAutoFinalize.Checked)
            {
                settings.PluginExchangeAutoFinalize = false;
            }
        }
        private void ActivateExchange_CheckedChanged(object sender, EventArgs e)
        {
            ServiceSettings settings = RemoteServiceSettings.Settings;
            // The guard keeps programmatic loads of the same value from marking the settings
            // changed.
            if (settings.ActivateExchange != ActivateExchange.Checked)
            {
                settings.ActivateExchange = ActivateExchange.Checked;
                settings.ExchangeSettingsChanged = true;
                // A warning is shown only when the option is turned on.
                if (ActivateExchange.Checked)
                    DalnoVan.Utils.System.MessageDialogs.ShowWarningMessage(DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("EXCH_MESSAGE_BOX_TIP"));
                OnOptionsChanged();
            }
        }

        private void ActivateMAPIBackup_Check_CheckedChanged(object sender, EventArgs e)
        {
            ServiceSettings settings = RemoteServiceSettings.Settings;
            // Settings are written only when CheckMapiConfiguration returns true. Unchecking gets
            // false back, after that call has already stored ActivateMAPI = false, so the change
            // flag and OnOptionsChanged are skipped here. The Click handler still raises
            // OnOptionsChanged for a user click.
            if (settings.ActivateMAPI != ActivateMAPIBackup_Check.Checked)
            {
                RemoteMAPI_check.Enabled = ActivateMAPIBackup_Check.Checked;
                if (CheckMapiConfiguration(RemoteMAPI_check.Checked, RemoteExchangeServer.Text))
                {
                    settings.ActivateMAPI = ActivateMAPIBackup_Check.Checked;
                    settings.MAPISettingsChanged = true;
                    OnOptionsChanged();
                }
            }
        }

        /// <summary>
        /// Wired to both ActivateExchange.Click and the page's own Click. Click is raised by user
        /// clicks, not by setting Checked in code.
        /// </summary>
        private void ExchangeSettings_Click(object sender, EventArgs e)
        {
            OnOptionsChanged();
        }
        private void PluginExchangeAutoFinalize_Click(object sender, EventArgs e)
        {
            OnOptionsChanged();
        }

        private void ActiveExchangeServerFolderLevel_Click(object sender, EventArgs e)
        {
            OnOptionsChanged();
        }

        private void RemoteMAPI_check_CheckedChanged(object sender, EventArgs e)
        {
            // Marks the MAPI settings changed on every toggle, even toggles caused by code.
            RemoteServiceSettings.Settings.MAPISettingsChanged = true;
            RemoteExchangeServer.Enabled = RemoteMAPI_check.Checked;
            gbInfoBox.Visible = false;
            // Any earlier message is hidden and the caption blanked, since it no longer matches
            // the chosen target.
            gbInfoBox.Text = "";
        }

        private void TestConnection_Click(object sender, EventArgs e)
        {
            ServiceSettings settings = RemoteServiceSettings.Settings;
            // CheckMapiConfiguration only tests when the folder-level box is checked; otherwise it
            // returns false and the failure message is shown.
            if (CheckMapiConfiguration(RemoteMAPI_check.Checked, RemoteExchangeServer.Text))
            {
                // On success the verified target is stored: MAPI on, the remote flag and the
                // server name.
                settings.MAPISettingsChanged = true;
                settings.ActivateMAPI = true;
                settings.RemoteMAPI = RemoteMAPI_check.Checked;
                settings.RemoteExchangeServer = RemoteExchangeServer.Text;
                OnOptionsChanged();
                System.Windows.Forms.MessageBox.Show(DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("EXH_VERIFY_CONNECTION_SUCCESS"),
                    DalnoVan.Resources.BAResources.Instance.Title,
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("EXH_VERIFY_CONNECTION_FAILED"),
                    DalnoVan.Resources.BAResources.Instance.Title,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        private void RemoteExchangeServer_TextChanged(object sender, EventArgs e)
        {
            // Only a completely empty name disables the button; a name of spaces still enables it.
            TestConnection.Enabled = (RemoteExchangeServer.Text != "");
        }
        #endregion
    }
}
