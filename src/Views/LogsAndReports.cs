/*
 * Hosts two tab pages that show the MainPanel of a ReportView and of a LogView. This control
 * creates and owns both views, refreshes them before they are shown, and disposes them with
 * itself. ViewReport switches to the reports tab and has the ReportView open a given report, while
 * the activation methods accept every request and otherwise do nothing.
 */
using System.Drawing;
using System.Windows.Forms;

using DalnoVan.XPTaskBar.XPTab;
using DalnoVan.Reporter;
using DalnoVan.Resources;
using DalnoVan.Known.Objects;
using DalnoVan.Utils.System;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Known.Objects.Framework.Collection;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Views
{
	/// <summary>
	/// Tabbed view that hosts the reports and the logs.
	/// </summary>
	public class LogsAndReports : UserControl
	{
		public Panel MainPanel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		private DalnoVan.XPTaskBar.XPTab.XlTabDrawer tabXLDrawer;
		private YaTabControl tabControlReportLogs;
		private DalnoVan.XPTaskBar.XPTab.YaTabPage tabPageReport;
		private DalnoVan.XPTaskBar.XPTab.YaTabPage tabPageLogs;
		private System.Windows.Forms.Panel panelBorder;		
	
		private LogView mLogView = null;
		private ReportView mReportView = null;

		public LogsAndReports()
		{			
			InitializeComponent();

			Localize();

			if(mLogView == null)
				mLogView = new LogView();

			// update the logs before showing
			mLogView.UpdateLogs();

			// Only the view's MainPanel is moved into the tab page. The LogView form stays alive
			// as the owner of its handlers and is disposed here in Dispose.
			tabPageLogs.Controls.Add(mLogView.MainPanel);

			if(mReportView == null)
				mReportView = new ReportView();

			// reload the reports items before showing
			mReportView.UpdateReports();

			tabPageReport.Controls.Add(mReportView.MainPanel);

		}//end - LogsAndReports

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(mLogView != null)
				{
					// Disposing the LogView also removes its logging-event subscription.
					mLogView.Dispose();
					mLogView = null;
				}

				if(mReportView != null)
				{
					mReportView.Dispose();
					mReportView = null;
				}

				if(components != null)				
					components.Dispose();
			}

			base.Dispose( disposing );
		}

		private void Localize()
		{			
			// Each tab page picks its icon from this image list by index, so the list is set
			// before those indices are assigned.
			tabControlReportLogs.Images = BAResources.Instance.GetTabLogsAndReportsImages();

			tabPageReport.Text = ResourceStrings.GetString("VIEWREPORTSLABEL_TRIMMED");
			tabPageReport.ImageIndex = 1;

			tabPageLogs.Text = ResourceStrings.GetString("VIEWLOGSLABEL_TRIMMED");
			tabPageLogs.ImageIndex = 0;
						
		}		

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            MainPanel = new System.Windows.Forms.Panel();
            tabControlReportLogs = new DalnoVan.XPTaskBar.XPTab.YaTabControl();
            tabPageReport = new DalnoVan.XPTaskBar.XPTab.YaTabPage();
            tabPageLogs = new DalnoVan.XPTaskBar.XPTab.YaTabPage();
            tabXLDrawer = new DalnoVan.XPTaskBar.XPTab.XlTabDrawer();
            panelBorder = new System.Windows.Forms.Panel();
            MainPanel.SuspendLayout();
            tabControlReportLogs.SuspendLayout();
            SuspendLayout();
            // 
            // MainPanel
            // 
            MainPanel.AutoScroll = true;
            MainPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(240)))), ((int)(((byte)(249)))));
            MainPanel.Controls.Add(tabControlReportLogs);
            MainPanel.Controls.Add(panelBorder);
            MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            MainPanel.Location = new System.Drawing.Point(0, 0);
            MainPanel.Name = "MainPanel";
            MainPanel.Size = new System.Drawing.Size(645, 471);
            MainPanel.TabIndex = 1;
            // 
            // tabControlReportLogs
            // 
            tabControlReportLogs.ActiveColor = System.Drawing.Color.White;
            tabControlReportLogs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tabControlReportLogs.BackColor = System.Drawing.Color.White;
            tabControlReportLogs.BorderColor = System.Drawing.Color.SteelBlue;
            tabControlReportLogs.Controls.Add(tabPageReport);
            tabControlReportLogs.Controls.Add(tabPageLogs);
            tabControlReportLogs.ImageIndex = -1;
            tabControlReportLogs.Images = null;
            tabControlReportLogs.InactiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(240)))), ((int)(((byte)(249)))));
            tabControlReportLogs.Location = new System.Drawing.Point(1, 0);
            tabControlReportLogs.Name = "tabControlReportLogs";
            tabControlReportLogs.ScrollButtonStyle = DalnoVan.XPTaskBar.XPTab.YaScrollButtonStyle.Flat;
            tabControlReportLogs.SelectedIndex = 0;
            tabControlReportLogs.SelectedTab = tabPageReport;
            tabControlReportLogs.Size = new System.Drawing.Size(643, 470);
            tabControlReportLogs.TabDock = System.Windows.Forms.DockStyle.Top;
            tabControlReportLogs.TabDrawer = tabXLDrawer;
            tabControlReportLogs.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            tabControlReportLogs.TabIndex = 27;
            // 
            // tabPageReport
            // 
            tabPageReport.BackColor = System.Drawing.Color.White;
            tabPageReport.Dock = System.Windows.Forms.DockStyle.Fill;
            tabPageReport.ImageIndex = -1;
            tabPageReport.Location = new System.Drawing.Point(4, 30);
            tabPageReport.Name = "tabPageReport";
            tabPageReport.Size = new System.Drawing.Size(635, 436);
            tabPageReport.TabIndex = 0;
            tabPageReport.Text = "reports";
            // 
            // tabPageLogs
            // 
            tabPageLogs.BackColor = System.Drawing.Color.White;
            tabPageLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            tabPageLogs.ImageIndex = -1;
            tabPageLogs.Location = new System.Drawing.Point(4, 30);
            tabPageLogs.Name = "tabPageLogs";
            tabPageLogs.Size = new System.Drawing.Size(635, 436);
            tabPageLogs.TabIndex = 1;
            tabPageLogs.Text = "logs";
            // 
            // panelBorder
            // 
            panelBorder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            panelBorder.BackColor = System.Drawing.Color.SteelBlue;
            panelBorder.Location = new System.Drawing.Point(0, 26);
            panelBorder.Name = "panelBorder";
            panelBorder.Size = new System.Drawing.Size(645, 445);
            panelBorder.TabIndex = 29;
            // 
            // LogsAndReports
            // 
            Controls.Add(MainPanel);
            Name = "LogsAndReports";
            Size = new System.Drawing.Size(645, 471);
            MainPanel.ResumeLayout(false);
            tabControlReportLogs.ResumeLayout(false);
            ResumeLayout(false);
		}
		#endregion
			
		#region IView Members

		public bool CanActivate(bool onActivation)
		{
			return true;
		}

		public void BeforeActivate()
		{

		}

		public void Activated()
		{

		}

		public bool CanDeactivate(bool onDeactivation)
		{
			return true;
		}

		public void Deactivated()
		{

		}
        public void ViewReport(ReportEvent report)
        {
            // Index 0 is tabPageReport, since it is the first page added to the tab control in
            // InitializeComponent.
            this.tabControlReportLogs.SelectedIndex = 0;
            this.mReportView.SelectAndViewReport(report);
        }
		#endregion

	}//end - class LogsAndReports
}//end - namespace DalnoVan.Views
