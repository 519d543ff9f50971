/*
 * A wizard page where the user names a backup task, describes it, and picks a backup profile from
 * an XML file read once at construction. Each activation takes the task from the controller state
 * (or none for a new task), empties its resource lists, fills the text boxes and rebuilds the
 * profile list. On Next, choosing the custom entry sends the task on to the data selection page.
 * Any other profile first fills the task with that profile's folders, files and exclude filters,
 * then moves to the schedule page. BackupProfile holds one parsed profile node and is also the
 * item type shown in the combo box.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DalnoVan.Common.Controls;
using DalnoVan.Common.Entities;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Common.Services.Client;
using DalnoVan.Dialogs;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Logger;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Report;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils;
using DalnoVan.Utils.IO;
using DalnoVan.Utils.System;

#endregion

namespace DalnoVan.Views.Backup
{
	public class BackupWizardProfilesView : ScaledForm, IView, IWizardView
	{
		#region Resource Pseudonyms		

		/// <summary>
		/// Profile paths equal to one of these strings are replaced by the matching special folder
		/// in FillTask. The switch compares exactly, so a different case or any added text falls
		/// through to the plain path handling.
		/// </summary>
		private const string MYDOCUMENTS_ESCAPESEQUENCE = "$MYDOC$";
		private const string MYFAVORITES_ESCAPESEQUENCE = "$MYFAV$";
		private const string OUTLOOK_ESCAPESEQUENCE = "$MYOUTLOOK$";
		private const string DESKTOP_ESCAPESEQUENCE = "$DESKTOP$";
		private const string COOKIES_ESCAPESEQUENCE = "$COOKIES$";

		#endregion

		#region UI Components

		private PaintPanel MainPanel;
		private PaintPanel BackgroundPanel;
		private PaintPanel panel1;
		private PaintPanel panel2;
		private PictureBox pictureBox1;
		private Label lblSetupDefaultData;
		private Label lblTaskName;
		private TextBox tbxName;
		/// <summary>
		/// Stays an empty document when the profiles file is missing or fails to load, so
		/// DisplayProfiles then lists only the custom entry.
		/// </summary>
		private XmlDocument m_xmlProfiles = new XmlDocument();
		private ComboBox cbxProfile;
		private Label lblDescription;
		private Label lblProfile;
		/// <summary>
		/// Null means a new task. It is set from the controller state on each activation and
		/// cleared on deactivation.
		/// </summary>
		private ScheduleTask editedTask;
		/// <summary>
		/// Combo index kept from the last selection change. Deactivated does not reset it, and
		/// DisplayProfiles reuses it only when a task is being edited.
		/// </summary>
		private int selectedIndex = 0;
		private Label lblTaskDescription;
		private TextBox tbxDescription;
		private Button ButtonCancel;
		private System.Windows.Forms.Button BackButton;
		private System.Windows.Forms.Button NextButton;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region Constructors

		public BackupWizardProfilesView()
		{
			// Must run before Localize and the logo setup, which write to the controls it creates.
			InitializeComponent();
			LoadProfiles();
			Localize();
			pictureBox1.Image = BAResources.Instance.Get40pxLogo();
			pictureBox1.Width = pictureBox1.Image.Width;
			this.ControlBox = false;
		}

		/// <summary>
		/// A new task gets a name generated by the tasks manager. EnableNext runs last because the
		/// name decides whether Next is usable.
		/// </summary>
		private void InitForm()
		{
			if (editedTask == null)
			{
				tbxName.Text = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.TasksManager.CreateNewTaskName();
				tbxDescription.Text = string.Empty;
			}
			else
			{
				tbxName.Text = editedTask.TaskName;
				tbxDescription.Text = editedTask.TaskDescription;
			}
			DisplayProfiles();
			EnableNext();
		}

		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.MainPanel = new DalnoVan.Common.Controls.PaintPanel();
            this.panel1 = new DalnoVan.Common.Controls.PaintPanel();
            this.BackButton = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.NextButton = new System.Windows.Forms.Button();
            this.BackgroundPanel = new DalnoVan.Common.Controls.PaintPanel();
            this.tbxDescription = new System.Windows.Forms.TextBox();
            this.lblTaskDescription = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.cbxProfile = new System.Windows.Forms.ComboBox();
            this.tbxName = new System.Windows.Forms.TextBox();
            this.lblTaskName = new System.Windows.Forms.Label();
            this.lblProfile = new System.Windows.Forms.Label();
            this.panel2 = new DalnoVan.Common.Controls.PaintPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblSetupDefaultData = new System.Windows.Forms.Label();
            this.MainPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.BackgroundPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.Controls.Add(this.panel1);
            this.MainPanel.Controls.Add(this.BackgroundPanel);
            this.MainPanel.Controls.Add(this.panel2);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(711, 559);
            this.MainPanel.TabIndex = 3;
            this.MainPanel.SizeChanged += new System.EventHandler(this.MainPanel_SizeChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.BackButton);
            this.panel1.Controls.Add(this.ButtonCancel);
            this.panel1.Controls.Add(this.NextButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 527);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(711, 32);
            this.panel1.TabIndex = 1;
            // 
            // BackButton
            // 
            this.BackButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BackButton.BackColor = System.Drawing.SystemColors.Control;
            this.BackButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.BackButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.BackButton.Location = new System.Drawing.Point(423, 4);
            this.BackButton.Name = "BackButton";
            this.BackButton.Size = new System.Drawing.Size(87, 23);
            this.BackButton.TabIndex = 5;
            this.BackButton.Text = "Back";
            this.BackButton.UseVisualStyleBackColor = false;
            this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonCancel.BackColor = System.Drawing.SystemColors.Control;
            this.ButtonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ButtonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ButtonCancel.Location = new System.Drawing.Point(615, 4);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(87, 23);
            this.ButtonCancel.TabIndex = 6;
            this.ButtonCancel.Text = "Cancel";
            this.ButtonCancel.UseVisualStyleBackColor = false;
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // NextButton
            // 
            this.NextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.NextButton.BackColor = System.Drawing.SystemColors.Control;
            this.NextButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.NextButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.NextButton.Location = new System.Drawing.Point(519, 4);
            this.NextButton.Name = "NextButton";
            this.NextButton.Size = new System.Drawing.Size(87, 23);
            this.NextButton.TabIndex = 4;
            this.NextButton.Text = "Next";
            this.NextButton.UseVisualStyleBackColor = false;
            this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // BackgroundPanel
            // 
            this.BackgroundPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.BackgroundPanel.Controls.Add(this.tbxDescription);
            this.BackgroundPanel.Controls.Add(this.lblTaskDescription);
            this.BackgroundPanel.Controls.Add(this.lblDescription);
            this.BackgroundPanel.Controls.Add(this.cbxProfile);
            this.BackgroundPanel.Controls.Add(this.tbxName);
            this.BackgroundPanel.Controls.Add(this.lblTaskName);
            this.BackgroundPanel.Controls.Add(this.lblProfile);
            this.BackgroundPanel.ForeColor = System.Drawing.Color.Black;
            this.BackgroundPanel.Location = new System.Drawing.Point(0, 46);
            this.BackgroundPanel.Name = "BackgroundPanel";
            this.BackgroundPanel.Size = new System.Drawing.Size(757, 490);
            this.BackgroundPanel.TabIndex = 10;
            // 
            // tbxDescription
            // 
            this.tbxDescription.Location = new System.Drawing.Point(227, 60);
            this.tbxDescription.Name = "tbxDescription";
            this.tbxDescription.Size = new System.Drawing.Size(325, 21);
            this.tbxDescription.TabIndex = 2;
            // 
            // lblTaskDescription
            // 
            this.lblTaskDescription.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTaskDescription.ForeColor = System.Drawing.Color.Black;
            this.lblTaskDescription.Location = new System.Drawing.Point(16, 64);
            this.lblTaskDescription.Name = "lblTaskDescription";
            this.lblTaskDescription.Size = new System.Drawing.Size(209, 25);
            this.lblTaskDescription.TabIndex = 7;
            this.lblTaskDescription.Text = "Description:";
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDescription.ForeColor = System.Drawing.Color.Black;
            this.lblDescription.Location = new System.Drawing.Point(16, 154);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(473, 56);
            this.lblDescription.TabIndex = 6;
            // 
            // cbxProfile
            // 
            this.cbxProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxProfile.Location = new System.Drawing.Point(227, 96);
            this.cbxProfile.Name = "cbxProfile";
            this.cbxProfile.Size = new System.Drawing.Size(325, 21);
            this.cbxProfile.TabIndex = 3;
            this.cbxProfile.SelectedIndexChanged += new System.EventHandler(this.cbxProfile_SelectedIndexChanged);
            // 
            // tbxName
            // 
            this.tbxName.Location = new System.Drawing.Point(227, 24);
            this.tbxName.Name = "tbxName";
            this.tbxName.Size = new System.Drawing.Size(325, 21);
            this.tbxName.TabIndex = 1;
            this.tbxName.TextChanged += new System.EventHandler(this.tbxName_TextChanged);
            // 
            // lblTaskName
            // 
            this.lblTaskName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTaskName.ForeColor = System.Drawing.Color.Black;
            this.lblTaskName.Location = new System.Drawing.Point(16, 24);
            this.lblTaskName.Name = "lblTaskName";
            this.lblTaskName.Size = new System.Drawing.Size(209, 25);
            this.lblTaskName.TabIndex = 3;
            this.lblTaskName.Text = "Name:";
            // 
            // lblProfile
            // 
            this.lblProfile.BackColor = System.Drawing.Color.Transparent;
            this.lblProfile.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblProfile.ForeColor = System.Drawing.Color.Black;
            this.lblProfile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblProfile.Location = new System.Drawing.Point(16, 104);
            this.lblProfile.Name = "lblProfile";
            this.lblProfile.Size = new System.Drawing.Size(209, 25);
            this.lblProfile.TabIndex = 0;
            this.lblProfile.Text = "Select the data to backup";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Controls.Add(this.lblSetupDefaultData);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.panel2.Size = new System.Drawing.Size(711, 46);
            this.panel2.TabIndex = 2;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.pictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox1.Location = new System.Drawing.Point(386, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(325, 46);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // lblSetupDefaultData
            // 
            this.lblSetupDefaultData.BackColor = System.Drawing.Color.Transparent;
            this.lblSetupDefaultData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSetupDefaultData.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblSetupDefaultData.ForeColor = System.Drawing.Color.Black;
            this.lblSetupDefaultData.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblSetupDefaultData.Location = new System.Drawing.Point(8, 0);
            this.lblSetupDefaultData.Name = "lblSetupDefaultData";
            this.lblSetupDefaultData.Size = new System.Drawing.Size(703, 46);
            this.lblSetupDefaultData.TabIndex = 2;
            this.lblSetupDefaultData.Text = "Setup Default Schedule";
            this.lblSetupDefaultData.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BackupWizardProfilesView
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(211)))), ((int)(((byte)(233)))));
            this.ClientSize = new System.Drawing.Size(711, 559);
            this.ControlBox = false;
            this.Controls.Add(this.MainPanel);
            this.Name = "BackupWizardProfilesView";
            this.Text = "BackupWizardProfilesView";
            this.MainPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.BackgroundPanel.ResumeLayout(false);
            this.BackgroundPanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		#region IWizardView Members

		/// <summary>
		/// Lets the wizard form trigger Next, for example on Enter; NextView itself returns early
		/// while Next is disabled.
		/// </summary>
		void IWizardView.NextView()
		{
			NextView();
		}

		bool IWizardView.IsFocusOnNext()
		{
			return NextButton.Focused;
		}
		#endregion

		#region IView Members

		bool IView.CanActivate(bool onActivation)
		{
			return true;
		}
		
		/// <summary>
		/// The passed task's resource lists are emptied, so the profile choice starts from nothing.
		/// The panels are re-enabled here because Deactivated disables them.
		/// </summary>
		void IView.BeforeActivate()
		{
			if (Controller.State.Data != null)
			{
				editedTask = ( ScheduleTask ) Controller.State.Data;
				ClearTaskResource(editedTask);
			}
			else
			{
				editedTask = null;
			}
            this.BackgroundPanel.Enabled = true;
			this.panel1.Enabled = true;
			
			InitForm();
            NextButton.Focus();
		}

		void IView.Activated()
		{
            NextButton.Focus();
		}

		bool IView.CanDeactivate(bool onDeactivation)
		{
			return true;
		}

		void IView.Deactivated()
		{
			// Disabling both panels stops input on this page while another wizard page is shown.
			this.panel1.Enabled = false;
		    this.BackgroundPanel.Enabled = false;
			editedTask = null;
		}

		#endregion
		
		#region Handlers
        private void ButtonCancel_Click(object sender, EventArgs e)
		{
			Controller.WizardForm.Close();
		}

        private void ButtonCancel_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				Controller.WizardForm.Close();
				e.Handled = true;
			}
		}

		private void BackButton_Click(object sender, EventArgs e)
		{
			// Passing editedTask lets the start page keep the task being built.
			Controller.GoTo("backup-start", "initialization", editedTask);
		}

		private void BackButton_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				Controller.GoTo("backup-start", "initialization", editedTask);
				e.Handled = true;
			}
		}

		private void NextButton_Click(object sender, EventArgs e)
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
		#endregion

		#region Utils

		protected void Localize()
		{
			Image backGroundWizardImage = BAResources.Instance.GetWizardBackgroundImage();
			if (backGroundWizardImage != null)
			{
				BackgroundPanel.BackgroundImage = backGroundWizardImage;
			}

			lblTaskName.Text = ResourceStrings.GetString("TASKNAMELABEL");
            lblTaskDescription.Text = ResourceStrings.GetString("TASKDESCRIPTIONLABEL");
			lblSetupDefaultData.Text = ResourceStrings.GetString("LBLBACKUPSTEP1");

			MainPanel.BackColor = Color.FromArgb(186, 211, 233);

			this.NextButton.Text = ResourceStrings.GetString("RW_NEXTBUTTON");
			this.BackButton.Text = ResourceStrings.GetString("RW_BACKBUTTON");
			this.ButtonCancel.Text = ResourceStrings.GetString("CANCELBUTTON");
			
            this.lblProfile.Text = ResourceStrings.GetString("BACKUPDATATITLE");
		}

        private void EnableNext()
		{
            // Next is allowed only for a non-empty name that the tasks manager does not resolve to
            // an existing task. This makes one lookup per name change.
            this.NextButton.Enabled = this.tbxName.Text.Length > 0 && Singleton<FactoryManager>.Instance.RemoteObjectsFactory.TasksManager.GetTaskByName(tbxName.Text) == null;
		}

		private int GetSelectedProfileID()
		{
			// The custom entry added by DisplayProfiles has ID 0, which NextView uses to choose
			// the next page.
			return ( ( BackupProfile ) this.cbxProfile.SelectedItem ).ID;
		}

		private void ClearTaskResource(ScheduleTask task)
		{
			task.Files.Clear();
			task.Folders.Clear();
			task.Systemstates.Clear();
			task.SQLDatabases.Clear();
			task.ExchangeStores.Clear();
		}

		/// <summary>
		/// Example: with paths {"$MYDOC$", "C:\Data", "C:\x.pst"}, where the last is a file,
		/// Folders gets the Documents folder and C:\Data, and Files gets C:\x.pst. Paths that are
		/// neither an existing directory nor an existing file are dropped without notice.
		/// </summary>
		private void FillTask(ScheduleTask task)
		{
			ClearTaskResource(task);

			BackupProfile profile = ( BackupProfile ) this.cbxProfile.SelectedItem;
			string[] resourcePaths = profile.GetResourcePaths();
			foreach (string resoursePath in resourcePaths)
			{
				switch (resoursePath)
				{
					case MYDOCUMENTS_ESCAPESEQUENCE:
						task.Folders.Add(Win32.GetMyDocuments());
						break;
					case MYFAVORITES_ESCAPESEQUENCE:
						task.Folders.Add(Win32.GetMyFavorites());
						break;
					case OUTLOOK_ESCAPESEQUENCE:
                        string OutlookFolder = Win32.GetMSOutlookFolder();
                        // Here continue moves on to the next path, so a missing Outlook folder
                        // adds nothing.
                        if (!Directory.Exists(OutlookFolder))
                            continue;

						task.Folders.Add(OutlookFolder);
						break;
					case DESKTOP_ESCAPESEQUENCE:
						task.Folders.Add(Win32.GetDesktop());
						break;
					case COOKIES_ESCAPESEQUENCE:
						task.Folders.Add(Win32.GetCookies());
						break;
					default:
						if (Directory.Exists(resoursePath))
						{
							task.Folders.Add(resoursePath);
						}
						else if (File.Exists(resoursePath))
						{
							task.Files.Add(resoursePath);
						}
						break;
				}
			}

			task.Filter.Clear();
			IList<FilterItem> filters = profile.Filters;
			if (filters != null && filters.Count > 0)
			{
				// FilterType is changed only when the profile has filters. task.Filter is emptied
				// above, so it holds only the filters of the selected profile.
				task.FilterType = DataFilterType.Exclude;
				int filtersCount = filters.Count;
				for (int i = 0; i < filtersCount; i++)
				{
					task.Filter.Add(filters[i]);
				}
			}
		}

		/// <summary>
		/// A new task takes its retention value and default exclusion filters from the remote
		/// service settings before it gets the name and description typed here.
		/// </summary>
		private void NextView()
		{
            // Enter reaches here through the wizard form even while Next is disabled.
            if (!NextButton.Enabled)
            {
                return;
            }
            if (this.editedTask == null)
			{
                this.editedTask = new ScheduleTask();
                editedTask.RetentionValue = RemoteServiceSettings.Settings.RetentionValue;
                editedTask.ExceptFilesFilter.AddRange(RemoteServiceSettings.Settings.DefaultFilters);
			}
			
			editedTask.TaskName = tbxName.Text;
            editedTask.TaskDescription = tbxDescription.Text;

            editedTask.OnTaskSizeKnown += OnTaskSizeKnown;
            editedTask.OnFolderCounted += new ScheduleTask.FolderCountedHandler(OnFolderCounted);

            // The custom entry skips FillTask, leaving the resource lists empty from
            // BeforeActivate for the data page to fill.
            if (GetSelectedProfileID() == 0)
            {
		        Controller.GoTo("backup-data", "initialization", editedTask);
                return; 
            }
            
            FillTask(editedTask);
		    // After navigating, the schedule view's previousView is set so that its Back button
		    // returns to this page rather than to the data page.
		    Controller.GoTo("backup-schedule", "initialization", editedTask);
            (Controller.GetViewInstance("backup-schedule") as BackupWizardDefaultSchedulerView).previousView
                = "backup-profiles";
		}

		private void LoadProfiles()
		{
			// Any failure while loading discards the partly read document and replaces it with a
			// new empty one.
			try
			{
				if (File.Exists(FilePathProvider.BackupProfilesFilePath))
				{
					this.m_xmlProfiles.Load(FilePathProvider.BackupProfilesFilePath);
				}
			}
			catch
			{
				this.m_xmlProfiles = new XmlDocument();
			}
		}

		/// <summary>
		/// Only "profile" elements directly under a root "profiles" element are read. Example:
		/// three profiles, one with no paths, give two combo entries with the custom entry at index
		/// 2, which is always last.
		/// </summary>
		private void DisplayProfiles()
		{
			this.cbxProfile.BeginUpdate();
			this.cbxProfile.Items.Clear();

			XmlNodeList profiles = this.m_xmlProfiles.SelectNodes("profiles/profile");
		    if (profiles != null)
		        for (int i = 0; i < profiles.Count; )
		            DisplayProfile(profiles[i], i++);

            BackupProfile customDataProfile = new BackupProfile(0, ResourceStrings.GetString("LBLSELECTCUSTOMDATA"), null);
            this.cbxProfile.Items.Add(customDataProfile);

            // The saved index is restored only when editing and only when it is above 0; otherwise
            // the first item is selected.
            if (editedTask != null && selectedIndex > 0)
            {
                this.cbxProfile.SelectedItem = this.cbxProfile.Items[selectedIndex];
            }
            else
            {
                this.cbxProfile.SelectedItem = this.cbxProfile.Items[0];
            }
		    this.cbxProfile.EndUpdate();
		}

		private void DisplayProfile(XmlNode profile, int index)
		{
			BackupProfile backupProfile = new BackupProfile(profile);
			// Profiles without any paths element are left out of the list.
			if (backupProfile.GetResourcePaths().Length > 0)
				this.cbxProfile.Items.Add(backupProfile);
		}

		private void cbxProfile_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Stores the index for DisplayProfiles and shows the chosen profile's description
			// below the combo box.
			selectedIndex = cbxProfile.SelectedIndex;	
			lblDescription.Text = ((BackupProfile)cbxProfile.SelectedItem).Description;		
		}

        private void OnFolderCounted(ScheduleTask task)
        {
        }

        /// <summary>
        /// The quota check runs only once per task, and only for a limited account with no local
        /// backup active.
        /// </summary>
        private void OnTaskSizeKnown(ScheduleTask task)
        {
            //if the warning was not shown yet
            if (Singleton<AccountEngine>.Instance.Account != null && !Singleton<AccountEngine>.Instance.IsUnlimited && !task.LocalBackupActive && !task.WarningShown)
            {
                // MaxSize is multiplied by 1048576 to get bytes. Example: MaxSize 1024 gives
                // 1073741824; with 1000000000 used, a TotalSize above 73741824 triggers the
                // warning.
                double accQ = Singleton<AccountEngine>.Instance.Account.MaxSize * 1048576; //account quota in bytes
                double usedQ = Singleton<AccountEngine>.Instance.Account.UsedSize; //the used quota in bytes
                if (task.TotalSize > (accQ - usedQ))
                {
                    //if you can show the error
                    if (SettingsEngine<ClientSettingsEngine, ClientSettings>.Instance.Settings.ShowAcountTooSmallWarning)
                    {
                        // WarningShown is set before the dialog so the warning is not shown again
                        // for this task. A true result from the dialog turns the setting off, and
                        // that choice is saved right away.
                        task.WarningShown = true;
                        SettingsEngine<ClientSettingsEngine, ClientSettings>.Instance.Settings.ShowAcountTooSmallWarning = !AccountToSmallWarningDlg.PopupDialog(task.TaskName);
                        SettingsEngine<ClientSettingsEngine, ClientSettings>.Instance.Save();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// BackgroundPanel is not docked, so it is placed by hand between the header and the button
        /// bar with a 5 pixel margin. Example: header 46 high and button bar top 527 give top 51
        /// and height 476; width 711 gives width 701.
        /// </summary>
        private void MainPanel_SizeChanged(object sender, EventArgs e)
        {
            this.BackgroundPanel.Top = this.panel2.Height + 5;

            this.BackgroundPanel.Height = this.panel1.Top - this.BackgroundPanel.Top;
            this.BackgroundPanel.Left = 5;
            this.BackgroundPanel.Width = this.MainPanel.Width - 10;
        }

        private void tbxName_TextChanged(object sender, EventArgs e)
        {
            // A name of only whitespace is reset to empty. Setting Text raises this handler again,
            // which then finds an empty name and changes nothing more. A name with both text and
            // spaces is kept as typed.
            if (tbxName.Text.Trim().Length == 0)
                this.tbxName.Text = "";
            EnableNext();
        }

    }

    #region BackupProfile
	
	/// <summary>
	/// One backup profile, built either from a profile XML node or directly for the custom data
	/// entry. The combo box shows its Name through ToString.
	/// </summary>
	public class BackupProfile
	{
		#region Fields
		private readonly string[] paths;
		private readonly int id = -1;
		private readonly string name = string.Empty;
		private readonly string description = string.Empty;
		private readonly IList<FilterItem> filters = new List<FilterItem>();
		#endregion

		#region Constructors

		/// <summary>
		/// Used for the custom entry. Its paths stay null, so callers must not rely on
		/// GetResourcePaths for it; NextView branches away before FillTask. A null description
		/// becomes an empty string.
		/// </summary>
		public BackupProfile(int id, string text, string description)
		{
			this.id = id;
			this.name = text;
			if (description != null)
				this.description = description;
			paths = null;
		}

		/// <summary>
		/// Reads the id, a name and description (each resolved through a resource key with fallback
		/// to the plain element), paths, and exclude filters. A missing id element, or a
		/// non-numeric one, throws here, and so does a missing plain name or description element
		/// when the fallback is needed.
		/// </summary>
		public BackupProfile(XmlNode profileNode)
		{
			this.id = int.Parse(profileNode.SelectSingleNode("id").InnerText);

			XmlNode languagedName = profileNode.SelectSingleNode("languagedName");
			if (languagedName != null && languagedName.InnerText.Length > 0)
			{
				string languageName = string.Empty;
				try
				{
					languageName = ResourceStrings.GetString(languagedName.InnerText);
				}
				catch
				{
				}

				// The plain name element is used when the resource lookup throws or returns an
				// empty string.
				this.name = languageName.Length > 0 ? languageName : profileNode.SelectSingleNode("name").InnerText;
			}
			else
			{
				this.name = profileNode.SelectSingleNode("name").InnerText;
			}

			XmlNode languagedDescription = profileNode.SelectSingleNode("languagedDescription");
			if (languagedDescription != null && languagedDescription.InnerText.Length > 0)
			{
				string languageDescription = string.Empty;
				try
				{
					languageDescription = ResourceStrings.GetString(languagedDescription.InnerText);
				}
				catch
				{
				}

				this.description = languageDescription.Length > 0 ? languageDescription : profileNode.SelectSingleNode("description").InnerText;
			}
			else
			{
				this.description = profileNode.SelectSingleNode("description").InnerText;
			}

			// Paths keep the order of the document, which is the order FillTask adds them to the
			// task.
			XmlNodeList resourcePaths = profileNode.SelectNodes("paths/path");
			int resourcesCount = resourcePaths.Count;
			this.paths = new string[resourcesCount];
			for (int i = 0; i < resourcesCount; i++)
			{
				this.paths[i] = resourcePaths[i].InnerText;
			}

            // Name pattern filters are added before path filters, so FillTask copies them into the
            // task in that order.
            XmlNodeList excludedNamePatterns = profileNode.SelectNodes("exclude/filter");
            if(excludedNamePatterns != null)
            {
                resourcesCount = excludedNamePatterns.Count;
                if (resourcesCount > 0)
                {
                    for (int i = 0; i < resourcesCount; i++)
                    {
                        FilterItem item = new FilterItem();
                        item.Type = FilterItemType.NamePattern;
                        item.Content = excludedNamePatterns[i].InnerText;
                        filters.Add(item);
                    }
                }
            }

            XmlNodeList excludedPaths = profileNode.SelectNodes("exclude/path");
            if(excludedPaths != null)
            {
                resourcesCount = excludedPaths.Count;
                if (resourcesCount > 0)
                {
                    for (int i = 0; i < resourcesCount; i++)
                    {
                        FilterItem item = new FilterItem();
                        item.Type = FilterItemType.Path;
                        item.Content = excludedPaths[i].InnerText;
                        filters.Add(item);
                    }
                }
            }
		}

		#endregion

		#region Properties

		public int ID
		{
			get { return this.id; }
		}

		public string Name
		{
			get { return this.name; }
		}

		public string Description
		{
			get { return this.description; }
		}

		#endregion

		public override string ToString()
		{
			return this.Name;
		}

		public string[] GetResourcePaths()
		{
			// Returns the array field itself, so a caller's changes to the array show up in this
			// profile.
			return this.paths;
		}

		public IList<FilterItem> Filters
		{
			get { return filters; }
		}
	}
	#endregion
}
