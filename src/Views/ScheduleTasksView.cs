/*
 * Shows the scheduled backup tasks in a list, with a summary panel for the single selected task
 * and buttons to create, edit, start and delete tasks. Data comes from the remote TasksManager:
 * UpdateView pulls all tasks into TasksView, and selecting a task fills the summary through
 * UpdateTaskInfo. Remote events (tasks saved or loaded, backup status changes, counting progress)
 * and BackupService observer notifications can arrive off the UI thread, so they are marshalled
 * through Invoke before touching controls. The constructor subscribes to the remote events and
 * Dispose unsubscribes them, while Activated and Deactivated attach and detach the observer.
 * Button enabling is recalculated on every idle pass in DoIdle.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DalnoVan.Backuper;
using DalnoVan.Interfaces;
using DalnoVan.Trace;
using System.Collections;
using DalnoVan.Common.Scheduler;
using DalnoVan.Utils.System;
using DalnoVan.Forms;
using DalnoVan.Resources;
using DalnoVan.Common;
using DalnoVan.Diagnostics.Interfaces;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.Text;
using DalnoVan.Common.Scheduler.Schedulers;
using DalnoVan.ResourceModel;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.ResourceModel.Exchange;
using DalnoVan.Known.Objects.Framework;

namespace DalnoVan.Views
{
	/// <summary>
	/// This control is the scheduled tasks page of the application.
	/// </summary>
	public class ScheduleTasksView : System.Windows.Forms.UserControl, IView, IViewIdle, IObserver
	{
		private System.Windows.Forms.ColumnHeader SizeHeader;
		private System.Windows.Forms.ColumnHeader ActiveHeader;
		private System.Windows.Forms.ColumnHeader NextStart;
		private System.Windows.Forms.ColumnHeader LastStart;

		/// <summary>
		/// The main panel of this view.
		/// </summary>
		public System.Windows.Forms.Panel MainPanel;
		private DalnoVan.Common.Controls.BAPanel pnlDetailSummaryInformation;
		private System.Windows.Forms.Panel pnlSummaryInformationDisplay;

		private System.Windows.Forms.ListView SelectedResourcesView;
		private System.Windows.Forms.Label lblSelectedResources;
		/// <summary>
		/// Each summary row pairs a bold caption label (no Text suffix, e.g. lblTotalSize) with a
		/// value label carrying the Text suffix, which UpdateTaskInfo and OnTaskCounting fill in.
		/// </summary>
		private System.Windows.Forms.Label lblTotalSizeText;
		private System.Windows.Forms.Label lblTotalSize;
		private System.Windows.Forms.Label lblNumberofFilesText;
		private System.Windows.Forms.Label lblNumberofFiles;
		private System.Windows.Forms.Label lblNextStartDateText;
		private System.Windows.Forms.Label lblNextStartDate;
		private System.Windows.Forms.Label lblLastStartDateText;
		private System.Windows.Forms.Label lblLastStartDate;
		private System.Windows.Forms.Label lblCreatedText;
		private System.Windows.Forms.Label lblCreated;
		private System.Windows.Forms.Label lblFrequencyText;
		private System.Windows.Forms.Label lblFrequency;
		private System.Windows.Forms.Label lblDescriptionText;
		private System.Windows.Forms.Label lblTaskDescription;
		private System.Windows.Forms.Label lblSummaryText;
		/// <summary>
		/// Occupies the same bounds as pnlSummaryInformation inside pnlSummaryInformationDisplay;
		/// the code keeps one of the two visible at a time, this one when no single real task is
		/// selected.
		/// </summary>
		private System.Windows.Forms.Panel pnlSelectATask;
		private System.Windows.Forms.Label lblSelectTask;

		/// <summary>
		/// The resource column header of the selected resources list.
		/// </summary>
		public System.Windows.Forms.ColumnHeader ResourceHeader;
		private System.Windows.Forms.ColumnHeader TypeHeader;
		private System.Windows.Forms.Panel pnlButtonsInformation;
		private System.Windows.Forms.Button EditButton;
		private System.Windows.Forms.Button StartButton;
		private System.Windows.Forms.Button NewTaskButton;
		private System.Windows.Forms.Button DeleteTaskButton;
		private System.Windows.Forms.Panel TaskViewInformationPanel;
		/// <summary>
		/// Each item's Tag holds its ScheduleTask, except the "loading" placeholder added by
		/// UpdateTasks, whose Tag is null; code that reads Tag must allow for that.
		/// </summary>
		private BAListView TasksView;
		private System.Windows.Forms.ColumnHeader NameHeader;
		private System.Windows.Forms.PictureBox picSummaryImage;
		private System.Windows.Forms.Label lblDistance1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel pnlSummaryInformation;
		private System.Windows.Forms.Label lblLine;
		private System.ComponentModel.Container components;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ScheduleTasksView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// set the tasks treeview imageList
			TasksView.SmallImageList = BAResources.Instance.GetViewImageList("View.LocalView.Task");
			
			// The designer leaves both panels hidden, so the view starts in the "select a task"
			// state until a selection fills the summary.
			pnlSelectATask.Visible = true;
			pnlSummaryInformation.Visible= false;

			// These subscriptions are removed in Dispose with matching delegates; any handler
			// added here needs a matching removal there, or the remote managers keep this control
			// alive after disposal.
			FactoryManager.Instance.RemoteObjectsFactory.AppStatusManager.AppStatusChanged +=
			new DalnoVan.Remoting.Client.Interfaces.AppStatusChangedHandler(AppStatusManager_AppStatusChanged);
            FactoryManager.Instance.RemoteObjectsFactory.TasksManager.TasksSaved += new DalnoVan.Known.Objects.Framework.Action(OnTasksSaved);
			FactoryManager.Instance.RemoteObjectsFactory.TasksManager.TasksLoaded += new DalnoVan.Known.Objects.Framework.Action(OnTasksLoaded);
			FactoryManager.Instance.RemoteObjectsFactory.TasksManager.TaskCounting += new DalnoVan.Known.Objects.Framework.Action<string,long,long>(TasksManager_TaskCounting);

			// Seeds the cached flag so the first AppStatusChanged compares against the real
			// current status rather than the default false.
			isBackuping = DalnoVan.Known.Objects.Framework.Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AppStatusManager.AppStatus.IsBackuping;
			
			Localize();
		}

		/// <summary>
		/// Raised by the TasksManager with counting progress; it always marshals to the UI thread
		/// through a control's Invoke, so the control's handle must already exist when this fires.
		/// </summary>
		void TasksManager_TaskCounting(string taskName, long size, long filesCount)
		{
			DalnoVan.Known.Objects.Framework.Action<string,long,long> call =
			new DalnoVan.Known.Objects.Framework.Action<string,long,long>(OnTaskCounting);
			lblNumberofFiles.Invoke(call,new object[] { taskName,size,filesCount });
		}

		/// <summary>
		/// Ignores progress for any task other than the single selected one, matched by list item
		/// text. Example: counting reports "Docs" while "Mail" is selected, so nothing changes.
		/// </summary>
		void OnTaskCounting(string taskName, long size, long filesCount)
		{
			if( TasksView.SelectedIndices.Count == 1 &&
				TasksView.Items[TasksView.SelectedIndices[0]].Text == taskName )
			{
				// filesCount goes into the value label and size is formatted for display; the
				// caption labels keep their localized text.
				lblNumberofFilesText.Text = filesCount.ToString();
				lblTotalSizeText.Text = StringUtils.DisplaySizeFromBytes(size);
			}
		}

		/// <summary>
		/// Last seen backup state, updated on every status change, used to detect the end of a
		/// backup.
		/// </summary>
		bool isBackuping;

		void AppStatusManager_AppStatusChanged(DalnoVan.Entities.IAppStatus newStatus)
		{
			bool isNewBackuping = newStatus.IsBackuping;
			// True only on a backing-up to not-backing-up transition. Example: stored true, new
			// false gives a refresh; stored false, new true, or an unchanged status, does not.
			if( isBackuping!=isNewBackuping && isBackuping )
			{
				// working
				DalnoVan.Known.Objects.Framework.Action _call =
				new DalnoVan.Known.Objects.Framework.Action(UpdateView);
				// Invoke blocks the calling thread until UpdateView finishes on the UI thread.
				TasksView.Invoke(_call);
			}
			isBackuping = isNewBackuping;
		}

		void OnTasksSaved()
		{
			// Unlike the status handler, this one checks InvokeRequired, so it can be raised from
			// either thread.
			if( TasksView.InvokeRequired )
			{
                DalnoVan.Known.Objects.Framework.Action _call = new DalnoVan.Known.Objects.Framework.Action(UpdateView);
				TasksView.Invoke(_call);
			}
			else
			{
				UpdateView();
			}
		}

		/// <summary>
		/// A load is handled like a save: both rebuild the list from the manager.
		/// </summary>
		void OnTasksLoaded()
		{
			OnTasksSaved();
		}

		#region	Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// Removing with a new delegate works because delegate equality compares target and
				// method, so these detach the handlers added in the constructor.
				FactoryManager.Instance.RemoteObjectsFactory.AppStatusManager.AppStatusChanged -=
					new DalnoVan.Remoting.Client.Interfaces.AppStatusChangedHandler(AppStatusManager_AppStatusChanged);
				FactoryManager.Instance.RemoteObjectsFactory.TasksManager.TasksSaved -= new DalnoVan.Known.Objects.Framework.Action(OnTasksSaved);
				FactoryManager.Instance.RemoteObjectsFactory.TasksManager.TasksLoaded -= new DalnoVan.Known.Objects.Framework.Action(OnTasksLoaded);
				FactoryManager.Instance.RemoteObjectsFactory.TasksManager.TaskCounting -= new DalnoVan.Known.Objects.Framework.Action<string,long,long>(TasksManager_TaskCounting);
			}
			base.Dispose( disposing );
		}
		#endregion
		/// <summary>
		/// This method declaration is required by the Designer. 
		/// </summary>
		private void InitializeComponent()
		{
			this.MainPanel = new System.Windows.Forms.Panel();
			this.SizeHeader = new System.Windows.Forms.ColumnHeader();
			this.ActiveHeader = new System.Windows.Forms.ColumnHeader();
			this.NextStart = new System.Windows.Forms.ColumnHeader();
			this.LastStart = new System.Windows.Forms.ColumnHeader();
			this.pnlDetailSummaryInformation = new DalnoVan.Common.Controls.BAPanel();
			this.pnlSummaryInformationDisplay = new System.Windows.Forms.Panel();
			this.pnlSummaryInformation = new System.Windows.Forms.Panel();
			this.lblLine = new System.Windows.Forms.Label();
			this.SelectedResourcesView = new System.Windows.Forms.ListView();
			this.ResourceHeader = new System.Windows.Forms.ColumnHeader();
			this.TypeHeader = new System.Windows.Forms.ColumnHeader();
			this.lblSelectedResources = new System.Windows.Forms.Label();
			this.lblTotalSizeText = new System.Windows.Forms.Label();
			this.lblTotalSize = new System.Windows.Forms.Label();
			this.lblNumberofFilesText = new System.Windows.Forms.Label();
			this.lblNumberofFiles = new System.Windows.Forms.Label();
			this.lblNextStartDateText = new System.Windows.Forms.Label();
			this.lblNextStartDate = new System.Windows.Forms.Label();
			this.lblLastStartDateText = new System.Windows.Forms.Label();
			this.lblLastStartDate = new System.Windows.Forms.Label();
			this.lblCreatedText = new System.Windows.Forms.Label();
			this.lblCreated = new System.Windows.Forms.Label();
			this.lblFrequencyText = new System.Windows.Forms.Label();
			this.lblFrequency = new System.Windows.Forms.Label();
			this.lblDescriptionText = new System.Windows.Forms.Label();
			this.lblTaskDescription = new System.Windows.Forms.Label();
			this.lblSummaryText = new System.Windows.Forms.Label();
			this.picSummaryImage = new System.Windows.Forms.PictureBox();
			this.pnlSelectATask = new System.Windows.Forms.Panel();
			this.lblSelectTask = new System.Windows.Forms.Label();
			this.pnlButtonsInformation = new System.Windows.Forms.Panel();
			this.EditButton = new System.Windows.Forms.Button();
			this.StartButton = new System.Windows.Forms.Button();
			this.DeleteTaskButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.lblDistance1 = new System.Windows.Forms.Label();
			this.NewTaskButton = new System.Windows.Forms.Button();
			this.TaskViewInformationPanel = new System.Windows.Forms.Panel();
			this.TasksView = new DalnoVan.Views.BAListView();
			this.NameHeader = new System.Windows.Forms.ColumnHeader();
			this.MainPanel.SuspendLayout();
			this.pnlDetailSummaryInformation.SuspendLayout();
			this.pnlSummaryInformationDisplay.SuspendLayout();
			this.pnlSummaryInformation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picSummaryImage)).BeginInit();
			this.pnlSelectATask.SuspendLayout();
			this.pnlButtonsInformation.SuspendLayout();
			this.TaskViewInformationPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainPanel
			// 
			this.MainPanel.AutoScroll = true;
			this.MainPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(186)), ((System.Byte)(211)), ((System.Byte)(233)));
			this.MainPanel.Controls.Add(this.pnlDetailSummaryInformation);
			this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainPanel.Location = new System.Drawing.Point(0, 0);
			this.MainPanel.Name = "MainPanel";
			this.MainPanel.Size = new System.Drawing.Size(904, 589);
			this.MainPanel.TabIndex = 1;
			// 
			// SizeHeader
			// 
			this.SizeHeader.Text = "Size";
			this.SizeHeader.Width = 100;
			// 
			// ActiveHeader
			// 
			this.ActiveHeader.Text = "Active";
			this.ActiveHeader.Width = 111;
			// 
			// NextStart
			// 
			this.NextStart.Text = "Next Start";
			this.NextStart.Width = 81;
			// 
			// LastStart
			// 
			this.LastStart.Text = "Last Start";
			this.LastStart.Width = 107;
			// 
			// pnlDetailSummaryInformation
			// 
			this.pnlDetailSummaryInformation.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(244)), ((System.Byte)(247)), ((System.Byte)(250)));
			this.pnlDetailSummaryInformation.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(186)), ((System.Byte)(211)), ((System.Byte)(233)));
			this.pnlDetailSummaryInformation.Controls.Add(this.pnlSummaryInformationDisplay);
			this.pnlDetailSummaryInformation.Controls.Add(this.pnlButtonsInformation);
			this.pnlDetailSummaryInformation.Controls.Add(this.TaskViewInformationPanel);
			this.pnlDetailSummaryInformation.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlDetailSummaryInformation.Location = new System.Drawing.Point(0, 0);
			this.pnlDetailSummaryInformation.Name = "pnlDetailSummaryInformation";
			this.pnlDetailSummaryInformation.Padding = new System.Windows.Forms.Padding(1);
			this.pnlDetailSummaryInformation.Size = new System.Drawing.Size(904, 589);
			this.pnlDetailSummaryInformation.TabIndex = 29;
			// 
			// pnlSummaryInformationDisplay
			// 
			this.pnlSummaryInformationDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlSummaryInformationDisplay.AutoScroll = true;
			this.pnlSummaryInformationDisplay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlSummaryInformationDisplay.Controls.Add(this.pnlSummaryInformation);
			this.pnlSummaryInformationDisplay.Controls.Add(this.pnlSelectATask);
			this.pnlSummaryInformationDisplay.Location = new System.Drawing.Point(184, 16);
			this.pnlSummaryInformationDisplay.Name = "pnlSummaryInformationDisplay";
			this.pnlSummaryInformationDisplay.Size = new System.Drawing.Size(703, 517);
			this.pnlSummaryInformationDisplay.TabIndex = 40;
			this.pnlSummaryInformationDisplay.Resize += new System.EventHandler(this.pnlSummaryInformationDisplay_Resize);
			// 
			// pnlSummaryInformation
			// 
			this.pnlSummaryInformation.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlSummaryInformation.BackColor = System.Drawing.Color.White;
			this.pnlSummaryInformation.Controls.Add(this.lblLine);
			this.pnlSummaryInformation.Controls.Add(this.SelectedResourcesView);
			this.pnlSummaryInformation.Controls.Add(this.lblSelectedResources);
			this.pnlSummaryInformation.Controls.Add(this.lblTotalSizeText);
			this.pnlSummaryInformation.Controls.Add(this.lblTotalSize);
			this.pnlSummaryInformation.Controls.Add(this.lblNumberofFilesText);
			this.pnlSummaryInformation.Controls.Add(this.lblNumberofFiles);
			this.pnlSummaryInformation.Controls.Add(this.lblNextStartDateText);
			this.pnlSummaryInformation.Controls.Add(this.lblNextStartDate);
			this.pnlSummaryInformation.Controls.Add(this.lblLastStartDateText);
			this.pnlSummaryInformation.Controls.Add(this.lblLastStartDate);
			this.pnlSummaryInformation.Controls.Add(this.lblCreatedText);
			this.pnlSummaryInformation.Controls.Add(this.lblCreated);
			this.pnlSummaryInformation.Controls.Add(this.lblFrequencyText);
			this.pnlSummaryInformation.Controls.Add(this.lblFrequency);
			this.pnlSummaryInformation.Controls.Add(this.lblDescriptionText);
			this.pnlSummaryInformation.Controls.Add(this.lblTaskDescription);
			this.pnlSummaryInformation.Controls.Add(this.lblSummaryText);
			this.pnlSummaryInformation.Controls.Add(this.picSummaryImage);
			this.pnlSummaryInformation.Location = new System.Drawing.Point(0, 0);
			this.pnlSummaryInformation.Name = "pnlSummaryInformation";
			this.pnlSummaryInformation.Size = new System.Drawing.Size(701, 515);
			this.pnlSummaryInformation.TabIndex = 4;
			this.pnlSummaryInformation.Visible = false;
			// 
			// lblLine
			// 
			this.lblLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblLine.Location = new System.Drawing.Point(5, 32);
			this.lblLine.Name = "lblLine";
			this.lblLine.Size = new System.Drawing.Size(627, 1);
			this.lblLine.TabIndex = 19;
			// 
			// SelectedResourcesView
			// 
			this.SelectedResourcesView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.SelectedResourcesView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.SelectedResourcesView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																									this.ResourceHeader,
																									this.TypeHeader});
			this.SelectedResourcesView.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.SelectedResourcesView.FullRowSelect = true;
			this.SelectedResourcesView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.SelectedResourcesView.Location = new System.Drawing.Point(5, 239);
			this.SelectedResourcesView.Name = "SelectedResourcesView";
			this.SelectedResourcesView.Size = new System.Drawing.Size(691, 271);
			this.SelectedResourcesView.TabIndex = 2;
			this.SelectedResourcesView.UseCompatibleStateImageBehavior = false;
			this.SelectedResourcesView.View = System.Windows.Forms.View.Details;
			// 
			// ResourceHeader
			// 
			this.ResourceHeader.Text = "Resource";
			this.ResourceHeader.Width = 250;
			// 
			// TypeHeader
			// 
			this.TypeHeader.Text = "Type";
			this.TypeHeader.Width = 86;
			// 
			// lblSelectedResources
			// 
			this.lblSelectedResources.AutoSize = true;
			this.lblSelectedResources.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSelectedResources.Location = new System.Drawing.Point(5, 218);
			this.lblSelectedResources.Name = "lblSelectedResources";
			this.lblSelectedResources.Size = new System.Drawing.Size(120, 13);
			this.lblSelectedResources.TabIndex = 18;
			this.lblSelectedResources.Text = "Selected resources:";
			this.lblSelectedResources.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTotalSizeText
			// 
			this.lblTotalSizeText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblTotalSizeText.AutoSize = true;
			this.lblTotalSizeText.Location = new System.Drawing.Point(165, 187);
			this.lblTotalSizeText.Name = "lblTotalSizeText";
			this.lblTotalSizeText.Size = new System.Drawing.Size(75, 13);
			this.lblTotalSizeText.TabIndex = 17;
			this.lblTotalSizeText.Text = "TotalSize Text";
			this.lblTotalSizeText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTotalSize
			// 
			this.lblTotalSize.AutoSize = true;
			this.lblTotalSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTotalSize.Location = new System.Drawing.Point(5, 187);
			this.lblTotalSize.Name = "lblTotalSize";
			this.lblTotalSize.Size = new System.Drawing.Size(66, 13);
			this.lblTotalSize.TabIndex = 16;
			this.lblTotalSize.Text = "Total size:";
			this.lblTotalSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblNumberofFilesText
			// 
			this.lblNumberofFilesText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblNumberofFilesText.AutoSize = true;
			this.lblNumberofFilesText.Location = new System.Drawing.Point(165, 166);
			this.lblNumberofFilesText.Name = "lblNumberofFilesText";
			this.lblNumberofFilesText.Size = new System.Drawing.Size(98, 13);
			this.lblNumberofFilesText.TabIndex = 15;
			this.lblNumberofFilesText.Text = "NumberofFiles Text";
			this.lblNumberofFilesText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblNumberofFiles
			// 
			this.lblNumberofFiles.AutoSize = true;
			this.lblNumberofFiles.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNumberofFiles.Location = new System.Drawing.Point(5, 166);
			this.lblNumberofFiles.Name = "lblNumberofFiles";
			this.lblNumberofFiles.Size = new System.Drawing.Size(96, 13);
			this.lblNumberofFiles.TabIndex = 14;
			this.lblNumberofFiles.Text = "Number of files:";
			this.lblNumberofFiles.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblNextStartDateText
			// 
			this.lblNextStartDateText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblNextStartDateText.AutoSize = true;
			this.lblNextStartDateText.Location = new System.Drawing.Point(165, 135);
			this.lblNextStartDateText.Name = "lblNextStartDateText";
			this.lblNextStartDateText.Size = new System.Drawing.Size(104, 13);
			this.lblNextStartDateText.TabIndex = 13;
			this.lblNextStartDateText.Text = "Next Start Date Text";
			this.lblNextStartDateText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblNextStartDate
			// 
			this.lblNextStartDate.AutoSize = true;
			this.lblNextStartDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNextStartDate.Location = new System.Drawing.Point(5, 135);
			this.lblNextStartDate.Name = "lblNextStartDate";
			this.lblNextStartDate.Size = new System.Drawing.Size(95, 13);
			this.lblNextStartDate.TabIndex = 12;
			this.lblNextStartDate.Text = "Next start date:";
			this.lblNextStartDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblLastStartDateText
			// 
			this.lblLastStartDateText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblLastStartDateText.AutoSize = true;
			this.lblLastStartDateText.Location = new System.Drawing.Point(165, 114);
			this.lblLastStartDateText.Name = "lblLastStartDateText";
			this.lblLastStartDateText.Size = new System.Drawing.Size(93, 13);
			this.lblLastStartDateText.TabIndex = 11;
			this.lblLastStartDateText.Text = "LastStartDateText";
			this.lblLastStartDateText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblLastStartDate
			// 
			this.lblLastStartDate.AutoSize = true;
			this.lblLastStartDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblLastStartDate.Location = new System.Drawing.Point(5, 114);
			this.lblLastStartDate.Name = "lblLastStartDate";
			this.lblLastStartDate.Size = new System.Drawing.Size(93, 13);
			this.lblLastStartDate.TabIndex = 10;
			this.lblLastStartDate.Text = "Last start date:";
			this.lblLastStartDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblCreatedText
			// 
			this.lblCreatedText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblCreatedText.AutoSize = true;
			this.lblCreatedText.Location = new System.Drawing.Point(165, 62);
			this.lblCreatedText.Name = "lblCreatedText";
			this.lblCreatedText.Size = new System.Drawing.Size(65, 13);
			this.lblCreatedText.TabIndex = 9;
			this.lblCreatedText.Text = "CreatedText";
			this.lblCreatedText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblCreated
			// 
			this.lblCreated.AutoSize = true;
			this.lblCreated.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCreated.Location = new System.Drawing.Point(5, 62);
			this.lblCreated.Name = "lblCreated";
			this.lblCreated.Size = new System.Drawing.Size(55, 13);
			this.lblCreated.TabIndex = 8;
			this.lblCreated.Text = "Created:";
			this.lblCreated.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblFrequencyText
			// 
			this.lblFrequencyText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblFrequencyText.AutoSize = true;
			this.lblFrequencyText.Location = new System.Drawing.Point(165, 93);
			this.lblFrequencyText.Name = "lblFrequencyText";
			this.lblFrequencyText.Size = new System.Drawing.Size(78, 13);
			this.lblFrequencyText.TabIndex = 7;
			this.lblFrequencyText.Text = "FrequencyText";
			this.lblFrequencyText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblFrequency
			// 
			this.lblFrequency.AutoSize = true;
			this.lblFrequency.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblFrequency.Location = new System.Drawing.Point(5, 93);
			this.lblFrequency.Name = "lblFrequency";
			this.lblFrequency.Size = new System.Drawing.Size(71, 13);
			this.lblFrequency.TabIndex = 6;
			this.lblFrequency.Text = "Frequence:";
			this.lblFrequency.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDescriptionText
			// 
			this.lblDescriptionText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblDescriptionText.AutoSize = true;
			this.lblDescriptionText.Location = new System.Drawing.Point(165, 41);
			this.lblDescriptionText.Name = "lblDescriptionText";
			this.lblDescriptionText.Size = new System.Drawing.Size(81, 13);
			this.lblDescriptionText.TabIndex = 5;
			this.lblDescriptionText.Text = "DescriptionText";
			this.lblDescriptionText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTaskDescription
			// 
			this.lblTaskDescription.AutoSize = true;
			this.lblTaskDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTaskDescription.Location = new System.Drawing.Point(5, 41);
			this.lblTaskDescription.Name = "lblTaskDescription";
			this.lblTaskDescription.Size = new System.Drawing.Size(75, 13);
			this.lblTaskDescription.TabIndex = 4;
			this.lblTaskDescription.Text = "Description:";
			this.lblTaskDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblSummaryText
			// 
			this.lblSummaryText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSummaryText.Location = new System.Drawing.Point(28, 8);
			this.lblSummaryText.Name = "lblSummaryText";
			this.lblSummaryText.Size = new System.Drawing.Size(599, 23);
			this.lblSummaryText.TabIndex = 2;
			this.lblSummaryText.Text = "Summary of";
			this.lblSummaryText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// picSummaryImage
			// 
			this.picSummaryImage.Location = new System.Drawing.Point(5, 11);
			this.picSummaryImage.Name = "picSummaryImage";
			this.picSummaryImage.Size = new System.Drawing.Size(18, 18);
			this.picSummaryImage.TabIndex = 1;
			this.picSummaryImage.TabStop = false;
			// 
			// pnlSelectATask
			// 
			this.pnlSelectATask.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlSelectATask.BackColor = System.Drawing.Color.White;
			this.pnlSelectATask.Controls.Add(this.lblSelectTask);
			this.pnlSelectATask.Location = new System.Drawing.Point(0, 0);
			this.pnlSelectATask.Name = "pnlSelectATask";
			this.pnlSelectATask.Size = new System.Drawing.Size(701, 515);
			this.pnlSelectATask.TabIndex = 2;
			this.pnlSelectATask.Visible = false;
			// 
			// lblSelectTask
			// 
			this.lblSelectTask.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSelectTask.Location = new System.Drawing.Point(8, 8);
			this.lblSelectTask.Name = "lblSelectTask";
			this.lblSelectTask.Size = new System.Drawing.Size(408, 23);
			this.lblSelectTask.TabIndex = 0;
			this.lblSelectTask.Text = "<<Select a task";
			// 
			// pnlButtonsInformation
			// 
			this.pnlButtonsInformation.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(244)), ((System.Byte)(247)), ((System.Byte)(250)));
			this.pnlButtonsInformation.Controls.Add(this.EditButton);
			this.pnlButtonsInformation.Controls.Add(this.StartButton);
			this.pnlButtonsInformation.Controls.Add(this.DeleteTaskButton);
			this.pnlButtonsInformation.Controls.Add(this.label1);
			this.pnlButtonsInformation.Controls.Add(this.lblDistance1);
			this.pnlButtonsInformation.Controls.Add(this.NewTaskButton);
			this.pnlButtonsInformation.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtonsInformation.Location = new System.Drawing.Point(1, 546);
			this.pnlButtonsInformation.Name = "pnlButtonsInformation";
			this.pnlButtonsInformation.Size = new System.Drawing.Size(902, 42);
			this.pnlButtonsInformation.TabIndex = 39;
			// 
			// EditButton
			// 
			this.EditButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.EditButton.BackColor = System.Drawing.SystemColors.Control;
			this.EditButton.Enabled = false;
			this.EditButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.EditButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.EditButton.Location = new System.Drawing.Point(670, 0);
			this.EditButton.Name = "EditButton";
			this.EditButton.Size = new System.Drawing.Size(104, 23);
			this.EditButton.TabIndex = 5;
			this.EditButton.Text = "Edit Task";
			this.EditButton.UseVisualStyleBackColor = false;
			this.EditButton.Click += new System.EventHandler(this.EditButton_Click);
			// 
			// StartButton
			// 
			this.StartButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.StartButton.BackColor = System.Drawing.SystemColors.Control;
			this.StartButton.Enabled = false;
			this.StartButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.StartButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.StartButton.Location = new System.Drawing.Point(558, 0);
			this.StartButton.Name = "StartButton";
			this.StartButton.Size = new System.Drawing.Size(104, 23);
			this.StartButton.TabIndex = 4;
			this.StartButton.Text = "Start task";
			this.StartButton.UseVisualStyleBackColor = false;
			this.StartButton.Click += new System.EventHandler(this.StartButton_Click);
			// 
			// DeleteTaskButton
			// 
			this.DeleteTaskButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.DeleteTaskButton.BackColor = System.Drawing.SystemColors.Control;
			this.DeleteTaskButton.Enabled = false;
			this.DeleteTaskButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.DeleteTaskButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.DeleteTaskButton.Location = new System.Drawing.Point(782, 0);
			this.DeleteTaskButton.Name = "DeleteTaskButton";
			this.DeleteTaskButton.Size = new System.Drawing.Size(104, 23);
			this.DeleteTaskButton.TabIndex = 6;
			this.DeleteTaskButton.Text = "Delete";
			this.DeleteTaskButton.UseVisualStyleBackColor = false;
			this.DeleteTaskButton.Click += new System.EventHandler(this.DeleteTaskButton_Click);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(772, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(13, 23);
			this.label1.TabIndex = 25;
			// 
			// lblDistance1
			// 
			this.lblDistance1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDistance1.Location = new System.Drawing.Point(660, 8);
			this.lblDistance1.Name = "lblDistance1";
			this.lblDistance1.Size = new System.Drawing.Size(13, 23);
			this.lblDistance1.TabIndex = 23;
			// 
			// NewTaskButton
			// 
			this.NewTaskButton.BackColor = System.Drawing.SystemColors.Control;
			this.NewTaskButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.NewTaskButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.NewTaskButton.Location = new System.Drawing.Point(25, 0);
			this.NewTaskButton.Name = "NewTaskButton";
			this.NewTaskButton.Size = new System.Drawing.Size(96, 23);
			this.NewTaskButton.TabIndex = 3;
			this.NewTaskButton.Text = "New Task";
			this.NewTaskButton.UseVisualStyleBackColor = false;
			this.NewTaskButton.Click += new System.EventHandler(this.NewTaskButton_Click);
			// 
			// TaskViewInformationPanel
			// 
			this.TaskViewInformationPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.TaskViewInformationPanel.Controls.Add(this.TasksView);
			this.TaskViewInformationPanel.Location = new System.Drawing.Point(16, 16);
			this.TaskViewInformationPanel.Name = "TaskViewInformationPanel";
			this.TaskViewInformationPanel.Size = new System.Drawing.Size(151, 517);
			this.TaskViewInformationPanel.TabIndex = 38;
			// 
			// TasksView
			// 
			this.TasksView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TasksView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.NameHeader});
			this.TasksView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TasksView.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.TasksView.FullRowSelect = true;
			this.TasksView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.TasksView.HideSelection = false;
			this.TasksView.Location = new System.Drawing.Point(0, 0);
			this.TasksView.Name = "TasksView";
			this.TasksView.Size = new System.Drawing.Size(151, 517);
			this.TasksView.TabIndex = 1;
			this.TasksView.UseCompatibleStateImageBehavior = false;
			this.TasksView.View = System.Windows.Forms.View.Details;
			this.TasksView.SelectedIndexChanged += new System.EventHandler(this.TasksView_SelectedIndexChanged);
			this.TasksView.DoubleClick += new System.EventHandler(this.TasksView_DoubleClick);
			this.TasksView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TasksView_MouseUp);
			this.TasksView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TasksView_KeyDown);
			this.TasksView.DeleteAction += new DalnoVan.Known.Objects.Framework.Action(this.TasksView_DeleteAction);
			// 
			// NameHeader
			// 
			this.NameHeader.Text = "Name";
			this.NameHeader.Width = 150;
			// 
			// ScheduleTasksView
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(244)), ((System.Byte)(247)), ((System.Byte)(250)));
			this.Controls.Add(this.MainPanel);
			this.Name = "ScheduleTasksView";
			this.Size = new System.Drawing.Size(904, 589);
			this.MainPanel.ResumeLayout(false);
			this.pnlDetailSummaryInformation.ResumeLayout(false);
			this.pnlSummaryInformationDisplay.ResumeLayout(false);
			this.pnlSummaryInformation.ResumeLayout(false);
			this.pnlSummaryInformation.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picSummaryImage)).EndInit();
			this.pnlSelectATask.ResumeLayout(false);
			this.pnlButtonsInformation.ResumeLayout(false);
			this.TaskViewInformationPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Forwards the list's own delete action to the Delete button handler, so confirmation and
		/// the refusal rules apply the same way.
		/// </summary>
		private void TasksView_DeleteAction()
		{
		DeleteTaskButton_Click(null, new EventArgs());
		}

		//**************************************** IView interface ********************************************/
		/// <summary>
		/// Called by the MainForm to determine whether we can activate this view.
		/// </summary>
		public bool CanActivate(bool onActivation)
		{
			// accepts to be the current view
			return true;
		}

		/// <summary>
		/// Called before changing to this view.
		/// </summary>
		public void BeforeActivate()
		{
			// Rebuilds the task list from the manager each time the view is about to be shown.
			UpdateView();
		}

		/// <summary>
		/// Called when changing to this view.
		/// </summary>
		public void Activated()
		{
			// Registers for BackupService notifications only while this view is active;
			// Deactivated detaches it again, and IObserver.Update handles the calls.
			BackupService.Instance.Subject.Attach(this);
            // Refreshes the summary for whatever is still selected from the last visit.
            TasksView_SelectedIndexChanged(this, null);
		}

		/// <summary>
		/// Called by the MainForm to determine whether we can change to other view.
		/// </summary>
		public bool CanDeactivate(bool onDeactivation)
		{
			// accepts to change to other view
			return true;
		}

		/// <summary>
		/// Called when changing to other view.
		/// </summary>
		public void Deactivated()
		{
			// Mirrors the Attach in Activated; without it, notifications would keep reaching an
			// inactive view.
			BackupService.Instance.Subject.Detach(this);
		}

		//**************************************** END OF IView interface ********************************************/

		private void ManageCursorState()
		{
			// Shows the wait cursor over the page only while the backup service is processing and
			// the main form's expDetailsTasksPanel is hidden; otherwise the arrow is shown.
			bool isWaitStatus = DalnoVan.Backuper.BackupService.Instance.Processing;
			if( !isWaitStatus )
			{
				// Assigns only on a change, because this runs on every idle pass.
				if( pnlDetailSummaryInformation.Cursor != System.Windows.Forms.Cursors.Arrow )
					pnlDetailSummaryInformation.Cursor = System.Windows.Forms.Cursors.Arrow;
			}
			else
			{
				pnlDetailSummaryInformation.Cursor = ((BAMainForm)Controller.MainForm).expDetailsTasksPanel.Visible == false ?
					System.Windows.Forms.Cursors.WaitCursor:System.Windows.Forms.Cursors.Arrow;
			}
		}

		//**************************************** IViewIdle interface ********************************************/

		void IViewIdle.DoIdle()
		{
            // Creating tasks is allowed only once the manager reports its tasks are loaded.
            NewTaskButton.Enabled = FactoryManager.Instance.RemoteObjectsFactory.TasksManager.IsTasksLoaded();
			if( !FactoryManager.Instance.RemoteObjectsFactory.TasksManager.IsTasksLoaded() )
			{
				// While tasks are loading, the list holds only the placeholder item, so every
				// per-task action is disabled.
				DeleteTaskButton.Enabled = StartButton.Enabled = EditButton.Enabled = false;
				return;
			}

			// Delete works on any number of selected items, Edit needs at least one, and Start
			// also needs the client online with no backup or restore in progress.
			DeleteTaskButton.Enabled = TasksView.Items.Count>0 && TasksView.SelectedItems.Count>0;
			StartButton.Enabled = !ClientApplicationStatus.Status.IsProcessingBackupOrRestore && ClientApplicationStatus.Status.IsStatusOnline && TasksView.SelectedItems.Count>0;
			EditButton.Enabled = TasksView.SelectedItems.Count > 0;

			ManageCursorState();
		}
		//**************************************** END OF IViewIdle interface ********************************************/

		//**************************************** IObserver interface ********************************************/

		/// <summary>
		/// This is the method that the Subject calls to notify observers
		/// of a change in the subject's state.
		/// </summary>
		void IObserver.Update(ISubject subject, string mode, object data)
		{
			// Logs each notification with this type name and the mode string at verbose level.
			DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DiagnosticLevel.Verbose, 
				new object[]{GetType().ToString(), mode}, "");

			// Only the two modes below cause a refresh; every other mode is ignored. Both marshal
			// UpdateView to the UI thread because the subject may notify from another thread.
			switch( mode )
			{
				case "backup-finished":
				{
					TasksView.Invoke( new SimpleCall(this.UpdateView) );
					break;
				}
				case "scheduler-tasks-loaded":
				{
					TasksView.Invoke( new SimpleCall(this.UpdateView) );
					break;
				}
			}	
		}
		
		//**************************************** END IObserver interface ********************************************/

		internal void UpdateView()
		{
			try
			{
				// Skips the refresh when the remote factory is not available yet.
				if (FactoryManager.Instance.RemoteObjectsFactory != null)
				{
					UpdateTasks( FactoryManager.Instance.RemoteObjectsFactory.TasksManager.GetAllTasks() );
				}
			}
			catch (Exception ex)
			{
				// The error is logged and then rethrown, so callers such as event handlers still
				// see the failure.
				Logging.Instance.LogError("Failed to update view", ex);
				throw;
			}
		}
		
		/// <summary>
		/// This method updates the task list with the tasks from the array list.
		/// </summary>
		/// <param name="tasks">The list containing the ScheduleTask objects.</param>
		internal void UpdateTasks(ArrayList tasks)
		{
			// Before tasks are loaded, the list shows a single localized "loading" item with a
			// null Tag and the inactive image, and the previous contents are discarded.
			if (!FactoryManager.Instance.RemoteObjectsFactory.TasksManager.IsTasksLoaded())
			{
				TasksView.BeginUpdate();
				TasksView.Items.Clear();
				ListViewItem item = new ListViewItem();
				item.Text = ResourceStrings.GetString("LOADINGTASKS");
				item.Tag = null;
				item.ImageIndex = 1;
				TasksView.Items.Add(item);
				TasksView.EndUpdate();
			}
			else
			{
				// Remembers the task behind a single selection so it can be reselected after the
				// rebuild; a multiple selection is not kept.
				ScheduleTask prevSelected = null;
				if (TasksView.SelectedIndices.Count == 1)
				{
					prevSelected = TasksView.SelectedItems[0].Tag as ScheduleTask;
				}

				TasksView.BeginUpdate();
				TasksView.Items.Clear();

				foreach (ScheduleTask task in tasks)
				{
					ListViewItem item = new ListViewItem();
					item.Text = task.TaskName;
					item.Tag = task;

					// Reselection relies on ScheduleTask.Equals, because the list gets new task
					// objects from GetAllTasks rather than the ones stored in the old Tags.
					if(task.Equals(prevSelected))
					{
						item.Selected = true;
					}

					// Image 0 marks an active task and image 1 an inactive one; the loading
					// placeholder also uses image 1.
					item.ImageIndex = task.Active ? 0 : 1;
					TasksView.Items.Add(item);
				}

				// Clearing and refilling Items can leave the summary showing the old state, so it
				// is refreshed explicitly before EndUpdate.
				TasksView_SelectedIndexChanged(this, null);

				TasksView.EndUpdate();
			}
		}

		/// <summary>
		/// This method starts the wizard for a new task.
		/// </summary>
		private void NewTaskButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The wait cursor covers building the new task and the dialog, and is put back to
				// default just before the modal dialog opens.
				Controller.MainForm.Cursor = Cursors.WaitCursor;
				ScheduleTask task = new ScheduleTask();
				task.RetentionValue = RemoteServiceSettings.Settings.RetentionValue;
				// The default schedule starts fifteen minutes from now. Example: at 14:50 the
				// start is hour 15, minute 5; at 23:50 it wraps to hour 0, minute 5.
				DateTime time = DateTime.Now.AddMinutes(15);
				task.RealScheduler.StartHour=time.Hour;
				task.RealScheduler.StartMinute=time.Minute;
				task.IsNewTask=true;
				// The name comes from the manager so it differs from the existing tasks; it is
				// also the key used after the dialog to clear the editing flag and fetch the saved
				// task.
				task.TaskName = FactoryManager.Instance.RemoteObjectsFactory.TasksManager.CreateNewTaskName();
				task.Editing = true;
				task.ExceptFilesFilter.AddRange(RemoteServiceSettings.Settings.DefaultFilters);
				// The edit state is populated before BackupTabView is constructed and shown, and
				// is cleared again after the dialog closes.
				Controller.State.Name = "edit-scheduler-task";
				Controller.State.Data = new DalnoVan.Common.StateConstants.ScheduleTaskStateData(task, null);
				BackupTabView backup = new BackupTabView();

				Controller.MainForm.Cursor = Cursors.Default;
				// start the wizard
				backup.ShowDialog();
				// Clears the editing flag by name whether the wizard saved the task or was
				// cancelled.
				FactoryManager.Instance.RemoteObjectsFactory.TasksManager.SetEditingStatus( task.TaskName, false );
				Controller.MainForm.Refresh();

				UpdateView();
				// set back the old state
				Controller.State.Name = string.Empty;
				Controller.State.Data = null;

				if (backup.StartImmediately)
				{
					// Starts the saved copy fetched from the manager by name, not the local object
					// built above.
					this.StartTask( FactoryManager.Instance.RemoteObjectsFactory.TasksManager.GetTaskByName( task.TaskName ) );
				}
			}
			catch (Exception ex)
			{
				// Logged and rethrown; if the dialog throws, Controller.State is not reset here.
				Logging.Instance.LogError("Failed to create a new task", ex);
				throw;
			}
		}

		/// <summary>
		/// This method is the event handler for the delete button which is displayed next to 
		/// the task list. It deletes the selected task.
		/// </summary>
		private void DeleteTaskButton_Click(object sender, System.EventArgs e)
		{
			// Also reached from TasksView_DeleteAction with a null sender, so the empty selection
			// check here matters.
			if (TasksView.SelectedItems.Count == 0)
			{
				return;
			}

			if (TasksView.SelectedItems.Count == 1)
			{
				// One selected task gets a confirmation naming it; several get a general plural
				// confirmation. Declining deletes nothing.
				if (!MessageDialogs.QueryMessage(String.Format(ResourceStrings.GetString("DELETE_SCHEDULER_TASK_QUERY"), TasksView.SelectedItems[0].Text), true))
				{
					return;
				}
			}
			else
			{
				if (!MessageDialogs.QueryMessage(ResourceStrings.GetString("DELETE_SCHEDULER_TASKS_QUERY"), true))
				{
					return;
				}
			}

			// a list for names of the tasks to be deleted 
			System.Collections.Generic.List<string> tasksToDelete = new System.Collections.Generic.List<string>( FactoryManager.Instance.RemoteObjectsFactory.TasksManager.GetAllTaskNames() ); 

			// Walks the selection from last to first, deleting only names the manager still knows;
			// each deleted name is removed from the local list, so a repeated name is deleted at
			// most once.
			for (int i = TasksView.SelectedItems.Count - 1; i >= 0; i--)
			{
				string taskName = TasksView.SelectedItems[i].Text;
				int index = tasksToDelete.IndexOf( taskName );
				if( -1 != index )
				{
					string currentTaskName = FactoryManager.Instance.RemoteObjectsFactory.TasksManager.GetCurrentTaskName();
					// The task currently reported as running, or any task while a backup runs, is
					// reported as undeletable and left in place; other selected tasks are still
					// deleted.
					if( currentTaskName == taskName || ClientApplicationStatus.Status.IsBackuping )
					{
						MessageDialogs.ShowInformationMessage( ResourceStrings.GetString("CANT_DELETE") + " : " + taskName, true );
					}
					else
					{
						FactoryManager.Instance.RemoteObjectsFactory.TasksManager.DeleteTask(taskName);
						tasksToDelete.RemoveAt( index );
					}
				}
			}

			// Rebuilds the list, then shows the "select a task" panel if nothing is left selected.
			UpdateView();

			this.UpdatePanelsView();
		}

		/// <summary>
		/// This method starts the selected task.
		/// </summary>
		private void StartButton_Click(object sender, System.EventArgs e)
		{
			if(TasksView.SelectedItems.Count == 1)
			{
				// Disabled immediately so a second click cannot start the task twice; the next
				// DoIdle pass enables it again from the application status.
				StartButton.Enabled = false;

				this.StartTask(TasksView.SelectedItems[0].Tag as ScheduleTask);
			}
		}

		private void StartTask(ScheduleTask task)
		{
			//If no resources have been selected, display an error.

			if (!task.HasResources())
			{
				// A task with no resources is refused with an error naming the task, and the main
				// form is not asked to start it.
				string noResources = task.TaskName + ": " + ResourceStrings.GetString("NO_RESOURCES_SELECTED");
				MessageDialogs.ShowErrorMessage(noResources, true);
				return;
			}

			// get current MainForm
			((BAMainForm)Controller.MainForm).StartTask(task);

		}

		/// <summary>
		/// Replaces the designer's placeholder texts with localized strings; it runs once from the
		/// constructor, so later language changes are not picked up here.
		/// </summary>
		protected void Localize()
		{
			NameHeader.Text = ResourceStrings.GetString("NAMEHEADER");
			SizeHeader.Text = ResourceStrings.GetString("TASKSIZEHEADER");
			ActiveHeader.Text = ResourceStrings.GetString("ACTIVEHEADER");
			NextStart.Text = ResourceStrings.GetString("NEXTSTART");
			LastStart.Text = ResourceStrings.GetString("LASTSTART");

			NewTaskButton.Text = ResourceStrings.GetString("NEWTASKBUTTON");
			DeleteTaskButton.Text = ResourceStrings.GetString("DELETETASKBUTTON");
			StartButton.Text = ResourceStrings.GetString("STARTSELECTED");

			lblSelectTask.Text = ResourceStrings.GetString("SELECTTASK");

			ResourceHeader.Text = ResourceStrings.GetString("RESOURCEHEADER");
			TypeHeader.Text = ResourceStrings.GetString("TYPEHEADER");

			lblSummaryText.Text = ResourceStrings.GetString("SUMMARY_TEXT");
			lblTaskDescription.Text = ResourceStrings.GetString("DESCRIPTIONHEADER");
			lblFrequency.Text = ResourceStrings.GetString("FREQUENCE_TEXT");
			lblCreated.Text = ResourceStrings.GetString("CREATEDDATEHEADER");
			lblLastStartDate.Text = ResourceStrings.GetString("LAST_START_DATE");
			lblNextStartDate.Text = ResourceStrings.GetString("NEXT_START_DATE");
			lblNumberofFiles.Text = ResourceStrings.GetString("NUMBER_OF_FILES");
			lblTotalSize.Text = ResourceStrings.GetString("TOTAL_SIZE");
			lblSelectedResources.Text = ResourceStrings.GetString("SELECTED_RESOURCES");
			EditButton.Text = ResourceStrings.GetString("EDIT_TASK");
		}

		private void EditButton_Click(object sender, System.EventArgs e)
		{
			if (TasksView.SelectedItems.Count == 1)
			{
				// Stored so the same list item can be updated in place after the dialog, without
				// rebuilding the list.
				int selectedIndex = TasksView.SelectedIndices[0];

				// Disabled while the dialog is open; if the task is no longer found, the method
				// returns and the button stays disabled until the next DoIdle pass.
				EditButton.Enabled = false;
				// Looks up the task by the item text, so it edits the manager's current copy
				// rather than the object in the item's Tag.
				ScheduleTask selectedTask = FactoryManager.Instance.RemoteObjectsFactory.TasksManager.GetTaskByName( TasksView.SelectedItems[0].Text );
				if( null == selectedTask )
					return;

				// The editing flag is set before the dialog and cleared after it whether or not
				// the edit was saved.
				FactoryManager.Instance.RemoteObjectsFactory.TasksManager.SetEditingStatus( selectedTask.TaskName, true );
				Controller.State.Name = "edit-scheduler-task";
				Controller.State.Data = new DalnoVan.Common.StateConstants.ScheduleTaskStateData(selectedTask, null);
				BackupTabView backup = new BackupTabView();

				backup.ShowDialog();
				FactoryManager.Instance.RemoteObjectsFactory.TasksManager.SetEditingStatus( selectedTask.TaskName, false );
				Controller.MainForm.Refresh();

				// paint  again in slowly machines
				ListViewItem it = TasksView.Items[selectedIndex];

				// Only this item is refreshed (name, active image, Tag), which covers a rename or
				// a change of the Active flag.
				it.Tag = selectedTask;
				it.Text = selectedTask.TaskName;
				it.ImageIndex = selectedTask.Active ? 0 : 1;

				TasksView_SelectedIndexChanged(this, null);

				this.Refresh();

				if (backup.StartImmediately)
				{
					// As with a new task, the copy fetched again by name is started, so saved
					// changes are used.
					this.StartTask( FactoryManager.Instance.RemoteObjectsFactory.TasksManager.GetTaskByName( selectedTask.TaskName ) );
				}
			}
		}

		private void TasksView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Passing null makes UpdateTaskInfo look up the selected task by name from the
			// manager.
			UpdateTaskInfo(null);
		}

		private void UpdateTaskInfo(ScheduleTask updated_task)
		{
			// Recognises the loading placeholder (null Tag while tasks are not loaded) and keeps
			// the "select a task" panel shown.
			if (TasksView.SelectedItems.Count == 1 && TasksView.SelectedItems[0].Tag == null && !FactoryManager.Instance.RemoteObjectsFactory.TasksManager.IsTasksLoaded() )
			{
				pnlSelectATask.Visible = true;
				pnlSummaryInformation.Visible = false;
				return;
			}

			// With zero or several selected items nothing changes here; hiding the summary on an
			// empty selection is left to UpdatePanelsView.
			if (TasksView.SelectedItems.Count == 1)
			{
				EditButton.Enabled = true;
				pnlSummaryInformation.Visible = true;
				pnlSelectATask.Visible=false;
				picSummaryImage.Image = BAResources.Instance.GetTaskSummaryImage();
				lblSummaryText.Text = ResourceStrings.GetString("SUMMARY_TEXT");
				// All value fields and the resource list are cleared first, so values from the
				// previous task never remain.
				lblDescriptionText.Text = String.Empty;
				lblFrequencyText.Text = String.Empty;
				lblCreatedText.Text = String.Empty;
				lblLastStartDateText.Text = String.Empty;
				lblNextStartDateText.Text = String.Empty;
				lblNumberofFilesText.Text = String.Empty;
				lblTotalSizeText.Text = String.Empty;
				SelectedResourcesView.Items.Clear();

				if (TasksView.SelectedIndices.Count == 1)
				{
					// A task passed in is shown as is; otherwise the selected task is fetched from
					// the manager by its list text.
					ScheduleTask current_task = updated_task;
					if( null == current_task )
						current_task = FactoryManager.Instance.RemoteObjectsFactory.TasksManager.GetTaskByName( TasksView.Items[TasksView.SelectedIndices[0]].Text );

					string taskSize;
					string filesCount;
					
					// A negative TotalSize means the size is not known: both fields show the
					// unknown text and counting is reset. Example: TotalSize -1 gives the unknown
					// text for both.
					if ( current_task.TotalSize < 0 )
					{
						taskSize = ResourceStrings.GetString("TASKSIZE_UNKNOWN");
						filesCount = ResourceStrings.GetString("TASKSIZE_UNKNOWN");
						FactoryManager.Instance.RemoteObjectsFactory.TasksManager.ResetCounting(current_task);
					}
					else if( current_task.InProcessTotalSize > 0 )
					{
						// A counting in progress (InProcessTotalSize above zero) takes priority
						// over the stored totals.
						taskSize = StringUtils.DisplaySizeFromBytes(current_task.InProcessTotalSize);
						filesCount = current_task.InProcessTotalFiles.ToString();
					}
					else
					{
						taskSize = StringUtils.DisplaySizeFromBytes(current_task.TotalSize);
						filesCount = current_task.TotalFiles.ToString();
					}

					lblSummaryText.Text = ResourceStrings.GetString("SUMMARY_TEXT") + ": " + current_task.TaskName;
					lblDescriptionText.Text = current_task.TaskDescription;

					// Only these four schedule types get a label; any other type leaves the
					// frequency field empty.
					switch ( current_task.RealScheduler.ScheduleType )
					{
						case ScheduleType.Monthly:
							lblFrequencyText.Text = ResourceStrings.GetString("MONTHLY");
							break;

						case ScheduleType.Weekly:
							lblFrequencyText.Text = ResourceStrings.GetString("WEEKLY");
							break;

						case ScheduleType.Once:
							lblFrequencyText.Text = ResourceStrings.GetString("ONCE");
							break;

						case ScheduleType.Daily:
							lblFrequencyText.Text = ResourceStrings.GetString("DAILY");
							break;
					}

					lblCreatedText.Text = current_task.CreationDate.ToShortDateString() + " " + current_task.CreationDate.ToShortTimeString();

					// DateTime.MinValue marks a task that has never run.
					if(current_task.RealScheduler.LastStart != DateTime.MinValue)
					{
						lblLastStartDateText.Text = current_task.RealScheduler.LastStart.ToShortDateString() + " " + current_task.RealScheduler.LastStart.ToShortTimeString();
					}
					else
					{
						lblLastStartDateText.Text = ResourceStrings.GetString("TASKLASTSTARTDATE_NOTRUN");
					}

					// Order matters: an inactive task shows the inactive text even if it is a
					// completed one-shot, and NextStart is computed only for active tasks that can
					// still run.
					if(!current_task.Active)
					{
						lblNextStartDateText.Text = ResourceStrings.GetString("TASKNEXTSTARTDATE_INACTIVE");
					}
					//One shot entry processing
					else if(current_task.RealScheduler.ScheduleType == ScheduleType.Once
						&& ((Once)current_task.RealScheduler).RunOnceDone)
					{
						lblNextStartDateText.Text = ResourceStrings.GetString("TASKNEXTSTARTDATE_NOTAPPLICABLE");
					}
					else
					{
						DateTime nextDate = current_task.NextStart();
						lblNextStartDateText.Text = nextDate.ToShortDateString() + " " + nextDate.ToShortTimeString();
					}

					lblNumberofFilesText.Text = filesCount;

					lblTotalSizeText.Text = taskSize;

					// Resources are listed in a fixed order: files, folders, Exchange stores,
					// Exchange VSS stores, SQL databases, system states, then MAPI resources. Each
					// collection is cast to ArrayList.
					foreach (ClientFile file in (ArrayList) current_task.Files)
					{
						ListViewItem item = new ListViewItem( new string[] { file.OriginalName, ResourceStrings.GetString("FILE_RESOURCE") }, 0);
						item.Tag = file;
						SelectedResourcesView.Items.Add(item);
					}

					foreach (ClientFolder folder in (ArrayList) current_task.Folders)
					{
						ListViewItem item = new ListViewItem( new string[] { folder.OriginalName, ResourceStrings.GetString("FOLDER_RESOURCE") }, 0);
						item.Tag = folder;
						SelectedResourcesView.Items.Add(item);
					}

					foreach (ClientExchangeStore exchangeStore in (ArrayList) current_task.ExchangeStores)
					{
						ListViewItem item = new ListViewItem( new string[] { exchangeStore.Name, "Exchange store" }, 0);
						item.Tag = exchangeStore;
						SelectedResourcesView.Items.Add(item);
					}
					// Only the VSS store collection is checked for null; when it is null that
					// group is skipped.
					if(current_task.ExchangeVssStores != null)
					foreach (ClientExchangeVssStore exchangeStore in (ArrayList) current_task.ExchangeVssStores)
					{
						ListViewItem item = new ListViewItem( new string[] { exchangeStore.Name, "Exchange store" }, 0);
						item.Tag = exchangeStore;
						SelectedResourcesView.Items.Add(item);
					}

					foreach (ClientSQLDatabase sqlDB in (ArrayList) current_task.SQLDatabases)
					{
						ListViewItem item = new ListViewItem( new string[] { sqlDB.Name, "Sql server" }, 0);
						item.Tag = sqlDB;
						SelectedResourcesView.Items.Add(item);
					}

					foreach (ClientSystemstate systemstate in (ArrayList) current_task.Systemstates)
					{
						ListViewItem item = new ListViewItem( new string[] { systemstate.Name, "System state" }, 0);
						item.Tag = systemstate;
						SelectedResourcesView.Items.Add(item);
					}
					
					foreach (ClientMAPIResource mapi in (ArrayList) current_task.MAPIResources)
					{
						// MAPI rows supply their own path and type text and are created without an
						// image index.
						ListViewItem item = new ListViewItem( new string[]{ mapi.DisplayPath, mapi.DisplayType } );
						item.Tag = mapi;
						SelectedResourcesView.Items.Add(item);
					}
				}

			}

		}

		private void TasksView_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-click opens the editor only after tasks are loaded, so the placeholder item
			// cannot be opened.
			if (FactoryManager.Instance.RemoteObjectsFactory.TasksManager.IsTasksLoaded() )
			{
				EditButton_Click(sender, e);
			}
		}

		private void TasksView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter opens the editor for a single selection; unlike double-click it does not check
			// IsTasksLoaded.
			if(e.KeyCode == System.Windows.Forms.Keys.Return)
			{
				EditButton_Click(sender, e); 
			}
		}

		private void pnlSummaryInformationDisplay_Resize(object sender, System.EventArgs e)
		{
			// Stretches the separator to keep a 5 pixel right margin. Example: a panel 701 wide
			// with the line at left 5 gives a width of 691.
			lblLine.Width = pnlSummaryInformation.Width - 5-lblLine.Left;
		}
		private void TasksView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A click on an empty part of the list can clear the selection; this switches back to
			// the "select a task" panel.
			UpdatePanelsView();
		}

		private void UpdatePanelsView()
		{
			// Only the empty selection case is handled; showing the summary is left to
			// UpdateTaskInfo.
			if(TasksView.SelectedItems.Count == 0)
			{
				pnlSelectATask.Visible=true;
				pnlSummaryInformation.Visible = false;
			}
		}

		#region Delegates
		/// <summary>
		/// Parameterless delegate used with Invoke in IObserver.Update to run UpdateView on the UI
		/// thread.
		/// </summary>
		private delegate void SimpleCall();
		#endregion
	}
}
