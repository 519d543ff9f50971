/*
 * Runs the main window of the backup client: it builds and localizes the layout, keeps the tray
 * icon, status line and account panel in step with the application status, and answers questions
 * that the service side raises. The constructor prepares the controls, hooks the idle handler and
 * starts the details view on a background thread. Shown then calls MakeSubscriptions, which
 * attaches this form to remote status, account and update events and to the observer subjects.
 * Most of these events lead to UpdateView, which posts itself onto the UI thread. Service
 * callbacks such as ConfirmBackup and SelectOverwriteStatus block their calling thread on Invoke
 * until the user answers a dialog, then read the answer back from a shared data object. Closing
 * never really closes the form: it hides it or goes through the exit path.
 */
namespace DalnoVan
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Threading;
	using System.Windows.Forms;
	using DalnoVan.Common;
	using DalnoVan.Common.Controls;
	using DalnoVan.Common.ExceptionHandling;
	using DalnoVan.Diagnostics.Interfaces;
	using DalnoVan.Facade;
	using DalnoVan.Dialogs;
	using DalnoVan.Forms;
	using DalnoVan.Forms.Configuration;
	using DalnoVan.Interfaces;
	using DalnoVan.Known.Objects.Framework.Forms;
	using DalnoVan.Known.Objects.Framework;
	using DalnoVan.Options.Facade;
	using DalnoVan.Replicator;
	using DalnoVan.Reporter;
	using DalnoVan.Reporter.Forms;
	using DalnoVan.Reporter.Reporters;
	using DalnoVan.Resources.Constants.Language;
	using DalnoVan.Resources;
	using DalnoVan.Restore;
	using DalnoVan.Service.Communication.Proxy;
	using DalnoVan.Scheduler;
	using DalnoVan.Service.Communication;
	using DalnoVan.Utils;
    using DalnoVan.Utils.Aero;
	using DalnoVan.Utils.ExchangePacking;
	using DalnoVan.Utils.Server;
	using DalnoVan.Utils.SQLServer;
	using DalnoVan.Utils.System;
	using DalnoVan.Utils.Text;
	using DalnoVan.Utils.Threading;
	using DalnoVan.Utils.Update;
	using DalnoVan.Utils.Windows;
	using DalnoVan.XPTaskBar;
    using DalnoVan.Common.Scheduler;
    using DalnoVan.Common.Entities;
    using DalnoVan.Remoting.Client.Factory;
    using DalnoVan.Common.Entities.Settings;
	using DalnoVan.Utils.System.Registry;
	using NotificationConstents = DalnoVan.Common.NotificationConstents;
	using MessageFormat = DalnoVan.Utils.Text.MessageFormat;
	using SysPath = System.IO.Path;
    using DalnoVan.Entities;
    using DalnoVan.Common.Aero;
    using DalnoVan.Common.Aero.Interop;
    using System.Management;

	/// <summary>
	/// Summary description for BAMainForm.
	/// </summary>
	[TasksContainer("CommonTasks")]
	public class BAMainForm : ScaledForm, IMainForm, IObserver
	{
		public static bool isMessageDisplayed = false;
		/// <summary>
		/// Enables to turn on/off debug window feature.
		/// </summary>
		public static bool ActivateDebugWindow = false;
		#region Localization of win7 messages
		private const int ENDSESSION_CLOSEAPP = 1;
		#endregion
		/// <summary>
		/// Required designer variable.
		/// </summary>
		public DalnoVan.Common.Controls.PaintPanel MainPanel;
		public DalnoVan.Common.Controls.PaintPanel DescriptionPanel;
		private System.ComponentModel.IContainer components;
		public DalnoVan.Common.Controls.PaintPanel Tasks;
		public System.Windows.Forms.NotifyIcon NotifyIcon;
		private System.Windows.Forms.ContextMenu TrayMenu;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem ShowHideMenuItem;
		public DalnoVan.Common.Controls.PaintPanel ViewsParent;
		private DalnoVan.Common.Controls.PaintPanel ViewsBorder;
		private DalnoVan.Common.Controls.PaintPanel Views;
		private System.Windows.Forms.Splitter TasksSplitter;
		private DalnoVan.Common.Controls.PaintPanel TasksPanel;
		/// <summary>
		/// Enabled in BAMainForm_Load; its only Tick work is in timer1_Tick, which moves it from
		/// the designer interval to an hourly one.
		/// </summary>
		private System.Windows.Forms.Timer updateTimer;
		/// <summary>
		/// Lets ExpDetailsTasksStateChanged repost itself with its argument through BeginInvoke
		/// when called off the UI thread.
		/// </summary>
		public delegate void DelegateDetailsTasksStateChanged(ExpandoEventArgs e);
		public DalnoVan.Common.Controls.PaintPanel pnlTop;
		private System.Windows.Forms.PictureBox pcbToolBarLogo;
		private DalnoVan.Common.Controls.PaintPanel pnlSplitter;
		private System.Windows.Forms.MenuItem ExitMenuItem;
		/// <summary>
		/// Write-only height of the details area, fed from detailsView.HeightController both at
		/// start and whenever the needed size changes.
		/// </summary>
		private int DetailsHeight
		{
			set
			{
				if (expDetailsTasksPanel.InvokeRequired)
				{
					// BeginInvoke does not wait, so a caller on another thread returns before the
					// height is applied; the repost re-enters this setter on the UI thread, where
					// InvokeRequired is false.
					expDetailsTasksPanel.BeginInvoke(new MethodInvoker(delegate() { DetailsHeight = value; }));
					return;
				}

				// ExpandedHeight is stored as well as the panel height because
				// ExpDetailsTasksStateChanged reads ExpandedHeight to restore the panel when the
				// expando is opened again.
				expDetailsTasks.ExpandedHeight = value;
				expDetailsTasksPanel.Height = value;
			}
		}

		public DalnoVan.Common.Controls.PaintPanel expDetailsTasksPanel;
		private DalnoVan.XPTaskBar.Expando expDetailsTasks;
		private DalnoVan.Common.Controls.PaintPanel pnlSplit3;
		private DalnoVan.Facade.TestCompleteExtraInfo testCompleteExtraInfoForm;
		private DalnoVan.Common.Controls.PaintPanel pnlAccBottomBottomRight;
		private DalnoVan.Common.Controls.PaintPanel pnlAccBottomBottom;
		private DalnoVan.Common.Controls.PaintPanel pnlAccBottomTop;
		private System.Windows.Forms.LinkLabel StatusLabel;
		private System.Windows.Forms.Label lblAccBottomTopSplit;
		private System.Windows.Forms.PictureBox StausPicture;
		private DalnoVan.Common.Controls.PaintPanel pnlAccTopBottom;
		private System.Windows.Forms.Label AccountType;
		private System.Windows.Forms.Label lblAccTopBottomSpli;
		private System.Windows.Forms.PictureBox AccountSizePicture;
		private DalnoVan.Common.Controls.PaintPanel pnlAccTopTop;
		private DalnoVan.Common.Controls.BAEllipsisLabel AccountInfoUser;
		private System.Windows.Forms.Label lblAccTopTopSplit;
		private System.Windows.Forms.PictureBox AccountNamePicture;
		private System.Windows.Forms.Label lblAccountInformationText;
		private System.Windows.Forms.PictureBox pBAccountInformationPicture;
		private DalnoVan.Common.Controls.PaintPanel ppAccountInformation;
		private System.Windows.Forms.Panel pnlAccountInformationDetailsDisplay;
		private System.Windows.Forms.Label AccountUsageLabel;
		private System.Windows.Forms.Label lblAccBottomBottomLeftSplit;
		private System.Windows.Forms.PictureBox AccountUsagePicture;
		private DalnoVan.Common.Controls.PaintPanel pnlAccBottomBottomLeft;
		private System.Windows.Forms.Label lblCommonTasks;
		private System.Windows.Forms.PictureBox picCommonTasks;
		private DalnoVan.Common.Controls.PaintPanel CommonTasksParent;
		private System.Windows.Forms.Panel CommonTasks;
		private DalnoVan.XPTaskBar.DescriptionPanel Description;
		private DalnoVan.XPTaskBar.ProgressBarBA AccountUsageProgress;
		private DalnoVan.Views.Details.DetailsView detailsView;

		/// <summary>
		/// Observer subject for this form, named after the runtime type's full name in the
		/// constructor.
		/// </summary>
		public readonly INotifier subject;
		/// <summary>
		/// Created lazily by ShowUpdateProgressionDialog and set back to null once an update
		/// reports Done; it is only read or replaced while holding updateProgressionSyncRoot.
		/// </summary>
		private Utils.Forms.UpdateProgressionDlg updateProgressionDlg;
		/// <summary>
		/// Lock shared by ShowUpdateProgressionDialog and OnUpdateProcessChanged so the dialog is
		/// not created and cleared at the same time.
		/// </summary>
		private Object updateProgressionSyncRoot = new Object();
		/// <summary>
		/// Set in MakeSubscriptions' finally block, so later Shown events never attach handlers a
		/// second time, even if the first attempt threw.
		/// </summary>
		private bool subscribed = false;

		/// <summary>
		/// The steps run in order: the controls must exist before Localize and DoInitialize touch
		/// them, and SetNotifyIcon picks its icon from the current status. Everything sits in one
		/// try whose catch ignores the exception, so a failing step silently skips all the steps
		/// after it.
		/// </summary>
		public BAMainForm()
		{
			try
			{
				subject = new Subject( this.GetType().ToString() );
				// Double buffering with all painting done in WM_PAINT reduces flicker while the
				// many nested panels redraw.
				this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
				// Required designer method
				InitializeComponent();
				// Required additional actions
				Localize();
				DoInitialize();
				SetNotifyIcon();

				// The taskbar progress state starts as Normal; SetNotifyIcon has already set or
				// cleared the taskbar overlay icon.
				this.SetTaskbarProgressState(ThumbnailProgressState.Normal);

				SetViewDescriptions();
				// OnIdle runs each time the UI message queue becomes empty, so plugin readiness
				// and view idle work are checked continually while the form lives.
				Application.Idle += new EventHandler( OnIdle );
				CreateControl();
				// The details view gets its handle here on the UI thread before ShowView runs on a
				// separate thread; IsBackground keeps that thread from holding the process open at
				// exit.
				detailsView.DoCreateHandle();
				new Thread( detailsView.ShowView ){ Name = "Calling method detailsView.ShowView()", IsBackground = true }.Start();

				// Opt-in debug window, controlled by the static flag, which must be set before the
				// form is constructed.
				if ( ActivateDebugWindow )
				{
					testCompleteExtraInfoForm = new TestCompleteExtraInfo();
					testCompleteExtraInfoForm.Show();
				}

				Icon = BAResources.Instance.GetTrayIcon( "App.ico" );
			}
			catch
			{}
		}

		/// <summary>
		/// Undoes the subscriptions made in MakeSubscriptions and the account/status events, so the
		/// singletons stop calling into a disposed form. Disposing components also disposes
		/// NotifyIcon and updateTimer, because both were created with this container.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
                Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AppStatusManager.AppStatusChanged -= ApplicationStatus_Changed;
				Singleton<AccountEngine>.Instance.AccountChanged -= AccountChanged;

				BAApplication.Subject.Detach( this );
				ReporterService.Instance.Subject.Detach( this );
				BAServiceClient.Instance.Detach( this );
				detailsView.Finilize();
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
			this.components = new System.ComponentModel.Container();
			this.TrayMenu = new System.Windows.Forms.ContextMenu();
			this.ShowHideMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.ExitMenuItem = new System.Windows.Forms.MenuItem();
			this.NotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.updateTimer = new System.Windows.Forms.Timer(this.components);
			this.pnlSplitter = new DalnoVan.Common.Controls.PaintPanel();
			this.MainPanel = new DalnoVan.Common.Controls.PaintPanel();
			this.ViewsParent = new DalnoVan.Common.Controls.PaintPanel();
			this.ViewsBorder = new DalnoVan.Common.Controls.PaintPanel();
			this.Views = new DalnoVan.Common.Controls.PaintPanel();
			this.pnlSplit3 = new DalnoVan.Common.Controls.PaintPanel();
			this.expDetailsTasksPanel = new DalnoVan.Common.Controls.PaintPanel();
			this.expDetailsTasks = new DalnoVan.XPTaskBar.Expando();
			this.detailsView = new DalnoVan.Views.Details.DetailsView();
			this.DescriptionPanel = new DalnoVan.Common.Controls.PaintPanel();
			this.Description = new DalnoVan.XPTaskBar.DescriptionPanel();
			this.TasksSplitter = new System.Windows.Forms.Splitter();
			this.Tasks = new DalnoVan.Common.Controls.PaintPanel();
			this.TasksPanel = new DalnoVan.Common.Controls.PaintPanel();
			this.CommonTasksParent = new DalnoVan.Common.Controls.PaintPanel();
			this.CommonTasks = new System.Windows.Forms.Panel();
			this.lblCommonTasks = new System.Windows.Forms.Label();
			this.picCommonTasks = new System.Windows.Forms.PictureBox();
			this.pnlAccountInformationDetailsDisplay = new System.Windows.Forms.Panel();
			this.ppAccountInformation = new DalnoVan.Common.Controls.PaintPanel();
			this.lblAccountInformationText = new System.Windows.Forms.Label();
			this.pBAccountInformationPicture = new System.Windows.Forms.PictureBox();
			this.pnlAccBottomBottomRight = new DalnoVan.Common.Controls.PaintPanel();
			this.AccountUsageProgress = new DalnoVan.XPTaskBar.ProgressBarBA();
			this.pnlAccBottomBottom = new DalnoVan.Common.Controls.PaintPanel();
			this.pnlAccBottomBottomLeft = new DalnoVan.Common.Controls.PaintPanel();
			this.AccountUsageLabel = new System.Windows.Forms.Label();
			this.lblAccBottomBottomLeftSplit = new System.Windows.Forms.Label();
			this.AccountUsagePicture = new System.Windows.Forms.PictureBox();
			this.pnlAccBottomTop = new DalnoVan.Common.Controls.PaintPanel();
			this.StatusLabel = new System.Windows.Forms.LinkLabel();
			this.lblAccBottomTopSplit = new System.Windows.Forms.Label();
			this.StausPicture = new System.Windows.Forms.PictureBox();
			this.pnlAccTopBottom = new DalnoVan.Common.Controls.PaintPanel();
			this.AccountType = new System.Windows.Forms.Label();
			this.lblAccTopBottomSpli = new System.Windows.Forms.Label();
			this.AccountSizePicture = new System.Windows.Forms.PictureBox();
			this.pnlAccTopTop = new DalnoVan.Common.Controls.PaintPanel();
			this.AccountInfoUser = new DalnoVan.Common.Controls.BAEllipsisLabel();
			this.lblAccTopTopSplit = new System.Windows.Forms.Label();
			this.AccountNamePicture = new System.Windows.Forms.PictureBox();
			this.pnlTop = new DalnoVan.Common.Controls.PaintPanel();
			this.pcbToolBarLogo = new System.Windows.Forms.PictureBox();
			this.MainPanel.SuspendLayout();
			this.ViewsParent.SuspendLayout();
			this.ViewsBorder.SuspendLayout();
			this.expDetailsTasksPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.expDetailsTasks)).BeginInit();
			this.expDetailsTasks.SuspendLayout();
			this.DescriptionPanel.SuspendLayout();
			this.Tasks.SuspendLayout();
			this.TasksPanel.SuspendLayout();
			this.CommonTasksParent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picCommonTasks)).BeginInit();
			this.pnlAccountInformationDetailsDisplay.SuspendLayout();
			this.ppAccountInformation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pBAccountInformationPicture)).BeginInit();
			this.pnlAccBottomBottomRight.SuspendLayout();
			this.pnlAccBottomBottom.SuspendLayout();
			this.pnlAccBottomBottomLeft.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.AccountUsagePicture)).BeginInit();
			this.pnlAccBottomTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.StausPicture)).BeginInit();
			this.pnlAccTopBottom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.AccountSizePicture)).BeginInit();
			this.pnlAccTopTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.AccountNamePicture)).BeginInit();
			this.pnlTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pcbToolBarLogo)).BeginInit();
			this.SuspendLayout();
			// 
			// TrayMenu
			// 
			this.TrayMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.ShowHideMenuItem,
            this.menuItem7,
            this.ExitMenuItem});
			this.TrayMenu.Popup += new System.EventHandler(this.TrayMenu_Popup);
			// 
			// ShowHideMenuItem
			// 
			this.ShowHideMenuItem.DefaultItem = true;
			this.ShowHideMenuItem.Index = 0;
			this.ShowHideMenuItem.Text = "Show/Hide";
			this.ShowHideMenuItem.Click += new System.EventHandler(this.ShowHideMenuItem_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 1;
			this.menuItem7.Text = "-";
			// 
			// ExitMenuItem
			// 
			this.ExitMenuItem.Index = 2;
			this.ExitMenuItem.Text = "Exit";
			this.ExitMenuItem.Click += new System.EventHandler(this.ExitMenuItem_Click);
			// 
			// NotifyIcon
			// 
			this.NotifyIcon.ContextMenu = this.TrayMenu;
			this.NotifyIcon.Text = BAResources.Instance.Title;
			this.NotifyIcon.Visible = true;
			this.NotifyIcon.DoubleClick += new System.EventHandler(this.NotifyIcon_DoubleClick);
			// 
			// updateTimer
			// 
			this.updateTimer.Interval = 65536;
			this.updateTimer.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// pnlSplitter
			// 
			this.pnlSplitter.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlSplitter.Location = new System.Drawing.Point(0, 60);
			this.pnlSplitter.Name = "pnlSplitter";
			this.pnlSplitter.Size = new System.Drawing.Size(792, 1);
			this.pnlSplitter.TabIndex = 4;
			// 
			// MainPanel
			// 
			this.MainPanel.Controls.Add(this.ViewsParent);
			this.MainPanel.Controls.Add(this.TasksSplitter);
			this.MainPanel.Controls.Add(this.Tasks);
			this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainPanel.Location = new System.Drawing.Point(0, 60);
			this.MainPanel.Name = "MainPanel";
			this.MainPanel.Padding = new System.Windows.Forms.Padding(3);
			this.MainPanel.Size = new System.Drawing.Size(792, 506);
			this.MainPanel.TabIndex = 3;
			// 
			// ViewsParent
			// 
			this.ViewsParent.AutoScroll = true;
			this.ViewsParent.Controls.Add(this.ViewsBorder);
			this.ViewsParent.Controls.Add(this.pnlSplit3);
			this.ViewsParent.Controls.Add(this.expDetailsTasksPanel);
			this.ViewsParent.Controls.Add(this.DescriptionPanel);
			this.ViewsParent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ViewsParent.Location = new System.Drawing.Point(196, 3);
			this.ViewsParent.Name = "ViewsParent";
			this.ViewsParent.Size = new System.Drawing.Size(593, 500);
			this.ViewsParent.TabIndex = 3;
			// 
			// ViewsBorder
			// 
			this.ViewsBorder.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(240)))), ((int)(((byte)(249)))));
			this.ViewsBorder.Controls.Add(this.Views);
			this.ViewsBorder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ViewsBorder.Location = new System.Drawing.Point(0, 30);
			this.ViewsBorder.Name = "ViewsBorder";
			this.ViewsBorder.Padding = new System.Windows.Forms.Padding(1);
			this.ViewsBorder.Size = new System.Drawing.Size(593, 179);
			this.ViewsBorder.TabIndex = 5;
			// 
			// Views
			// 
			this.Views.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Views.BackColor = System.Drawing.Color.White;
			this.Views.Location = new System.Drawing.Point(14, 13);
			this.Views.Name = "Views";
			this.Views.Size = new System.Drawing.Size(565, 153);
			this.Views.TabIndex = 0;
			// 
			// pnlSplit3
			// 
			this.pnlSplit3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlSplit3.Location = new System.Drawing.Point(0, 209);
			this.pnlSplit3.Name = "pnlSplit3";
			this.pnlSplit3.Size = new System.Drawing.Size(593, 4);
			this.pnlSplit3.TabIndex = 7;
			// 
			// expDetailsTasksPanel
			// 
			this.expDetailsTasksPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
			this.expDetailsTasksPanel.Controls.Add(this.expDetailsTasks);
			this.expDetailsTasksPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.expDetailsTasksPanel.Location = new System.Drawing.Point(0, 213);
			this.expDetailsTasksPanel.Name = "expDetailsTasksPanel";
			this.expDetailsTasksPanel.Size = new System.Drawing.Size(593, 287);
			this.expDetailsTasksPanel.TabIndex = 6;
			this.expDetailsTasksPanel.Visible = false;
			// 
			// expDetailsTasks
			// 
			this.expDetailsTasks.Controls.Add(this.detailsView);
			this.expDetailsTasks.Dock = System.Windows.Forms.DockStyle.Fill;
			this.expDetailsTasks.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.expDetailsTasks.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.expDetailsTasks.Location = new System.Drawing.Point(0, 0);
			this.expDetailsTasks.Name = "expDetailsTasks";
			this.expDetailsTasks.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.expDetailsTasks.Size = new System.Drawing.Size(593, 287);
			this.expDetailsTasks.SpecialGroup = true;
			this.expDetailsTasks.TabIndex = 1;
			this.expDetailsTasks.TaskPane = null;
			this.expDetailsTasks.Text = "Backup Details";
			this.expDetailsTasks.Visible = false;
			this.expDetailsTasks.StateChanged += new ExpandoEventHandler(this.ExpDetailsTasksStateChanged);
			// 
			// detailsView
			// 
			this.detailsView.BackupDetailsVisible = false;
			this.detailsView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.detailsView.Location = new System.Drawing.Point(1, 25);
			this.detailsView.Name = "detailsView";
			this.detailsView.RestoreDetailsVisible = false;
			this.detailsView.Size = new System.Drawing.Size(591, 74);
			this.detailsView.TabIndex = 0;
			// 
			// DescriptionPanel
			// 
			this.DescriptionPanel.Controls.Add(this.Description);
			this.DescriptionPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.DescriptionPanel.Location = new System.Drawing.Point(0, 0);
			this.DescriptionPanel.Name = "DescriptionPanel";
			this.DescriptionPanel.Size = new System.Drawing.Size(593, 30);
			this.DescriptionPanel.TabIndex = 0;
			// 
			// Description
			// 
			this.Description.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.Description.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Description.Location = new System.Drawing.Point(0, 0);
			this.Description.Name = "Description";
			this.Description.Size = new System.Drawing.Size(593, 30);
			this.Description.TabIndex = 0;
			// 
			// TasksSplitter
			// 
			this.TasksSplitter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.TasksSplitter.Location = new System.Drawing.Point(193, 3);
			this.TasksSplitter.MinExtra = 190;
			this.TasksSplitter.MinSize = 190;
			this.TasksSplitter.Name = "TasksSplitter";
			this.TasksSplitter.Size = new System.Drawing.Size(3, 500);
			this.TasksSplitter.TabIndex = 4;
			this.TasksSplitter.TabStop = false;
			// 
			// Tasks
			// 
			this.Tasks.Controls.Add(this.TasksPanel);
			this.Tasks.Dock = System.Windows.Forms.DockStyle.Left;
			this.Tasks.Location = new System.Drawing.Point(3, 3);
			this.Tasks.Name = "Tasks";
			this.Tasks.Size = new System.Drawing.Size(190, 500);
			this.Tasks.TabIndex = 2;
			// 
			// TasksPanel
			// 
			this.TasksPanel.AutoScroll = true;
			this.TasksPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
			this.TasksPanel.Controls.Add(this.CommonTasksParent);
			this.TasksPanel.Controls.Add(this.pnlAccountInformationDetailsDisplay);
			this.TasksPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TasksPanel.Location = new System.Drawing.Point(0, 0);
			this.TasksPanel.Name = "TasksPanel";
			this.TasksPanel.Size = new System.Drawing.Size(190, 500);
			this.TasksPanel.TabIndex = 2;
			// 
			// CommonTasksParent
			// 
			this.CommonTasksParent.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.CommonTasksParent.Controls.Add(this.CommonTasks);
			this.CommonTasksParent.Controls.Add(this.lblCommonTasks);
			this.CommonTasksParent.Controls.Add(this.picCommonTasks);
			this.CommonTasksParent.Cursor = System.Windows.Forms.Cursors.Default;
			this.CommonTasksParent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CommonTasksParent.Location = new System.Drawing.Point(0, 0);
			this.CommonTasksParent.Name = "CommonTasksParent";
			this.CommonTasksParent.Padding = new System.Windows.Forms.Padding(9, 4, 0, 0);
			this.CommonTasksParent.Size = new System.Drawing.Size(190, 345);
			this.CommonTasksParent.TabIndex = 16;
			this.CommonTasksParent.SizeChanged += new EventHandler(this.CommonTasks_SizeChanged);
			// 
			// CommonTasks
			// 
			this.CommonTasks.Anchor = ((System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))));
			this.CommonTasks.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
			this.CommonTasks.ForeColor = System.Drawing.Color.White;
			this.CommonTasks.Location = new System.Drawing.Point(0, 30);
			this.CommonTasks.Name = "CommonTasks";
			this.CommonTasks.Size = new System.Drawing.Size(192, 315);
			this.CommonTasks.TabIndex = 6;
			// 
			// lblCommonTasks
			// 
			this.lblCommonTasks.BackColor = System.Drawing.Color.Transparent;
			this.lblCommonTasks.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblCommonTasks.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblCommonTasks.ForeColor = System.Drawing.Color.White;
			this.lblCommonTasks.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblCommonTasks.Location = new System.Drawing.Point(40, 0);
			this.lblCommonTasks.Name = "lblCommonTasks";
			this.lblCommonTasks.Size = new System.Drawing.Size(203, 30);
			this.lblCommonTasks.TabIndex = 5;
			this.lblCommonTasks.Text = "Navigation";
			this.lblCommonTasks.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// picCommonTasks
			// 
			this.picCommonTasks.BackColor = System.Drawing.Color.Transparent;
			this.picCommonTasks.Cursor = System.Windows.Forms.Cursors.Default;
			this.picCommonTasks.Enabled = false;
			this.picCommonTasks.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picCommonTasks.Location = new System.Drawing.Point(8, 0);
			this.picCommonTasks.Name = "picCommonTasks";
			this.picCommonTasks.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.picCommonTasks.Size = new System.Drawing.Size(22, 30);
			this.picCommonTasks.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picCommonTasks.TabIndex = 4;
			this.picCommonTasks.TabStop = false;
			// 
			// pnlAccountInformationDetailsDisplay
			// 
			this.pnlAccountInformationDetailsDisplay.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(227)))), ((int)(((byte)(227)))));
			this.pnlAccountInformationDetailsDisplay.Controls.Add(this.ppAccountInformation);
			this.pnlAccountInformationDetailsDisplay.Controls.Add(this.pnlAccBottomBottomRight);
			this.pnlAccountInformationDetailsDisplay.Controls.Add(this.pnlAccBottomBottom);
			this.pnlAccountInformationDetailsDisplay.Controls.Add(this.pnlAccBottomTop);
			this.pnlAccountInformationDetailsDisplay.Controls.Add(this.pnlAccTopBottom);
			this.pnlAccountInformationDetailsDisplay.Controls.Add(this.pnlAccTopTop);
			this.pnlAccountInformationDetailsDisplay.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlAccountInformationDetailsDisplay.Location = new System.Drawing.Point(0, 345);
			this.pnlAccountInformationDetailsDisplay.Name = "pnlAccountInformationDetailsDisplay";
			this.pnlAccountInformationDetailsDisplay.Size = new System.Drawing.Size(190, 155);
			this.pnlAccountInformationDetailsDisplay.TabIndex = 3;
			// 
			// ppAccountInformation
			// 
			this.ppAccountInformation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ppAccountInformation.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.ppAccountInformation.Controls.Add(this.lblAccountInformationText);
			this.ppAccountInformation.Controls.Add(this.pBAccountInformationPicture);
			this.ppAccountInformation.Cursor = System.Windows.Forms.Cursors.Default;
			this.ppAccountInformation.Location = new System.Drawing.Point(0, 0);
			this.ppAccountInformation.Name = "ppAccountInformation";
			this.ppAccountInformation.Padding = new System.Windows.Forms.Padding(9, 4, 9, 0);
			this.ppAccountInformation.Size = new System.Drawing.Size(190, 30);
			this.ppAccountInformation.TabIndex = 15;
			// 
			// lblAccountInformationText
			// 
			this.lblAccountInformationText.BackColor = System.Drawing.Color.Transparent;
			this.lblAccountInformationText.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblAccountInformationText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblAccountInformationText.ForeColor = System.Drawing.Color.White;
			this.lblAccountInformationText.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblAccountInformationText.Location = new System.Drawing.Point(40, 8);
			this.lblAccountInformationText.Name = "lblAccountInformationText";
			this.lblAccountInformationText.Size = new System.Drawing.Size(203, 20);
			this.lblAccountInformationText.TabIndex = 5;
			this.lblAccountInformationText.Text = "Account Information";
			// 
			// pBAccountInformationPicture
			// 
			this.pBAccountInformationPicture.BackColor = System.Drawing.Color.Transparent;
			this.pBAccountInformationPicture.Cursor = System.Windows.Forms.Cursors.Default;
			this.pBAccountInformationPicture.Enabled = false;
			this.pBAccountInformationPicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pBAccountInformationPicture.Location = new System.Drawing.Point(8, 5);
			this.pBAccountInformationPicture.Name = "pBAccountInformationPicture";
			this.pBAccountInformationPicture.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.pBAccountInformationPicture.Size = new System.Drawing.Size(22, 25);
			this.pBAccountInformationPicture.TabIndex = 4;
			this.pBAccountInformationPicture.TabStop = false;
			// 
			// pnlAccBottomBottomRight
			// 
			this.pnlAccBottomBottomRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlAccBottomBottomRight.BackColor = System.Drawing.Color.Transparent;
			this.pnlAccBottomBottomRight.Controls.Add(this.AccountUsageProgress);
			this.pnlAccBottomBottomRight.Cursor = System.Windows.Forms.Cursors.Default;
			this.pnlAccBottomBottomRight.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.pnlAccBottomBottomRight.Location = new System.Drawing.Point(0, 128);
			this.pnlAccBottomBottomRight.Name = "pnlAccBottomBottomRight";
			this.pnlAccBottomBottomRight.Padding = new System.Windows.Forms.Padding(4, 4, 9, 0);
			this.pnlAccBottomBottomRight.Size = new System.Drawing.Size(190, 25);
			this.pnlAccBottomBottomRight.TabIndex = 14;
			// 
			// AccountUsageProgress
			// 
			this.AccountUsageProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.AccountUsageProgress.BackColor = System.Drawing.Color.LightSteelBlue;
			this.AccountUsageProgress.Location = new System.Drawing.Point(40, 2);
			this.AccountUsageProgress.Maximum = 100;
			this.AccountUsageProgress.Minimum = 0;
			this.AccountUsageProgress.Name = "AccountUsageProgress";
			this.AccountUsageProgress.ProgressBarColor = System.Drawing.Color.CornflowerBlue;
			this.AccountUsageProgress.ProgressBarColorShade = System.Drawing.Color.CornflowerBlue;
			this.AccountUsageProgress.Size = new System.Drawing.Size(138, 18);
			this.AccountUsageProgress.TabIndex = 0;
			this.AccountUsageProgress.Value = 0;
			// 
			// pnlAccBottomBottom
			// 
			this.pnlAccBottomBottom.BackColor = System.Drawing.Color.Transparent;
			this.pnlAccBottomBottom.Controls.Add(this.pnlAccBottomBottomLeft);
			this.pnlAccBottomBottom.Cursor = System.Windows.Forms.Cursors.Default;
			this.pnlAccBottomBottom.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.pnlAccBottomBottom.Location = new System.Drawing.Point(0, 104);
			this.pnlAccBottomBottom.Name = "pnlAccBottomBottom";
			this.pnlAccBottomBottom.Size = new System.Drawing.Size(244, 25);
			this.pnlAccBottomBottom.TabIndex = 13;
			// 
			// pnlAccBottomBottomLeft
			// 
			this.pnlAccBottomBottomLeft.BackColor = System.Drawing.Color.Transparent;
			this.pnlAccBottomBottomLeft.Controls.Add(this.AccountUsageLabel);
			this.pnlAccBottomBottomLeft.Controls.Add(this.lblAccBottomBottomLeftSplit);
			this.pnlAccBottomBottomLeft.Controls.Add(this.AccountUsagePicture);
			this.pnlAccBottomBottomLeft.Cursor = System.Windows.Forms.Cursors.Default;
			this.pnlAccBottomBottomLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlAccBottomBottomLeft.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.pnlAccBottomBottomLeft.Location = new System.Drawing.Point(0, 0);
			this.pnlAccBottomBottomLeft.Name = "pnlAccBottomBottomLeft";
			this.pnlAccBottomBottomLeft.Padding = new System.Windows.Forms.Padding(9, 4, 0, 0);
			this.pnlAccBottomBottomLeft.Size = new System.Drawing.Size(232, 25);
			this.pnlAccBottomBottomLeft.TabIndex = 8;
			// 
			// AccountUsageLabel
			// 
			this.AccountUsageLabel.BackColor = System.Drawing.Color.Transparent;
			this.AccountUsageLabel.Cursor = System.Windows.Forms.Cursors.Default;
			this.AccountUsageLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.AccountUsageLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.AccountUsageLabel.Location = new System.Drawing.Point(40, 5);
			this.AccountUsageLabel.Name = "AccountUsageLabel";
			this.AccountUsageLabel.Size = new System.Drawing.Size(192, 25);
			this.AccountUsageLabel.TabIndex = 9;
			this.AccountUsageLabel.Text = "Initializing ...";
			// 
			// lblAccBottomBottomLeftSplit
			// 
			this.lblAccBottomBottomLeftSplit.BackColor = System.Drawing.Color.Transparent;
			this.lblAccBottomBottomLeftSplit.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblAccBottomBottomLeftSplit.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblAccBottomBottomLeftSplit.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.lblAccBottomBottomLeftSplit.Location = new System.Drawing.Point(29, 4);
			this.lblAccBottomBottomLeftSplit.Name = "lblAccBottomBottomLeftSplit";
			this.lblAccBottomBottomLeftSplit.Size = new System.Drawing.Size(5, 21);
			this.lblAccBottomBottomLeftSplit.TabIndex = 10;
			// 
			// AccountUsagePicture
			// 
			this.AccountUsagePicture.BackColor = System.Drawing.Color.Transparent;
			this.AccountUsagePicture.Cursor = System.Windows.Forms.Cursors.Default;
			this.AccountUsagePicture.Dock = System.Windows.Forms.DockStyle.Left;
			this.AccountUsagePicture.Enabled = false;
			this.AccountUsagePicture.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.AccountUsagePicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.AccountUsagePicture.Location = new System.Drawing.Point(9, 4);
			this.AccountUsagePicture.Name = "AccountUsagePicture";
			this.AccountUsagePicture.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.AccountUsagePicture.Size = new System.Drawing.Size(20, 21);
			this.AccountUsagePicture.TabIndex = 2;
			this.AccountUsagePicture.TabStop = false;
			// 
			// pnlAccBottomTop
			// 
			this.pnlAccBottomTop.Controls.Add(this.StatusLabel);
			this.pnlAccBottomTop.Controls.Add(this.lblAccBottomTopSplit);
			this.pnlAccBottomTop.Controls.Add(this.StausPicture);
			this.pnlAccBottomTop.Cursor = System.Windows.Forms.Cursors.Default;
			this.pnlAccBottomTop.Location = new System.Drawing.Point(0, 80);
			this.pnlAccBottomTop.Name = "pnlAccBottomTop";
			this.pnlAccBottomTop.Padding = new System.Windows.Forms.Padding(9, 4, 9, 0);
			this.pnlAccBottomTop.Size = new System.Drawing.Size(244, 25);
			this.pnlAccBottomTop.TabIndex = 5;
			// 
			// StatusLabel
			// 
			this.StatusLabel.Cursor = System.Windows.Forms.Cursors.Default;
			this.StatusLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.StatusLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.StatusLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
			this.StatusLabel.LinkColor = System.Drawing.Color.Blue;
			this.StatusLabel.Location = new System.Drawing.Point(40, 5);
			this.StatusLabel.Name = "StatusLabel";
			this.StatusLabel.Size = new System.Drawing.Size(220, 20);
			this.StatusLabel.TabIndex = 8;
			this.StatusLabel.Text = "Initializing ...";
			this.StatusLabel.VisitedLinkColor = System.Drawing.Color.Blue;
			this.StatusLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblLinkLabelLink_LinkClicked);
			// 
			// lblAccBottomTopSplit
			// 
			this.lblAccBottomTopSplit.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblAccBottomTopSplit.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblAccBottomTopSplit.Location = new System.Drawing.Point(29, 4);
			this.lblAccBottomTopSplit.Name = "lblAccBottomTopSplit";
			this.lblAccBottomTopSplit.Size = new System.Drawing.Size(5, 21);
			this.lblAccBottomTopSplit.TabIndex = 7;
			// 
			// StausPicture
			// 
			this.StausPicture.BackColor = System.Drawing.Color.Transparent;
			this.StausPicture.Cursor = System.Windows.Forms.Cursors.Default;
			this.StausPicture.Dock = System.Windows.Forms.DockStyle.Left;
			this.StausPicture.Enabled = false;
			this.StausPicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.StausPicture.Location = new System.Drawing.Point(9, 4);
			this.StausPicture.Name = "StausPicture";
			this.StausPicture.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.StausPicture.Size = new System.Drawing.Size(20, 21);
			this.StausPicture.TabIndex = 1;
			this.StausPicture.TabStop = false;
			// 
			// pnlAccTopBottom
			// 
			this.pnlAccTopBottom.BackColor = System.Drawing.Color.Transparent;
			this.pnlAccTopBottom.Controls.Add(this.AccountType);
			this.pnlAccTopBottom.Controls.Add(this.lblAccTopBottomSpli);
			this.pnlAccTopBottom.Controls.Add(this.AccountSizePicture);
			this.pnlAccTopBottom.Cursor = System.Windows.Forms.Cursors.Default;
			this.pnlAccTopBottom.Location = new System.Drawing.Point(0, 56);
			this.pnlAccTopBottom.Name = "pnlAccTopBottom";
			this.pnlAccTopBottom.Padding = new System.Windows.Forms.Padding(9, 4, 9, 0);
			this.pnlAccTopBottom.Size = new System.Drawing.Size(244, 25);
			this.pnlAccTopBottom.TabIndex = 4;
			// 
			// AccountType
			// 
			this.AccountType.BackColor = System.Drawing.Color.Transparent;
			this.AccountType.Cursor = System.Windows.Forms.Cursors.Default;
			this.AccountType.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.AccountType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.AccountType.Location = new System.Drawing.Point(40, 5);
			this.AccountType.Name = "AccountType";
			this.AccountType.Size = new System.Drawing.Size(192, 16);
			this.AccountType.TabIndex = 6;
			this.AccountType.Text = "Initializing ...";
			// 
			// lblAccTopBottomSpli
			// 
			this.lblAccTopBottomSpli.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblAccTopBottomSpli.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblAccTopBottomSpli.Location = new System.Drawing.Point(29, 4);
			this.lblAccTopBottomSpli.Name = "lblAccTopBottomSpli";
			this.lblAccTopBottomSpli.Size = new System.Drawing.Size(5, 21);
			this.lblAccTopBottomSpli.TabIndex = 7;
			// 
			// AccountSizePicture
			// 
			this.AccountSizePicture.BackColor = System.Drawing.Color.Transparent;
			this.AccountSizePicture.Cursor = System.Windows.Forms.Cursors.Default;
			this.AccountSizePicture.Dock = System.Windows.Forms.DockStyle.Left;
			this.AccountSizePicture.Enabled = false;
			this.AccountSizePicture.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.AccountSizePicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.AccountSizePicture.Location = new System.Drawing.Point(9, 4);
			this.AccountSizePicture.Name = "AccountSizePicture";
			this.AccountSizePicture.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.AccountSizePicture.Size = new System.Drawing.Size(20, 21);
			this.AccountSizePicture.TabIndex = 5;
			this.AccountSizePicture.TabStop = false;
			// 
			// pnlAccTopTop
			// 
			this.pnlAccTopTop.Controls.Add(this.AccountInfoUser);
			this.pnlAccTopTop.Controls.Add(this.lblAccTopTopSplit);
			this.pnlAccTopTop.Controls.Add(this.AccountNamePicture);
			this.pnlAccTopTop.Cursor = System.Windows.Forms.Cursors.Default;
			this.pnlAccTopTop.Location = new System.Drawing.Point(0, 32);
			this.pnlAccTopTop.Name = "pnlAccTopTop";
			this.pnlAccTopTop.Padding = new System.Windows.Forms.Padding(9, 4, 9, 0);
			this.pnlAccTopTop.Size = new System.Drawing.Size(244, 25);
			this.pnlAccTopTop.TabIndex = 2;
			// 
			// AccountInfoUser
			// 
            this.pnlAccTopTop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlAccTopTop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.AccountInfoUser.BackColor = System.Drawing.Color.Transparent;
			this.AccountInfoUser.Cursor = System.Windows.Forms.Cursors.Default;
            this.AccountInfoUser.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.AccountInfoUser.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.AccountInfoUser.Location = new System.Drawing.Point(40, 5);
			this.AccountInfoUser.Name = "AccountInfoUser";
            this.AccountInfoUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.AccountInfoUser.Size = new System.Drawing.Size(150, 20);
			this.AccountInfoUser.TabIndex = 5;
			this.AccountInfoUser.Text = "Initializing ...";
            this.AccountInfoUser.AutoEllipsis = Common.Controls.EllipsisFormat.End;
			// 
			// lblAccTopTopSplit
			// 
			this.lblAccTopTopSplit.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblAccTopTopSplit.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblAccTopTopSplit.Location = new System.Drawing.Point(29, 4);
			this.lblAccTopTopSplit.Name = "lblAccTopTopSplit";
			this.lblAccTopTopSplit.Size = new System.Drawing.Size(5, 21);
			this.lblAccTopTopSplit.TabIndex = 6;
			// 
			// AccountNamePicture
			// 
			this.AccountNamePicture.BackColor = System.Drawing.Color.Transparent;
			this.AccountNamePicture.Cursor = System.Windows.Forms.Cursors.Default;
			this.AccountNamePicture.Dock = System.Windows.Forms.DockStyle.Left;
			this.AccountNamePicture.Enabled = false;
			this.AccountNamePicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.AccountNamePicture.Location = new System.Drawing.Point(9, 4);
			this.AccountNamePicture.Name = "AccountNamePicture";
			this.AccountNamePicture.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.AccountNamePicture.Size = new System.Drawing.Size(20, 21);
			this.AccountNamePicture.TabIndex = 4;
			this.AccountNamePicture.TabStop = false;
			// 
			// pnlTop
			// 
			this.pnlTop.BackColor = System.Drawing.Color.WhiteSmoke;
			this.pnlTop.Controls.Add(this.pcbToolBarLogo);
			this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTop.Location = new System.Drawing.Point(0, 0);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Padding = new System.Windows.Forms.Padding(0, 0, 7, 0);
			this.pnlTop.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.pnlTop.Size = new System.Drawing.Size(792, 60);
			this.pnlTop.TabIndex = 1;
			// 
			// pcbToolBarLogo
			// 
			this.pcbToolBarLogo.Dock = System.Windows.Forms.DockStyle.Right;
			this.pcbToolBarLogo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pcbToolBarLogo.Location = new System.Drawing.Point(376, 0);
			this.pcbToolBarLogo.Name = "pcbToolBarLogo";
			this.pcbToolBarLogo.Size = new System.Drawing.Size(409, 60);
			this.pcbToolBarLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pcbToolBarLogo.TabIndex = 7;
			this.pcbToolBarLogo.TabStop = false;
			// 
			// BAMainForm
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(792, 566);
			this.Controls.Add(this.pnlSplitter);
			this.Controls.Add(this.MainPanel);
			this.Controls.Add(this.pnlTop);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(800, 600);
			this.Name = "BAMainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "BackupOnlineClient";
			this.Load += new System.EventHandler(this.BAMainForm_Load);
			this.SizeChanged += new System.EventHandler(this.BAMainForm_SizeChanged);
			this.Shown += new System.EventHandler(this.BAMainForm_Shown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.BAMainForm_Closing);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.BAMain_KeyUp);
			this.MainPanel.ResumeLayout(false);
			this.ViewsParent.ResumeLayout(false);
			this.ViewsBorder.ResumeLayout(false);
			this.expDetailsTasksPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.expDetailsTasks)).EndInit();
			this.expDetailsTasks.ResumeLayout(false);
			this.DescriptionPanel.ResumeLayout(false);
			this.Tasks.ResumeLayout(false);
			this.TasksPanel.ResumeLayout(false);
			this.CommonTasksParent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picCommonTasks)).EndInit();
			this.pnlAccountInformationDetailsDisplay.ResumeLayout(false);
			this.ppAccountInformation.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pBAccountInformationPicture)).EndInit();
			this.pnlAccBottomBottomRight.ResumeLayout(false);
			this.pnlAccBottomBottom.ResumeLayout(false);
			this.pnlAccBottomBottomLeft.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.AccountUsagePicture)).EndInit();
			this.pnlAccBottomTop.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.StausPicture)).EndInit();
			this.pnlAccTopBottom.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.AccountSizePicture)).EndInit();
			this.pnlAccTopTop.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.AccountNamePicture)).EndInit();
			this.pnlTop.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pcbToolBarLogo)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Raised by the remote status manager, possibly on a worker thread; UpdateView does its
		/// own marshalling.
		/// </summary>
		void ApplicationStatus_Changed( IAppStatus newStatus )
		{
			UpdateView();
		}

		// Implementation of IObserver
		
		void IObserver.Update( ISubject subject, string mode, object data )
		{
			// Every notification mode is logged at Notice level before dispatch, including modes
			// this switch ignores.
			DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation( DiagnosticLevel.Notice,
				new object[] { this.GetType().ToString(), mode}, String.Empty);
			// Modes not listed are ignored without error.
			switch ( mode )
			{
				case "reporter-service-reload":
					ReporterService.Instance.Load();
					break;

				case "scheduler-tasks-saved":
					BAServiceManager.Instance.ExecuteCommand( ServiceCommands.ScheduleReload );
					break;

				case "application-settings-saved":
                    BAServiceManager.Instance.ExecuteCommand(ServiceCommands.WatchSettings);
					break;

				// The data must be an OverWriteData, or the cast throws; the user's choice is
				// written back into that object's OverWrite field.
				case "file-overwrite":
					PromptOverWriteSync( ( NotificationConstents.OverWriteData )data );
					break;
			}
		}

		// Implementation of IMainForm

		void IMainForm.ActivateView( string view )
		{
			// Invoke is synchronous, so a caller on another thread waits until the layout refresh
			// has finished; the view name only travels through the repost and does not change what
			// is refreshed.
			if (this.InvokeRequired)
			{
				this.Invoke( new MethodInvoker( delegate(){ (this as IMainForm).ActivateView( view ); }));
				return;
			}
			this.SuspendLayout();
			UpdateView();
			this.Refresh();
			this.ResumeLayout(true);
		}

		void IMainForm.DeactivateView( string view )
		{}

		/// <summary>
		/// Only the options task is handled by the main form; ExecuteTask uses the same test.
		/// </summary>
		bool IMainForm.CanExecuteTask( Task task )
		{
			return TaskConstants.OPTIONS_TASK == task.View;
		}

		void IMainForm.ExecuteTask( Task task )
		{
			if ( TaskConstants.OPTIONS_TASK == task.View )
			{
				DoShowOptions();
			}
		}

		/// <summary>
		/// Setting descriptions for wizard views.
		/// </summary>
		private void SetViewDescriptions()
		{
			// Registers a title for each view key, with VIEWOPTIONS_TRIMMED as the second string
			// in every case. The "local" title starts with the INITPLUGINS suffix in parentheses;
			// OnIdle replaces it once the service reports the plugins ready.
			UserInterfaceConfiguration.SetViewDescription(
				"task",
				ResourceStrings.GetString( "MANAGETASK_VIEW" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
			UserInterfaceConfiguration.SetViewDescription(
				"home",
				ResourceStrings.GetString( "HOMELABEL_TRIMMED" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
			UserInterfaceConfiguration.SetViewDescription(
				"local",
				String.Concat( ResourceStrings.GetString( "LOCALSTORAGELABEL_TRIMMED" ), " (", ResourceStrings.GetString( "INITPLUGINS" ),")" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
			UserInterfaceConfiguration.SetViewDescription(
				"task-data",
				ResourceStrings.GetString( "MANAGETASKS_DATAVIEW" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
			UserInterfaceConfiguration.SetViewDescription(
				"remote",
				ResourceStrings.GetString( "BASTORAGELABEL_TRIMMED" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
			UserInterfaceConfiguration.SetViewDescription(
				"schedule",
				ResourceStrings.GetString( "EXPMANAGETASKS" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
			UserInterfaceConfiguration.SetViewDescription(
				"schedule-filter",
				ResourceStrings.GetString( "MANAGETASKS_FILTERVIEW" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
            UserInterfaceConfiguration.SetViewDescription(
                "schedule-localbackup",
                ResourceStrings.GetString("MANAGETASKS_FILTERVIEW"),
                ResourceStrings.GetString("VIEWOPTIONS_TRIMMED"));
			UserInterfaceConfiguration.SetViewDescription(
				"help",
				ResourceStrings.GetString( "VIEWHELPLABEL_TRIMMED" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
			UserInterfaceConfiguration.SetViewDescription(
				"logs-reports",
				ResourceStrings.GetString( "VIEWLOGSANDREPORTSLABEL_TRIMMED" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
			UserInterfaceConfiguration.SetViewDescription(
				"schedule-task",
				ResourceStrings.GetString( "MANAGETASKS_SCHEDULEVIEW" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
			UserInterfaceConfiguration.SetViewDescription(
				"logs",
				ResourceStrings.GetString( "VIEWLOGSLABEL_TRIMMED" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
			UserInterfaceConfiguration.SetViewDescription(
				"reports",
				ResourceStrings.GetString( "VIEWREPORTSLABEL_TRIMMED" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
			UserInterfaceConfiguration.SetViewDescription(
				"options",
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
			UserInterfaceConfiguration.SetViewDescription(
				"about",
				ResourceStrings.GetString( "VIEWABOUT_TRIMMED" ),
				ResourceStrings.GetString( "VIEWOPTIONS_TRIMMED" ) );
			UserInterfaceConfiguration.SetViewDescription(
				"backuptabview",
				ResourceStrings.GetString("MANAGETASK_VIEW"),
				ResourceStrings.GetString("VIEWOPTIONS_TRIMMED"));
		}

		#region Overrides
		/// <summary>
		/// Exceptions from the message handling are caught and ignored, so a failure here does not
		/// reach the message loop.
		/// </summary>
		protected override void WndProc(ref Message message)
		{
			const int WM_QUERYENDSESSION = 0x0011;
			try
			{
				switch (message.Msg)
				{
					// WM_QUERYENDSESSION is sent when Windows is ending the session; the form
					// exits the application itself, and the message is not passed on to the base
					// handler.
					case WM_QUERYENDSESSION:
                        BAApplication.Exit( true );
						break;
					default:
						base.WndProc(ref message);
						break;
				}
			}
			catch {}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Updates the tray ui.
		/// </summary>
		private void UpdateTrayCaptions()
		{
			// The caption follows the current visibility, so it is refreshed when the tray menu
			// opens and after each show/hide toggle.
			ShowHideMenuItem.Text = ResourceStrings.GetString(
				Visible ? "TRAY_MENU_HIDE" : "TRAY_MENU_SHOW" );
			ExitMenuItem.Text = ResourceStrings.GetString( "TRAY_MENU_EXIT" );
		}

		/// <summary>
		/// Runs the options dialog.
		/// </summary>
		private void DoShowOptions()
		{
            // Edits a settings object fetched from the remote settings manager and stores it back
            // only when the dialog reports a save; otherwise the else branch reloads the remote
            // service settings.
            ServiceSettings serviceSettings = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SettingsManager.Settings;
            if (OptionsDialogController.CallOptionsDialog(serviceSettings)) // IF SAVED CONTROL
			{
				// Directory.CreateDirectory also creates any missing parent directories of the
				// configured temp path.
				if ( ! System.IO.Directory.Exists( serviceSettings.TempDirectory ) )
				{
					System.IO.Directory.CreateDirectory( serviceSettings.TempDirectory );
				}

				if(Singleton<ClientSettingsEngine>.Instance.Settings.LanguageChanged)
				{
					// A changed client language is also pushed to the service as its default
					// language.
					CommunicationService.Service.ChangeDefaultLaungage(Utils.Languages.GetClientLanguageType(Singleton<ClientSettingsEngine>.Instance.Settings.Language));
				}

                // Any one of these change flags asks the user to restart. The flags are reset
                // afterwards whatever the answer, so the same change does not ask again on the
                // next save.
                if (Singleton<ClientSettingsEngine>.Instance.Settings.LanguageChanged || serviceSettings.TempDirectoryChanged || serviceSettings.SQLSettingsChanged || serviceSettings.ExchangeSettingsChanged || serviceSettings.DiagnosticsChanged || serviceSettings.MAPISettingsChanged || serviceSettings.LogReportsChanged)
				{
					if ( MessageDialogs.QueryMessage( ResourceStrings.GetString( "SETTINGS_CHANGED" ), true ) )
					{
						try
						{
							// The service is restarted first, then this client exits and a new
							// client is launched; a failure in any step is ignored and skips the
							// steps after it.
							BAServiceManager.Instance.Restart();
							BAApplication.Exit( true );
                            Singleton<ApplicationManager>.Instance.RelaunchClient();
						}
						catch{}
					}
                    Singleton<ClientSettingsEngine>.Instance.Settings.LanguageChanged = false;
                    serviceSettings.TempDirectoryChanged = false;
                    serviceSettings.SQLSettingsChanged = false;
                    serviceSettings.ExchangeSettingsChanged = false;
                    serviceSettings.DiagnosticsChanged = false;
                    serviceSettings.MAPISettingsChanged = false;
                    serviceSettings.LogReportsChanged = false;
				}

                // The settings are written back and then read again, so the rest of this method
                // works on the copy the settings manager now returns.
                Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SettingsManager.Settings = serviceSettings;
                serviceSettings = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SettingsManager.Settings;

				// ensures using proper temp directory (in case of large amount app could not be restarted)
				PluginConstants.MapiBackend.AppTempDirectory = serviceSettings.TempDirectory;

				// The view is refreshed so the account and status panels reflect the saved
				// settings.
				UpdateView();
			}
			else
				RemoteServiceSettings.Load();
		}

		/// <summary>
		/// Initializes controls' state and posision on this form.
		/// </summary>
		private void DoInitialize()
		{
			// Subscribes to height changes before seeding DetailsHeight with the current needed
			// height, so no change between the two steps is lost. Any exception is ignored.
			try
			{
				this.CommonTasks.BackColor = Color.GhostWhite;
				this.detailsView.HeightController.NeededSizeChanged += HeightController_NeededSizeChanged;
				DetailsHeight = this.detailsView.HeightController.NeededHeight;


				PluginsHelper.InitPlugins();

				// Called directly once so the timer already carries its hourly interval when
				// BAMainForm_Load enables it.
				timer1_Tick( updateTimer, new EventArgs() );
			}
			catch
			{}
		}
		
		/// <summary>
		/// Runs from BAMainForm_Shown. Any exception while attaching is swallowed, and the
		/// subscribed flag still blocks a second attempt from this method.
		/// </summary>
		private void MakeSubscriptions()
		{
			if(this.subscribed)
				return;

			try
			{
				try
				{
					// Update notifications go straight to the UpdateManager singleton, while
					// progress reports come to this form.
					Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SoftwareUpdater.UpdateAvailable += Singleton<UpdateManager>.Instance.OnUpdateAvailable;
                    Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SoftwareUpdater.UpdateProcessChanged += OnUpdateProcessChanged;

                    Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AppStatusManager.AppStatusChanged += ApplicationStatus_Changed;
                    
                    // These callbacks are assigned, not added, so each replaces any handler set
                    // earlier; the service side uses their return values as the user's answers.
                    Singleton<FactoryManager>.Instance.RemoteObjectsFactory.GuiServiceCommunication.SchouldRunExpiredTaskHandler = this.ConfirmBackup;
                    Singleton<FactoryManager>.Instance.RemoteObjectsFactory.GuiServiceCommunication.SelectedOverwriteStateByUserHandler = this.SelectOverwriteStatus;
                    Singleton<FactoryManager>.Instance.RemoteObjectsFactory.GuiServiceCommunication.ShouldTurnOffComputerHandler = this.ShouldTurnOffComputer;
					Singleton<AccountEngine>.Instance.AccountChanged += AccountChanged;

					// Attaching to the three subjects routes their notifications into
					// IObserver.Update.
					BAApplication.Subject.Attach( this );
					ReporterService.Instance.Subject.Attach( this );
					BAServiceClient.Instance.Attach( this );
				}
				catch (Exception)
				{
				} // hide and wait when to reconnect
			}
			finally
			{
				// Marked as subscribed even after a failure, matching the guard at the top of this
				// method.
				this.subscribed = true;
			}
		}

		/// <summary>
		/// Does nothing until the form has a window handle; Invoke blocks the raising thread until
		/// UpdateView has run on the UI thread.
		/// </summary>
		private void AccountChanged( IAccountInfo newAccount )
		{
			if (IsHandleCreated)
			{
				Invoke(new MethodInvoker(UpdateView));
			}
		}

        /// <summary>
        /// Creates the progress dialog once under the lock and reports the start of a download on
        /// it; later calls reuse the same dialog until OnUpdateProcessChanged clears it.
        /// </summary>
        public void ShowUpdateProgressionDialog()
        {
            lock (this.updateProgressionSyncRoot)
            {
                if (this.updateProgressionDlg == null)
                {
                    this.updateProgressionDlg = new Utils.Forms.UpdateProgressionDlg(this);
                }

                updateProgressionDlg.OnStartDownload();
            }
        }

        /// <summary>
        /// Progress reports use TryEnter, so a report that arrives while the lock is held is
        /// dropped instead of waiting. A Done report always takes the lock.
        /// </summary>
        private void OnUpdateProcessChanged(UpdateStatus status, long processedBytes, long totalBytes)
        {
            if (status != UpdateStatus.Done)
            {
                if (Monitor.TryEnter(this.updateProgressionSyncRoot))
                {
                    try
                    {
                        this.updateProgressionDlg.OnUpdateProgress(status, processedBytes, totalBytes);
                    }
                    finally
                    {
                        Monitor.Exit(this.updateProgressionSyncRoot);
                    }
                }
            }
            else
            {
                // On Done the dialog is finished and cleared, and the application exit is posted
                // to the UI thread, whether or not a dialog existed.
                lock (this.updateProgressionSyncRoot)
                {
                    if (this.updateProgressionDlg != null)
                    {
                        this.updateProgressionDlg.OnFinishDownload();
                        this.updateProgressionDlg = null;
                    }

                    BeginInvoke(new MethodInvoker(delegate { BAApplication.Exit(true); }));
                }
            }
        }

		/// <summary>
		/// Forwards the details view's needed height to DetailsHeight, which marshals onto the UI
		/// thread itself.
		/// </summary>
		private void HeightController_NeededSizeChanged( int neededSize )
		{
			DetailsHeight = neededSize;
		}

		/// <summary>
		/// Gets the account display size.
		/// </summary>
		/// <returns>Account size.</returns>
		private static string GetAccountDisplaySize()
		{
			// Reads the engine's current account, not a passed-in one, and scales by decimal
			// thousands from MB: -1 gives the unlimited text, 750 gives "750 MB", 2500 gives "2.5
			// GB" and 1500000 gives "1.5 TB".
			double maxSize = Singleton<AccountEngine>.Instance.Account.MaxSize;
			
			string size;
			
			if(maxSize == -1)
				size = ResourceStrings.GetString("ACCOUNT_UNLIMITED");
			else if(maxSize < 1000)
				size = maxSize.ToString() + " MB";
			else if(maxSize < 1000000)
				size = ( maxSize/1000 ).ToString() + " GB";
			else
				size = ( maxSize/1000000 ).ToString() + " TB";
			return size;
		}

		/// <summary>
		/// Updates the account details.
		/// </summary>
		/// <param name="accountInfo">Account information to be displayed.</param>
		private void UpdateAccountDetails( IAccountInfo accountInfo )
		{
			// Nothing is updated until AccountType has a handle; otherwise Invoke blocks the
			// calling thread until the UI thread has applied the details.
			if ( AccountType.IsHandleCreated )
			{
				if ( AccountType.InvokeRequired )
				{
					AccountType.Invoke( ( MethodInvoker )delegate()
					{ UpdateAccountDetailsImpl( accountInfo ); } );
				}
				else
					UpdateAccountDetailsImpl( accountInfo );
			}
		}

		/// <summary>
		/// Updates the account details
		/// </summary>
		/// <param name="accountInfo">Account information to be displayed.</param>
		private void UpdateAccountDetailsImpl( IAccountInfo accountInfo )
		{
			// now unknown account type handled and properly displayed
			if ( null != accountInfo )
			{
				// Starts as "0 B" and is replaced by GetAccountDisplaySize whenever MaxSize's text
				// is not a single space.
				string size = "0 B";
				if( accountInfo.MaxSize.ToString() != " " )
					size = GetAccountDisplaySize();

				AccountType.Text = size;
                // The user name comes from the service settings, not from accountInfo.
                AccountInfoUser.Text = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SettingsManager.Settings.Account.UserName;
				DisplayAccountInfo( accountInfo );
			}
			else
			{
				// With no account, all three labels show unknown markers; the usage progress bar
				// keeps its previous state.
				AccountInfoUser.Text = ResourceStrings.GetString( "UNKNOWN_ACCOUNT" );
				AccountType.Text = ResourceStrings.GetString( "UNKNOWN_ACCOUNT" );
				AccountUsageLabel.Text = ResourceStrings.GetString( "UNKNOWN" );
			}
		}

		/// <summary>
		/// Displays the account usage.
		/// </summary>
		private void DisplayAccountInfo( IAccountInfo accountInfo )
		{
			// A typed delegate is used so the account argument is carried through Invoke to the UI
			// thread.
			if ( AccountUsageLabel.InvokeRequired )
			{
				AccountUsageLabel.Invoke( new DelegateDisplayAccountInfo( DisplayAccountInfo ), accountInfo );
				return;
			}
			if ( null != accountInfo )
			{
				AccountUsageLabel.Text = Singleton<AccountEngine>.Instance.GetAccountUsageText();
				// The usage value and the unlimited flag both come from the account engine; the
				// bar is hidden for unlimited accounts.
				AccountUsageProgress.Value = Singleton<AccountEngine>.Instance.GetAccountUsage();
				AccountUsageProgress.Visible = !Singleton<AccountEngine>.Instance.IsUnlimited;
			}
		}

		private delegate void DelegateDisplayAccountInfo( IAccountInfo accountInfo );

		/// <summary>
		/// Updates the ui.
		/// </summary>
		private void UpdateView()
		{
			// BeginInvoke does not block the caller, so event threads and service callbacks return
			// at once while the refresh waits its turn on the UI thread.
			if(StatusLabel.InvokeRequired)
			{
				StatusLabel.BeginInvoke(new MethodInvoker(this.UpdateView));
				return;
			}
			try
			{
				// The task area is made visible again on each refresh, before the account check
				// that can end the update early.
				Tasks.Visible			= true;
				TasksSplitter.Visible	= true;
				CommonTasks.Visible		= true;
				// Updates Account defaults in case of it was changed
				UpdateAccountDetails( Singleton<AccountEngine>.Instance.Account );

				// IF GUI HAS NO ACOUNT WE DO NOT PROCEED
				if ( null == Singleton<AccountEngine>.Instance.Account )
					return;

				// The details panel is shown only while a backup, restore or delete is running,
				// and only changed when its visibility differs. The home view logo stays visible
				// when the panel is hidden or collapsed.
				bool visible = ClientApplicationStatus.Status.IsProcessingBackupOrRestore || ClientApplicationStatus.Status.IsDeleting;
				if(visible != expDetailsTasksPanel.Visible)
				{
					expDetailsTasksPanel.Visible = visible;
					this.expDetailsTasks.Visible = visible;
					
                    ((Views.HomeView)Controller.GetViewInstance(Controller.HomeView)).IsLogoVisible = !visible || this.expDetailsTasks.Collapsed;
				}
				// Runs the expando state handler with the current expando, so the status link text
				// and the panel height are rebuilt on every refresh.
				ExpandoEventArgs ex = new ExpandoEventArgs(this.expDetailsTasks);
				this.ExpDetailsTasksStateChanged( ex );
				
				ViewsBorder.DockPadding.All=0;
				
				this.StatusLabel.Text = ClientApplicationStatus.RenderStatus();
				if(ClientApplicationStatus.Status.IsProcessingBackupOrRestore)
				{
					string details = ResourceStrings.GetString(expDetailsTasks.Collapsed ? "DETAILS" : "HIDE_DETAILS");
					// The link covers only the details word: for a status "Backing up" (10
					// characters) the text becomes "Backing up (Details)" and the link starts at
					// 12, just after " (", and covers the 7 letters.
					int start = this.StatusLabel.Text.Length + 2;
					this.StatusLabel.Text += String.Format(" ({0})", details);
					this.StatusLabel.LinkArea = new System.Windows.Forms.LinkArea(start, details.Length);
				}
				else
					this.StatusLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 0);

				// Navigation to the local and remote views follows the backup and restore
				// permissions of the current status.
				if ( ClientApplicationStatus.Status.CanBackup )
				{
					Controller.TasksController.EnableTask( "local" );
				}
				else
				{
					Controller.TasksController.DisableTask( "local" );
				}
				if ( ClientApplicationStatus.Status.CanRestore )
				{
					Controller.TasksController.EnableTask( "remote" );
				}
				else
				{
					Controller.TasksController.DisableTask( "remote" );
				}

                // The tray icon and its tooltip are left alone while a software update is in
                // progress.
                if (!Singleton<UpdateManager>.Instance.IsUpdateInProgress)
                {
                    UpdateTrayIcon();
                }
			}
			catch ( Exception ex )
			{
				// Failures are logged, not rethrown, so one bad refresh does not stop later ones.
				Logging.Instance.LogError( "Error in UpdateWindow", ex );
			}
		}

        private void UpdateTrayIcon()
        {
            // The tooltip puts the product title on the first line and the status, after its
            // prefix, on the second.
            this.NotifyIcon.Text = BAResources.Instance.Title + "\r\n" + ResourceStrings.GetString("APP_STATUS") + ClientApplicationStatus.RenderStatus();
            this.SetNotifyIcon();
        }

		/// <summary>
		/// Activates client from tray.
		/// </summary>
		private void ActivateFromTray()
		{
            // A refactored wizard view is checked before the plain wizard view; when either is
            // active, its wizard form is brought forward instead of the main window.
            if (Controller.IsRefactoredWizardView(Controller.ActiveView))
            {
                Controller.WizardFormRefactored.Show();
                Controller.WizardFormRefactored.Activate();
            }
            else if (Controller.IsWizardView(Controller.ActiveView))
            {
                Controller.WizardForm.Show();
                Controller.WizardForm.Activate();
            }
            else
            {
                base.Show();
                Activate();
                this.UpdateHeight();
                UpdateView();
            }
		}

		/// <summary>
		/// Adds up the heights of the Expando children of TasksPanel and grows the form by any
		/// excess, capped at the first screen's height. For example, expandos of 300 and 400 in a
		/// 500-high panel give an excess of 200, so a 600-high form becomes 800, unless the screen
		/// is shorter.
		/// </summary>
		private void UpdateHeight()
		{
			try
			{
				// AllScreens[0] is the first screen in the list, which is not necessarily the one
				// showing the form.
				int scrHeight = System.Windows.Forms.Screen.AllScreens[0].Bounds.Height;				// Screen height
				int ctrlCount = this.TasksPanel.Controls.Count;							// Controls count on TaskPanel
				if(ctrlCount == 0)
					return;
				int expellHeight = 0;											// Expellos heughts summ
				// Calculates all Expellos heights
				for(int i = 0; i < ctrlCount; i++)
				{
					if(TasksPanel.Controls[i] is Expando)
						expellHeight += TasksPanel.Controls[i].Size.Height;
				}
				int heightDiff = expellHeight - this.TasksPanel.Size.Height;
				if(heightDiff > 0)
				{
					int itsHeight = this.Height;
					if(itsHeight + heightDiff > scrHeight)
						itsHeight = scrHeight;
					else
						itsHeight += heightDiff;
					this.Height = itsHeight;
				}
			}
			catch(Exception ex)
			{
				Logging.Instance.LogError( "Exception in UpdateHeight", ex );
			}
		}

		/// <summary>
		/// Sets notify icon.
		/// </summary>
		private void SetNotifyIcon()
		{
			// The icon file defaults to App.ico, and a failure while reading the status keeps that
			// default. The taskbar overlay is cleared for App.ico and otherwise shows the upload
			// or download icon.
			string iconFilename = "App.ico";

			try
			{
				if ( ClientApplicationStatus.Status.IsBackuping )
				{
					iconFilename = "UpLoad.ico";
				}
				else if ( ClientApplicationStatus.Status.IsRestoring )
				{
					iconFilename = "DownLoad.ico";
				}
			}
			catch{}

			Icon icon = BAResources.Instance.GetTrayIcon( iconFilename );
		
			this.NotifyIcon.Icon = icon;
            SetOverlayImage(iconFilename == "App.ico" ? null : icon);
		}

        private void SetOverlayImage(Icon icon)
        {
            this.SetTaskbarOverlayIcon(icon, "Overlay");
        }
		
		/// <summary>
		/// Prompts overWrite in thread
		/// </summary>
		/// <param name="data"></param>
		public void PromptOverWriteInThread( NotificationConstents.OverWriteData data )
		{
			try
			{
				// The dialog starts from the current choice, and if anything throws, the data
				// keeps that value.
				OverWriteState newValue = data.OverWrite;
				string fileNameString = ResourceStrings.GetString( "PROMPT_OVERWRITE" );
				if(data.ResourceFileType == Backuper.ResourceFileType.SQL)
					fileNameString = ResourceStrings.GetString( "PROMPT_OVERWRITE_SQL_DATABASE" );
				string FileName = SysPath.GetFileName(data.FileName);

				using (YesNoAllDialog dlg = new YesNoAllDialog())
				{
					dlg.CreateControl();

					// calulations to resize
					int maxSize = dlg.Query.Parent.Width - Utils.Text.MessageFormat.GetTextSize(fileNameString + FileName, dlg.Query).Width;
					string newPath = Utils.Text.MessageFormat.CutText(System.IO.Path.GetDirectoryName(data.FileName), dlg.Query, maxSize);


					string messageString = Utils.Text.MessageFormat.DoFormat( fileNameString, Win32.MapPath(newPath, FileName) );

					// DoQueryStatus updates newValue by reference with the user's choice.
					dlg.DoQueryStatus( ref newValue, messageString, MessageDialogs.CustomLogo );
				}
				// The choice is stored in the shared object, which the calling thread reads once
				// Invoke or the synchronized call returns.
				data.OverWrite = newValue;
			}
			catch(Exception ex)
			{
				Logging.Instance.LogError("Error during execution of the threaded method 'PromptOverWriteInThread'", ex);
			}
		}


		/// <summary>
		/// Without a window handle no prompt appears and data.OverWrite keeps whatever value it
		/// came with.
		/// </summary>
		private void PromptOverWriteSync( NotificationConstents.OverWriteData data )
		{
			if ( IsHandleCreated )
			{
				ThreadCaller.Synchronize(this, this, ThreadCaller.InstanceMethodFlags, "PromptOverWriteInThread", new object[]{data});
			}
		}


		/// <summary>
		/// Runs after InitializeComponent and replaces the designer's fixed colors, images and
		/// texts with resource values; the details view is localized last.
		/// </summary>
		private void Localize()
		{
			MainPanel.BackColor			=  BAResources.Instance.GetColor("Client.backColor");
			ViewsParent.BackColor		=  BAResources.Instance.GetColor("Client.backColor");
			pnlSplit3.BackColor			=  BAResources.Instance.GetColor("Client.backColor");
			this.TasksSplitter.BackColor=  BAResources.Instance.GetColor("Client.backColor");
			Tasks.BackColor				=  BAResources.Instance.GetColor("Client.backColor");
			DescriptionPanel.BackColor	=  BAResources.Instance.GetColor("Client.backColor");

			//Pictures
			this.pBAccountInformationPicture.Image = BAResources.Instance.GetMainGroupImage(BAResources.MainGroupImages.accInformationPicture);
			this.picCommonTasks.Image              = BAResources.Instance.GetMainGroupImage(BAResources.MainGroupImages.lemon);
			this.expDetailsTasks.TitleImage		   = BAResources.Instance.GetMainGroupImage(BAResources.MainGroupImages.BackupDetails);
			this.expDetailsTasks.Text			   = ResourceStrings.GetString("EXPDETAILSTASKS");
			this.lblAccountInformationText.Text	   = ResourceStrings.GetString( "EXPACCOUNTINFOTASKS" );
			this.StatusLabel.Text                  = ResourceStrings.GetString( "APPSTATE_INITIALIZING" );
			this.lblCommonTasks.Text               = ResourceStrings.GetString( "EXPCOMMONTASKS" );
			this.CommonTasks.Text                  = ResourceStrings.GetString( "EXPCOMMONTASKS" );

			detailsView.Localize();

		}

		/// <summary>
		/// Starts a backup by task name only when the status is online and a task was given; the
		/// server folder size cache is reset first.
		/// </summary>
		public void StartTask( ScheduleTask task )
		{
			if ( ClientApplicationStatus.Status.IsStatusOnline && null != task )
			{
				Singleton<ServerFolderSizeCache>.Instance.Reset();
				RemoteBackup.Instance.StartBackup( task.TaskName );
			}
		}
		#endregion

		#region OnEvents

		/// <summary>
		/// Enables to execute background tasks.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void OnIdle( object sender, EventArgs e )
		{
            // Idle work is skipped while the registration wizard is in progress.
            if (BAApplication.RegistrationWizardController.IsInProgress)
            {
                return;
            }
            try
			{
                // The first idle after plugins become ready marks them initialized, which drops
                // the INITPLUGINS suffix, and navigates again to the active view (or the home view
                // when none is active). Until then each idle keeps the suffixed label.
                if (Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SettingsManager.Settings.PluginsReady)
				{
					if ( !UserInterfaceConfiguration.PluginsInitiliazed )
					{
						UserInterfaceConfiguration.SetPluginsInitialized( true,
							ResourceStrings.GetString( "LOCALSTORAGELABEL_TRIMMED" ) );
						Controller.GoTo( Controller.ActiveView ?? Controller.HomeView, true );
					}
				}
				else
				{
					UserInterfaceConfiguration.SetPluginsInitialized( false,
						String.Format( "{0} ({1})", ResourceStrings.GetString( "LOCALSTORAGELABEL_TRIMMED" ), ResourceStrings.GetString( "INITPLUGINS" ) ) );
				}
				// Only views that implement IViewIdle get idle work.
				IViewIdle viewIdle = Controller.GetViewInstance( Controller.ActiveView ?? Controller.HomeView ) as IViewIdle;
				if ( viewIdle != null )
				{
					viewIdle.DoIdle();
				}
			}
			catch (System.Exception)
			{
                // Any failure during idle work leads to a reconnect attempt to the service; errors
                // from that attempt go to the exception handler.
                try
                {
                    Singleton<ApplicationManager>.Instance.ReconnecToService();
                }
                catch (Exception err)
                {
                    ExceptionHandler.Catch(err, "BAMainForm.OnIdle");
                }				
			}
		}

		/// <summary>
		/// The second button, Cancel, is the default, so pressing Enter keeps the application
		/// running.
		/// </summary>
		private void ExitMenuItem_Click(object sender, System.EventArgs e)
		{
            string queryMessage = ResourceStrings.GetString("APPLICATION_EXIT_QUERY");

            DialogResult result = System.Windows.Forms.MessageBox.Show(
                queryMessage,
                BAResources.Instance.Title,
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Asterisk,
                MessageBoxDefaultButton.Button2
            );

            if (result == DialogResult.Cancel)
            {
                return;
            }

            BAApplication.Exit(false);
		}

		/// <summary>
		/// Hide is used directly, but showing goes through ActivateFromTray so an open wizard
		/// window is brought forward instead.
		/// </summary>
		private void ShowHideMenuItem_Click(object sender, System.EventArgs e)
		{
			if ( Visible )
				Hide();
			else
				ActivateFromTray();

			UpdateTrayCaptions();
		}

		/// <summary>
		/// The close request is always cancelled. With a stored account name the form either hides
		/// to the tray or goes through the exit prompt, where Cancel keeps it open. When started
		/// without an account name, the credentials are cleared and saved, and the application
		/// exits.
		/// </summary>
		private void BAMainForm_Closing(object sender, CancelEventArgs e)
		{
			e.Cancel = true;

            ServiceSettings settings = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SettingsManager.Settings;

            if (!settings.StartedWithoutAccountName)
            {
                if (Singleton<ClientSettingsEngine>.Instance.Settings.MinimizeToTray)
                    Hide();
                else
                    ExitMenuItem_Click(sender, new EventArgs());
            }
            else
            {
                settings.Account.UserName = string.Empty;
                settings.Account.Password = string.Empty;
                Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SettingsManager.Settings = settings;
                BAApplication.Exit(true);
            }
		}

		/// <summary>
		/// Loads the account panel images, sets the title, starts the update timer and places the
		/// logo. The direct SizeChanged call enforces the minimum size once.
		/// </summary>
		private void BAMainForm_Load(object sender, System.EventArgs e)
		{
			AccountNamePicture.Image = BAResources.Instance.GetAccountInfoImage( BAResources.MainAccountImages.accountName );
			AccountUsagePicture.Image = BAResources.Instance.GetAccountInfoImage(BAResources.MainAccountImages.accountInfo);
			StausPicture.Image = BAResources.Instance.GetAccountInfoImage(BAResources.MainAccountImages.accountStatus);
			AccountSizePicture.Image = BAResources.Instance.GetAccountInfoImage(BAResources.MainAccountImages.accountSize);

			this.Text = BAResources.Instance.Title;
			this.updateTimer.Enabled = true;
            
            this.pcbToolBarLogo.Image = BAResources.Instance.Get60pxLogo();
            // The logo box is made as wide as the image, and its dock side comes from
            // GetLogoAlignment.
            this.pcbToolBarLogo.Width = this.pcbToolBarLogo.Image.Width;
            this.pcbToolBarLogo.Dock = this.GetLogoAlignment();
			UpdateHeight();

            this.BAMainForm_SizeChanged(this, null);
		}

        /// <summary>
        /// Looks up a LogoAlignment property on BAResources by reflection and uses Right when that
        /// property is missing or returns null; a non-null value must be a DockStyle for the cast
        /// to succeed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DockStyle GetLogoAlignment()
        {
            DockStyle style = DockStyle.Right;

            try
            {
                Type type = typeof(BAResources);

                System.Reflection.PropertyInfo propertyInfo = type.GetProperty("LogoAlignment");
                if (propertyInfo != null)
                {
                    // The property is read from the BAResources singleton instance.
                    object value = propertyInfo.GetValue(BAResources.Instance, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetField, null, null, null);
                    if (value != null)
                    {
                        style = (DockStyle)value;
                    }
                }
            }
            catch (MissingMethodException)
            {   
            }

            return style;
        }

		/// <summary>
		/// Keeps the inner common tasks panel as tall as its parent.
		/// </summary>
		private void CommonTasks_SizeChanged(object sender, EventArgs e)
		{
			CommonTasks.Height = CommonTasksParent.Height;
		}

		/// <summary>
		/// If either side falls under the limit, both sides are reset: a 1000x500 form becomes
		/// 800x597, shrinking its width too.
		/// </summary>
		private void BAMainForm_SizeChanged(object sender, EventArgs e)
		{
            if (this.Width < 800 || this.Height < 597)
            {
                this.Width = 800;
                this.Height = 597;
            }
		}

		/// <summary>
		/// Handles both the expando's StateChanged and the calls from UpdateView. Collapsing sets
		/// the panel to 25 pixels; expanding restores ExpandedHeight, which DetailsHeight keeps
		/// current. The home view must be a HomeView, or the casts throw.
		/// </summary>
		private void ExpDetailsTasksStateChanged(ExpandoEventArgs e)
		{
			if(this.StatusLabel.InvokeRequired)
			{
				DelegateDetailsTasksStateChanged DDelegateDetailsTasksStateChanged = new DelegateDetailsTasksStateChanged(this.ExpDetailsTasksStateChanged);
				StatusLabel.BeginInvoke(DDelegateDetailsTasksStateChanged, new object[]{e} );
				return;
			}

            Control homeView = Controller.GetViewInstance(Controller.HomeView);
			StatusLabel.Text = ClientApplicationStatus.RenderStatus();
			string details = ResourceStrings.GetString(e.Collapsed ? "DETAILS" : "HIDE_DETAILS");
			int start = this.StatusLabel.Text.Length + 2;
			this.StatusLabel.Text += String.Format(" ({0})", details);
			this.StatusLabel.LinkArea = new System.Windows.Forms.LinkArea(start, details.Length);

			if(e.Collapsed)
			{
				this.expDetailsTasksPanel.Height = 25;
				((Views.HomeView)homeView).IsLogoVisible = true;
			}
			else
			{
				this.expDetailsTasksPanel.Height = this.expDetailsTasks.ExpandedHeight;
				((Views.HomeView)homeView).IsLogoVisible = !this.expDetailsTasksPanel.Visible;
			}
		}

		/// <summary>
		/// Double-clicking the tray icon shows the same window that the Show menu item does.
		/// </summary>
		private void NotifyIcon_DoubleClick(object sender, EventArgs e)
		{
			ActivateFromTray();
		}

		private void TrayMenu_Popup(object sender, EventArgs e)
		{
			UpdateTrayCaptions();
		}

		/// <summary>
		/// Only changes the interval: when it still has the designer value, it becomes 3600000 ms
		/// (one hour); later ticks do nothing.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if ( this.updateTimer.Interval == 65536 )
			{
				this.updateTimer.Interval = 3600000;
			}
		}

		/// <summary>
		/// KeyPreview is on, so key releases from child controls reach this handler; each branch
		/// sets Handled so a key is processed once.
		/// </summary>
		private void BAMain_KeyUp(object sender, KeyEventArgs e)
		{
			if ( !e.Handled )
			{
				switch ( Controller.ActiveView )
				{
					case "backup-start":
					case "backup-profiles":
						// process enter key, do work for <return key>
						if ( Keys.Return == e.KeyCode )
						{
							// Enter moves the wizard forward only when focus is not on the Next
							// control.
							DalnoVan.Forms.IWizardView view = ( DalnoVan.Forms.IWizardView )Controller.GetViewInstance( Controller.ActiveView );
							if ( !view.IsFocusOnNext() )
								view.NextView();
							e.Handled = true;
						}
						break;
					case "task-data":
						if ( Keys.F5 == e.KeyCode )
						{
							DalnoVan.Views.LocalSystemView SystemView = ( DalnoVan.Views.LocalSystemView )Controller.GetViewInstance( Controller.ActiveView );
							SystemView.KeyF5Pressed();
							e.Handled = true;
						}
						break;
					case "remote":
						if ( Keys.F5 == e.KeyCode )
						{
							DalnoVan.Views.BASystemView SystemView = ( DalnoVan.Views.BASystemView )Controller.GetViewInstance( Controller.ActiveView );
							SystemView.KeyF5Pressed();
							e.Handled = true;
						}
						break;
				}
			}
		}

		/// <summary>
		/// The link text is always rebuilt with HIDE_DETAILS before the expando is toggled;
		/// ExpDetailsTasksStateChanged and UpdateView later pick the word from the actual collapsed
		/// state.
		/// </summary>
		private void llblLinkLabelLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.StatusLabel.Text = ClientApplicationStatus.RenderStatus();
			string details = ResourceStrings.GetString("HIDE_DETAILS");
			int start = this.StatusLabel.Text.Length + 2;
			this.StatusLabel.Text += String.Format(" ({0})", details);
			this.StatusLabel.LinkArea = new System.Windows.Forms.LinkArea(start, details.Length);
			this.expDetailsTasks.Collapsed = !this.expDetailsTasks.Collapsed;
		}

		/// <summary>
		/// Runs once the window is shown; the account panel is filled first, then the service
		/// subscriptions are made.
		/// </summary>
		private void BAMainForm_Shown(object sender, EventArgs e)
		{   
            this.UpdateAccountDetails(Singleton<AccountEngine>.Instance.Account);
			MakeSubscriptions();
		}

		/// <summary>
		/// Called by the service side on its own thread; Invoke blocks it until the dialog closes.
		/// Without a handle, the default answer from the data constructor is returned.
		/// </summary>
		private Entities.BackupRunAnswers ConfirmBackup(string taskName)
		{
			NotificationConstents.BackupRunAnswerData data = new DalnoVan.Common.NotificationConstents.BackupRunAnswerData(taskName);
            if (IsHandleCreated)
            {
                Invoke(new Action<NotificationConstents.BackupRunAnswerData>(this.ConfirmBackupInThread), data);                
            }
			return data.Answer;
		}

		/// <summary>
		/// Cancelling or closing the dialog answers None; only OK takes the dialog's chosen answer.
		/// </summary>
		private void ConfirmBackupInThread(NotificationConstents.BackupRunAnswerData data)
		{
			DalnoVan.Forms.StartBackupDlg dlg = new DalnoVan.Forms.StartBackupDlg();
			dlg.SetTaskProperties(data.TaskName);
			DialogResult result = dlg.ShowDialog();
			data.Answer =  result == DialogResult.OK ? dlg.GetAnswer() : Entities.BackupRunAnswers.None;
		}

		/// <summary>
		/// Starts from No (false) and returns that value unchanged when the form has no handle;
		/// otherwise it returns the user's choice.
		/// </summary>
		private OverWriteState SelectOverwriteStatus(string fileName, Backuper.ResourceFileType resourceFileType)
		{
			NotificationConstents.OverWriteData overWriteData = new DalnoVan.Common.NotificationConstents.OverWriteData( fileName, new DalnoVan.Common.OverWriteState( DalnoVan.Common.OverWriteStatus.No, false ), resourceFileType);
			if (this.IsHandleCreated)
			{
				Invoke(new Action<NotificationConstents.OverWriteData>(this.PromptOverWriteInThread), overWriteData);
			}
			return overWriteData.OverWrite;
		}

		/// <summary>
		/// The timed dialog runs on the calling thread without marshalling, and only OK answers
		/// yes.
		/// </summary>
		private bool ShouldTurnOffComputer()
		{
			return DalnoVan.MessageDialog.MessageDialogWithTimer.PopupDialog() == DialogResult.OK;
		}

		#endregion
	}
}
