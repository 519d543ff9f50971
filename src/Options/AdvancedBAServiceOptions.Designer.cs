using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.Remoting;
using DalnoVan.Facade;
using DalnoVan.Entities;
using DalnoVan.Utils.System;
using DalnoVan.Diagnostics;
using DalnoVan.Utils.Logging;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Options
{
	/// <summary>
	/// Summary description for AdvancedBAServiceOptions.
	/// </summary>
	public class AdvancedBAServiceOptions : BaseOptionsForm
	{
		#region Panels

		private System.Windows.Forms.Panel MainPanel;
		private System.Windows.Forms.Panel pnlAdvanceSettings;
		private NumericUpDown BandwidthUsage;
		private Label lblBandwidthUsage;
		private Panel pnlSplitter2;
		private Label lblConnectionText;
		private Panel pnlSplitter1;
		private Label lblWindowsService;
		private Panel pnlSplitter;
		private Label lblGeneral;
		private System.Windows.Forms.CheckBox Diagnostics;
		private System.Windows.Forms.CheckBox LogReports;
		private System.Windows.Forms.Button BrowseButton;
		private System.Windows.Forms.TextBox TempDirectory;
		private System.Windows.Forms.Label lblTempFolder;
		private System.Windows.Forms.Label lblCurrentStatus;
		private System.Windows.Forms.Label StatusLabel;
		private System.Windows.Forms.Button StartServiceButton;
		private System.Windows.Forms.CheckBox UsePrivileges;
		private CheckBox chkUseBandwidthOnlyInWorkingHours;

		enum TempFolderRestriction
		{
			None = 0,
			SameFolder = 1,
			Desktop = 2,
			Root = 3,
		}

		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AdvancedBAServiceOptions()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			Localize();
			ApplyApplicationSettings();
			SubscribeEvents();
            ScaleControls();

		    Diagnostics.Checked = RemoteServiceSettings.Settings.Diagnostics;
		}

		private void SubscribeEvents()
		{
            UsePrivileges.CheckedChanged += new System.EventHandler(this.UsePrivileges_CheckedChanged);
            BandwidthUsage.ValueChanged += new System.EventHandler(this.BandwidthUsage_ValueChanged);
            Diagnostics.CheckedChanged += new System.EventHandler(this.Diagnostics_CheckedChanged);
            LogReports.CheckedChanged += new System.EventHandler(this.LogReports_CheckedChanged);
            TempDirectory.TextChanged += new EventHandler(TempDirectory_TextChanged);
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

		public void ApplyApplicationSettings()
		{
			UsePrivileges.Checked	= RemoteServiceSettings.Settings.UsePrivileges;
			LogReports.Checked 		= RemoteServiceSettings.Settings.LogReports;
			Diagnostics.Checked = RemoteServiceSettings.Settings.Diagnostics;
			TempDirectory.Text 		= RemoteServiceSettings.Settings.TempDirectory;
			BandwidthUsage.Value    = RemoteServiceSettings.Settings.BandwidthUsage;
            chkUseBandwidthOnlyInWorkingHours.Checked = RemoteServiceSettings.Settings.LimitBandwidthUsageDuringOfficeHoursOnly;

			UpdateServiceStatus();
		}

		protected void Localize()
		{
			lblCurrentStatus.Text	= ResourceStrings.GetString( "LBLCURRENTSTATUS" );
			StartServiceButton.Text = ResourceStrings.GetString( "STARTSERVICEBUTTON" );
			lblTempFolder.Text		= ResourceStrings.GetString( "LBLTEMPFOLDER" );
			BrowseButton.Text		= ResourceStrings.GetString( "BROWSEBUTTON" );
			LogReports.Text			= ResourceStrings.GetString( "LBLLOGREPORTS" );
			UsePrivileges.Text		= ResourceStrings.GetString( "LBLUSEPRIVILEGES" );
			Diagnostics.Text		= ResourceStrings.GetString( "LBLDIAGNOSTICS" );
			lblBandwidthUsage.Text	= ResourceStrings.GetString( "LBLBANDWIDTHUSAGE" );

            lblGeneral.Text = ResourceStrings.GetString("ADVANCED_TEXT");
            lblWindowsService.Text = ResourceStrings.GetString("WINDOWS_SERVICE_TEXT");
            lblConnectionText.Text = ResourceStrings.GetString("CONNECTION_TEXT");
		    chkUseBandwidthOnlyInWorkingHours.Text =
		       string.Format(ResourceStrings.GetString("BANDWIDTH_LIMITATION_WORKING_HOURS"),
                RemoteServiceSettings.Settings.BandwidthUsageLimitationOfficeStartHour,RemoteServiceSettings.Settings.BandwidthUsageLimitationOfficeEndHour);
		}


		#region Designer generated

		private void InitializeComponent()
		{
			this.MainPanel = new System.Windows.Forms.Panel();
            pnlAdvanceSettings = new System.Windows.Forms.Panel();
            this.chkUseBandwidthOnlyInWorkingHours = new System.Windows.Forms.CheckBox();
            this.UsePrivileges = new System.Windows.Forms.CheckBox();
            this.BandwidthUsage = new System.Windows.Forms.NumericUpDown();
            this.lblBandwidthUsage = new System.Windows.Forms.Label();
            this.pnlSplitter2 = new System.Windows.Forms.Panel();
            this.lblConnectionText = new System.Windows.Forms.Label();
            this.pnlSplitter1 = new System.Windows.Forms.Panel();
            this.lblWindowsService = new System.Windows.Forms.Label();
            this.pnlSplitter = new System.Windows.Forms.Panel();
            this.lblGeneral = new System.Windows.Forms.Label();
            this.Diagnostics = new System.Windows.Forms.CheckBox();
            this.LogReports = new System.Windows.Forms.CheckBox();
            this.BrowseButton = new System.Windows.Forms.Button();
            this.TempDirectory = new System.Windows.Forms.TextBox();
            this.lblTempFolder = new System.Windows.Forms.Label();
            this.lblCurrentStatus = new System.Windows.Forms.Label();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.StartServiceButton = new System.Windows.Forms.Button();
            this.MainPanel.SuspendLayout();
            this.pnlAdvanceSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BandwidthUsage)).BeginInit();
            this.SuspendLayout();
			// 
			// MainPanel
			// 
			this.MainPanel.AutoScroll = true;
			this.MainPanel.BackColor = System.Drawing.Color.White;
            this.MainPanel.Controls.Add(this.pnlAdvanceSettings);
			this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainPanel.Location = new System.Drawing.Point(0, 0);
			this.MainPanel.Name = "MainPanel";
			this.MainPanel.Size = new System.Drawing.Size(528, 357);
			this.MainPanel.TabIndex = 4;
            // 
            // pnlAdvanceSettings
            // 
            pnlAdvanceSettings.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            pnlAdvanceSettings.BackColor = System.Drawing.Color.Transparent;
            pnlAdvanceSettings.Controls.Add(this.chkUseBandwidthOnlyInWorkingHours);
            pnlAdvanceSettings.Controls.Add(this.UsePrivileges);
            pnlAdvanceSettings.Controls.Add(this.BandwidthUsage);
            pnlAdvanceSettings.Controls.Add(this.lblBandwidthUsage);
            pnlAdvanceSettings.Controls.Add(this.pnlSplitter2);
            pnlAdvanceSettings.Controls.Add(this.lblConnectionText);
            pnlAdvanceSettings.Controls.Add(this.pnlSplitter1);
            pnlAdvanceSettings.Controls.Add(this.lblWindowsService);
            pnlAdvanceSettings.Controls.Add(this.pnlSplitter);
            pnlAdvanceSettings.Controls.Add(this.lblGeneral);
            pnlAdvanceSettings.Controls.Add(this.Diagnostics);
            pnlAdvanceSettings.Controls.Add(this.LogReports);
            pnlAdvanceSettings.Controls.Add(this.BrowseButton);
            pnlAdvanceSettings.Controls.Add(this.TempDirectory);
            pnlAdvanceSettings.Controls.Add(this.lblTempFolder);
            pnlAdvanceSettings.Controls.Add(this.lblCurrentStatus);
            pnlAdvanceSettings.Controls.Add(this.StatusLabel);
            pnlAdvanceSettings.Controls.Add(this.StartServiceButton);
            pnlAdvanceSettings.Location = new System.Drawing.Point(0, 0);
            pnlAdvanceSettings.Name = "pnlAdvanceSettings";
            pnlAdvanceSettings.Size = new System.Drawing.Size(520, 328);
            pnlAdvanceSettings.TabIndex = 51;
            // 
            // chkUseBandwidthOnlyInWorkingHours
            // 
            this.chkUseBandwidthOnlyInWorkingHours.AutoSize = true;
            this.chkUseBandwidthOnlyInWorkingHours.Location = new System.Drawing.Point(24, 239);
            this.chkUseBandwidthOnlyInWorkingHours.Name = "chkUseBandwidthOnlyInWorkingHours";
            this.chkUseBandwidthOnlyInWorkingHours.Size = new System.Drawing.Size(199, 17);
            this.chkUseBandwidthOnlyInWorkingHours.TabIndex = 72;
            this.chkUseBandwidthOnlyInWorkingHours.Text = "Use bandwidth only in working hours";
            this.chkUseBandwidthOnlyInWorkingHours.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkUseBandwidthOnlyInWorkingHours.UseVisualStyleBackColor = true;
            this.chkUseBandwidthOnlyInWorkingHours.CheckedChanged += new System.EventHandler(this.chkUseBandwidthOnlyInWorkingHours_CheckedChanged);
            // 
            // UsePrivileges
            // 
            this.UsePrivileges.Location = new System.Drawing.Point(24, 40);
            this.UsePrivileges.Name = "UsePrivileges";
            this.UsePrivileges.Size = new System.Drawing.Size(425, 16);
            this.UsePrivileges.TabIndex = 71;
            this.UsePrivileges.Text = "Use backup and restore privileges";
            // 
            // BandwidthUsage
            // 
            this.BandwidthUsage.BackColor = System.Drawing.SystemColors.Window;
            this.BandwidthUsage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.BandwidthUsage.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            131072});
            this.BandwidthUsage.Location = new System.Drawing.Point(432, 218);
            this.BandwidthUsage.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.BandwidthUsage.Name = "BandwidthUsage";
            this.BandwidthUsage.ReadOnly = true;
            this.BandwidthUsage.Size = new System.Drawing.Size(64, 20);
            this.BandwidthUsage.TabIndex = 10;
            this.BandwidthUsage.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // lblBandwidthUsage
            // 
            this.lblBandwidthUsage.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblBandwidthUsage.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblBandwidthUsage.Location = new System.Drawing.Point(16, 220);
            this.lblBandwidthUsage.Name = "lblBandwidthUsage";
            this.lblBandwidthUsage.Size = new System.Drawing.Size(400, 16);
            this.lblBandwidthUsage.TabIndex = 70;
            this.lblBandwidthUsage.Text = "Bandwidth usage";
            // 
            // pnlSplitter2
            // 
            this.pnlSplitter2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSplitter2.BackColor = System.Drawing.Color.Black;
            this.pnlSplitter2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.pnlSplitter2.Location = new System.Drawing.Point(8, 204);
            this.pnlSplitter2.Name = "pnlSplitter2";
            this.pnlSplitter2.Size = new System.Drawing.Size(506, 1);
            this.pnlSplitter2.TabIndex = 67;
            // 
            // lblConnectionText
            // 
            this.lblConnectionText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblConnectionText.Location = new System.Drawing.Point(8, 188);
            this.lblConnectionText.Name = "lblConnectionText";
            this.lblConnectionText.Size = new System.Drawing.Size(272, 16);
            this.lblConnectionText.TabIndex = 66;
            this.lblConnectionText.Text = "Connection";
            // 
            // pnlSplitter1
            // 
            this.pnlSplitter1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSplitter1.BackColor = System.Drawing.Color.Black;
            this.pnlSplitter1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.pnlSplitter1.Location = new System.Drawing.Point(8, 160);
            this.pnlSplitter1.Name = "pnlSplitter1";
            this.pnlSplitter1.Size = new System.Drawing.Size(506, 1);
            this.pnlSplitter1.TabIndex = 65;
            this.pnlSplitter1.Visible = false;
            // 
            // lblWindowsService
            // 
            this.lblWindowsService.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblWindowsService.Location = new System.Drawing.Point(8, 144);
            this.lblWindowsService.Name = "lblWindowsService";
            this.lblWindowsService.Size = new System.Drawing.Size(272, 16);
            this.lblWindowsService.TabIndex = 64;
            this.lblWindowsService.Text = "Windows Service";
            this.lblWindowsService.Visible = false;
            // 
            // pnlSplitter
            // 
            this.pnlSplitter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSplitter.BackColor = System.Drawing.Color.Black;
            this.pnlSplitter.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.pnlSplitter.Location = new System.Drawing.Point(8, 24);
            this.pnlSplitter.Name = "pnlSplitter";
            this.pnlSplitter.Size = new System.Drawing.Size(506, 1);
            this.pnlSplitter.TabIndex = 63;
            // 
            // lblGeneral
            // 
            this.lblGeneral.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblGeneral.Location = new System.Drawing.Point(8, 8);
            this.lblGeneral.Name = "lblGeneral";
            this.lblGeneral.Size = new System.Drawing.Size(176, 16);
            this.lblGeneral.TabIndex = 62;
            this.lblGeneral.Text = "General";
            // 
            // Diagnostics
            // 
            this.Diagnostics.Location = new System.Drawing.Point(24, 87);
            this.Diagnostics.Name = "Diagnostics";
            this.Diagnostics.Size = new System.Drawing.Size(425, 16);
            this.Diagnostics.TabIndex = 2;
            this.Diagnostics.Text = "Diagnostics";
            // 
            // LogReports
            // 
            this.LogReports.Location = new System.Drawing.Point(24, 62);
            this.LogReports.Name = "LogReports";
            this.LogReports.Size = new System.Drawing.Size(425, 16);
            this.LogReports.TabIndex = 1;
            this.LogReports.Text = "Log to windows evnent viewer";
            // 
            // BrowseButton
            // 
            this.BrowseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.BrowseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.BrowseButton.Location = new System.Drawing.Point(392, 111);
            this.BrowseButton.Name = "BrowseButton";
            this.BrowseButton.Size = new System.Drawing.Size(104, 23);
            this.BrowseButton.TabIndex = 7;
            this.BrowseButton.Text = "Browse...";
            this.BrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // TempDirectory
            // 
            this.TempDirectory.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TempDirectory.Location = new System.Drawing.Point(144, 112);
            this.TempDirectory.Name = "TempDirectory";
            this.TempDirectory.ReadOnly = true;
            this.TempDirectory.Size = new System.Drawing.Size(240, 20);
            this.TempDirectory.TabIndex = 6;
            // 
            // lblTempFolder
            // 
            this.lblTempFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTempFolder.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblTempFolder.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTempFolder.Location = new System.Drawing.Point(16, 112);
            this.lblTempFolder.Name = "lblTempFolder";
            this.lblTempFolder.Size = new System.Drawing.Size(128, 16);
            this.lblTempFolder.TabIndex = 5;
            this.lblTempFolder.Text = "Temporary folder";
            this.lblTempFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCurrentStatus
            // 
            this.lblCurrentStatus.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblCurrentStatus.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblCurrentStatus.Location = new System.Drawing.Point(16, 176);
            this.lblCurrentStatus.Name = "lblCurrentStatus";
            this.lblCurrentStatus.Size = new System.Drawing.Size(152, 16);
            this.lblCurrentStatus.TabIndex = 56;
            this.lblCurrentStatus.Text = "Current service status:";
            this.lblCurrentStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCurrentStatus.Visible = false;
            // 
            // StatusLabel
            // 
            this.StatusLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.StatusLabel.Location = new System.Drawing.Point(192, 176);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(80, 16);
            this.StatusLabel.TabIndex = 55;
            this.StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.StatusLabel.Visible = false;
            // 
            // StartServiceButton
            // 
            this.StartServiceButton.CausesValidation = false;
            this.StartServiceButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.StartServiceButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.StartServiceButton.Location = new System.Drawing.Point(392, 173);
            this.StartServiceButton.Name = "StartServiceButton";
            this.StartServiceButton.Size = new System.Drawing.Size(104, 23);
            this.StartServiceButton.TabIndex = 8;
            this.StartServiceButton.Text = "Start Service";
            this.StartServiceButton.Visible = false;
            this.StartServiceButton.Click += new System.EventHandler(this.StartButton_Click);
			// 
			// AdvancedBAServiceOptions
			//             
			this.AutoScroll = true;
			this.Controls.Add( this.MainPanel );
			this.Name = "AdvancedBAServiceOptions";
			this.Size = new System.Drawing.Size(528, 357);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.AdvancedBAServiceOptions_Layout);
            this.MainPanel.ResumeLayout(false);
            this.pnlAdvanceSettings.ResumeLayout(false);
            this.pnlAdvanceSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BandwidthUsage)).EndInit();
            this.ResumeLayout(false);
		}
		#endregion

		private void UpdateServiceStatus()
		{
			BAServiceManager.Instance.Refresh();
			StatusLabel.Text = BAServiceManager.Instance.ServiceStatusText();
			StartServiceButton.Enabled = BAServiceManager.Instance.ServiceStopped();
		}

		private void StartButton_Click( object sender, System.EventArgs e )
		{
			BAServiceManager.Instance.Start();
			UpdateServiceStatus();
		}

		private TempFolderRestriction IsTempFolderAllowed( string folder )
		{
			TempFolderRestriction rc = TempFolderRestriction.None;

			// Folder can be the same.

			if ( TempDirectory.Text == folder )
			{
				rc = TempFolderRestriction.SameFolder;
			}
				
			// Restrict root directories as they can contain many files on the
			// backup source root, and we have no effective maintenence for it

			if ( folder == System.IO.Directory.GetDirectoryRoot( folder ) )
			{
				rc = TempFolderRestriction.Root;
			}

			// Desktop will be treated as a backup source folder, W2K Professional
			// default desktop has 127 files in the count in my computer,
			// not good for temp folder

			string desktop = System.Environment.GetFolderPath( System.Environment.SpecialFolder.DesktopDirectory );
			if ( folder.ToUpper().IndexOf( desktop.ToUpper() ) == 0 )
			{
				rc = TempFolderRestriction.Desktop;
			}

			return rc;
		}

		private void BrowseButton_Click(object sender, System.EventArgs e)
		{

			string folder = DalnoVan.Utils.System.Win32.BrowseForFolder( ResourceStrings.GetString( "SELECT_FOLDER" ) );
			if ( !String.IsNullOrEmpty( folder ) && Directory.Exists( folder ) )
			{
				TempFolderRestriction restriction = IsTempFolderAllowed( folder );

				if ( restriction == TempFolderRestriction.None )
				{
					RemoteServiceSettings.Settings.TempDirectoryChanged = true;
					TempDirectory.Text = folder;
					OnOptionsChanged();
				}
				else
					if ( restriction == TempFolderRestriction.Root )
					{
						MessageDialogs.ShowWarningMessage( ResourceStrings.GetString( "SELECT_FOLDER_NOROOT" ) );
					}

				if ( restriction == TempFolderRestriction.Desktop )
				{
                    MessageDialogs.ShowWarningMessage(ResourceStrings.GetString("DESKTOP_CANNOT_BE_TEMP"));
				}
			}
		}

		private  void BandwidthUsage_ValueChanged(object sender, System.EventArgs e)
		{
            RemoteServiceSettings.Settings.BandwidthUsage = Convert.ToInt32(BandwidthUsage.Value);
			OnOptionsChanged();
		}

        private void chkUseBandwidthOnlyInWorkingHours_CheckedChanged(object sender, EventArgs e)
        {
            SendDataToDeskmetrics(chkUseBandwidthOnlyInWorkingHours.Checked);
            RemoteServiceSettings.Settings.LimitBandwidthUsageDuringOfficeHoursOnly = chkUseBandwidthOnlyInWorkingHours.Checked;
            OnOptionsChanged();
        }


		private void TempDirectory_TextChanged(object sender, EventArgs e)
		{
			RemoteServiceSettings.Settings.TempDirectory = TempDirectory.Text;
			OnOptionsChanged();
		}

		private void UsePrivileges_CheckedChanged(object sender, System.EventArgs e)
		{
			RemoteServiceSettings.Settings.UsePrivileges = UsePrivileges.CheckState == CheckState.Checked;
			OnOptionsChanged();
		}

		private void AdvancedBAServiceOptions_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			UpdateServiceStatus();
		}

		private void LogReports_CheckedChanged(object sender, System.EventArgs e)
		{
			RemoteServiceSettings.Settings.LogReports = LogReports.Checked;
			RemoteServiceSettings.Settings.LogReportsChanged = true;
			OnOptionsChanged();
		}

		private void Diagnostics_CheckedChanged(object sender, System.EventArgs e)
		{
			RemoteServiceSettings.Settings.Diagnostics = this.Diagnostics.Checked;
			RemoteServiceSettings.Settings.DiagnosticsChanged = true;
			OnOptionsChanged();

		}

        private void SendDataToDeskmetrics(bool activated)
        {
            var logger = new AnalyticsLogger();
            logger.Start();
            logger.TrackEvent(AnalyticsLogger.AnalyticsEvents.BandwithOption, activated ? "Actiavated" : "Deactivated");
            logger.SendDataAsync();
        }
	}
}
