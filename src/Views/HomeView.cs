/*
 * Home screen control that shows the last backup status, a list of recent task runs, the next
 * scheduled start, wizard links, a message area and an update notice. The constructor builds the
 * controls, localizes them, then attaches this view as an observer and subscribes to remote status
 * and message events; Dispose removes those subscriptions. Notifications can arrive off the UI
 * thread, so handlers hop to it with Invoke or BeginInvoke before touching controls. Incoming
 * client messages set text and the m_bShowMessage flag in ShowMessage, and ShowHideInfoMessage
 * then turns that flag into visibility. Activated rebuilds the task list and labels each time the
 * view is shown.
 */
using System;
using System.Web;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;


using DalnoVan.Views;
using DalnoVan.Common;
using DalnoVan.Facade;
using DalnoVan.Remoting;
using DalnoVan.Remoting.Client;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.WebService;
using DalnoVan.Common.Scheduler;
using DalnoVan.Common.Controls;

using DalnoVan.Reporter;

using DalnoVan.Known.Objects.Framework;

using DalnoVan.Forms;
using static DalnoVan.Forms.Controller;

using DalnoVan.Interfaces;
using DalnoVan.Diagnostics.Interfaces;
using DalnoVan.Diagnostics;

using DalnoVan.Backuper;
using DalnoVan.Entities;

using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Plugins;

#pragma warning disable 67,169
namespace DalnoVan.Views
{
	/// <summary>
	/// Implements IView so the controller can query and signal activation, and IObserver so
	/// subjects it is attached to can push mode strings into IObserver.Update.
	/// </summary>
	public class HomeView : UserControl, IView, IObserver
	{

		public Panel MainPanel;
		private DalnoVan.Common.Controls.BAPanel panel1;
		private System.Windows.Forms.LinkLabel IntroductoryWizardLabel;
		private System.Windows.Forms.LinkLabel BackupWizardLabel;
		private Label lblNextTaskStart;
		private Label lblNextDateTime;
		private PictureBox logoBox;

		private System.ComponentModel.IContainer components;
		private LinkLabel RestoreWizardLabel;

		/// <summary>
		/// Requested logo visibility; the getter of IsLogoVisible also requires the resources to
		/// enable the powered-by logo.
		/// </summary>
		private bool m_LogoVisible;
		private Label lblInfoMessageLable;
		private LinkLabel lblInfoMessageBox;
		/// <summary>
		/// Shared by all four link labels: each MouseDown sets it to whether the left button was
		/// pressed, and each LinkClicked handler acts only when it is true and then clears it. A
		/// press with another button therefore leaves it false and the click is ignored.
		/// </summary>
		private bool m_acceptLinkclick;
		/// <summary>
		/// Written by ShowMessage when a message with text arrives, read by ShowHideInfoMessage to
		/// decide whether the message area is shown.
		/// </summary>
		private bool m_bShowMessage;
		private GroupBox groupBoxWizards;
		private Panel panel4;
		private GroupBox groupBoxBackups;
		private Panel panel6;
		private ListView listViewTasks;
		private ColumnHeader colTaskName;
		private ColumnHeader colTaskDate;
		private ColumnHeader colTaskStatus;
		private Label lblLastBackup;
		private Label lblLastBackupStatus;
		private Label lblLastBackupStatusMsg;
		private PictureBox picLastBackupStatus;
		private Panel panelLastBackupColor;
		private Panel panelStatus1;
		private Label lblWizard, lblLastBackupPanel;
		private Panel panel7;

		private Label lblUpdateInformation;
		private LinkLabel lblLinkDownloadUpdate;
		private Panel panel9;
		private Panel panelMessage;
		private Panel panelWizardMain;
		private Panel panelStatusIn;
		private Panel panelWizardAndMessage;
		private Panel panelUpdateAvailable;

		public delegate void UpdateMessageDelegate();


		/// <summary>
		/// creation of UpdateMessageDelegate
		/// </summary>
		private UpdateMessageDelegate updateMessage;

		/// <summary>
		/// Raised by the registration link; the DialogResult it returns decides whether the account
		/// data is reloaded. The constructor's finally block hooks it to
		/// BAApplication.OnShowRegistrationWizard, so the link still works if the rest of the setup
		/// throws.
		/// </summary>
		public event Function<object, EventArgs, DialogResult> ShowRegistrationWizard;
		private IMessageNotificationManager _messageNotifManager;


		/// <summary>
		/// InitializeComponent must run first, because Localize, ShowHideLogo and the update panel
		/// all touch controls it creates. Any exception is reported at Minimal level and swallowed,
		/// which can leave the view only partly subscribed.
		/// </summary>
		public HomeView()
		{
			try
			{
				//Subscribe the event that will be printed when application status changed.
				InitializeComponent();

				Localize();
				ShowHideLogo();
                ShowNewVersionAvailablePanel();
				// Status changes drive the Enabled state of the wizard links through
				// ApplicationStatus_Changed.
				Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AppStatusManager.AppStatusChanged += new DalnoVan.Remoting.Client.Interfaces.AppStatusChangedHandler(ApplicationStatus_Changed);
				BAApplication.Subject.Attach(this);

				//  BAServices.
				BAServiceClient.Instance.Attach(this);
				ReporterService.Instance.Subject.Attach(this);
				Singleton<UpdateManager>.Instance.Attach(this);



				_messageNotifManager = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.MessageNotificationManager;
				_messageNotifManager.ReceiveClientMessage += new DalnoVan.Remoting.Client.Interfaces.ReceiveClientMessageHandler(
				MessageNotificationManager_ReceiveClientMessage);

				this.m_bShowMessage = false;
				// Cached so the same delegate can be posted with BeginInvoke each time a client
				// message arrives.
				updateMessage = new UpdateMessageDelegate(ShowHideInfoMessage);
			}
			catch (Exception ex)//fixed bug#4672
			{
				DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DiagnosticLevel.Minimal, ex);
			}
			finally
			{
				this.ShowRegistrationWizard += new Function<object, EventArgs, DialogResult>(BAApplication.OnShowRegistrationWizard);
			}

		}

		/// <summary>
		/// Handles the Received Client Message from Non Admin Console
		/// </summary>
		/// <param name="msg"></param>
		private void MessageNotificationManager_ReceiveClientMessage(ClientMessage msg)
		{
			// ShowMessage runs synchronously on the UI thread, so m_bShowMessage is already
			// updated when the visibility update is posted.
			this.ShowMessage(msg);
			// Without a window handle BeginInvoke cannot post. Visibility is then applied later,
			// when Activated calls ShowHideInfoMessage.
			if (MainPanel.IsHandleCreated)
			{
				this.MainPanel.BeginInvoke(updateMessage);
			}
		}

		/// <summary>
		/// Undoes the constructor's subscriptions so the long-lived managers and subjects stop
		/// calling into a disposed control. Removing with a new delegate instance works because
		/// delegates compare equal by target and method.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AppStatusManager.AppStatusChanged -= new DalnoVan.Remoting.Client.Interfaces.AppStatusChangedHandler(ApplicationStatus_Changed);
				_messageNotifManager.ReceiveClientMessage -= new DalnoVan.Remoting.Client.Interfaces.ReceiveClientMessageHandler(MessageNotificationManager_ReceiveClientMessage);
				BAApplication.Subject.Detach(this);
				//  BAServices.
				BAServiceClient.Instance.Detach(this);
				ReporterService.Instance.Subject.Detach(this);
				BackupService.Instance.Subject.Detach(this);
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.MainPanel = new System.Windows.Forms.Panel();
			this.panel1 = new DalnoVan.Common.Controls.BAPanel();
			this.lblInfoMessageLable = new System.Windows.Forms.Label();
			this.lblWizard = new System.Windows.Forms.Label();
			this.panelWizardAndMessage = new System.Windows.Forms.Panel();
			this.panelWizardMain = new System.Windows.Forms.Panel();
			this.panel6 = new System.Windows.Forms.Panel();
			this.IntroductoryWizardLabel = new System.Windows.Forms.LinkLabel();
			this.BackupWizardLabel = new System.Windows.Forms.LinkLabel();
			this.RestoreWizardLabel = new System.Windows.Forms.LinkLabel();
			this.groupBoxWizards = new System.Windows.Forms.GroupBox();
			this.panelMessage = new System.Windows.Forms.Panel();
			this.panel9 = new System.Windows.Forms.Panel();
			this.lblInfoMessageBox = new System.Windows.Forms.LinkLabel();
			this.lblLastBackupPanel = new System.Windows.Forms.Label();
			this.panel7 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.listViewTasks = new System.Windows.Forms.ListView();
			this.colTaskName = new System.Windows.Forms.ColumnHeader();
			this.colTaskDate = new System.Windows.Forms.ColumnHeader();
			this.colTaskStatus = new System.Windows.Forms.ColumnHeader();
			this.lblNextDateTime = new System.Windows.Forms.Label();
			this.lblNextTaskStart = new System.Windows.Forms.Label();
			this.groupBoxBackups = new System.Windows.Forms.GroupBox();
			this.panelStatus1 = new System.Windows.Forms.Panel();
			this.panelStatusIn = new System.Windows.Forms.Panel();
			this.panelLastBackupColor = new System.Windows.Forms.Panel();
			this.picLastBackupStatus = new System.Windows.Forms.PictureBox();
			this.lblLastBackupStatusMsg = new System.Windows.Forms.Label();
			this.lblLastBackupStatus = new System.Windows.Forms.Label();
			this.lblLastBackup = new System.Windows.Forms.Label();
			this.panelUpdateAvailable = new System.Windows.Forms.Panel();
			this.lblUpdateInformation = new System.Windows.Forms.Label();
			this.lblLinkDownloadUpdate = new System.Windows.Forms.LinkLabel();
			this.MainPanel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panelWizardAndMessage.SuspendLayout();
			this.panelWizardMain.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panelMessage.SuspendLayout();
			this.panel9.SuspendLayout();
			this.panel7.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panelStatus1.SuspendLayout();
			this.panelStatusIn.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picLastBackupStatus)).BeginInit();
			this.panelUpdateAvailable.SuspendLayout();
			this.SuspendLayout();

			this.MainPanel.AutoScroll = true;
			this.MainPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(186)), ((System.Byte)(211)), ((System.Byte)(233)));
			this.MainPanel.Controls.Add(this.panel1);
			this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainPanel.Location = new System.Drawing.Point(0, 0);
			this.MainPanel.Name = "MainPanel";
			this.MainPanel.Size = new System.Drawing.Size(647, 414);
			this.MainPanel.TabIndex = 0;

			
			//
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(244)), ((System.Byte)(247)), ((System.Byte)(250)));
			this.panel1.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(186)), ((System.Byte)(211)), ((System.Byte)(233)));
			this.panel1.Controls.Add(this.lblInfoMessageLable);
			this.panel1.Controls.Add(this.lblWizard);
			this.panel1.Controls.Add(this.panelWizardAndMessage);
			this.panel1.Controls.Add(this.lblLastBackupPanel);
			this.panel1.Controls.Add(this.panel7);
			this.panel1.Controls.Add(this.panelStatus1);
			this.panel1.Controls.Add(this.panelUpdateAvailable);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(647, 414);
			this.panel1.TabIndex = 10;
			//
			// lblInfoMessageLable
			// 
			this.lblInfoMessageLable.AutoSize = true;
			this.lblInfoMessageLable.BackColor = System.Drawing.Color.Transparent;
			this.lblInfoMessageLable.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblInfoMessageLable.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblInfoMessageLable.Location = new System.Drawing.Point(256, 103);
			this.lblInfoMessageLable.Name = "lblInfoMessageLable";
			this.lblInfoMessageLable.Size = new System.Drawing.Size(58, 13);
			this.lblInfoMessageLable.TabIndex = 46;
			this.lblInfoMessageLable.Text = "message";
			//
			// lblWizard
			// 
			this.lblWizard.AutoSize = true;
			this.lblWizard.BackColor = System.Drawing.Color.Transparent;
			this.lblWizard.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblWizard.Location = new System.Drawing.Point(40, 103);
			this.lblWizard.Name = "lblWizard";
			this.lblWizard.Size = new System.Drawing.Size(50, 13);
			this.lblWizard.TabIndex = 57;
			this.lblWizard.Text = "wizards";

			//
			// panelWizardAndMessage
			// 
			this.panelWizardAndMessage.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
			this.panelWizardAndMessage.Controls.Add(this.panelWizardMain);
			this.panelWizardAndMessage.Controls.Add(this.panelMessage);
			this.panelWizardAndMessage.Location = new System.Drawing.Point(16, 112);
			this.panelWizardAndMessage.Name = "panelWizardAndMessage";
			this.panelWizardAndMessage.Size = new System.Drawing.Size(615, 97);
			this.panelWizardAndMessage.TabIndex = 61;
			//
			// Wizard Panel
			// 
			this.panelWizardMain.BackColor = Color.FromArgb(186, 211, 233);
			this.panelWizardMain.Controls.Add(this.panel6);
			this.panelWizardMain.Location = new System.Drawing.Point(0, 0);
			this.panelWizardMain.Name = "panelWizardMain";
			this.panelWizardMain.Size = new System.Drawing.Size(192, 104);
			this.panelWizardMain.TabIndex = 56;
			//
			// panel6
			// 
			this.panel6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panel6.BackColor = System.Drawing.Color.White;
			this.panel6.Controls.Add(this.IntroductoryWizardLabel);
			this.panel6.Controls.Add(this.BackupWizardLabel);
			this.panel6.Controls.Add(this.RestoreWizardLabel);
			this.panel6.Controls.Add(this.groupBoxWizards);
			this.panel6.Location = new System.Drawing.Point(1, 1);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(190, 95);
			this.panel6.TabIndex = 27;
			//
			// IntroductoryWizardLabel
			// 
			this.IntroductoryWizardLabel.AutoSize = true;
			this.IntroductoryWizardLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.IntroductoryWizardLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.IntroductoryWizardLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.IntroductoryWizardLabel.LinkArea = new System.Windows.Forms.LinkArea(6, 100);
			this.IntroductoryWizardLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.IntroductoryWizardLabel.Location = new System.Drawing.Point(32, 16);
			this.IntroductoryWizardLabel.Name = "IntroductoryWizardLabel";
			this.IntroductoryWizardLabel.Size = new System.Drawing.Size(126, 18);
			this.IntroductoryWizardLabel.TabIndex = 0;
			this.IntroductoryWizardLabel.TabStop = true;
			this.IntroductoryWizardLabel.Text = "      Registration Wizard ";
			this.IntroductoryWizardLabel.UseCompatibleTextRendering = true;
			this.IntroductoryWizardLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.IntroductoryWizardLabel_LinkClicked);
			this.IntroductoryWizardLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IntroductoryWizardLabel_MouseDown);
			//
			// BackupWizardLabel
			// 
			this.BackupWizardLabel.AutoSize = true;
			this.BackupWizardLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.BackupWizardLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.BackupWizardLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.BackupWizardLabel.LinkArea = new System.Windows.Forms.LinkArea(6, 100);
			this.BackupWizardLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.BackupWizardLabel.Location = new System.Drawing.Point(32, 40);
			this.BackupWizardLabel.Name = "BackupWizardLabel";
			this.BackupWizardLabel.Size = new System.Drawing.Size(103, 18);
			this.BackupWizardLabel.TabIndex = 1;
			this.BackupWizardLabel.TabStop = true;
			this.BackupWizardLabel.Text = "      Backup Wizard ";
			this.BackupWizardLabel.UseCompatibleTextRendering = true;
			this.BackupWizardLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.BackupWizardLabel_LinkClicked);
			this.BackupWizardLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BackupWizardLabel_MouseDown);
			//
			// RestoreWizardLabel
			// 
			this.RestoreWizardLabel.AutoSize = true;
			this.RestoreWizardLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.RestoreWizardLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.RestoreWizardLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.RestoreWizardLabel.LinkArea = new System.Windows.Forms.LinkArea(6, 100);
			this.RestoreWizardLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.RestoreWizardLabel.Location = new System.Drawing.Point(32, 64);
			this.RestoreWizardLabel.Name = "RestoreWizardLabel";
			this.RestoreWizardLabel.Size = new System.Drawing.Size(105, 18);
			this.RestoreWizardLabel.TabIndex = 2;
			this.RestoreWizardLabel.TabStop = true;
			this.RestoreWizardLabel.Text = "      Restore Wizard ";
			this.RestoreWizardLabel.UseCompatibleTextRendering = true;
			this.RestoreWizardLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.RestoreWizardLabel_LinkClicked);
			this.RestoreWizardLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RestoreWizardLabel_MouseDown);
			//
			// groupBoxWizards
			// 
			this.groupBoxWizards.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxWizards.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxWizards.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.groupBoxWizards.Location = new System.Drawing.Point(600, 48);
			this.groupBoxWizards.Name = "groupBoxWizards";
			this.groupBoxWizards.Size = new System.Drawing.Size(0, 24);
			this.groupBoxWizards.TabIndex = 53;
			this.groupBoxWizards.TabStop = false;
			this.groupBoxWizards.Text = "Wizards";
			this.groupBoxWizards.Visible = false;
			//
			// panelMessage
			// 
			this.panelMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panelMessage.BackColor = Color.FromArgb(186, 211, 233);
			this.panelMessage.Controls.Add(this.panel9);
			this.panelMessage.Location = new System.Drawing.Point(216, 0);
			this.panelMessage.Name = "panelMessage";
			this.panelMessage.Size = new System.Drawing.Size(399, 104);
			this.panelMessage.TabIndex = 60;
			//
			// panel9
			// 
			this.panel9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panel9.BackColor = System.Drawing.Color.White;
			this.panel9.Controls.Add(this.lblInfoMessageBox);
			this.panel9.Location = new System.Drawing.Point(1, 1);
			this.panel9.Name = "panel9";
			this.panel9.Size = new System.Drawing.Size(397, 95);
			this.panel9.TabIndex = 27;
			//
			// lblInfoMessageBox
			// 
			this.lblInfoMessageBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lblInfoMessageBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblInfoMessageBox.Location = new System.Drawing.Point(8, 16);
			this.lblInfoMessageBox.Name = "lblInfoMessageBox";
			this.lblInfoMessageBox.Size = new System.Drawing.Size(375, 69);
			this.lblInfoMessageBox.TabIndex = 3;
			this.lblInfoMessageBox.VisitedLinkColor = System.Drawing.Color.Blue;
			this.lblInfoMessageBox.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblInfoMessageBox_LinkClicked);
			//
			// lblLastBackupPanel
			// 
			this.lblLastBackupPanel.AutoSize = true;
			this.lblLastBackupPanel.BackColor = System.Drawing.Color.Transparent;
			this.lblLastBackupPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblLastBackupPanel.Location = new System.Drawing.Point(40, 224);
			this.lblLastBackupPanel.Name = "lblLastBackupPanel";
			this.lblLastBackupPanel.Size = new System.Drawing.Size(54, 13);
			this.lblLastBackupPanel.TabIndex = 59;
			this.lblLastBackupPanel.Text = "backups";
			//
			// Backups panel
			// 
			this.panel7.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panel7.BackColor = Color.FromArgb(186, 211, 233);
			this.panel7.Controls.Add(this.panel4);
			this.panel7.Location = new System.Drawing.Point(16, 232);
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size(615, 144);
			this.panel7.TabIndex = 58;
			//
			// panel4
			// 
			this.panel4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panel4.BackColor = System.Drawing.Color.White;
			this.panel4.Controls.Add(this.listViewTasks);
			this.panel4.Controls.Add(this.lblNextDateTime);
			this.panel4.Controls.Add(this.lblNextTaskStart);
			this.panel4.Controls.Add(this.groupBoxBackups);
			this.panel4.Location = new System.Drawing.Point(1, 1);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(613, 142);
			this.panel4.TabIndex = 0;
			//
			// listViewTasks
			// 
			this.listViewTasks.AllowColumnReorder = true;
			this.listViewTasks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.listViewTasks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listViewTasks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colTaskName,
            this.colTaskDate,
            this.colTaskStatus});
			this.listViewTasks.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.listViewTasks.Location = new System.Drawing.Point(16, 18);
			this.listViewTasks.MultiSelect = false;
			this.listViewTasks.Name = "listViewTasks";
			this.listViewTasks.Size = new System.Drawing.Size(583, 93);
			this.listViewTasks.TabIndex = 4;
			this.listViewTasks.UseCompatibleStateImageBehavior = false;
			this.listViewTasks.View = System.Windows.Forms.View.Details;
			this.listViewTasks.DoubleClick += new System.EventHandler(this.listViewTasks_DoubleClick);
			//
			// colTaskName
			// 
			this.colTaskName.Text = "Last run backup";
			this.colTaskName.Width = 118;
			//
			// colTaskDate
			// 
			this.colTaskDate.Text = "Date";
			this.colTaskDate.Width = 148;
			//
			// colTaskStatus
			// 
			this.colTaskStatus.Text = "Status";
			this.colTaskStatus.Width = 166;
			//
			// lblNextDateTime
			// 
			this.lblNextDateTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblNextDateTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.lblNextDateTime.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblNextDateTime.Location = new System.Drawing.Point(156, 120);
			this.lblNextDateTime.Name = "lblNextDateTime";
			this.lblNextDateTime.Size = new System.Drawing.Size(407, 16);
			this.lblNextDateTime.TabIndex = 39;
			//
			// lblNextTaskStart
			// 
			this.lblNextTaskStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblNextTaskStart.AutoSize = true;
			this.lblNextTaskStart.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblNextTaskStart.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblNextTaskStart.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblNextTaskStart.Location = new System.Drawing.Point(16, 120);
			this.lblNextTaskStart.Name = "lblNextTaskStart";
			this.lblNextTaskStart.Size = new System.Drawing.Size(98, 13);
			this.lblNextTaskStart.TabIndex = 31;
			this.lblNextTaskStart.Text = "Next Task Start:";
			//
			// groupBoxBackups
			// 
			this.groupBoxBackups.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxBackups.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.groupBoxBackups.Location = new System.Drawing.Point(408, 176);
			this.groupBoxBackups.Name = "groupBoxBackups";
			this.groupBoxBackups.Size = new System.Drawing.Size(75, 32);
			this.groupBoxBackups.TabIndex = 54;
			this.groupBoxBackups.TabStop = false;
			this.groupBoxBackups.Text = "Backups";
			this.groupBoxBackups.Visible = false;
			//
			// panelStatus1
			// 
			this.panelStatus1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panelStatus1.BackColor = Color.FromArgb(186, 211, 233);
			this.panelStatus1.Controls.Add(this.panelStatusIn);
			this.panelStatus1.Location = new System.Drawing.Point(16, 16);
			this.panelStatus1.Name = "panelStatus1";
			this.panelStatus1.Size = new System.Drawing.Size(615, 72);
			this.panelStatus1.TabIndex = 55;
			//
			// panelStatusIn
			// 
			this.panelStatusIn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panelStatusIn.BackColor = System.Drawing.Color.White;
			this.panelStatusIn.Controls.Add(this.panelLastBackupColor);
			this.panelStatusIn.Controls.Add(this.picLastBackupStatus);
			this.panelStatusIn.Controls.Add(this.lblLastBackupStatusMsg);
			this.panelStatusIn.Controls.Add(this.lblLastBackupStatus);
			this.panelStatusIn.Controls.Add(this.lblLastBackup);
			this.panelStatusIn.Location = new System.Drawing.Point(1, 1);
			this.panelStatusIn.Name = "panelStatusIn";
			this.panelStatusIn.Size = new System.Drawing.Size(613, 70);
			this.panelStatusIn.TabIndex = 0;
			//
			// panelLastBackupColor
			// 
			this.panelLastBackupColor.BackColor = System.Drawing.Color.White;
			this.panelLastBackupColor.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelLastBackupColor.Location = new System.Drawing.Point(0, 62);
			this.panelLastBackupColor.Name = "panelLastBackupColor";
			this.panelLastBackupColor.Size = new System.Drawing.Size(613, 8);
			this.panelLastBackupColor.TabIndex = 4;
			//
			// picLastBackupStatus
			// 
			this.picLastBackupStatus.Location = new System.Drawing.Point(16, 16);
			this.picLastBackupStatus.Name = "picLastBackupStatus";
			this.picLastBackupStatus.Size = new System.Drawing.Size(32, 32);
			this.picLastBackupStatus.TabIndex = 3;
			this.picLastBackupStatus.TabStop = false;
			//
			// lblLastBackupStatusMsg
			// 
			this.lblLastBackupStatusMsg.AutoSize = true;
			this.lblLastBackupStatusMsg.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblLastBackupStatusMsg.Location = new System.Drawing.Point(75, 34);
			this.lblLastBackupStatusMsg.Name = "lblLastBackupStatusMsg";
			this.lblLastBackupStatusMsg.Size = new System.Drawing.Size(0, 13);
			this.lblLastBackupStatusMsg.TabIndex = 2;
			//
			// lblLastBackupStatus
			// 
			this.lblLastBackupStatus.AutoSize = true;
			this.lblLastBackupStatus.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblLastBackupStatus.ForeColor = System.Drawing.Color.Green;
			this.lblLastBackupStatus.Location = new System.Drawing.Point(144, 8);
			this.lblLastBackupStatus.Name = "lblLastBackupStatus";
			this.lblLastBackupStatus.Size = new System.Drawing.Size(0, 19);
			this.lblLastBackupStatus.TabIndex = 1;
			//
			// lblLastBackup
			// 
			this.lblLastBackup.AutoSize = true;
			this.lblLastBackup.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblLastBackup.Location = new System.Drawing.Point(72, 8);
			this.lblLastBackup.Name = "lblLastBackup";
			this.lblLastBackup.Size = new System.Drawing.Size(59, 19);
			this.lblLastBackup.TabIndex = 0;
			this.lblLastBackup.Text = "status";
			//
			// panelUpdateAvailable
			// 
			this.panelUpdateAvailable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.panelUpdateAvailable.Controls.Add(this.lblUpdateInformation);
			this.panelUpdateAvailable.Controls.Add(this.lblLinkDownloadUpdate);
			this.panelUpdateAvailable.Location = new System.Drawing.Point(16, 382);
			this.panelUpdateAvailable.Name = "panelUpdateAvailable";
			this.panelUpdateAvailable.Size = new System.Drawing.Size(400, 27);
			this.panelUpdateAvailable.TabIndex = 41;
			this.panelUpdateAvailable.Visible = false;
			//
			// lblUpdateInformation
			// 
			this.lblUpdateInformation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblUpdateInformation.Location = new System.Drawing.Point(0, 5);
			this.lblUpdateInformation.Name = "lblUpdateInformation";
			this.lblUpdateInformation.Size = new System.Drawing.Size(165, 27);
			this.lblUpdateInformation.TabIndex = 1;
			this.lblUpdateInformation.Text = "NEWVERSION";
			//
			// lblLinkDownloadUpdate
			// 
			this.lblLinkDownloadUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblLinkDownloadUpdate.Location = new System.Drawing.Point(170, 5);
			this.lblLinkDownloadUpdate.Name = "lblLinkDownloadUpdate";
			this.lblLinkDownloadUpdate.Size = new System.Drawing.Size(210, 27);
			this.lblLinkDownloadUpdate.TabIndex = 2;
			this.lblLinkDownloadUpdate.TabStop = true;
			this.lblLinkDownloadUpdate.Text = "NEWVERSIONAVAILABLE_LINK";
			this.lblLinkDownloadUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLinkDownloadUpdate_LinkClicked);
			this.lblLinkDownloadUpdate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblLinkDownloadUpdate_MouseDown);
			//
			// HomeView
			// 
			this.Controls.Add(this.MainPanel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.Name = "HomeView";
			this.Size = new System.Drawing.Size(647, 414);
			this.MainPanel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panelWizardAndMessage.ResumeLayout(false);
			this.panelWizardMain.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel6.PerformLayout();
			this.panelMessage.ResumeLayout(false);
			this.panel9.ResumeLayout(false);
			this.panel7.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.panelStatus1.ResumeLayout(false);
			this.panelStatusIn.ResumeLayout(false);
			this.panelStatusIn.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picLastBackupStatus)).EndInit();
			this.panelUpdateAvailable.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region IView Membres

		public bool IsLogoVisible
		{
			// True only when both the requested flag and the resource setting allow the logo.
			get { return m_LogoVisible && BAResources.Instance.UsedPoweredByLogo; }
			set
			{
				m_LogoVisible = value;
				ShowHideLogo();
			}
		}

		/// <summary>
		/// Treats the message area as visible only when both the box and its header are visible.
		/// </summary>
		public bool ShowMessageItems
		{
			get
			{
				return this.lblInfoMessageBox.Visible && this.lblInfoMessageLable.Visible;
			}
			set
			{
				this.lblInfoMessageBox.Visible = value;
				this.lblInfoMessageLable.Visible = value;
				panelMessage.Visible = value;
				// With the message shown, the wizard panel docks Left and shares the row with
				// panelMessage; with it hidden, the wizard panel fills the row.
				this.panelWizardMain.Dock = (value) ? System.Windows.Forms.DockStyle.Left : System.Windows.Forms.DockStyle.Fill;
			}
		}

		#endregion

		/// <summary>
		/// Creates the logo once, on demand, when resources enable it, and removes it when they no
		/// longer do. It is placed from panel1's current size: at 647x414 it lands at (529, 382).
		/// The right and bottom anchor keeps it in that corner on resize.
		/// </summary>
		private void ShowHideLogo()
		{
			if (BAResources.Instance.UsedPoweredByLogo && logoBox == null)
			{
				logoBox = new PictureBox();
				panel1.Controls.Add(logoBox);
				logoBox.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
				logoBox.Image = BAResources.Instance.GetPoweredByLogo();
				logoBox.Location = new System.Drawing.Point(panel1.Width - 118, panel1.Height - 32);
				logoBox.Name = "logoBox";
				logoBox.Size = new System.Drawing.Size(113, 27);
				logoBox.TabIndex = 40;
				logoBox.TabStop = false;
			}
			else if (!BAResources.Instance.UsedPoweredByLogo && logoBox != null)
			{
				panel1.Controls.Remove(logoBox);
				logoBox = null;
			}

			// Visibility follows m_LogoVisible only while a logo box exists.
			if (logoBox != null)
			{
				ChangeLogoBoxVisibility(logoBox, m_LogoVisible);
			}
		}

		private delegate void PictureBoxVisibilityDelegate(PictureBox logo, bool visible);
		/// <summary>
		/// Re-invokes itself synchronously on the logo's UI thread when called from another thread,
		/// then sets Visible there.
		/// </summary>
		private void ChangeLogoBoxVisibility(PictureBox logo, bool visible)
		{
			if (logo.InvokeRequired)
			{
				PictureBoxVisibilityDelegate d = new PictureBoxVisibilityDelegate(ChangeLogoBoxVisibility);
				logo.Invoke(d, new object[] { logo, visible });
			}
			else
			{
				logo.Visible = visible;
			}
		}


		/// <summary>
		/// ShowHideInfoMessage method. It shows/hide the info label of the HomeView
		/// </summary>
		private void ShowHideInfoMessage()
		{
			// Changes ShowMessageItems only when the current state differs, so repeated calls do
			// not re-dock the wizard panel.
			if (this.m_bShowMessage)
			{
				if (!this.ShowMessageItems)
				{
					this.ShowMessageItems = true;
				}
			}
			else if (this.ShowMessageItems)
			{
				this.ShowMessageItems = false;
			}
		}

		/// <summary>
		/// Shows the Client Message to Remote Console Module
		/// </summary>
		/// <param name="cmClientMessage"></param>
		private void ShowMessage(ClientMessage cmClientMessage)
		{
			// Client messages come from a remote event, so the call is replayed on the label's UI
			// thread and waits until it has run there.
			if (lblInfoMessageBox.InvokeRequired)
			{
				this.lblInfoMessageBox.Invoke(new MethodInvoker(delegate()
				{
					this.ShowMessage(cmClientMessage);
				}));

				return;
			}

			bool bShowMessage = false;
			string strMessage = cmClientMessage.Message;

			// Message with a link: the localized "click here" text is appended in brackets, and
			// only that part becomes a link. For the message "Account ready" (13 chars) the text
			// becomes "Account ready (Click here)" and the link starts at 13 + 2 = 15, just past "
			// (".
			if (!cmClientMessage.Link.Equals("") && !strMessage.Equals(""))
			{
				strMessage = strMessage + " (" + ResourceStrings.GetString("CLICK_HERE") + ")";
				lblInfoMessageBox.Text = strMessage;
				this.lblInfoMessageBox.Links.Clear();
				this.lblInfoMessageBox.Links.Add(cmClientMessage.Message.Length + 2,
					ResourceStrings.GetString("CLICK_HERE").Length, cmClientMessage.Link);
				bShowMessage = true;
			}
			else if (cmClientMessage.Link.Equals("") && !strMessage.Equals(""))
			{
				lblInfoMessageBox.Text = strMessage;
				this.lblInfoMessageBox.Links.Clear();
				bShowMessage = true;
			}

			// An empty message leaves the label text as it was but hides the message area.
			this.m_bShowMessage = bShowMessage;
		}

		#region Localization
		/// <summary>
		/// Sets the wizard images, captions, column headers and default texts from resources.
		/// lblInfoMessageLable is assigned twice, so the later MESSAGEHEADER string is the one
		/// shown. lblNextDateTime starts as "no backup scheduled" until Activated fills in the next
		/// start.
		/// </summary>
		protected void Localize()
		{
			// Wizards.
			IntroductoryWizardLabel.Image = BAResources.Instance.GetWizardImage(BAResources.WizardImages.IntroductionWizard);
			BackupWizardLabel.Image = BAResources.Instance.GetWizardImage(BAResources.WizardImages.BackupWizard);
			RestoreWizardLabel.Image = BAResources.Instance.GetWizardImage(BAResources.WizardImages.RestoreWizard);

			// Labels.
			IntroductoryWizardLabel.Text = ResourceStrings.GetString("INTRODUCTORYWIZARDLABEL");
			BackupWizardLabel.Text = ResourceStrings.GetString("BACKUPWIZARDLABEL");
			RestoreWizardLabel.Text = ResourceStrings.GetString("RESTOREWIZARDLABEL");
			lblNextTaskStart.Text = ResourceStrings.GetString("LBLNEXTTASKSTART").Trim();
			lblInfoMessageLable.Text = ResourceStrings.GetString("LBL_INFO_MESSAGE_LABLE");
			lblLastBackupPanel.Text = ResourceStrings.GetString("LBL_INFO_BACKUPS");

			// Task listview.
			listViewTasks.SmallImageList = BAResources.Instance.GetViewImageList("View.HomeView.TaskStatus");
			colTaskName.Text = ResourceStrings.GetString("LASTRUN_HOMEHEADER");
			colTaskDate.Text = ResourceStrings.GetString("DATE_HOMEHEADER");
			colTaskStatus.Text = ResourceStrings.GetString("STATUS_HOMEHEADER");

			// Status value
			lblLastBackup.Text = ResourceStrings.GetString("LBLSTATUS");

			// Info message box.
			lblInfoMessageLable.Text = ResourceStrings.GetString("MESSAGEHEADER");

			// wizards
			lblWizard.Text = ResourceStrings.GetString("NEWDESIGN_HOME_WIZARD");

			//updates
			lblUpdateInformation.Text = ResourceStrings.GetString("NEWVERSION");
			lblLinkDownloadUpdate.Text = ResourceStrings.GetString("NEWVERSIONAVAILABLE_LINK");
			lblNextDateTime.Text = ResourceStrings.GetString("NOBACKUPSCHEDULED");
		}
		#endregion Localization

		/// <summary>
		/// Builds one row per task, using that task's first report in the order ReportEventComparer
		/// sorts them. Report entries whose task no longer exists are skipped. It appends without
		/// clearing, so UpdateTaskStatuses clears the list first.
		/// </summary>
		private void UpdateTasksList()
		{
			DalnoVan.Common.Scheduler.ScheduleTasks allTasks = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.TasksManager.GetAllTasks();
			ReportEvents entries = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.Reporting.GetItems();
			ReportEventComparer comparer = new ReportEventComparer(entries);
			entries.Sort(comparer);
			List<ScheduleTask> addedTasks = new List<ScheduleTask>();
			List<DalnoVan.Reporter.ReportEvent> addedReports = new List<DalnoVan.Reporter.ReportEvent>();
			// Add at most the number of tasks that are set to appear in the home view
			for (int i = 0; i < entries.Count; i++)
			{
				ScheduleTask task = allTasks.GetTaskById(entries[i].TaskId);
				if (task != null)
				{
					if (!addedTasks.Exists(delegate(ScheduleTask e) { return e == task; }))
					{
						addedTasks.Add(task);
						addedReports.Add(entries[i]);
						// Stops once the row count equals the ShowTasksOnHomePage setting. For
						// reports of A, B, A, C and a limit of 2, rows A and B are kept and the
						// loop stops. A limit of zero never matches after the first add, so every
						// distinct task is listed.
						if (addedTasks.Count == Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SettingsManager.Settings.ShowTasksOnHomePage)
						{
							break;
						}
					}
				}
			}

			for (int i = 0; i < addedReports.Count; i++)
			{
				ShowItem(addedTasks[i], addedReports[i]);
			}

			// The header status comes from the first row kept. With no matching reports it shows
			// as Passed.
			DalnoVan.Backuper.BackuperStateStatus lastStatus = (addedReports.Count > 0) ?
				addedReports[0].Status : BackuperStateStatus.Passed;

			ShowLastStatusMessage(lastStatus);
		}

		/// <summary>
		/// The date column shows the scheduler's LastStart, not a time taken from the report. The
		/// report is stored in Tag so a double-click can open it in the logs view.
		/// </summary>
		private void ShowItem(ScheduleTask task, DalnoVan.Reporter.ReportEvent report)
		{
			ListViewItem item = new ListViewItem(task.TaskName);

			item.SubItems.Add(task.RealScheduler.LastStart.ToShortDateString() + " : " + task.RealScheduler.LastStart.ToLongTimeString());
			item.Tag = report;
			// Passed maps to image 2 and Error to image 0; every other status maps to image 1.
			switch (report.Status)
			{
				case BackuperStateStatus.Passed:
					item.ImageIndex = 2;
					break;
				case BackuperStateStatus.Error:
					item.ImageIndex = 0;
					break;
				default:
					item.ImageIndex = 1;
					break;
			}
			item.SubItems.Add(report.StatusCaption);
			listViewTasks.Items.Add(item);
		}

		private void ShowLastStatusMessage(DalnoVan.Backuper.BackuperStateStatus lastStatus)
		{
			// Any status other than Passed or Error is shown in the warning style, in goldenrod.
			switch (lastStatus)
			{
				case BackuperStateStatus.Passed:
					lblLastBackupStatus.ForeColor = Color.LimeGreen;
					lblLastBackupStatus.Text = ResourceStrings.GetString("BTNOK");
					lblLastBackupStatusMsg.Text = String.Format(ResourceStrings.GetString("NEWDESIGN_HOME_OK"), BAResources.Instance.Title);
					panelLastBackupColor.BackColor = Color.LimeGreen;
					picLastBackupStatus.Image = BAResources.Instance.GetStatusOkImage();
					break;
				case BackuperStateStatus.Error:
					lblLastBackupStatus.ForeColor = Color.Red;
					lblLastBackupStatus.Text = ResourceStrings.GetString("REPORT_STATUS_FAILED");
					lblLastBackupStatusMsg.Text = ResourceStrings.GetString("NEWDESIGN_HOME_ERROR");
					panelLastBackupColor.BackColor = Color.Red;
					picLastBackupStatus.Image = BAResources.Instance.GetStatusErrorImage();
					break;
				default:
					lblLastBackupStatus.ForeColor = Color.Goldenrod;
					lblLastBackupStatus.Text = ResourceStrings.GetString("WARNING_LOG_TYPE");
					lblLastBackupStatusMsg.Text = String.Format(ResourceStrings.GetString("NEWDESIGN_HOME_PROBMSG"), BAResources.Instance.Title);
					panelLastBackupColor.BackColor = Color.Goldenrod;
					picLastBackupStatus.Image = BAResources.Instance.GetStatusWarningImage();
					break;
			}
		}

		/// <summary>
		/// Clears the rows before rebuilding, because UpdateTasksList only appends.
		/// </summary>
		public void UpdateTaskStatuses()
		{
			listViewTasks.Items.Clear();
			this.UpdateTasksList();
		}

		#region IView Membres


		public bool CanActivate(bool onActivation)
		{
			return true;
		}

		public void BeforeActivate()
		{
		}

		/// <summary>
		/// Runs on each activation: it rebuilds the task list, sets which wizards are enabled,
		/// sizes the message area from the current message text, and shows the next scheduled
		/// start.
		/// </summary>
		public void Activated()
		{
			UpdateTaskStatuses();
			// Restore needs both the account's restore permission and the "remote" task to be
			// enabled; backup needs only "local". UpdateAppStateLabels later overwrites these
			// states whenever the application status changes.
			RestoreWizardLabel.Enabled = Singleton<AccountEngine>.Instance.IsRestoreEnabled && TasksController.IsTaskEnabled("remote");
			BackupWizardLabel.Enabled = TasksController.IsTaskEnabled("local");

			// Make sure it se gets the message about account acceptance.
			if (lblInfoMessageBox.Text.Trim() == "")
			{
				lblInfoMessageLable.Visible = false;
				panelMessage.Visible = false;
				this.panelWizardMain.Dock = System.Windows.Forms.DockStyle.Fill;
			}
			else
			{
				lblInfoMessageLable.Visible = true;
				panelMessage.Visible = true;
				this.panelWizardMain.Dock = System.Windows.Forms.DockStyle.Left;
			}

			ScheduleTask nextStartTask = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.TasksManager.GetNextStartTask();

			if (nextStartTask != null)
			{
				lblNextDateTime.Text = nextStartTask.TaskName + ": " + nextStartTask.NextStart();
			}
			else
			{
				lblNextDateTime.Text = ResourceStrings.GetString("NOBACKUPSCHEDULED");
			}

			// Applies any message that arrived while the control had no handle.
			ShowHideInfoMessage();
		}

		/// <summary>
		/// Only ever shows the panel and never hides it. When called off the UI thread, it posts
		/// the change only if the handle exists; otherwise nothing happens.
		/// </summary>
		private void ShowNewVersionAvailablePanel()
		{
			if (Singleton<UpdateManager>.Instance.IsUpdateAvailable)
			{
				if (MainPanel.InvokeRequired)
				{
					if (MainPanel.IsHandleCreated)//fixed bug#1826
					{
						this.MainPanel.BeginInvoke(new MethodInvoker(delegate()
						{
							panelUpdateAvailable.Visible = true;
						}));
					}
				}
				else
				{
					panelUpdateAvailable.Visible = true;
				}
			}
		}


		public bool CanDeactivate(bool onDeactivation)
		{
			return true;
		}

		public void Deactivated()
		{
		}
		#endregion

		/// <summary>
		/// Implements the IObserver.
		/// Events from BAApplication.Subject:
		///  - in "backup-finished" mode recalculates NextBackupTasks.
		/// Events from ReporterService.Instance.Subject:
		///  - in  "report-item-added" mode updates lastReportsView to show
		///       only the last report for each task.
		/// </summary>
		/// <param name="subject">The event sender.</param>
		/// <param name="mode">The event mode.</param>
		/// <param name="data">Not used.</param>
		void IObserver.Update(ISubject subject, string mode, object data)
		{
			// Runs on the notifying subject's thread, so every control change below is marshaled
			// to the UI thread.
			DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DiagnosticLevel.Verbose, this.GetType().ToString(), mode);

			// Make sure it se gets the message about account acceptance.
			MethodInvoker updateMessageArea = delegate()
			{
				if (lblInfoMessageBox.Text.Trim() == "")
				{
					lblInfoMessageLable.Visible = false;
					panelMessage.Visible = false;
					this.panelWizardMain.Dock = System.Windows.Forms.DockStyle.Fill;
				}
				else
				{
					lblInfoMessageLable.Visible = true;
					panelMessage.Visible = true;
					this.panelWizardMain.Dock = System.Windows.Forms.DockStyle.Left;
				}
			};
			// The message-area update is posted asynchronously when off the UI thread, so it may
			// run after the switch below.
			if (MainPanel.InvokeRequired)
			{
				MainPanel.BeginInvoke(updateMessageArea);
			}
			else
			{
				updateMessageArea();
			}

			switch (mode)
			{
				case "backup-finished":

					// Invoke blocks the notifying thread until the next-start label has been
					// refreshed on the UI thread.
					lblNextDateTime.Invoke(new SimpleCall(this.BackupFinished));

					break;
				case "newversion-available":
					this.ShowNewVersionAvailablePanel();
					break;
				case "report-item-added":
					// A new report can change both the rows and the header status, so the whole
					// list is rebuilt on the UI thread.
					listViewTasks.Invoke(new SimpleCall(this.UpdateTaskStatuses));
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Thread safe backup finished process.
		/// </summary>
		private void BackupFinished()
		{
			// Same next-start logic as Activated; it runs on the UI thread through Update's
			// Invoke.
			ScheduleTask nextStartTask = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.TasksManager.GetNextStartTask();

			if (nextStartTask != null)
			{
				this.lblNextDateTime.Text = nextStartTask.TaskName + ": " + nextStartTask.NextStart();
			}
			else
			{
				this.lblNextDateTime.Text = ResourceStrings.GetString("NOBACKUPSCHEDULED");
			}
		}


		void ApplicationStatus_Changed(IAppStatus newStatus)
		{
			// Before a handle exists Invoke cannot marshal, so the labels are updated directly on
			// the calling thread.
			if (RestoreWizardLabel.IsHandleCreated)
			{
				RestoreWizardLabel.Invoke(new SimpleCall(this.UpdateAppStateLabels));
			}
			else
			{
				UpdateAppStateLabels();
			}
		}

		#region upgrade

		private delegate void SimpleCall();

	   

		#endregion

		/// <summary>
		/// Thread safe updating of the Enabled state of some labels.
		/// </summary>
		private void UpdateAppStateLabels()
		{
			// Restore needs permission, an online status and no backup, restore or delete in
			// progress. Backup needs the same without the permission check. The registration link
			// is blocked only by a running job or delete.
			RestoreWizardLabel.Enabled = Singleton<AccountEngine>.Instance.IsRestoreEnabled && ClientApplicationStatus.Status.IsStatusOnline &&
				!ClientApplicationStatus.Status.IsProcessingBackupOrRestore && !ClientApplicationStatus.Status.IsDeleting;
			BackupWizardLabel.Enabled = ClientApplicationStatus.Status.IsStatusOnline && !ClientApplicationStatus.Status.IsProcessingBackupOrRestore &&
				!ClientApplicationStatus.Status.IsDeleting;
			IntroductoryWizardLabel.Enabled = !ClientApplicationStatus.Status.IsProcessingBackupOrRestore && !ClientApplicationStatus.Status.IsDeleting;
		}

		#region UI
		private void IntroductoryWizardLabel_MouseDown(object sender, MouseEventArgs e)
		{
			m_acceptLinkclick = e.Button == MouseButtons.Left;
		}

		/// <summary>
		/// Hides the main form while the registration wizard runs, then returns home. On OK it
		/// restarts the service, waits for it and refreshes the account before showing the main
		/// form again.
		/// </summary>
		private void IntroductoryWizardLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (m_acceptLinkclick)
			{
				MainForm.Hide();

				DialogResult reloadMyInformation = DialogResult.None;
				// With no handler attached the result stays None, so no reload happens.
				if (ShowRegistrationWizard != null) reloadMyInformation = ShowRegistrationWizard.Invoke(this, null);

				//  Go back Home.
				Controller.GoHome();

				if (reloadMyInformation == DialogResult.OK)
				{
					// if User clicks the appropriate check box to reload MyInformation (AccountData)
					BAServiceManager.Instance.Restart();
					ServiceHelper.WaitServiceForStart(30, 6000);
					// Refresh account.
					Singleton<AccountEngine>.Instance.RefreshAccount();
					MainForm.Refresh();
				}

				MainForm.Show();
			}
			m_acceptLinkclick = false;
		}

		private void BackupWizardLabel_MouseDown(object sender, MouseEventArgs e)
		{
			m_acceptLinkclick = e.Button == MouseButtons.Left;
		}

		/// <summary>
		/// GoTo prepares the backup-start state before the wizard form is shown modally. Going home
		/// afterwards happens whatever result the dialog returns.
		/// </summary>
		private void BackupWizardLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (m_acceptLinkclick)
			{
				Controller.GoTo("backup-start", "initialization", null);
				Controller.WizardForm.Text = ResourceStrings.GetString("BACKUPWIZARD");
				Controller.WizardForm.Visible = false;
				Controller.WizardForm.ShowDialog();
				Controller.GoTo("home", false);
			}
			m_acceptLinkclick = false;
		}

		private void RestoreWizardLabel_MouseDown(object sender, MouseEventArgs e)
		{
			m_acceptLinkclick = e.Button == MouseButtons.Left;
		}

		private void RestoreWizardLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (m_acceptLinkclick)
			{
				Controller.GoTo("restore-start", "initialization", null);
				Controller.WizardForm.Text = ResourceStrings.GetString("RESTOREWIZARD");
				// The restore is started only on OK, using the RestoreTask that the wizard left in
				// Controller.State.Data.
				DialogResult res = Controller.WizardForm.ShowDialog();
				Controller.GoTo("home", false);

				if (res == DialogResult.OK)
				{
					RemoteBackup.Instance.StartRestore((RestoreTask)Controller.State.Data, string.Empty);
				}
			}
			m_acceptLinkclick = false;
		}

		private void lblInfoMessageBox_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Marks the clicked link visited. VisitedLinkColor is blue, so the link does not
			// change colour.
			this.lblInfoMessageBox.Links[this.lblInfoMessageBox.Links.IndexOf(e.Link)].Visited = true;
			string strTarget = e.Link.LinkData as string;

			if (strTarget != null)
			{
				if (strTarget.StartsWith("www") || strTarget.StartsWith("http://"))
					System.Diagnostics.Process.Start(strTarget);
			}
		}

		private void lblLinkDownloadUpdate_MouseDown(object sender, MouseEventArgs e)
		{
			m_acceptLinkclick = e.Button == MouseButtons.Left;
		}

		/// <summary>
		/// Starts the update only for a left-button click, and clears the shared flag afterwards
		/// like the wizard links.
		/// </summary>
		private void lblLinkDownloadUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (m_acceptLinkclick)
			{
				Singleton<UpdateManager>.Instance.StartUpdateProcess();
			}
			m_acceptLinkclick = false;
		}

		private void listViewTasks_DoubleClick(object sender, System.EventArgs e)
		{
			// MultiSelect is false, so SelectedIndices holds at most one index, and the first one
			// is the clicked row.
			DalnoVan.Reporter.ReportEvent entry = (DalnoVan.Reporter.ReportEvent)listViewTasks.Items[listViewTasks.SelectedIndices[0]].Tag;

			if (entry != null)
			{
				// The logs view is activated and navigated to first, so GetViewInstance returns it
				// and the stored report can be shown in it.
				TasksController.ActivateView("logs-reports");
				Controller.GoTo("logs-reports", "", null);
				LogsAndReports lrView = (LogsAndReports)Controller.GetViewInstance(Controller.ActiveView);
				lrView.ViewReport(entry);
			}
		}
		#endregion

	}
}
