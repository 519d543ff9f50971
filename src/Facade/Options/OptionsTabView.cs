/*
 * Hosts the application's settings pages on a tab control and keeps a single dirty flag for all of
 * them. Every hosted page raises OptionsChanged, which enables Apply and Undo and sets the
 * controller's OptionsDirty flag. Apply creates the temp directory, pushes remote settings, saves
 * client settings, updates startup registration and offers a restart when a restart-relevant flag
 * is set. Undo reloads both settings stores and pushes them back into the pages. Account changes
 * can reload remote settings and re-run the profile-based tab layout on the tab control's thread.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using DalnoVan.Common.Controls;
using DalnoVan.Known.Objects;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Options;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.XPTaskBar.XPTab;
using DalnoVan.Forms;
using DalnoVan.Forms.Interfaces;
using DalnoVan.Options.Common;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Common.Entities;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Service.Communication;

namespace DalnoVan.Facade.Options
{
	/// <summary>
	/// Serves both as a navigable view (IView) and as the apply/undo target for options
	/// (IOptionView).
	/// </summary>
	public class OptionsTabView : BaseOptionsForm, IView, IOptionView 
	{  
		#region constructing
        private System.Windows.Forms.Panel MainPanel;
		private XlTabDrawer tabXLDrawer;
		private YaTabControl OptionsTabControl;
		private YaTabPage GeneralTab;
		private YaTabPage BackupAndRestoreTab;
		private YaTabPage AdvancedTab;
		private YaTabPage PluginTab;
		private YaTabPage SQLTab;
		private YaTabPage VSSTab;
		private YaTabPage MAPITab;
		private Button btnCancelButton;
		private Button btnApplyButton;
		/// <summary>
		/// The General, Versioning and Advanced pages are created once in the constructor and
		/// refreshed in place by UndoChanges.
		/// </summary>
		private GeneralOptions objGeneralOptions;
		private VersioningOptions objVersioningOptions;
		private AdvancedBAServiceOptions objAdvancedBAServiceOptions;
		/// <summary>
		/// The Exchange and SQL pages are created once and moved onto their tabs only for the
		/// ADVANCED profile.
		/// </summary>
		private ExchangeSettings objExchangeSettings;
		private SQLServerSettings objSQLServerSettings;
        private BAPanel panelLightBlue;
        private Panel panelBorder;
        /// <summary>
        /// Holds InitPanelsDependOnUserProfile so AccountInfoChanged can pass it to Invoke.
        /// </summary>
        private MethodInvoker updateGUI;
        private FlowLayoutPanel flowLayoutPanel1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        
		/// <summary>
		/// InitializeComponent must run first because every later step uses the tabs and buttons it
		/// creates. Any exception is logged and swallowed, so a failure can leave the view partly
		/// built and without the account subscription.
		/// </summary>
		public OptionsTabView()
		{        
            try
            {
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();

                // These localized texts replace the English defaults set in InitializeComponent.
                this.btnCancelButton.Text = ResourceStrings.GetString("CANCELBUTTON");
                this.btnApplyButton.Text = ResourceStrings.GetString("BTNAPPLY");
                this.GeneralTab.Text = ResourceStrings.GetString("GENERAL_TAB_TEXT");
                this.BackupAndRestoreTab.Text = ResourceStrings.GetString("BACKUPANDRESTORE_TAB_TEXT");
                this.AdvancedTab.Text = ResourceStrings.GetString("ADVANCE_TAB_TEXT");
                this.SQLTab.Text = ResourceStrings.GetString("SQLSETTINGS_TAB_TEXT");
                this.PluginTab.Text = ResourceStrings.GetString("EXCHANGESERVER_TAB_TEXT");

                //
                // General
                //
                this.objGeneralOptions = new DalnoVan.Options.GeneralOptions();
                this.objGeneralOptions.Visible = true;
                this.GeneralTab.Controls.Add(this.objGeneralOptions);
                this.objGeneralOptions.Dock = DockStyle.Fill;
                this.objGeneralOptions.OptionsChanged += new OptionsChangedEventHandler(EnvironmentOptionsChanged);
                
                //
                // Versioning
                //
                this.objVersioningOptions = new VersioningOptions();
                this.objVersioningOptions.Visible = true;
                this.BackupAndRestoreTab.Controls.Add(this.objVersioningOptions);
                this.objVersioningOptions.Dock = DockStyle.Fill;
                this.objVersioningOptions.OptionsChanged += new OptionsChangedEventHandler(EnvironmentOptionsChanged);

                //
                // Advanced
                //
                this.objAdvancedBAServiceOptions = new DalnoVan.Options.AdvancedBAServiceOptions();
                this.objAdvancedBAServiceOptions.Visible = true;
                this.AdvancedTab.Controls.Add(this.objAdvancedBAServiceOptions);
                this.objAdvancedBAServiceOptions.Dock = DockStyle.Fill;
                this.objAdvancedBAServiceOptions.OptionsChanged += new OptionsChangedEventHandler(EnvironmentOptionsChanged);

                //
                // Exchange and SQL
                //
                CreatePluginControls();

                //
                // VSS and MAPI
                //
                this.VSSTab = new YaTabPage();
                this.VSSTab.BackColor = Color.White;
                this.VSSTab.Dock = DockStyle.Fill;
                this.VSSTab.ImageIndex = -1;
                this.VSSTab.Name = "VSSTab";
                this.VSSTab.Text = ResourceStrings.GetString("VSS_TAB_TEXT");
                this.MAPITab = new YaTabPage();
                this.MAPITab.BackColor = Color.White;
                this.MAPITab.Dock = DockStyle.Fill;
                this.MAPITab.ImageIndex = -1;
                this.MAPITab.Name = "MAPITab";
                this.MAPITab.Text = ResourceStrings.GetString("MAPI_TAB_TEXT");
                this.OptionsTabControl.Controls.Add(this.VSSTab);
                this.OptionsTabControl.Controls.Add(this.MAPITab);
                // Must run after both tabs exist, because SetPage fills the tabs passed to it.
                CreateVSSAndMAPIPages();

                //
                // Init Panels
                //
                InitPanelsDependOnUserProfile();

                updateGUI = new MethodInvoker(InitPanelsDependOnUserProfile);
                // The handler is removed in Dispose, which stops the singleton account manager
                // from keeping this view alive.
                Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AccountInfoManager.AccountChanged += new AccountChangedHandler(AccountInfoChanged);
            }
			catch(Exception e)
			{
                DalnoVan.Diagnostics.Interfaces.Logging.Instance.LogError(e);
			}
		}

        private void CreatePluginControls()
        {
            this.objSQLServerSettings = new SQLServerSettings() { Visible = true, Dock = DockStyle.Fill };
            this.objSQLServerSettings.OptionsChanged += new OptionsChangedEventHandler(EnvironmentOptionsChanged);

            this.objExchangeSettings = new ExchangeSettings() { Visible = true, Dock = DockStyle.Fill };
            this.objExchangeSettings.OptionsChanged += new OptionsChangedEventHandler(EnvironmentOptionsChanged);
        }

        /// <summary>
        /// Puts new VSS and MAPI pages, which read the settings as they are built, on their tabs.
        /// </summary>
        private void CreateVSSAndMAPIPages()
        {
            SetPage(this.VSSTab, new VSSSettings());
            SetPage(this.MAPITab, new MAPISettings());
        }

        /// <summary>
        /// Disposes only the first existing child of the tab. Disposing a WinForms control also
        /// removes it from its parent. This lets UndoChanges call CreateVSSAndMAPIPages again
        /// without stacking old pages under new ones.
        /// </summary>
        private void SetPage(YaTabPage tab, BaseOptionsForm page)
        {
            if (tab.Controls.Count > 0)
            {
                tab.Controls[0].Dispose();
            }
            page.Dock = DockStyle.Fill;
            page.OptionsChanged += new OptionsChangedEventHandler(EnvironmentOptionsChanged);
            tab.Controls.Add(page);
        }

        /// <summary>
        /// REGULAR removes the Exchange and SQL tabs, and ADVANCED adds them back if missing. Any
        /// other profile leaves the tabs as they are. Because tabs removed earlier are re-added
        /// with Controls.Add, they go to the end of the collection, after VSS and MAPI.
        /// </summary>
        void InitPanelsDependOnUserProfile()
        {
            try
            {
                switch (RemoteServiceSettings.Settings.UserProfile)
                {
                    case WebService.BAService.UserProfileTypes.REGULAR:
                        this.OptionsTabControl.Controls.Remove(PluginTab);
                        this.OptionsTabControl.Controls.Remove(SQLTab);
                        break;
                    case WebService.BAService.UserProfileTypes.ADVANCED:
                        if (!this.OptionsTabControl.Contains(this.PluginTab))
                        {
                            this.OptionsTabControl.Controls.Add(PluginTab);
                        }
                        if (!this.OptionsTabControl.Contains(this.SQLTab))
                        {
                            this.OptionsTabControl.Controls.Add(SQLTab);
                        }
                        // Clear removes the page without disposing it, so the same cached instance
                        // can be re-added on every profile refresh.
                        this.SQLTab.Controls.Clear();
                        this.SQLTab.Controls.Add(this.objSQLServerSettings);
                        this.PluginTab.Controls.Clear();
                        this.PluginTab.Controls.Add(this.objExchangeSettings);
                        break;
                    default:
                        break;
                }

            }
            catch (Exception e)
            {
                DalnoVan.Diagnostics.Interfaces.Logging.Instance.LogError(e);
            }

        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
                // Removing a new delegate works because delegates compare equal by target and
                // method.
                Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AccountInfoManager.AccountChanged -= new AccountChangedHandler(AccountInfoChanged);
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.MainPanel = new System.Windows.Forms.Panel();
            this.panelLightBlue = new DalnoVan.Common.Controls.BAPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCancelButton = new System.Windows.Forms.Button();
            this.btnApplyButton = new System.Windows.Forms.Button();
            this.OptionsTabControl = new DalnoVan.XPTaskBar.XPTab.YaTabControl();
            this.GeneralTab = new DalnoVan.XPTaskBar.XPTab.YaTabPage();
            this.BackupAndRestoreTab = new DalnoVan.XPTaskBar.XPTab.YaTabPage();
            this.AdvancedTab = new DalnoVan.XPTaskBar.XPTab.YaTabPage();
            this.PluginTab = new DalnoVan.XPTaskBar.XPTab.YaTabPage();
            this.SQLTab = new DalnoVan.XPTaskBar.XPTab.YaTabPage();
            this.tabXLDrawer = new DalnoVan.XPTaskBar.XPTab.XlTabDrawer();
            this.panelBorder = new System.Windows.Forms.Panel();
            this.MainPanel.SuspendLayout();
            this.panelLightBlue.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.OptionsTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(211)))), ((int)(((byte)(233)))));
            this.MainPanel.Controls.Add(this.panelLightBlue);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(776, 589);
            this.MainPanel.TabIndex = 0;
            // 
            // panelLightBlue
            // 
            this.panelLightBlue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.panelLightBlue.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(211)))), ((int)(((byte)(233)))));
            this.panelLightBlue.Controls.Add(this.flowLayoutPanel1);
            this.panelLightBlue.Controls.Add(this.OptionsTabControl);
            this.panelLightBlue.Controls.Add(this.panelBorder);
            this.panelLightBlue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelLightBlue.Location = new System.Drawing.Point(0, 0);
            this.panelLightBlue.Name = "panelLightBlue";
            this.panelLightBlue.Size = new System.Drawing.Size(776, 589);
            this.panelLightBlue.TabIndex = 2;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this.btnCancelButton);
            this.flowLayoutPanel1.Controls.Add(this.btnApplyButton);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(15, 551);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(745, 31);
            this.flowLayoutPanel1.TabIndex = 4;
            // 
            // btnCancelButton
            // 
            this.btnCancelButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnCancelButton.AutoSize = true;
            this.btnCancelButton.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancelButton.Location = new System.Drawing.Point(638, 3);
            this.btnCancelButton.Name = "btnCancelButton";
            this.btnCancelButton.Size = new System.Drawing.Size(104, 23);
            this.btnCancelButton.TabIndex = 1;
            this.btnCancelButton.Text = "undo";
            this.btnCancelButton.UseVisualStyleBackColor = false;
            this.btnCancelButton.Click += new System.EventHandler(this.btnCancelButton_Click);
            // 
            // btnApplyButton
            // 
            this.btnApplyButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnApplyButton.AutoSize = true;
            this.btnApplyButton.BackColor = System.Drawing.SystemColors.Control;
            this.btnApplyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnApplyButton.Location = new System.Drawing.Point(528, 3);
            this.btnApplyButton.Name = "btnApplyButton";
            this.btnApplyButton.Size = new System.Drawing.Size(104, 23);
            this.btnApplyButton.TabIndex = 2;
            this.btnApplyButton.Text = "Apply";
            this.btnApplyButton.UseVisualStyleBackColor = false;
            this.btnApplyButton.Click += new System.EventHandler(this.btnApplyButton_Click);
            // 
            // OptionsTabControl
            // 
            this.OptionsTabControl.ActiveColor = System.Drawing.Color.White;
            this.OptionsTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.OptionsTabControl.BackColor = System.Drawing.SystemColors.Control;
            this.OptionsTabControl.BorderColor = System.Drawing.Color.SteelBlue;
            this.OptionsTabControl.Controls.Add(this.GeneralTab);
            this.OptionsTabControl.Controls.Add(this.BackupAndRestoreTab);
            this.OptionsTabControl.Controls.Add(this.AdvancedTab);
            this.OptionsTabControl.Controls.Add(this.PluginTab);
            this.OptionsTabControl.Controls.Add(this.SQLTab);
            this.OptionsTabControl.ImageIndex = -1;
            this.OptionsTabControl.Images = null;
            this.OptionsTabControl.InactiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.OptionsTabControl.Location = new System.Drawing.Point(16, 16);
            this.OptionsTabControl.Name = "OptionsTabControl";
            this.OptionsTabControl.ScrollButtonStyle = DalnoVan.XPTaskBar.XPTab.YaScrollButtonStyle.Narrow;
            this.OptionsTabControl.SelectedIndex = 0;
            this.OptionsTabControl.SelectedTab = this.GeneralTab;
            this.OptionsTabControl.Size = new System.Drawing.Size(743, 529);
            this.OptionsTabControl.TabDock = System.Windows.Forms.DockStyle.Top;
            this.OptionsTabControl.TabDrawer = this.tabXLDrawer;
            this.OptionsTabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OptionsTabControl.TabIndex = 1;
            // 
            // GeneralTab
            // 
            this.GeneralTab.BackColor = System.Drawing.Color.White;
            this.GeneralTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GeneralTab.ImageIndex = -1;
            this.GeneralTab.Location = new System.Drawing.Point(4, 30);
            this.GeneralTab.Name = "GeneralTab";
            this.GeneralTab.Size = new System.Drawing.Size(735, 495);
            this.GeneralTab.TabIndex = 0;
            this.GeneralTab.Text = "General";
            // 
            // BackupAndRestoreTab
            // 
            this.BackupAndRestoreTab.BackColor = System.Drawing.Color.White;
            this.BackupAndRestoreTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BackupAndRestoreTab.ImageIndex = -1;
            this.BackupAndRestoreTab.Location = new System.Drawing.Point(4, 30);
            this.BackupAndRestoreTab.Name = "BackupAndRestoreTab";
            this.BackupAndRestoreTab.Size = new System.Drawing.Size(735, 491);
            this.BackupAndRestoreTab.TabIndex = 1;
            this.BackupAndRestoreTab.Text = "Backup & Restore";
            this.BackupAndRestoreTab.Visible = false;
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.BackColor = System.Drawing.Color.White;
            this.AdvancedTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AdvancedTab.ImageIndex = -1;
            this.AdvancedTab.Location = new System.Drawing.Point(4, 30);
            this.AdvancedTab.Name = "AdvancedTab";
            this.AdvancedTab.Size = new System.Drawing.Size(735, 491);
            this.AdvancedTab.TabIndex = 2;
            this.AdvancedTab.Text = "Advanced";
            this.AdvancedTab.Visible = false;
            // 
            // PluginTab
            // 
            this.PluginTab.BackColor = System.Drawing.Color.White;
            this.PluginTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PluginTab.ImageIndex = -1;
            this.PluginTab.Location = new System.Drawing.Point(4, 30);
            this.PluginTab.Name = "PluginTab";
            this.PluginTab.Size = new System.Drawing.Size(735, 491);
            this.PluginTab.TabIndex = 3;
            this.PluginTab.Text = "Exchange Server";
            // 
            // SQLTab
            // 
            this.SQLTab.BackColor = System.Drawing.Color.White;
            this.SQLTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SQLTab.ImageIndex = -1;
            this.SQLTab.Location = new System.Drawing.Point(4, 30);
            this.SQLTab.Name = "SQLTab";
            this.SQLTab.Size = new System.Drawing.Size(735, 491);
            this.SQLTab.TabIndex = 4;
            this.SQLTab.Text = "SQL Server";
            // 
            // panelBorder
            // 
            this.panelBorder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelBorder.BackColor = System.Drawing.Color.SteelBlue;
            this.panelBorder.Location = new System.Drawing.Point(15, 42);
            this.panelBorder.Name = "panelBorder";
            this.panelBorder.Size = new System.Drawing.Size(745, 504);
            this.panelBorder.TabIndex = 3;
            // 
            // OptionsTabView
            // 
            this.Controls.Add(this.MainPanel);
            this.Name = "OptionsTabView";
            this.Size = new System.Drawing.Size(776, 589);
            this.MainPanel.ResumeLayout(false);
            this.panelLightBlue.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.OptionsTabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
		#endregion

        #region IView Members
        /// <summary>
        /// The view never blocks activation.
        /// </summary>
        bool IView.CanActivate(bool onActivation)
        {
            return true;
        }

		void IView.BeforeActivate()
		{
		}
		
		void IView.Activated()
		{
			// Entering the view starts it clean: Apply and Undo are disabled and OptionsDirty is
			// cleared.
			this.OnOptionsRefreshed();
		}

		bool IView.CanDeactivate(bool onDeactivation)
		{
			// Leaving is refused while any change is unapplied. The user must Apply or Undo first.
			return !DalnoVan.Forms.Controller.TasksController.OptionsDirty;
		}
		
		void IView.Deactivated()
		{
			this.OnOptionsRefreshed();
		}
        #endregion

        #region  IOptionView Members

        /// <summary>
        /// The steps run in a fixed order. The language change goes first, then the remote and
        /// client saves, startup registration, the restart prompt, and finally the MAPI temp path.
        /// An exception in the language or save steps is logged or reported, and the remaining
        /// steps still run.
        /// </summary>
        public void ApplyChanges()
		{
			ServiceSettings settings = RemoteServiceSettings.Settings;

			// The temp directory is created before anything else so it exists even if the later
			// steps fail.
			if(!Directory.Exists(settings.TempDirectory))
			{
                Directory.CreateDirectory(settings.TempDirectory);
			}

			//
			// Update application locale settings, if any
			//
            if (Singleton<ClientSettingsEngine>.Instance.Settings.LanguageChanged)
			{
				try
				{
					// A failure here is logged and does not stop the remaining steps.
					// LanguageChanged stays set, so it still counts toward the restart check.
					CommunicationService.Service.ChangeDefaultLaungage(Utils.Languages.GetClientLanguageType(settings.Language));
				}
				catch (Exception e)
				{
                    DalnoVan.Diagnostics.Interfaces.Logging.Instance.LogError("Error during aplying language settings", e);
				}
			}
            
			//
			// Update remote settings, if any
			//
			try
			{
                // Remote settings are pushed before local client settings are saved; a failure in
                // either is reported and does not stop the startup and restart steps. The dirty
                // state is cleared only once both are saved, so a failed save can be applied again.
                RemoteServiceSettings.Update();
                Singleton<ClientSettingsEngine>.Instance.Save();
                this.OnOptionsRefreshed();
			}
			catch(Exception e)
			{
				Diagnostics.Interfaces.DiagnosticsService.Instance.ReportDiaganostigInformation(Diagnostics.Interfaces.DiagnosticLevel.Error, new object[0], e); 
			}

			//
			// Update startup options, if any
			//
            if (Singleton<ClientSettingsEngine>.Instance.Settings.LaunchOnStartup)
			{
				Utils.System.Win32.AddApplicationToStartUp(System.Windows.Forms.Application.ExecutablePath, false /* not for all users */ );
			}
			else
			{
				Utils.System.Win32.RemoveApplicationPathFromStartUp(System.Windows.Forms.Application.ExecutablePath, false /* not for all users */ );
			}

			//
			// Ask user for restart if necessary
			//
            if (NeedToRestart(settings))
			{
				if(Utils.System.MessageDialogs.QueryMessage(ResourceStrings.GetString("SETTINGS_CHANGED"), true))
				{
					//
					// restart client application and service
					//
					try
					{
                        BAServiceManager.Instance.Restart();
                        DalnoVan.Facade.BAApplication.Exit(true);
						System.Windows.Forms.Application.Restart();

					}
				    catch(Exception e)
					{
						Known.Objects.Framework.Singleton<Remoting.Client.Factory.FactoryManager>.Instance.RemoteObjectsFactory.Logging.LogError("Error occured during save of options.", e);
					}

				}

				// Runs whether or not the user accepted. Declining therefore drops the
				// pending-restart flags, so the prompt does not return until another
				// restart-relevant change is made.
				ResetChanges(settings);						
			}
			
			// The MAPI backend receives the temp directory last, after any restart prompt has been
			// handled.
			DalnoVan.Common.PluginConstants.MapiBackend.AppTempDirectory = settings.TempDirectory;
		}

        /// <summary>
        /// Clears the six flags that NeedToRestart reads. A flag added to one method must be added
        /// to the other, or the prompt repeats forever or never appears.
        /// </summary>
        private static void ResetChanges(ServiceSettings serviceSettings)
		{
			//
			// Reset settings changed flags
			//
            Singleton<ClientSettingsEngine>.Instance.Settings.LanguageChanged = false;
            serviceSettings.TempDirectoryChanged = false;
            serviceSettings.SQLSettingsChanged = false;
            serviceSettings.ExchangeSettingsChanged = false;
			serviceSettings.DiagnosticsChanged = false;
			serviceSettings.MAPISettingsChanged = false;
		}
        /// <summary>
        /// Any one flag is enough. For example, DiagnosticsChanged true with the other five false
        /// still returns true and triggers the prompt.
        /// </summary>
        private static bool NeedToRestart(ServiceSettings serviceSettings)
		{
            return (Singleton<ClientSettingsEngine>.Instance.Settings.LanguageChanged || 
				serviceSettings.TempDirectoryChanged || serviceSettings.SQLSettingsChanged ||
				serviceSettings.ExchangeSettingsChanged || serviceSettings.DiagnosticsChanged || serviceSettings.MAPISettingsChanged);
		}


        /// <summary>
        /// Remote settings are reloaded, then client settings are reset to a default instance and
        /// reloaded. Each long-lived page then re-reads them through ApplyApplicationSettings. The
        /// VSS and MAPI pages are replaced rather than refreshed. The view finishes clean with both
        /// buttons disabled.
        /// </summary>
        public void UndoChanges()
		{
			RemoteServiceSettings.Load();
			Singleton<ClientSettingsEngine>.Instance.CreateDefaultInstance();
            Singleton<ClientSettingsEngine>.Instance.Load();

			this.objGeneralOptions.ApplyApplicationSettings();
			this.objVersioningOptions.ApplyApplicationSettings();
			this.objAdvancedBAServiceOptions.ApplyApplicationSettings();

			// These pages are created in the constructor, but a constructor failure caught there
			// could leave them null.
			if (this.objExchangeSettings != null)
			this.objExchangeSettings.ApplyApplicationSettings();
            
			if (this.objSQLServerSettings != null)
			this.objSQLServerSettings.ApplyApplicationSettings();

			CreateVSSAndMAPIPages();

			DalnoVan.Forms.Controller.GoTo("options");
			this.OnOptionsRefreshed();
		}
#endregion

		#region Event handlers
		private void btnApplyButton_Click(object sender, EventArgs e)
		{
			this.ApplyChanges();
		}

        private void btnCancelButton_Click(object sender, EventArgs e)
		{
			this.UndoChanges();
		}
	    /// <summary>
	    /// The single sink for OptionsChanged from every hosted page, including VSS and MAPI pages
	    /// recreated by SetPage.
	    /// </summary>
	    private void EnvironmentOptionsChanged(object sender, EventArgs args)
        {
            this.OnOptionsChanged();
        }
		#endregion

		#region Audit routines

		/// <summary>
		/// The base notification runs before the view marks itself dirty.
		/// </summary>
		protected override void OnOptionsChanged()
		{
			base.OnOptionsChanged();
			UpdateOptionsStatus(true);
		}

		protected void OnOptionsRefreshed()
		{
			UpdateOptionsStatus(false);
		}

		/// <summary>
		/// OptionsDirty is global controller state that CanDeactivate reads. Both buttons are
		/// enabled only while there are changes to apply or undo.
		/// </summary>
		protected void UpdateOptionsStatus(bool changed)
		{
			DalnoVan.Forms.Controller.TasksController.OptionsDirty = changed;
			btnApplyButton.Enabled = changed;
			btnCancelButton.Enabled = changed;
		}

        /// <summary>
        /// Returns false when either the incoming info or the current account is null. Otherwise it
        /// returns true if any of the four fields differ. For example, an equal AccountType with
        /// Active true versus false gives true.
        /// </summary>
        private bool ShouldBeSettingsReloaded(IAccountInfo accountInfo)
        {
            if (accountInfo == null || Singleton<AccountEngine>.Instance.Account == null)
            {
                return false;
            }

            bool result = !(Singleton<AccountEngine>.Instance.Account.AccountType == accountInfo.AccountType);
            result = result || !(Singleton<AccountEngine>.Instance.Account.Active == accountInfo.Active);
            result = result || !(Singleton<AccountEngine>.Instance.Account.Status == accountInfo.Status);
            result = result || !(Singleton<AccountEngine>.Instance.Account.UserProfile == accountInfo.UserProfile);

            return result;

        }
        /// <summary>
        /// The settings reload runs on the thread that raised the event. Invoke then runs the tab
        /// layout synchronously on the tab control's thread. The layout runs even when no reload
        /// was needed.
        /// </summary>
        private void AccountInfoChanged(IAccountInfo accountInfo)
        {
            if (this.ShouldBeSettingsReloaded(accountInfo))
            {
                RemoteServiceSettings.Load();
            }
            this.OptionsTabControl.Invoke(this.updateGUI);
        }
        #endregion
	}
}
