/*
 * Lets the user edit the local-backup settings of one schedule task: whether local backup is on,
 * the target folder and compression. On activation the view takes the task from the controller's
 * state data and copies its values into the controls through AppointTask. It then disables Apply
 * and Undo. Radio and Browse changes only alter the controls and enable both buttons. Apply writes
 * the controls back into the task and sends it to the remote tasks manager, while Undo reloads the
 * controls from the task. The task is held from BeforeActivate until Deactivated clears it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DalnoVan.Forms;
using DalnoVan.Common.StateConstants;
using DalnoVan.Common.Entities;
using DalnoVan.Plugins;
using DalnoVan.Common.Plugins;
using DalnoVan.Common.Scheduler;
using DalnoVan.Errors;

using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Views
{
	/// <summary>
	/// Set local backup parameters
	/// </summary>
	public class LocalBackupView :  ScaledForm, IView, DalnoVan.Forms.IViewIdle
	{
		public System.Windows.Forms.Panel MainPanel;

		private System.Windows.Forms.Panel pnlButtons;

		private Button btnApply;
		private Label lblDistance1;
		private Button btnUndo;
		public System.Windows.Forms.GroupBox LocalBackupBox;
		private System.Windows.Forms.Panel panelLocation;
		private System.Windows.Forms.Label lblLocationSpace2;
		private System.Windows.Forms.Button btnLocation;
		private System.Windows.Forms.TextBox tbxLocation;
		private System.Windows.Forms.CheckBox cbEnableCompression;
		private System.Windows.Forms.Label lblLocation;

		private System.Windows.Forms.FolderBrowserDialog folderBrowser;
		private System.Windows.Forms.RadioButton rdbOnline;
		private System.Windows.Forms.RadioButton rdbOffline;
		private System.Windows.Forms.Panel TaskTitlePanel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblName;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Task being edited, set by BeforeActivate and AppointTask and cleared by Deactivated.
		/// rdbOffline_CheckedChanged reads it directly, so it must be set before the radio buttons
		/// change.
		/// </summary>
		ScheduleTask editedTask;

		public LocalBackupView( ) : base()
		{
			InitializeComponent();
			// editedTask is still null here, so the name label gets only the label text;
			// BeforeActivate appends the task name later.
			Localize();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool  disposing )
		{
			if( disposing )
			{
				if(	components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.MainPanel = new System.Windows.Forms.Panel();
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.btnApply = new System.Windows.Forms.Button();
			this.lblDistance1 = new System.Windows.Forms.Label();
			this.btnUndo = new System.Windows.Forms.Button();
			this.LocalBackupBox = new System.Windows.Forms.GroupBox();
			this.rdbOffline = new System.Windows.Forms.RadioButton();
			this.rdbOnline = new System.Windows.Forms.RadioButton();
			this.panelLocation = new System.Windows.Forms.Panel();
			this.tbxLocation = new System.Windows.Forms.TextBox();
			this.cbEnableCompression = new System.Windows.Forms.CheckBox();
			this.lblLocation = new System.Windows.Forms.Label();
			this.lblLocationSpace2 = new System.Windows.Forms.Label();
			this.btnLocation = new System.Windows.Forms.Button();
			this.TaskTitlePanel = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblName = new System.Windows.Forms.Label();
			this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
			this.MainPanel.SuspendLayout();
			this.pnlButtons.SuspendLayout();
			this.LocalBackupBox.SuspendLayout();
			this.panelLocation.SuspendLayout();
			this.TaskTitlePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainPanel
			// 
			this.MainPanel.AutoScroll = true;
			this.MainPanel.BackColor = System.Drawing.Color.GhostWhite;
			this.MainPanel.Controls.Add(this.pnlButtons);
			this.MainPanel.Controls.Add(this.LocalBackupBox);
			this.MainPanel.Controls.Add(this.TaskTitlePanel);
			this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainPanel.Location = new System.Drawing.Point(0, 0);
			this.MainPanel.Name = "MainPanel";
			this.MainPanel.Padding = new System.Windows.Forms.Padding(9);
			this.MainPanel.Size = new System.Drawing.Size(566, 422);
			this.MainPanel.TabIndex = 1;
			// 
			// pnlButtons
			// 
			this.pnlButtons.BackColor = System.Drawing.Color.GhostWhite;
			this.pnlButtons.Controls.Add(this.btnApply);
			this.pnlButtons.Controls.Add(this.lblDistance1);
			this.pnlButtons.Controls.Add(this.btnUndo);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Location = new System.Drawing.Point(9, 385);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.pnlButtons.Size = new System.Drawing.Size(548, 28);
			this.pnlButtons.TabIndex = 44;
			// 
			// btnApply
			// 
			this.btnApply.BackColor = System.Drawing.SystemColors.Control;
			this.btnApply.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnApply.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnApply.Location = new System.Drawing.Point(351, 5);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(96, 23);
			this.btnApply.TabIndex = 1;
			this.btnApply.Text = "Apply";
			this.btnApply.UseVisualStyleBackColor = false;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// lblDistance1
			// 
			this.lblDistance1.BackColor = System.Drawing.Color.Transparent;
			this.lblDistance1.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblDistance1.Enabled = false;
			this.lblDistance1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblDistance1.Location = new System.Drawing.Point(447, 5);
			this.lblDistance1.Name = "lblDistance1";
			this.lblDistance1.Size = new System.Drawing.Size(5, 23);
			this.lblDistance1.TabIndex = 3;
			// 
			// btnUndo
			// 
			this.btnUndo.BackColor = System.Drawing.SystemColors.Control;
			this.btnUndo.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnUndo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnUndo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnUndo.Location = new System.Drawing.Point(452, 5);
			this.btnUndo.Name = "btnUndo";
			this.btnUndo.Size = new System.Drawing.Size(96, 23);
			this.btnUndo.TabIndex = 2;
			this.btnUndo.Text = "Undo";
			this.btnUndo.UseVisualStyleBackColor = false;
			this.btnUndo.Click += new System.EventHandler(this.btnUndo_Click);
			// 
			// LocalBackupBox
			// 
			this.LocalBackupBox.BackColor = System.Drawing.Color.GhostWhite;
			this.LocalBackupBox.Controls.Add(this.rdbOffline);
			this.LocalBackupBox.Controls.Add(this.rdbOnline);
			this.LocalBackupBox.Controls.Add(this.panelLocation);
			this.LocalBackupBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.LocalBackupBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.LocalBackupBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.LocalBackupBox.ForeColor = System.Drawing.Color.Black;
			this.LocalBackupBox.Location = new System.Drawing.Point(9, 50);
			this.LocalBackupBox.Name = "LocalBackupBox";
			this.LocalBackupBox.Size = new System.Drawing.Size(548, 148);
			this.LocalBackupBox.TabIndex = 43;
			this.LocalBackupBox.TabStop = false;
			this.LocalBackupBox.Text = "Local Backup";
			this.LocalBackupBox.Layout += new System.Windows.Forms.LayoutEventHandler(this.LocalBackupBox_Layout);
			// 
			// rdbOffline
			// 
			this.rdbOffline.Location = new System.Drawing.Point(16, 45);
			this.rdbOffline.Name = "rdbOffline";
			this.rdbOffline.Size = new System.Drawing.Size(432, 18);
			this.rdbOffline.TabIndex = 6;
			this.rdbOffline.Text = "Default location";
			this.rdbOffline.CheckedChanged += new System.EventHandler(this.rdbOffline_CheckedChanged);
			// 
			// rdbOnline
			// 
			this.rdbOnline.Location = new System.Drawing.Point(16, 23);
			this.rdbOnline.Name = "rdbOnline";
			this.rdbOnline.Size = new System.Drawing.Size(432, 18);
			this.rdbOnline.TabIndex = 5;
			this.rdbOnline.Text = "Default location";
			this.rdbOnline.CheckedChanged += new System.EventHandler(this.rdbOnline_CheckedChanged);
			// 
			// panelLocation
			// 
			this.panelLocation.Controls.Add(this.cbEnableCompression);
			this.panelLocation.Controls.Add(this.tbxLocation);
			this.panelLocation.Controls.Add(this.lblLocation);
			this.panelLocation.Controls.Add(this.lblLocationSpace2);
			this.panelLocation.Controls.Add(this.btnLocation);
			this.panelLocation.Location = new System.Drawing.Point(16, 67);
			this.panelLocation.Name = "panelLocation";
			this.panelLocation.Size = new System.Drawing.Size(406, 75);
			this.panelLocation.TabIndex = 4;
			// 
			// tbxLocation
			// 
			this.tbxLocation.Location = new System.Drawing.Point(87, 32);
			this.tbxLocation.Name = "tbxLocation";
			this.tbxLocation.ReadOnly = true;
			this.tbxLocation.Size = new System.Drawing.Size(211, 21);
			this.tbxLocation.TabIndex = 0;
			// 
			// cbEnableCompression
			// 
			this.cbEnableCompression.Location = new System.Drawing.Point(19, 7);
			this.cbEnableCompression.Name = "cbEnableCompression";
			this.cbEnableCompression.Size = new System.Drawing.Size(238, 18);
			this.cbEnableCompression.TabIndex = 0;
			this.cbEnableCompression.Text = "Enable Compression";
			// 
			// lblLocation
			// 
			this.lblLocation.Location = new System.Drawing.Point(19, 35);
			this.lblLocation.Name = "lblLocation";
			this.lblLocation.Size = new System.Drawing.Size(100, 18);
			this.lblLocation.TabIndex = 0;
			this.lblLocation.Text = "Location:";
			this.lblLocation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblLocationSpace2
			// 
			this.lblLocationSpace2.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblLocationSpace2.Location = new System.Drawing.Point(401, 0);
			this.lblLocationSpace2.Name = "lblLocationSpace2";
			this.lblLocationSpace2.Size = new System.Drawing.Size(5, 75);
			this.lblLocationSpace2.TabIndex = 0;
			// 
			// btnLocation
			// 
			this.btnLocation.BackColor = System.Drawing.SystemColors.Control;
			this.btnLocation.Location = new System.Drawing.Point(304, 32);
			this.btnLocation.Name = "btnLocation";
			this.btnLocation.Size = new System.Drawing.Size(91, 23);
			this.btnLocation.TabIndex = 1;
			this.btnLocation.Text = "Browse";
			this.btnLocation.UseVisualStyleBackColor = false;
			this.btnLocation.Click += new System.EventHandler(this.btnLocation_Click);
			// 
			// TaskTitlePanel
			// 
			this.TaskTitlePanel.Controls.Add(this.panel1);
			this.TaskTitlePanel.Controls.Add(this.lblName);
			this.TaskTitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.TaskTitlePanel.Location = new System.Drawing.Point(9, 9);
			this.TaskTitlePanel.Name = "TaskTitlePanel";
			this.TaskTitlePanel.Padding = new System.Windows.Forms.Padding(1, 1, 1, 11);
			this.TaskTitlePanel.Size = new System.Drawing.Size(548, 41);
			this.TaskTitlePanel.TabIndex = 42;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.WindowText;
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(1, 27);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(546, 3);
			this.panel1.TabIndex = 36;
			// 
			// lblName
			// 
			this.lblName.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblName.Location = new System.Drawing.Point(1, 1);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(546, 21);
			this.lblName.TabIndex = 30;
			this.lblName.Text = "Name:";
			this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LocalBackupView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Ivory;
			this.ClientSize = new System.Drawing.Size(566, 422);
			this.Controls.Add(this.MainPanel);
			this.Name = "LocalBackupView";
			this.Text = "LocalBackupView";
			this.MainPanel.ResumeLayout(false);
			this.pnlButtons.ResumeLayout(false);
			this.LocalBackupBox.ResumeLayout(false);
			this.panelLocation.ResumeLayout(false);
			this.panelLocation.PerformLayout();
			this.TaskTitlePanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties

		public ScheduleTask CurrentTask
		{
			get { return editedTask; }
		}

		public bool LocalBackupActive
		{
			// rdbOffline is the button that means local backup is on, as AppointTask sets it from
			// task.LocalBackupActive.
			get { return rdbOffline.Checked; }
		}

		public string LocalBackupLocation
		{
			get { return tbxLocation.Text; }
		}

		public bool CompressionEnabled
		{
			get { return cbEnableCompression.Checked; }
		}

		#endregion

		protected void Localize()
		{
			LocalBackupBox.Text = ResourceStrings.GetString("LOCALBACKUP_TITLE");
			lblLocation.Text = ResourceStrings.GetString("LOCALBACKUP_LOCATION");
			lblName.Text = (editedTask != null) ? ResourceStrings.GetString("TASKNAMELABEL") + " " + editedTask.TaskName : ResourceStrings.GetString("TASKNAMELABEL");
			btnApply.Text = ResourceStrings.GetString("BTNAPPLY");
			btnUndo.Text = ResourceStrings.GetString("BTNCANCELBACKUP");
			btnLocation.Text = ResourceStrings.GetString("BROWSEBUTTON");
			rdbOffline.Text = ResourceStrings.GetString("BACKUP_OFFLINE");
			rdbOnline.Text = ResourceStrings.GetString("BACKUP_ONLINE");
			cbEnableCompression.Text = ResourceStrings.GetString("LBL_ENABLE_COMPRESSION");
		}

		bool DalnoVan.Forms.IView.CanActivate( bool onActivation )
		{
			// Activation is allowed only for ScheduleTaskStateData, which the cast in
			// BeforeActivate depends on.
			return Controller.State.Data is ScheduleTaskStateData;
		}

		void DalnoVan.Forms.IView.BeforeActivate( )
		{
			ScheduleTaskStateData data = Controller.State.Data as ScheduleTaskStateData;
			editedTask = data.Task;
			lblName.Text = ResourceStrings.GetString("TASKNAMELABEL") + " " + editedTask.TaskName;
			AppointTask( editedTask );
			// Setting the radio buttons in AppointTask fires their CheckedChanged handlers, which
			// enable Apply and Undo, so both are disabled again afterwards.
			btnApply.Enabled = false;
			btnUndo.Enabled = false;
		}

		void DalnoVan.Forms.IView.Activated( )
		{

		}

		bool DalnoVan.Forms.IView.CanDeactivate( bool onDeactivation )
		{
			return true;
		}
		
		void DalnoVan.Forms.IView.Deactivated( )
		{
			// With no task, Apply and Undo become no-ops until the next activation.
			editedTask = null;
		}
		
		void DalnoVan.Forms.IViewIdle.DoIdle( )
		{
				
		}

		#region Presentation

		/// <summary>
		/// Changes the style of the view when it is displayed under the
		/// wizard style interface
		/// </summary>

		public void DoPopulateWizardStyle()
		{
			// Hides the task title panel and makes the group box background transparent.
			TaskTitlePanel.Visible = false;
			LocalBackupBox.BackColor = System.Drawing.Color.Transparent;
		}

		public void AppointTask( ScheduleTask task )
		{
			editedTask = task;
			
			// editedTask must be assigned before this line, because checking rdbOffline runs
			// rdbOffline_CheckedChanged, which reads location and compression from editedTask.
			rdbOffline.Checked = task.LocalBackupActive;
			rdbOnline.Checked = ( ! task.LocalBackupActive );
			
			if ( task.LocalBackupActive )
			{
				panelLocation.Visible = true;

				tbxLocation.Text = task.LocalBackupLocation;
				cbEnableCompression.Checked = task.CompressionEnabled;

				btnLocation.Enabled = true;
			}
			else
			{
				panelLocation.Visible = false;

				// When local backup is off, the control values are cleared rather than taken from
				// the task.
				tbxLocation.Text = string.Empty;
				cbEnableCompression.Checked = false;

				btnLocation.Enabled = false;
			}
		}

		#endregion

		#region EventHandlers

		private void LocalBackupBox_Layout(object sender, LayoutEventArgs e)
		{
			// Keeps the location panel 32 px narrower than the group box, so a 548 px box gives a
			// 516 px panel.
			panelLocation.Width = LocalBackupBox.Width -32;
		}
		
		private void rdbOnline_CheckedChanged(object sender, EventArgs e)
		{
			btnApply.Enabled = true;
			btnUndo.Enabled = true;

			btnLocation.Enabled = false;

			panelLocation.Visible = false;

			// Only the controls are cleared; the task keeps its location and compression until
			// Apply writes these empty values into it.
			tbxLocation.Text = string.Empty;
			cbEnableCompression.Checked = false;
		}

		private void rdbOffline_CheckedChanged(object sender, EventArgs e)
		{
			btnApply.Enabled = true;
			btnUndo.Enabled = true;

			btnLocation.Enabled = true;

			panelLocation.Visible = true;

			cbEnableCompression.Checked = editedTask.CompressionEnabled;
			// If the task has no saved location, for example a length of 0, the current user's
			// Desktop folder is offered instead.
			tbxLocation.Text = ( editedTask.LocalBackupLocation.Length > 0 ) ? editedTask.LocalBackupLocation : Environment.GetFolderPath( Environment.SpecialFolder.Desktop ) ;
		}

		private void btnUndo_Click(object sender, EventArgs e)
		{
			if (editedTask != null)
				AppointTask( editedTask );


			btnApply.Enabled = false;
			btnUndo.Enabled = false;
		}
		
		private void btnApply_Click(object sender, EventArgs e)
		{
			if (editedTask != null)
			{
				editedTask.LocalBackupActive = rdbOffline.Checked;
				editedTask.CompressionEnabled = cbEnableCompression.Checked;
				editedTask.LocalBackupLocation = tbxLocation.Text;

				// The buttons are disabled only after this remote call returns, so if the call
				// throws they stay enabled.
				Singleton<FactoryManager>.Instance.RemoteObjectsFactory.TasksManager.AddOrUpdateTask( editedTask, string.Empty );

				btnApply.Enabled = false;
				btnUndo.Enabled = false;
			}
		}

		private void btnLocation_Click(object sender, EventArgs e)
		{
			// The dialog opens at the current folder only when that folder still exists; otherwise
			// it keeps its previous SelectedPath.
			if ( tbxLocation.Text.Length > 0 && System.IO.Directory.Exists( tbxLocation.Text ) )
				folderBrowser.SelectedPath = tbxLocation.Text;
				
			// If the dialog is cancelled, the text and the button states stay unchanged.
			if (folderBrowser.ShowDialog() == DialogResult.OK)
			{
				tbxLocation.Text = folderBrowser.SelectedPath;
				btnApply.Enabled = true;
				btnUndo.Enabled = true;
			}
		}
		#endregion
	}
}
