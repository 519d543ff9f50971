/*
 * Hosts one wizard step where the user picks data to back up, by embedding the resource selector
 * panel of a LocalSystemView inside DataPanel. On activation it can enable the backup privilege,
 * and on deactivation it disables it again. Next copies the chosen files, folders, Exchange, SQL,
 * system state and MAPI selections into the ScheduleTask held in Controller.State.Data, then moves
 * to the "backup-schedule" step. Back returns to "backup-profiles" and Cancel closes the wizard
 * form; each button also acts on Return key-up.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Common.Controls;
using DalnoVan.Common.Scheduler;
using DalnoVan.Forms;
using DalnoVan.Known.Objects;
using DalnoVan.Known.Objects.Constants;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Known.Objects.Resources;
using DalnoVan.Known.Objects.Restoration;
using DalnoVan.Remoting.Client;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Views.ServicesState;
using DalnoVan.Utils.System;
using DalnoVan.Utils.Threading;
using DalnoVan.ResourceModel;
using DalnoVan.ResourceModel.Exchange;
using DalnoVan.ExchangeVSS;
using DalnoVan.Diagnostics;

namespace DalnoVan.Views.Backup
{
	public class BackupWizardSelectDataView : ScaledForm, IView, IWizardView
	{
        #region declarations

        private Common.Controls.PaintPanel MainPanel;
        private PaintPanel BackgroundPanel;
		private Common.Controls.PaintPanel panel3;
		private Common.Controls.PaintPanel panel1;
		private System.Windows.Forms.Button BackButton;
		private Common.Controls.PaintPanel DataPanel;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button NextButton;
		private System.Windows.Forms.Label lblSetupDefaultSchedule;
		private Common.Controls.PaintPanel panel2;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Button CancelButton;
        /// <summary>
        /// A single instance is kept for the life of the form: its selector panel is reparented
        /// into DataPanel on every activation, and FillTask reads its selection lists.
        /// </summary>
        private LocalSystemView dataView = new LocalSystemView();

        #endregion
		public BackupWizardSelectDataView()
		{
            InitializeComponent();
            Localize();

            pictureBox1.Image = BAResources.Instance.Get40pxLogo();
            // The picture box is docked right, so matching its width to the logo leaves the rest
            // of the header to the fill-docked title label.
            pictureBox1.Width = pictureBox1.Image.Width;
            
            this.ControlBox = false;
        }

        #region Dispose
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
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.MainPanel = new DalnoVan.Common.Controls.PaintPanel();
			this.BackgroundPanel = new DalnoVan.Common.Controls.PaintPanel();
			this.DataPanel = new DalnoVan.Common.Controls.PaintPanel();
			this.panel2 = new DalnoVan.Common.Controls.PaintPanel();
			this.lblTitle = new System.Windows.Forms.Label();
			this.panel3 = new DalnoVan.Common.Controls.PaintPanel();
			this.lblSetupDefaultSchedule = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.panel1 = new DalnoVan.Common.Controls.PaintPanel();
			this.CancelButton = new System.Windows.Forms.Button();
			this.BackButton = new System.Windows.Forms.Button();
			this.NextButton = new System.Windows.Forms.Button();
			this.MainPanel.SuspendLayout();
			this.BackgroundPanel.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainPanel
			// 
			this.MainPanel.Controls.Add(this.BackgroundPanel);
			this.MainPanel.Controls.Add(this.panel3);
			this.MainPanel.Controls.Add(this.panel1);
			this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainPanel.Font = new Font("Tahoma", 8.25F, GraphicsUnit.Point);
			this.MainPanel.Location = new Point(0, 0);
			this.MainPanel.Name = "MainPanel";
			this.MainPanel.Size = new Size(854, 559);
			this.MainPanel.TabIndex = 2;
			this.MainPanel.SizeChanged += new EventHandler(this.MainPanel_SizeChanged);
			// 
			// BackgroundPanel
			// 
			this.BackgroundPanel.BackColor = Color.Transparent;
			this.BackgroundPanel.Controls.Add(this.DataPanel);
			this.BackgroundPanel.Controls.Add(this.panel2);
			this.BackgroundPanel.Location = new Point(0, 40);
			this.BackgroundPanel.Name = "BackgroundPanel";
			this.BackgroundPanel.Size = new Size(712, 412);
			this.BackgroundPanel.TabIndex = 10;
			// 
			// DataPanel
			// 
			this.DataPanel.BackColor = Color.FromArgb(244, 247, 250);
			this.DataPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DataPanel.Location = new Point(0, 22);
			this.DataPanel.Name = "DataPanel";
			this.DataPanel.Size = new Size(712, 390);
			this.DataPanel.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.BackColor = Color.Transparent;
			this.panel2.Controls.Add(this.lblTitle);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Font = new Font("Tahoma", 8.25F, GraphicsUnit.Point);
			this.panel2.Location = new Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Padding = new System.Windows.Forms.Padding(5);
			this.panel2.Size = new Size(712, 22);
			this.panel2.TabIndex = 25;
			// 
			// lblTitle
			// 
			this.lblTitle.BackColor = Color.Transparent;
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblTitle.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point);
			this.lblTitle.ForeColor = Color.Black;
			this.lblTitle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblTitle.Location = new Point(5, 5);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(702, 12);
			this.lblTitle.TabIndex = 2;
			// 
			// panel3
			// 
			this.panel3.BackColor = Color.GhostWhite;
			this.panel3.Controls.Add(this.lblSetupDefaultSchedule);
			this.panel3.Controls.Add(this.pictureBox1);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
			this.panel3.Size = new Size(854, 40);
			this.panel3.TabIndex = 18;
			// 
			// lblSetupDefaultSchedule
			// 
			this.lblSetupDefaultSchedule.BackColor = Color.Transparent;
			this.lblSetupDefaultSchedule.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblSetupDefaultSchedule.Font = new Font("Tahoma", 10F, FontStyle.Bold, GraphicsUnit.Point);
			this.lblSetupDefaultSchedule.ForeColor = Color.Black;
			this.lblSetupDefaultSchedule.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSetupDefaultSchedule.Location = new Point(8, 0);
			this.lblSetupDefaultSchedule.Name = "lblSetupDefaultSchedule";
			this.lblSetupDefaultSchedule.Size = new Size(521, 40);
			this.lblSetupDefaultSchedule.TabIndex = 2;
			this.lblSetupDefaultSchedule.Text = "Setup Default Schedule";
			this.lblSetupDefaultSchedule.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = Color.Transparent;
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Right;
			this.pictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pictureBox1.Location = new Point(529, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(325, 40);
			this.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.BackColor = Color.Transparent;
			this.panel1.Controls.Add(this.CancelButton);
			this.panel1.Controls.Add(this.BackButton);
			this.panel1.Controls.Add(this.NextButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new Point(0, 527);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(854, 32);
			this.panel1.TabIndex = 1;
			// 
			// CancelButton
			// 
			this.CancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.CancelButton.BackColor = SystemColors.Control;
			this.CancelButton.FlatStyle = FlatStyle.System;
			this.CancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.CancelButton.Location = new Point(758, 4);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new Size(87, 23);
			this.CancelButton.TabIndex = 2;
			this.CancelButton.Text = "Cancel";
			this.CancelButton.UseVisualStyleBackColor = false;
			this.CancelButton.Click += new EventHandler(this.CancelButton_Click);
			this.CancelButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.CancelButton_KeyUp);
			// 
			// BackButton
			// 
			this.BackButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.BackButton.BackColor = SystemColors.Control;
			this.BackButton.FlatStyle = FlatStyle.System;
			this.BackButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.BackButton.Location = new Point(566, 4);
			this.BackButton.Name = "BackButton";
			this.BackButton.Size = new Size(88, 23);
			this.BackButton.TabIndex = 1;
			this.BackButton.Text = "Back";
			this.BackButton.UseVisualStyleBackColor = false;
			this.BackButton.Click += new EventHandler(this.BackButton_Click);
			this.BackButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.BackButton_KeyUp);
			// 
			// NextButton
			// 
			this.NextButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.NextButton.BackColor = SystemColors.Control;
			this.NextButton.FlatStyle = FlatStyle.System;
			this.NextButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.NextButton.Location = new Point(662, 4);
			this.NextButton.Name = "NextButton";
			this.NextButton.Size = new Size(87, 23);
			this.NextButton.TabIndex = 0;
			this.NextButton.Text = "Next";
			this.NextButton.UseVisualStyleBackColor = false;
			this.NextButton.Click += new EventHandler(this.RegisterComputerButton_Click);
			this.NextButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.NextButton_KeyUp);
			// 
			// BackupWizardSelectDataView
			// 
			this.AutoScaleBaseSize = new Size(5, 13);
			this.BackColor = Color.FromArgb(186, 211, 233);
			this.ClientSize = new Size(854, 559);
			this.ControlBox = false;
			this.Controls.Add(this.MainPanel);
			this.Name = "BackupWizardSelectDataView";
			this.Text = "IntroductoryWizardDefaultSchedulerView";
			this.MainPanel.ResumeLayout(false);
			this.BackgroundPanel.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region { IWizardView.NextView() }

		void IWizardView.NextView()
		{
            NextView();
		}

	    bool IWizardView.IsFocusOnNext()
	    {
	        return NextButton.Focused;
	    }

		#endregion { /IWizardView.NextView() }
		#region IView Members

		bool IView.CanActivate( bool onActivation )
		{
			return true;
		}

	    /// <summary>
	    /// Records whether this view enabled the privilege, so Deactivated only revokes what was
	    /// granted here.
	    /// </summary>
	    private bool m_privilegesUsed = false;
		void IView.BeforeActivate()
		{
            m_privilegesUsed = false;
            // Any exception from the settings or the privilege call leaves the flag false, so no
            // revoke is attempted later.
            try
            {
                if (RemoteServiceSettings.Settings.UsePrivileges)
                {
                    m_privilegesUsed = Win32.SetPrivilege("SeBackupPrivilege", true);
                }
            }
            catch (Exception)
            {
                m_privilegesUsed = false;
            }

            this.DataPanel.Enabled = true;
			this.panel1.Enabled = true;
			this.DataPanel.Focus();
			// Clearing first leaves the selector panel as the only child before it is attached and
			// started.
			this.DataPanel.Controls.Clear();
            dataView.pnlResourceSelector.Parent = DataPanel;
            dataView.StartViewForWizard();
		}

		/// <summary>
		/// BeforeActivate focused DataPanel; focus ends on Next here, so Return reaches
		/// NextButton_KeyUp.
		/// </summary>
		void IView.Activated()
		{
			this.NextButton.Focus();
		}

		bool IView.CanDeactivate( bool onDeactivation )
		{
			return true;
		}

		void IView.Deactivated()
		{
			// The panels are re-enabled in BeforeActivate, so the step is inert while another step
			// is shown.
			this.DataPanel.Enabled = false;
			this.panel1.Enabled = false;

		    // Revoke failures are ignored and the flag is reset anyway, so the next activation
		    // starts clean.
		    try
		    {
                if (m_privilegesUsed)
                {
                    Win32.SetPrivilege("SeBackupPrivilege", false);
                }
		    }
		    catch (Exception)
		    {
		    }

		    m_privilegesUsed = false;
		}

		#endregion

		/// <summary>
		/// Appends the selections to the task's lists. Resources are split only by File or Folder
		/// type; items of any other type are skipped.
		/// </summary>
		private void FillTask(ScheduleTask task)
		{
            foreach (ResourceItem resource in dataView.rslLocal.Resources)
            {
                if (resource.Type == ResourceType.File)
                {
                    task.Files.Add(resource.Name);
                }
                else if (resource.Type == ResourceType.Folder)
                {
                    task.Folders.Add(resource.Name);
                }
            }
			
			foreach ( string exchangeStoreResource in dataView.rslLocal.ExchangeStoreResources )
			    task.ExchangeStores.Add( exchangeStoreResource );
			
			foreach ( string sqlInstanceResource in dataView.rslLocal.SqlServerResources )
			    task.SQLDatabases.Add( sqlInstanceResource );

			foreach ( string systemStateResource in dataView.rslLocal.SystemStateResources )
				task.Systemstates.Add( systemStateResource );

			foreach ( string mapiResource in dataView.rslLocal.MAPIResources )
				task.MAPIResources.Add( mapiResource );

			// Each metadata entry is wrapped in a new ClientExchangeVssStore before being added.
			foreach ( ExchangeStoreMetadata meta in dataView.rslLocal.ExchangeVssStores )
				task.ExchangeVssStores.Add( new ClientExchangeVssStore(meta) );

			TaskUpdate( task );
		}

        private void TaskUpdate(ScheduleTask task)
        {
            if (task != null)
            {
                // Counting is reset only when both conditions hold: InProcessTotalFiles 0 and
                // TotalFiles -1 triggers a reset, while TotalFiles 0 does not.
                if (task.InProcessTotalFiles <= 0 && task.TotalFiles < 0)
                {
                    Singleton<FactoryManager>.Instance.RemoteObjectsFactory.TasksManager.ResetCounting(task);
                }
            }
        }

		private void NextView()
		{
			// The cast throws InvalidCastException unless the state data is a ScheduleTask. The
			// task is filled before GoTo so the schedule step receives the selections.
			FillTask( (ScheduleTask) Controller.State.Data );

			Controller.GoTo( "backup-schedule", "initialization", Controller.State.Data );
			( (BackupWizardDefaultSchedulerView) Controller.GetViewInstance( "backup-schedule" ) ).previousView = "backup-data";
		}

		private void BackButton_Click( object sender, EventArgs e )
		{
			Controller.GoTo( "backup-profiles", "initialization", Controller.State.Data );
		}

	    /// <summary>
	    /// Return on the focused button repeats the click action; Handled stops further key
	    /// processing.
	    /// </summary>
	    private void BackButton_KeyUp(object sender, KeyEventArgs e)
	    {
	        if (e.KeyCode == Keys.Return)
	        {
    			Controller.GoTo("backup-profiles", "initialization", Controller.State.Data);
                e.Handled = true;
	        }
	    }
		/// <summary>
		/// Wired to NextButton's Click in InitializeComponent.
		/// </summary>
		private void RegisterComputerButton_Click( object sender, EventArgs e )
		{
		    NextView();
		}

	    private void NextButton_KeyUp(object sender, KeyEventArgs e)
	    {
	        if (e.KeyCode == Keys.Return)
	        {
	            NextView();
                e.Handled = true;
	        }
	    }

		private void CancelButton_Click( object sender, EventArgs e )
		{
			Controller.WizardForm.Close();
		}

        private void CancelButton_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
				Controller.WizardForm.Close();
                e.Handled = true;
            }
        }


        #region Localize

        /// <summary>
        /// Runs after InitializeComponent in the constructor, so these strings replace the designer
        /// texts. The background image is kept unchanged when none is returned.
        /// </summary>
        protected void Localize()
        {
            Image img = BAResources.Instance.GetWizardBackgroundImage();

            if (img != null)
            {
                this.BackgroundPanel.BackgroundImage = img;
            }
            this.MainPanel.BackColor = Color.FromArgb(186, 211, 233);

            lblSetupDefaultSchedule.Text = ResourceStrings.GetString("LBLBACKUPSTEP1");
            lblTitle.Text = ResourceStrings.GetString("BACKUPDATATITLE");

            NextButton.Text = ResourceStrings.GetString("RW_NEXTBUTTON");
            BackButton.Text = ResourceStrings.GetString("RW_BACKBUTTON");
            CancelButton.Text = ResourceStrings.GetString("CANCELBUTTON");
        }

        #endregion

	    /// <summary>
	    /// Lays BackgroundPanel out between the header and the button bar with a 5 px margin. With
	    /// the designer sizes, Top = 0 + 40 + 5 = 45, Height = 527 - 45 = 482, Width = 854 - 10 =
	    /// 844.
	    /// </summary>
	    private void MainPanel_SizeChanged(object sender, EventArgs e)
	    {
	        BackgroundPanel.Top = panel3.Top + panel3.Height + 5;
	        BackgroundPanel.Height = panel1.Top - BackgroundPanel.Top;
	        BackgroundPanel.Left = 5;
	        BackgroundPanel.Width = MainPanel.Width - 10;
	    }
	}
}
