/*
 * Browses backed-up resources on the server and in imported local backups, and starts restore,
 * delete, retention-change and folder-size jobs for the selection. A tree holds computers, drives,
 * folders and MAPI nodes under one server root, plus a later top-level node for an imported local
 * backup. The list beside it shows the selected node's children and files. Selecting or expanding
 * a server node fetches its resources (through a ten-second snapshot), rebuilds its children and
 * refills the list. Most handlers branch on whether the tree or the list last had focus, and on
 * whether the node's FullPath starts with the local-backup caption. Node kinds are told apart by
 * image index from one shared static table, so tree building, icon choice and restore-dialog mode
 * must agree on those indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;

using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Common.Backuper.LocalTransfer;
using DalnoVan.Common.Entities;
using DalnoVan.Common.NotificationConstents;
using DalnoVan.COMInterop;
using DalnoVan.Diagnostics;
using DalnoVan.Diagnostics.Interfaces;
using DalnoVan.Entities;
using DalnoVan.Explorer;
using DalnoVan.Facade;
using DalnoVan.Facade.Dialogs;
using DalnoVan.Facade.Entities;
using DalnoVan.Forms;
using DalnoVan.Interfaces;
using DalnoVan.Known.Objects;
using DalnoVan.Known.Objects.Factory;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.MAPIPluginInteropLib;
using DalnoVan.Plugins.Common;
using DalnoVan.Plugins.MAPI;
using DalnoVan.Plugins.SQLServer;
using DalnoVan.Remoting.Client;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.ResourceModel;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Service.Communication;
using DalnoVan.Utils.Helpers.IO;
using DalnoVan.Utils.IO;
using DalnoVan.Utils.System;
using DalnoVan.Utils.System.Net;
using DalnoVan.Utils.Text;
using DalnoVan.Views;
using DalnoVan.WebService;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Views
{
    using Resources = DalnoVan.ResourceModel.Resources;

    public class BASystemView : System.Windows.Forms.UserControl, IView, IObserver, IViewIdle
    {
        private Label lblFolders;
        private ColumnHeader ColumnHeaderName;
        private ColumnHeader ColumnHeaderSize;
        private ColumnHeader ColumnHeaderModifyDate;
        /// <summary>
        /// Records how the current local backup was imported. DeleteLocalRestoreTempFolder removes
        /// the extraction folder only when this is FileImport, and DownloadButton_Click copies the
        /// value into a local restore task.
        /// </summary>
        private LocalRestoreSource localRestoreSource;        

        private Panel MainPanel;
        private ToolStrip BASystemToolStrip;
        private ToolStripButton sbBackButton;
        private ToolStripButton sbForwardButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton sbUpButton;
        private ToolStripButton sbCmdRefresh;
        private ToolStripSeparator toolStripSeparator2;
        public SplitContainer ControlsPanel;
        private ToolStripDropDownButton stripBtnImportLocalBackup;
        private ToolStripMenuItem btnImportFromFile;
        private ToolStripMenuItem btnImportFromFolder;
        /// <summary>
        /// One-step history for the Forward button. It is set to the path being left when Back is
        /// pressed, and cleared when Forward is pressed or on first activation. DoIdle enables
        /// Forward only while it is non-null.
        /// </summary>
        public string NextFolder;
        /// <summary>
        /// Full path of the node selected before the last selection change, written by
        /// RemoteTree_BeforeSelect. Back navigates to it through GoToNode, and the Back button is
        /// enabled only while it is non-null.
        /// </summary>
        public string PreviousFolder;
        /// <summary>
        /// Folder holding the local backup being browsed. For a folder import this is the user's
        /// chosen folder; for a zip import it is a newly created folder under the temp drive's
        /// root. An empty value means nothing has been imported, and cleanup then skips it.
        /// </summary>
        private string localBackupRootDestination = "";
        /// <summary>
        /// Path of the imported zip file. It is passed to the local MAPI loader and copied into
        /// local restore tasks.
        /// </summary>
        private string localBackupFullName = "";
        /// <summary>
        /// Localized caption that starts the name of the local-backup root node, set in Localize.
        /// Every branch that must treat server and local nodes differently tests whether a node's
        /// FullPath starts with it.
        /// </summary>
        private string localBackupCaption = "";

        private LinkLabel lblBrarodor;
        private Panel panel1;                      

        /// <summary>
        /// Account user name the server tree was last built for. InitializeRemoteViews rebuilds the
        /// tree when the current account's user name differs from it.
        /// </summary>
        private String currentUserName;
        /// <summary>
        /// Set once the tree control has been disposed, so Deactivated stops touching its nodes.
        /// </summary>
        private bool treeDisposed;
        /// <summary>
        /// True once the server tree has been built for currentUserName with at least one computer.
        /// UserHasBeenChanged or a user-name mismatch clears it, so the next InitializeRemoteViews
        /// call rebuilds the tree.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// True when the list last got focus, false when the tree did. Restore, delete, retention
        /// and enablement logic act on the list selection or the tree selection according to this
        /// flag.
        /// </summary>
        private bool listHasFocus;

        private IContainer components;
        
        public  ListView FilesView;
        public  TreeView RemoteTree;
        
        private Button restoreButton;                
        /// <summary>
        /// Makes IView.Activated do its setup only the first time; nothing in this control clears
        /// it again.
        /// </summary>
        private bool alreadyActivated;        
        private Button btnMore;
        /// <summary>
        /// The three More menu entries are ToolStripButtons placed in the More button's context
        /// menu. Their EnabledChanged events decide the More button's own Enabled state.
        /// </summary>
        private ToolStripItem btnMoreAlterRetentionItem = new ToolStripButton();
        private ToolStripItem btnMoreCalcualteFolderSizeItem = new ToolStripButton();
        private ToolStripItem btnMoreDeleteItem = new ToolStripButton();
        /// <summary>
        /// Two localized captions for the folder-size entry. Whether its current Text equals one or
        /// the other is the only record of whether a calculation is running.
        /// </summary>
        private string calculateFolderSizeCaption;
        private string cancelCalculationCaption;

        /// <summary>
        /// Static table of image-list positions returned by AddImageListForRestore, filled once per
        /// process and shared by every instance. Uses traced here: 0 computer, 1 drive, 2 folder, 3
        /// file, 4 root, 5 to 9 the Exchange branch and its stores (8 public folder store, 9
        /// mailbox store), 10 'System State', 11 'MS SQL Server' and 12 a database below it.
        /// </summary>
        private static int[] RemoteTreeImgIndexes;
        
        /// <summary>
        /// Order matters here. The designer controls and the More items must exist before handlers
        /// are attached and Localize sets captions, and InitFilesView then replaces the designer's
        /// columns. Dispose removes the application-status and subject subscriptions made below.
        /// </summary>
        public BASystemView() {            
            InitializeComponent();
            InitializeBtnMore();
            // The folder-size cache is a shared singleton; its events reset the folder-size
            // caption and relist the selected node.
            ServerFolderSizeCache.Instance.FolderSizeCalculationFinished += new EventHandler(FolderSizeCalculationFinished);
            ServerFolderSizeCache.Instance.CacheResetted += new EventHandler(OnServerFolderSizeCacheResetted);
            treeDisposed = false;            
            alreadyActivated = false;
            // Initial state only; DoIdle sets this button again on every pass in which the
            // selected item is not a MAPI item.
            stripBtnImportLocalBackup.Enabled = AccountEngine.Instance.IsRestoreEnabled;

            Localize();
            SetBrarodorLink();

            InitFilesView();
                        
            FactoryManager.Instance.RemoteObjectsFactory.AppStatusManager.AppStatusChanged += new AppStatusChangedHandler(ApplicationStatus_Changed);            
            
            BAApplication.Subject.Attach(this);

            // Scales the child controls by the ratio between the auto-scale size of an 8.25 pt
            // font of the control's family and that of its current font. With the designer font,
            // Tahoma 8.25, both sizes match, both ratios are 1, and ScaleChilds changes nothing.
            float TargetFormFontEmSize = 8.25f;
            Font TargetFormFont = new Font(this.Font.Name, TargetFormFontEmSize);
            SizeF MyCurrentAutoScaleSize = Form.GetAutoScaleSize(this.Font);
            SizeF NeededAutoScaleSize = Form.GetAutoScaleSize(TargetFormFont);

            ScaleChilds(this, NeededAutoScaleSize.Width / (float)MyCurrentAutoScaleSize.Width, NeededAutoScaleSize.Height / (float)MyCurrentAutoScaleSize.Height);

            // Tree and list draw from the shared server image lists, so every ImageIndex used in
            // this control is a position in those lists.
            FilesView.LargeImageList = SystemImageListManager.Instance.serverLargeImgList;
            FilesView.SmallImageList = SystemImageListManager.Instance.serverImageList;
            
            BASystemToolStrip.ImageList = DalnoVan.Resources.BAResources.Instance.GetViewImageList("View.RemoteView.Toolbar");

            // PluginConstants.restoreImagesSet makes this registration run once per process. The
            // remote-view icons and the MAPI icons are appended to the server list, and their new
            // positions are kept in RemoteTreeImgIndexes and MAPIImgIndexesForRestore. Later
            // instances skip the block and reuse the stored positions.
            if (!PluginConstants.restoreImagesSet)
            {
                SystemImageListManager.Instance.AddImageListToServerList(DalnoVan.Resources.BAResources.Instance.GetViewImageList("View.RemoteView.RemoteFilesSmall"));                                
                // Filled only while still empty, so positions stored by an earlier registration
                // are kept.
                if (RemoteTreeImgIndexes == null || RemoteTreeImgIndexes.Length == 0)
                {
                    RemoteTreeImgIndexes = SystemImageListManager.Instance.AddImageListForRestore(DalnoVan.Resources.BAResources.Instance.GetViewImageList("View.RemoteView.RemoteFilesSmall"));
                }
                SystemImageListManager.Instance.AddImageListToServerList(DalnoVan.Resources.BAResources.Instance.GetViewImageList("View.LocalView.MAPI"));
                PluginConstants.MAPIImgIndexesForRestore = SystemImageListManager.Instance.AddImageListForRestore(DalnoVan.Resources.BAResources.Instance.GetViewImageList("View.LocalView.MAPI"));
                PluginConstants.restoreImagesSet = true;
            }

            RemoteTree.ImageList = SystemImageListManager.Instance.serverImageList;
        }

        /// <summary>
        /// Builds the drop-down shown by the More button. Each entry's Click runs a command, and
        /// each EnabledChanged recomputes the More button's Enabled, so the button greys out once
        /// DoIdle has disabled all three entries.
        /// </summary>
        private void InitializeBtnMore()
        {
            this.btnMore.ContextMenuStrip = new ContextMenuStrip();
            btnMoreAlterRetentionItem.Click += new System.EventHandler(btnMoreAlterRetentionItemClick);
            btnMoreCalcualteFolderSizeItem.Click += new System.EventHandler(btnMoreCalcualteFolderSizeItemClick);
            btnMoreDeleteItem.Click += new System.EventHandler(btnMoreDeleteItemClick);
            btnMoreAlterRetentionItem.EnabledChanged += new System.EventHandler(btnMoreItemEnabledChanged);
            btnMoreCalcualteFolderSizeItem.EnabledChanged += new System.EventHandler(btnMoreItemEnabledChanged);
            btnMoreDeleteItem.EnabledChanged += new EventHandler(btnMoreItemEnabledChanged);
            this.btnMore.ContextMenuStrip.Items.Add(btnMoreAlterRetentionItem);
            this.btnMore.ContextMenuStrip.Items.Add(btnMoreCalcualteFolderSizeItem);
            this.btnMore.ContextMenuStrip.Items.Add(btnMoreDeleteItem);

            this.btnMore.Click += new EventHandler(btnMoreClick);
        }

        void btnMoreItemEnabledChanged(object sender, EventArgs e)
        {
            // More is usable exactly when at least one entry is. For example, with delete and
            // retention disabled but folder size enabled, it stays enabled.
            this.btnMore.Enabled = this.btnMoreAlterRetentionItem.Enabled ||
                                   this.btnMoreCalcualteFolderSizeItem.Enabled ||
                                   this.btnMoreDeleteItem.Enabled;
        }

        void btnMoreClick(object sender, EventArgs e)
        {
            // Opens the menu at x 0 and y equal to the button height, so it drops straight below
            // the button.
            this.btnMore.ContextMenuStrip.Show(this.btnMore, 0, btnMore.Height);
        }

        /// <summary>
        /// Shows the configured caption with the link appended, and makes only the appended part
        /// clickable. With a caption 'Report here' the text becomes 'Report here ' plus the link,
        /// and the link range starts at 12, the caption length including the added space. With no
        /// caption configured, the default text is shown and the link is empty, giving a
        /// zero-length link whose data the click handler skips.
        /// </summary>
        private void SetBrarodorLink()
        {
            string Link = BAResources.Instance.DisabledRestoreLink;
            string Cap = BAResources.Instance.DisabledRestoreLabel;
            if (string.IsNullOrEmpty(Cap))
            {
                Cap = ResourceStrings.GetString("DISABLED_RESTORE_DEFAULT_TEXT");
                Link = string.Empty;
            }
            else
            {
                Cap += " ";
            }

            lblBrarodor.Text = Cap + Link;
            lblBrarodor.Links.Clear();
            lblBrarodor.Links.Add(Cap.Length, Link.Length, Link);
        }

        private void lblBrarodor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // LinkData holds the link text set in SetBrarodorLink. An empty value is skipped
                // so no process is started. Any failure to open it is only reported to
                // diagnostics.
                string link = e.Link.LinkData.ToString();
                if (!string.IsNullOrEmpty(link))
                    System.Diagnostics.Process.Start(link);
            }
            catch (Exception Ex)
            {
                DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DiagnosticLevel.Low, new object[0], Ex);
            }
        }

        /// <summary>
        /// Scales only the direct children of ParentControl; Control.Scale carries the change down
        /// to their own children. When both ratios are exactly 1, no call is made.
        /// </summary>
        private void ScaleChilds(Control ParentControl, float RatioX, float RatioY)
        {
            foreach (Control c in ParentControl.Controls)
            {
                if (1.0f != RatioX || 1.0f != RatioY)
                {
                    c.Scale(RatioX, RatioY);
                }
            }
        }

        /// <summary>
        /// With disposing true, the designer components are released and the constructor's status
        /// and subject subscriptions are removed, so those publishers stop calling this control.
        /// The zip extraction folder is deleted after base disposal whatever the argument.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                FactoryManager.Instance.RemoteObjectsFactory.AppStatusManager.AppStatusChanged -= new AppStatusChangedHandler(ApplicationStatus_Changed);
                BAApplication.Subject.Detach(this);
            }
            base.Dispose( disposing );
            DeleteLocalRestoreTempFolder();
        }
        
        /// <summary>
        /// Designer layout: a toolbar; a split container with the folder tree and the file list;
        /// and a bottom panel with the link label and the Restore and More buttons. Texts and list
        /// columns set here are replaced at run time by Localize and InitFilesView.
        /// </summary>
        private void InitializeComponent() 
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BASystemView));
            this.MainPanel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnMore = new System.Windows.Forms.Button();
            this.lblBrarodor = new System.Windows.Forms.LinkLabel();
            this.restoreButton = new System.Windows.Forms.Button();
            this.ControlsPanel = new System.Windows.Forms.SplitContainer();
            this.RemoteTree = new System.Windows.Forms.TreeView();
            this.lblFolders = new System.Windows.Forms.Label();
            this.FilesView = new System.Windows.Forms.ListView();
            this.ColumnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeaderSize = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeaderModifyDate = new System.Windows.Forms.ColumnHeader();
            this.BASystemToolStrip = new System.Windows.Forms.ToolStrip();
            this.sbBackButton = new System.Windows.Forms.ToolStripButton();
            this.sbForwardButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.sbUpButton = new System.Windows.Forms.ToolStripButton();
            this.sbCmdRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.stripBtnImportLocalBackup = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnImportFromFile = new System.Windows.Forms.ToolStripMenuItem();
            this.btnImportFromFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.MainPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.ControlsPanel.Panel1.SuspendLayout();
            this.ControlsPanel.Panel2.SuspendLayout();
            this.ControlsPanel.SuspendLayout();
            this.BASystemToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(211)))), ((int)(((byte)(233)))));
            this.MainPanel.Controls.Add(this.panel1);
            this.MainPanel.Controls.Add(this.ControlsPanel);
            this.MainPanel.Controls.Add(this.BASystemToolStrip);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Padding = new System.Windows.Forms.Padding(1);
            this.MainPanel.Size = new System.Drawing.Size(609, 388);
            this.MainPanel.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.panel1.Controls.Add(this.btnMore);
            this.panel1.Controls.Add(this.lblBrarodor);
            this.panel1.Controls.Add(this.restoreButton);
            this.panel1.Location = new System.Drawing.Point(0, 346);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(609, 42);
            this.panel1.TabIndex = 5;
            // 
            // btnMore
            // 
            this.btnMore.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnMore.BackColor = System.Drawing.SystemColors.Control;
            this.btnMore.Image = global::DalnoVan.Properties.Resources.arrow;
            this.btnMore.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnMore.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnMore.Location = new System.Drawing.Point(485, 8);
            this.btnMore.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.btnMore.Name = "btnMore";
            this.btnMore.Size = new System.Drawing.Size(120, 23);
            this.btnMore.TabIndex = 4;
            this.btnMore.Text = "More...";
            this.btnMore.UseVisualStyleBackColor = false;
            // 
            // lblBrarodor
            // 
            this.lblBrarodor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBrarodor.Location = new System.Drawing.Point(3, 8);
            this.lblBrarodor.Name = "lblBrarodor";
            this.lblBrarodor.Size = new System.Drawing.Size(350, 33);
            this.lblBrarodor.TabIndex = 0;
            this.lblBrarodor.TabStop = true;
            this.lblBrarodor.Text = "Om schade te melden gaat u naar: http://www.damage-report.example/dataherstel";
            this.lblBrarodor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblBrarodor_LinkClicked);
            // 
            // restoreButton
            // 
            this.restoreButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.restoreButton.BackColor = System.Drawing.SystemColors.Control;
            this.restoreButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.restoreButton.Location = new System.Drawing.Point(359, 8);
            this.restoreButton.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new System.Drawing.Size(120, 23);
            this.restoreButton.TabIndex = 3;
            this.restoreButton.Text = "Restore...";
            this.restoreButton.UseVisualStyleBackColor = false;
            this.restoreButton.Click += new System.EventHandler(this.DownloadButton_Click);
            // 
            // ControlsPanel
            // 
            this.ControlsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ControlsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.ControlsPanel.Location = new System.Drawing.Point(1, 26);
            this.ControlsPanel.Name = "ControlsPanel";
            // 
            // ControlsPanel.Panel1
            // 
            this.ControlsPanel.Panel1.Controls.Add(this.RemoteTree);
            this.ControlsPanel.Panel1.Controls.Add(this.lblFolders);
            // 
            // ControlsPanel.Panel2
            // 
            this.ControlsPanel.Panel2.Controls.Add(this.FilesView);
            this.ControlsPanel.Size = new System.Drawing.Size(607, 320);
            this.ControlsPanel.SplitterDistance = 199;
            this.ControlsPanel.SplitterWidth = 3;
            this.ControlsPanel.TabIndex = 4;
            // 
            // RemoteTree
            // 
            this.RemoteTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.RemoteTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RemoteTree.HideSelection = false;
            this.RemoteTree.Indent = 19;
            this.RemoteTree.ItemHeight = 16;
            this.RemoteTree.Location = new System.Drawing.Point(0, 20);
            this.RemoteTree.Name = "RemoteTree";
            this.RemoteTree.Size = new System.Drawing.Size(199, 300);
            this.RemoteTree.TabIndex = 1;
            this.RemoteTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.RemoteTree_BeforeExpand);
            this.RemoteTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.RemoteTree_AfterSelect);
            this.RemoteTree.Disposed += new System.EventHandler(this.RemoteTree_Disposed);
            this.RemoteTree.GotFocus += new System.EventHandler(this.RemoteTree_GotFocus);
            this.RemoteTree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.RemoteTree_BeforeSelect);
            this.RemoteTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.FilesView_ItemDrag);
            // 
            // lblFolders
            // 
            this.lblFolders.BackColor = System.Drawing.SystemColors.Control;
            this.lblFolders.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFolders.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblFolders.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFolders.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblFolders.Location = new System.Drawing.Point(0, 0);
            this.lblFolders.Name = "lblFolders";
            this.lblFolders.Size = new System.Drawing.Size(199, 20);
            this.lblFolders.TabIndex = 0;
            this.lblFolders.Text = " Folders";
            this.lblFolders.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FilesView
            // 
            this.FilesView.AutoArrange = false;
            this.FilesView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.FilesView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColumnHeaderName,
            this.ColumnHeaderSize,
            this.ColumnHeaderModifyDate});
            this.FilesView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FilesView.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FilesView.FullRowSelect = true;
            this.FilesView.HideSelection = false;
            this.FilesView.Location = new System.Drawing.Point(0, 0);
            this.FilesView.Name = "FilesView";
            this.FilesView.Size = new System.Drawing.Size(405, 320);
            this.FilesView.TabIndex = 2;
            this.FilesView.UseCompatibleStateImageBehavior = false;
            this.FilesView.View = System.Windows.Forms.View.Details;
            this.FilesView.DoubleClick += new System.EventHandler(this.FilesView_DoubleClick);
            this.FilesView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.FilesView_ColumnClick);
            this.FilesView.GotFocus += new System.EventHandler(this.FilesView_GotFocus);
            this.FilesView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.FilesView_ItemDrag);
            // 
            // ColumnHeaderName
            // 
            this.ColumnHeaderName.Text = "Name";
            this.ColumnHeaderName.Width = 150;
            // 
            // ColumnHeaderSize
            // 
            this.ColumnHeaderSize.Text = "Size";
            this.ColumnHeaderSize.Width = 75;
            // 
            // ColumnHeaderModifyDate
            // 
            this.ColumnHeaderModifyDate.Text = "Modified";
            this.ColumnHeaderModifyDate.Width = 140;
            // 
            // BASystemToolStrip
            // 
            this.BASystemToolStrip.BackColor = System.Drawing.Color.White;
            this.BASystemToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.BASystemToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sbBackButton,
            this.sbForwardButton,
            this.toolStripSeparator1,
            this.sbUpButton,
            this.sbCmdRefresh,
            this.toolStripSeparator2,
            this.stripBtnImportLocalBackup});
            this.BASystemToolStrip.Location = new System.Drawing.Point(1, 1);
            this.BASystemToolStrip.Name = "BASystemToolStrip";
            this.BASystemToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.BASystemToolStrip.Size = new System.Drawing.Size(607, 25);
            this.BASystemToolStrip.TabIndex = 3;
            this.BASystemToolStrip.Text = "toolStrip1";
            // 
            // sbBackButton
            // 
            this.sbBackButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sbBackButton.Image = ((System.Drawing.Image)(resources.GetObject("sbBackButton.Image")));
            this.sbBackButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sbBackButton.Name = "sbBackButton";
            this.sbBackButton.Size = new System.Drawing.Size(23, 22);
            this.sbBackButton.Text = "sbBackButton";
            this.sbBackButton.ToolTipText = "Back";
            this.sbBackButton.Click += new System.EventHandler(this.sbBackButton_Click);
            // 
            // sbForwardButton
            // 
            this.sbForwardButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sbForwardButton.Image = ((System.Drawing.Image)(resources.GetObject("sbForwardButton.Image")));
            this.sbForwardButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sbForwardButton.Name = "sbForwardButton";
            this.sbForwardButton.Size = new System.Drawing.Size(23, 22);
            this.sbForwardButton.Text = "toolStripButton2";
            this.sbForwardButton.Click += new System.EventHandler(this.sbForwardButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // sbUpButton
            // 
            this.sbUpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sbUpButton.Image = ((System.Drawing.Image)(resources.GetObject("sbUpButton.Image")));
            this.sbUpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sbUpButton.Name = "sbUpButton";
            this.sbUpButton.Size = new System.Drawing.Size(23, 22);
            this.sbUpButton.Text = "toolStripButton3";
            this.sbUpButton.Click += new System.EventHandler(this.sbUpButton_Click);
            // 
            // sbCmdRefresh
            // 
            this.sbCmdRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sbCmdRefresh.Image = ((System.Drawing.Image)(resources.GetObject("sbCmdRefresh.Image")));
            this.sbCmdRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sbCmdRefresh.Name = "sbCmdRefresh";
            this.sbCmdRefresh.Size = new System.Drawing.Size(23, 22);
            this.sbCmdRefresh.Text = "toolStripButton4";
            this.sbCmdRefresh.Click += new System.EventHandler(this.sbCmdRefresh_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // stripBtnImportLocalBackup
            // 
            this.stripBtnImportLocalBackup.AutoToolTip = false;
            this.stripBtnImportLocalBackup.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnImportFromFile,
            this.btnImportFromFolder});
            this.stripBtnImportLocalBackup.Image = ((System.Drawing.Image)(resources.GetObject("stripBtnImportLocalBackup.Image")));
            this.stripBtnImportLocalBackup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.stripBtnImportLocalBackup.Name = "stripBtnImportLocalBackup";
            this.stripBtnImportLocalBackup.Size = new System.Drawing.Size(142, 22);
            this.stripBtnImportLocalBackup.Text = "Import local backup";
            // 
            // btnImportFromFile
            // 
            this.btnImportFromFile.Name = "btnImportFromFile";
            this.btnImportFromFile.Size = new System.Drawing.Size(215, 22);
            this.btnImportFromFile.Text = "Import backup from file";
            this.btnImportFromFile.Click += new System.EventHandler(this.btnImportFromFile_Click);
            // 
            // btnImportFromFolder
            // 
            this.btnImportFromFolder.Name = "btnImportFromFolder";
            this.btnImportFromFolder.Size = new System.Drawing.Size(215, 22);
            this.btnImportFromFolder.Text = "Import backup from folder";
            this.btnImportFromFolder.Click += new System.EventHandler(this.btnImportFromFolder_Click);
            // 
            // BASystemView
            // 
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.Controls.Add(this.MainPanel);
            this.Name = "BASystemView";
            this.Size = new System.Drawing.Size(609, 388);
            this.MainPanel.ResumeLayout(false);
            this.MainPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ControlsPanel.Panel1.ResumeLayout(false);
            this.ControlsPanel.Panel2.ResumeLayout(false);
            this.ControlsPanel.ResumeLayout(false);
            this.BASystemToolStrip.ResumeLayout(false);
            this.BASystemToolStrip.PerformLayout();
            this.ResumeLayout(false);
        }

#region IView Members

        /// <summary>
        /// The view may be activated only while the client reports an online status; onActivation
        /// does not change the answer.
        /// </summary>
        bool IView.CanActivate(bool onActivation)
        {            
            return ClientApplicationStatus.Status.IsStatusOnline;
        }

        void IView.BeforeActivate()
        {
            // The tree's FullPath is built with this separator, ';' (Path.PathSeparator on Windows;
            // under Mono it is ':', as in "C:"). GoToNode, GetItemImageIndex and the local-restore
            // path splits all rely on it.
            RemoteTree.PathSeparator = ";";
        }

        /// <summary>
        /// First activation only. It queues the server-tree build, clears the navigation history,
        /// sizes the folders label, selects the top node if nothing is selected, and shows that
        /// node's contents.
        /// </summary>
        void IView.Activated()
        {
            if (alreadyActivated)
            {
                return;
            }

            // BeginInvoke posts the tree build to run after this method returns, so the refresh
            // below works on whatever tree exists at this point.
            TryInitializeRemoteViews();
            this.NextFolder = null;
            this.PreviousFolder = null;
            this.AdjustLabelFolders();

            if (this.RemoteTree.SelectedNode == null)
                this.RemoteTree.SelectedNode = this.RemoteTree.TopNode;

            // MAPI nodes are skipped, recognised by a Tag type whose direct base class is
            // MAPIBaseNode. This BaseType test is used throughout to recognise MAPI items, so a
            // deeper subclass would not count as one.
            if (null == this.RemoteTree.SelectedNode || null == this.RemoteTree.SelectedNode.Tag || this.RemoteTree.SelectedNode.Tag.GetType().BaseType != typeof(MAPIBaseNode))
            {
                TryRefreshNode(this.RemoteTree.SelectedNode, false);
                ViewNodeResources(this.RemoteTree.SelectedNode);
            }

            alreadyActivated = true;
        }
        
        bool IView.CanDeactivate(bool onDeactivation) 
        {
            return true;
        }

        /// <summary>
        /// Leaving the view removes local-backup nodes, deletes a zip extraction folder, and drops
        /// the resource snapshot, so the next fetch goes to the server. The disposal guard keeps a
        /// disposed tree from being touched.
        /// </summary>
        void IView.Deactivated()
        {
            if (!this.treeDisposed && null != this.RemoteTree)
            {
                ClearRemoteTree();
                this.DeleteLocalRestoreTempFolder();
            }

            ClearSnapshot();
        }

        /// <summary>
        /// Removes every top-level node after the first, which is how an imported local backup,
        /// added as a later top-level node, is dropped while the first tree stays.
        /// </summary>
        private void ClearRemoteTree()
        {
            // removing all nodes except rootNode
            if (this.RemoteTree.Nodes.Count > 1)
            {
                // Mono keeps a removed node selected, where .NET selects a remaining one.
                if (this.RemoteTree.SelectedNode != null && this.RemoteTree.SelectedNode.FullPath.StartsWith(localBackupCaption))
                    this.RemoteTree.SelectedNode = this.RemoteTree.Nodes[0];
                // Removes from the last index down to 1, so the indexes of nodes still to be
                // removed do not shift. With three top-level nodes it removes index 2, then index
                // 1.
                int rootNodeIdx = this.RemoteTree.Nodes.Count - 1;
                for (int index = rootNodeIdx; index > 0; index--)
                {
                    this.RemoteTree.Nodes.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Deletes the extraction folder only for zip imports. A folder import points at the user's
        /// own folder, which this code never deletes. The length and existence checks make later
        /// calls do nothing once the folder is gone.
        /// </summary>
        private void DeleteLocalRestoreTempFolder()
        {
            if (this.localRestoreSource == LocalRestoreSource.FileImport)
            {                
                // deleting temporary directory when restore from Zip was canceled
                if (this.localBackupRootDestination.Length > 0 && Directory.Exists(this.localBackupRootDestination))
                    Directory.Delete(localBackupRootDestination, true);                
            }
        }

        /// <summary>
        /// A status change may bring the client online, so a tree build is queued.
        /// TryInitializeRemoteViews does nothing while offline or before a window handle exists.
        /// </summary>
        private void ApplicationStatus_Changed(IAppStatus newStatus)
        {
            TryInitializeRemoteViews();
        }
#endregion

#region IObserver Members

        /// <summary>
        /// Observer callback from the application subject, and from BackupService while a drag
        /// restore runs. 'give-versions' asks for most recent files only. 'restore-finished' ends
        /// the BackupService subscription made in DownloadSelectedResources.
        /// </summary>
        void IObserver.Update(ISubject subject, string mode, object data)
        {
            DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DiagnosticLevel.Medium, new object[] { GetType().ToString(), mode }, "");

            switch (mode)
            {
                case "give-versions":
                    ((GiveVersionsData) (data)).MostRecentFiles = true;
                    break;
                case "restore-finished":                                    
                    BackupService.Instance.Subject.Detach(this);
                    break;
            }
        }
#endregion

        /// <summary>
        /// Delete needs an online client, no backup or restore running, and a selected server-side
        /// node, not one under the local-backup root. With list focus at least one row must be
        /// selected; with tree focus the node must have a parent. A computer node qualifies; the
        /// server root does not.
        /// </summary>
        bool IsDeleteAllowed()
        {
            bool result = ClientApplicationStatus.Status.IsStatusOnline && !ClientApplicationStatus.Status.IsProcessingBackupOrRestore;

            result = result && RemoteTree.SelectedNode != null && !RemoteTree.SelectedNode.FullPath.StartsWith(localBackupCaption);
            if (this.listHasFocus)
            {
                result = result && this.RemoteTree.SelectedNode != null && this.FilesView.SelectedItems.Count > 0;
            }
            else
            {
                result = result && this.RemoteTree.SelectedNode != null && this.RemoteTree.SelectedNode.Parent != null;
            }
            return result;
        }

        /// <summary>
        /// Same rules as IsDeleteAllowed, and also blocked while a delete is in progress.
        /// </summary>
        bool IsResetRetentionValueAllowed()
        {
            bool result = ClientApplicationStatus.Status.IsStatusOnline && !ClientApplicationStatus.Status.IsProcessingBackupOrRestore && !ClientApplicationStatus.Status.IsDeleting;
            result = result && RemoteTree.SelectedNode != null && !RemoteTree.SelectedNode.FullPath.StartsWith(localBackupCaption);
            result = result &&
                     (listHasFocus ?
                         this.FilesView.SelectedItems.Count > 0 :
                         RemoteTree.SelectedNode != null && RemoteTree.SelectedNode.Parent != null
                     );

            return result;
        }

        /// <summary>
        /// Folder size can be calculated only for a tree node whose Tag is a ServerFolder,
        /// whichever control has focus; computers, roots and MAPI nodes do not qualify.
        /// </summary>
        bool IsCalculateFolderSizeAllowed()
        {
            return RemoteTree != null && RemoteTree.SelectedNode != null && RemoteTree.SelectedNode.Tag != null
                && RemoteTree.SelectedNode.Tag is ServerFolder;
        }

#region IViewIdle Members

        /// <summary>
        /// Called when the host is idle to recompute every button from the current selection. It
        /// looks for a MAPI item in the focused control, computes the generic restore condition,
        /// and applies the MAPI or non-MAPI rules. Navigation, retention and folder-size entries
        /// are set last in every case.
        /// </summary>
        void IViewIdle.DoIdle()
        {
            bool result = ClientApplicationStatus.Status.IsStatusOnline && !ClientApplicationStatus.Status.IsProcessingBackupOrRestore;

            MAPIBaseNode mbn = null;
            if(listHasFocus)
            {
               if (FilesView.SelectedItems.Count > 0 && null != this.FilesView.SelectedItems[0] && null != FilesView.SelectedItems[0].Tag && this.FilesView.SelectedItems[0].Tag.GetType().BaseType == typeof(MAPIBaseNode))
               {
                   mbn = (MAPIBaseNode) this.FilesView.SelectedItems[0].Tag;
               }
            }
            else if(null != RemoteTree.SelectedNode && null != RemoteTree.SelectedNode.Tag && RemoteTree.SelectedNode.Tag.GetType().BaseType == typeof(MAPIBaseNode))
            {
               mbn = (MAPIBaseNode) RemoteTree.SelectedNode.Tag;
            }

            // Generic restore condition. With list focus, the selected node must have a parent.
            // With tree focus, the node must be at least two levels deep and must not be the node
            // titled 'MS SQL Server' itself. For example, 'Root;PC1' fails with tree focus and
            // 'Root;PC1;C:' passes.
            if (listHasFocus)
            {
                result = result && FilesView.SelectedItems.Count > 0 && RemoteTree.SelectedNode != null && RemoteTree.SelectedNode.Parent != null;
            }
            else
            {
                result = result && RemoteTree.SelectedNode != null && RemoteTree.SelectedNode.Parent != null && RemoteTree.SelectedNode.Parent.Parent != null;
                result = result && RemoteTree.SelectedNode != null && RemoteTree.SelectedNode.Text != "MS SQL Server";
            }

            // MAPI items can be restored only when the MAPI plugin is ready and active, restore is
            // enabled, the item is restorable, it is not a message, and it has at least one
            // version. Delete is offered only for a MAPI root node.
            if(null != mbn)
            {
                if (RemoteServiceSettings.Settings.PluginReadyMAPI && RemoteServiceSettings.Settings.ActivateMAPI)
                {
                    restoreButton.Enabled = AccountEngine.Instance.IsRestoreEnabled &&
                                            result &&
                                            mbn.IsRestorable &&
                                            mbn.GetType() != typeof(MAPIMessageNode) &&
                                            mbn.Versions.Count > 0;
                }
                else
                {
                    restoreButton.Enabled = false;
                }

                this.btnMoreDeleteItem.Enabled = mbn.GetType() == typeof (MAPIRootNode);
            }
            else
            {
                // Non-MAPI selections: when the account allows restore, Restore follows the
                // generic condition. Otherwise the link label explaining that restore is disabled
                // is shown, and importing local backups is disabled too.
                this.btnMoreDeleteItem.Enabled = IsDeleteAllowed();
                if (AccountEngine.Instance.IsRestoreEnabled)
                {
                    restoreButton.Enabled = result;
                    lblBrarodor.Visible = false;
                    stripBtnImportLocalBackup.Enabled = true;
                }
                else
                {
                    restoreButton.Enabled = false;
                    lblBrarodor.Visible = true;
                    stripBtnImportLocalBackup.Enabled = false;
                }
            }

            // Back and Forward follow the one-step history fields; Up needs a parent node.
            sbBackButton.Enabled = PreviousFolder != null;
            sbForwardButton.Enabled = NextFolder != null;
            sbUpButton.Enabled = RemoteTree.SelectedNode != null && RemoteTree.SelectedNode.Parent != null;

            this.btnMoreAlterRetentionItem.Enabled = IsResetRetentionValueAllowed();
            this.btnMoreCalcualteFolderSizeItem.Enabled = IsCalculateFolderSizeAllowed();
        }
#endregion

        /// <summary>
        /// Selects the node named by a FullPath string such as those kept in PreviousFolder and
        /// NextFolder. Matching starts at the first top-level node, whose own name is the path's
        /// first segment. It walks the remainder from CopyAfter, one segment per pass, against
        /// child Text. A missing segment leaves the selection unchanged; a null or empty path
        /// selects the first top-level node.
        /// </summary>
        private void GoToNode(String path)
        {
            if(string.IsNullOrEmpty(path))
            {
                RemoteTree.SelectedNode = RemoteTree.Nodes[0];
                return;
            }

            TreeNode currentNode = RemoteTree.Nodes[0];
            String currentNodeName = null, s2 = null;

            for(String currentPath = StringUtils.CopyAfter(RemoteTree.PathSeparator, path);
                !string.IsNullOrEmpty(currentPath);
                currentPath = s2)
            {
                StringUtils.CopyBeforeAndAfter(RemoteTree.PathSeparator, currentPath, ref currentNodeName, ref s2);
                // An empty name is taken to mean the remainder is the final segment, which is then
                // matched whole.
                if(string.IsNullOrEmpty(currentNodeName)) currentNodeName = currentPath;
                bool found = false;
                foreach(TreeNode node in currentNode.Nodes)
                {
                    if(node.Text == currentNodeName)
                    {
                        found = true;
                        currentNode = node;
                        break;
                    }
                }
                if(! found)
                {
                    currentNode = null;
                    break;
                }
            }

            if(null != currentNode)
                RemoteTree.SelectedNode = currentNode;
        }

        /// <summary>
        /// Refreshes a resource collection from the server and ignores any failure, so callers go
        /// on with whatever the collection already holds.
        /// </summary>
        public void TryRefreshResources(Resources resources)
        {
            try
            {
                resources.Refresh();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Installs the FilesComparer used by FilesView_ColumnClick, and replaces the designer
        /// columns with localized name, size and retention columns; the designer's Modified column
        /// is dropped.
        /// </summary>
        private void InitFilesView()
        {
            this.FilesView.ListViewItemSorter = new FilesComparer();
            this.FilesView.Columns.Clear();

            this.FilesView.Columns.Add(ResourceStrings.GetString("FILEVIEW_NAME_COLUMN"), 150, HorizontalAlignment.Left);
            this.FilesView.Columns.Add(ResourceStrings.GetString("FILEVIEW_SIZE_COLUMN"), 75, HorizontalAlignment.Left);
            this.FilesView.Columns.Add(ResourceStrings.GetString("RETENTION_COLUMN"), 70, HorizontalAlignment.Left);            
        }

        /// <summary>
        /// ViewMAPIResources can strip the list to the name column alone; this puts size and
        /// retention back before a non-MAPI listing. Only the one-column case is restored; a
        /// two-column list is left as it is.
        /// </summary>
        private void AdjustColumns()
        {
            if(FilesView.Columns.Count == 1)
            {
                this.FilesView.Columns.Add(ResourceStrings.GetString("FILEVIEW_SIZE_COLUMN"), 75, HorizontalAlignment.Left);
                this.FilesView.Columns.Add(ResourceStrings.GetString("RETENTION_COLUMN"), 70, HorizontalAlignment.Left);
            }
        }

        /// <summary>
        /// Returns the first top-level node, creating it with the root icon when the tree is empty.
        /// Callers treat this node as the server root.
        /// </summary>
        private TreeNode GetRootNode()
        {
            if (RemoteTree.Nodes.Count == 0)
            {
                TreeNode rootNode = new TreeNode(ResourceStrings.GetString("ROOT_RESOURCES_NODE"), RemoteTreeImgIndexes[4], RemoteTreeImgIndexes[4]);
                RemoteTree.Nodes.Add(rootNode);
            }

            return RemoteTree.Nodes[0];
        }

        /// <summary>
        /// Queues InitializeRemoteViews on the tree's thread with BeginInvoke, only once a window
        /// handle exists and only while online. It runs on activation and on every status change;
        /// the queued method skips the rebuild when it is already built for the same user.
        /// </summary>
        public void TryInitializeRemoteViews()
        {
            if (MainPanel.IsHandleCreated || ControlsPanel.IsHandleCreated)
            {
                if (ClientApplicationStatus.Status.IsStatusOnline)
                {
                    RemoteTree.BeginInvoke(new MethodInvoker(InitializeRemoteViews));
                }
            }
        }

        /// <summary>
        /// Depth-first search for the first node whose Tag is the same object (reference equality,
        /// since Tag is typed object). Each node is checked before its subtree, and null is
        /// returned when nothing matches.
        /// </summary>
        TreeNode FindNodeByTag(TreeNodeCollection nodes, Object tagValue)
        {
            TreeNode result = null;
            foreach (TreeNode node in nodes)
            {
                if (node.Tag == tagValue)
                {
                    result = node;
                    break;
                }

                result = FindNodeByTag(node.Nodes, tagValue);
                if (result != null)
                {
                    break;
                }
            }

            return result;
        }
      
        /// <summary>
        /// Picks the icon for a tree node or a list item from its path. For a list item, the path
        /// is the selected node's FullPath, then ';', then the item text. Names under 'MS Exchange
        /// Server', 'System State' and 'MS SQL Server' get their own icons. A ServerFile row gets
        /// the server icon for its extension, and anything else keeps the imageIndex passed in.
        /// </summary>
        int GetItemImageIndex(TreeNode node, ListViewItem item, int imageIndex)
        {
            int offset;
            string path = string.Empty;
            if (null != node)
                path = node.FullPath;
            else if (null != item)
                path = RemoteTree.SelectedNode.FullPath + ";" + item.Text;
            else
                return imageIndex;

            // Traced: 'Root;PC1;MS Exchange Server' leaves an empty tail and gives 5, and '...;MS
            // Exchange Server;SRV' gives 6. A deeper path gives 9 if it contains 'Mailbox Store',
            // 8 if it contains 'Public Folder Store', and 7 otherwise. The '> 0' test needs the
            // name to come after the start of the path.
            if ((offset = path.IndexOf("MS Exchange Server")) > 0)
            {
                string s = path.Substring(offset + "MS Exchange Server".Length);
                if (s.Length == 0)
                {
                    return RemoteTreeImgIndexes[5];
                }
                // Drops the separator that follows the matched name.
                s = s.Substring(1);
                if (s.IndexOf(";") < 0)
                {
                    return RemoteTreeImgIndexes[6];
                }
                if (s.IndexOf("Mailbox Store") > -1)
                {
                    return RemoteTreeImgIndexes[9];
                }
                if (s.IndexOf("Public Folder Store") > -1)
                {
                    return RemoteTreeImgIndexes[8];
                }

                return RemoteTreeImgIndexes[7];
            }

            // 'System State' gets its icon only directly under a computer. That means a node whose
            // parent has the computer icon, or a list item shown while a computer or System State
            // node is selected. Otherwise it falls through to the ServerFile check below, skipping
            // the SQL branch.
            if (path.EndsWith("System State"))
            {
                if (null != node && null == item && node.Parent.ImageIndex == RemoteTreeImgIndexes[0])
                {
                    return RemoteTreeImgIndexes[10];
                }
                if (null == node && null != item && (RemoteTree.SelectedNode.ImageIndex == RemoteTreeImgIndexes[10] || RemoteTree.SelectedNode.ImageIndex == RemoteTreeImgIndexes[0]))
                {
                    return RemoteTreeImgIndexes[10];
                }
            }
            else if ((offset = path.IndexOf("MS SQL Server")) > 0)
            {
                // Under 'MS SQL Server', the server node itself and its direct children get 11,
                // and anything deeper gets 12. For example, '...;MS SQL Server;INST' gives 11 and
                // '...;MS SQL Server;INST;db' gives 12.
                string s = path.Substring(offset + "MS SQL Server".Length);
                if (s.Length == 0)
                {
                    return RemoteTreeImgIndexes[11];
                }
                s = s.Substring(1);
                if (s.IndexOf(";") < 0)
                {
                    return RemoteTreeImgIndexes[11];
                }
                
                return RemoteTreeImgIndexes[12];
            }
            
            // Callers set the item's Tag before calling. A ServerFile's extension chooses its icon
            // from the server image list.
            if (null != item && item.Tag.GetType() == typeof(ServerFile))
            {
                return SystemImageListManager.Instance.GetServerIconIndex(((ServerFile)item.Tag).Extension);
            }

            return imageIndex;
        }

        /// <summary>
        /// Display name is the last path part of the resource name. For server folders, a letter
        /// plus '_ROOT' is shown as a drive. 'C_Root' upper-cases to 'C_ROOT', '_ROOT' is found at
        /// index 1, five characters are removed to leave 'C', and ':' is inserted to give 'C:'. A
        /// name with '_ROOT' anywhere else stays unchanged.
        /// </summary>
        private string GetResourceNameForView(DalnoVan.ResourceModel.Resource resource)
        {
            string name = Path.GetFileName(resource.Name);
            ServerFolder fld = resource as ServerFolder;
            if (null != fld)
            {
                string upName = name.ToUpper();
                int offset;
                if ((offset = upName.IndexOf("_ROOT")) == 1)
                {
                    name = name.Remove(1, "_ROOT".Length);
                    name = name.Insert(1, ":");
                }
            }
            return name;
        }

        /// <summary>
        /// Adds one tree node per resource, with the resource as Tag. Each node gets a 'dummy'
        /// child so the tree shows an expand box; RemoteTree_BeforeExpand then refreshes the node,
        /// and the rebuild there clears the placeholder.
        /// </summary>
        private void DoPopulateResources(TreeNodeCollection nodes, Resources resources, int imageIndex)
        {
            foreach (DalnoVan.ResourceModel.Resource resource in (ArrayList)resources)
            {
                TreeNode node = new TreeNode();
                node.Text = GetResourceNameForView(resource);
                // The node is added before its icon is computed, because GetItemImageIndex reads
                // FullPath and Parent, which need the node to be in the tree.
                nodes.Add(node);
                node.Tag = resource;
                node.ImageIndex = GetItemImageIndex(node, null, imageIndex);
                node.SelectedImageIndex = node.ImageIndex;
                node.Nodes.Add("dummy");
            }
        }

        /// <summary>
        /// Runs on the tree's thread from TryInitializeRemoteViews. A changed account user name
        /// invalidates the previous build. The rebuild runs between BeginUpdateTree and
        /// EndUpdateTree, and the finally block resumes painting even if it throws.
        /// </summary>
        private void InitializeRemoteViews()
        {
            if (AccountEngine.Instance.Account != null)
            {
                initialized = initialized && (RemoteServiceSettings.Settings.Account.UserName == currentUserName);
            }

            if (!initialized)
            {
                BeginUpdateTree();
                try
                {
                    InitializeRemoteViews(true);
                }
                finally
                {
                    EndUpdateTree();
                }
            }                
        }

        /// <summary>
        /// Marks the tree as built for the current user, optionally reloads the computer list, and
        /// rebuilds the tree from scratch under a new server root. If the reload leaves no
        /// computers, initialized goes back to false, so the next status change tries again.
        /// </summary>
        private void InitializeRemoteViews(bool refreshCache)
        {
            initialized = true;
            currentUserName = RemoteServiceSettings.Settings.Account.UserName;

            Computers computers = ServerResources.Computers;

            if (refreshCache)
            {
                TryRefreshResources(computers);
                initialized = initialized && (((ArrayList)computers).Count > 0);
                GC.Collect();
            }

            // Clearing removes every top-level node, including an imported local backup;
            // GetRootNode then recreates the server root.
            this.RemoteTree.Nodes.Clear();

            DoPopulateResources(GetRootNode().Nodes, computers, RemoteTreeImgIndexes[0]);

            this.RemoteTree.SelectedNode = RemoteTree.TopNode;
        }

        /// <summary>
        /// Overload used for list display; it asks for the full resource set rather than MAPI data
        /// only.
        /// </summary>
        private void GetResources(TreeNode node, ref ServerFiles files, ref ServerFolders folders, ref ServerFolders drives, ref Computers computers, ref ServerMAPIResources mapiResources)
        {
            GetResources(node, ref files, ref folders, ref drives, ref computers, ref mapiResources, false);
        }

        /// <summary>
        /// Single-entry cache of the last fetched resources, created lazily by ResourcesHash and
        /// dropped by ClearSnapshot on deactivation.
        /// </summary>
        private ResourceHash resourcesHash;

        private ResourceHash ResourcesHash
        {
            get
            {
                if (resourcesHash == null)
                    resourcesHash = new ResourceHash();
                return resourcesHash;
            }
        }

        private void ClearSnapshot()
        {
            resourcesHash = null;
        }

        /// <summary>
        /// Fills only the ref arguments that match the node's kind and leaves the rest as passed. A
        /// computer gives its drives (unless mapiOnly) and MAPI resources, a folder-like node gives
        /// its subfolders and files, and the server root gives the computer list. Local-backup and
        /// MAPI nodes return nothing. A result for the same path and mapiOnly taken within ten
        /// seconds is reused.
        /// </summary>
        private void GetResources(TreeNode node, ref ServerFiles files, ref ServerFolders folders, ref ServerFolders drives, ref Computers computers, ref ServerMAPIResources mapiResources, bool mapiOnly)
        {
            if (node == null || node.FullPath.StartsWith(localBackupCaption))
                return;

            if(null != node.Tag && node.Tag.GetType().BaseType == typeof(MAPIBaseNode))
                return;

            if (ResourcesHash.CanUseSnapshot(node.FullPath, mapiOnly))
            {
                ResourcesHash.RestoreSnapshot(ref files, ref folders, ref drives, ref computers, ref mapiResources);
                return;
            }

            // Node kind is read from the icon set when the node was built. A drive (1), a folder
            // (2), a 'System State' node (10) and an 'MS SQL Server' node (11) all carry a
            // ServerFolder Tag.
            if (node.ImageIndex == RemoteTreeImgIndexes[0]) // comp
            {
                Computer computer = (Computer)node.Tag;
                if (!mapiOnly)
                    drives = computer.Folders;
                // MAPI data is refreshed from the current settings on every uncached fetch of a
                // computer node, before it is read.
                computer.MapiClientRefresh(RemoteServiceSettings.Settings);               
                mapiResources = computer.MAPI;
            }
            else if (node.ImageIndex == RemoteTreeImgIndexes[11] ||
                        node.ImageIndex == RemoteTreeImgIndexes[7] ||
                        node.ImageIndex == RemoteTreeImgIndexes[6] ||
                        node.ImageIndex == RemoteTreeImgIndexes[5] ||
                        node.ImageIndex == RemoteTreeImgIndexes[10] ||
                        node.ImageIndex == RemoteTreeImgIndexes[1] ||
                        node.ImageIndex == RemoteTreeImgIndexes[2])
            {
                ServerFolder folder = (ServerFolder)node.Tag;
                folders = folder.Folders;
                files = folder.Files;
            }
            else if (node.ImageIndex == RemoteTreeImgIndexes[4]) // root
            {
                computers = ServerResources.Computers;
            }

            // The snapshot is stored even when the node matched no kind, so a repeat call within
            // ten seconds also returns nothing.
            ResourcesHash.TakeSnapshot(node.FullPath, files, folders, drives, computers, mapiResources, mapiOnly);
        }

        /// <summary>
        /// Rebuilds a server node's children when forced, when any fetched collection reports
        /// Modified, or when a computer list arrives for a node without children. showFiles is
        /// passed on as GetResources' mapiOnly, so with true a computer node yields MAPI data but
        /// no drives. BeforeExpand passes false; AfterSelect passes true.
        /// </summary>
        private void RefreshNode(TreeNode node, bool forceRefresh, bool showFiles)
        {
            if (node == null || node.FullPath.StartsWith(localBackupCaption))
                return;

            ServerFolders drives = null, folders = null;
            ServerFiles files = null;
            Computers computers = null;
            ServerMAPIResources mapiResources = null;
            GetResources(node, ref files, ref folders, ref drives, ref computers, ref mapiResources, showFiles);

            if (forceRefresh 
                || drives != null && drives.Modified 
                || folders != null && folders.Modified
                || files != null && files.Modified
                || mapiResources != null  && mapiResources.Modified
                || computers != null && node.Nodes.Count <= 0
                )
            {
                // A forced refresh of a MAPI node rebuilds the whole MAPI subtree. It climbs to
                // the computer node, remembering the MAPI root met on the way, fetches MAPI-only
                // resources for that computer, and puts a new MAPI root where the old one stood.
                if (forceRefresh && null != node.Tag && node.Tag.GetType().BaseType == typeof(MAPIBaseNode))
                {
                    TreeNode compNode = null;
                    TreeNode currNode = node;

                    TreeNode mapiRootNode = null; // in case it's root of root, we're in trouble, and that's why we save the MAPI root node here, as well...
                    while (compNode == null)
                    {
                        if (null != currNode.Tag && currNode.Tag.GetType() == typeof(MAPIRootNode))
                            mapiRootNode = currNode;

                        Computer comp = (currNode.Tag as Computer);
                        if (comp != null)
                        {
                            compNode = currNode;
                        }
                        if (currNode.Parent == null)
                        {
                            break;
                        }

                        currNode = currNode.Parent;
                    }

                    if (compNode != null && mapiRootNode != null)
                    {
                        GetResources(compNode, ref files, ref folders, ref drives, ref computers, ref mapiResources, true);

                        // The old index keeps the new MAPI root in place among its siblings. A
                        // MAPI root at index 2 is removed, and the new one is inserted at 2.
                        int MAPIRootNodeIndex = compNode.Nodes.IndexOf(mapiRootNode);
                        compNode.Nodes.Remove(mapiRootNode);
                        PopulateMAPI(compNode, mapiResources, MAPIRootNodeIndex);

                        // Selects the newly inserted MAPI root, found by its Tag type among the
                        // computer's children.
                        TreeNode SelectThisNode = null;
                        for (int i = 0; i < compNode.Nodes.Count; i++)
                        {
                            if (null != compNode.Nodes[i].Tag && compNode.Nodes[i].Tag.GetType() == typeof (MAPIRootNode))
                            {
                                SelectThisNode = compNode.Nodes[i];
                                break;
                            }
                        }

                        if (null != SelectThisNode)
                        {
                            RemoteTree.SelectedNode = SelectThisNode;
                            return;
                        }
                    }

                }
                else
                {
                    // Non-MAPI path: children are cleared and rebuilt in a fixed order of
                    // computers, MAPI root, drives and folders. PopulateFiles only refreshes
                    // files, because files are shown in the list, not in the tree.
                    node.Nodes.Clear();
                    PopulateComputers(node, computers);
                    PopulateMAPI(node, mapiResources, -1);                                        
                    PopulateDrives(node, drives);
                    PopulateFolders(node, folders, showFiles);
                    PopulateFiles(files);
                }
            }
        }

        /// <summary>
        /// Lists a local-backup MAPI node's tree children if it has any. Otherwise it lists the
        /// selected MAPI node's ChildCollection, with size and retention from each child's last
        /// version and a retention of 0 shown as the permanent text. Each child in that case must
        /// have at least one version.
        /// </summary>
        private void PopulateMAPILocalBackupListView(TreeNode node)
        {
            int Count = node.Nodes.Count;
            if (Count > 0)
            {
                for (int i = 0; i < Count; i++)
                {
                    ListViewItem newItem = FilesView.Items.Add(node.Nodes[i].Text);
                    newItem.Tag = node.Nodes[i].Tag;
                    newItem.ImageIndex = node.Nodes[i].ImageIndex;
                }
            }
            else
            {
                MAPIBaseNode mbn = (MAPIBaseNode) RemoteTree.SelectedNode.Tag;
                foreach (TreeNode tn in mbn.ChildCollection)
                {
                    ListViewItem newItem = FilesView.Items.Add(tn.Text);
                    MAPIBaseNode mbn2 = (MAPIBaseNode)tn.Tag;
                    
                    newItem.Tag = mbn2;

                    newItem.ImageIndex = PluginConstants.MAPIImgIndexesForRestore[mbn2.ImageIndex];

                    VERSIONS mbnVersions = mbn2.Versions;
                    newItem.SubItems.Add(FormatSize(mbnVersions[mbnVersions.Count - 1].Size));
                    string reten = mbnVersions[mbnVersions.Count - 1].RetentionValue != 0 ? mbnVersions[mbnVersions.Count - 1].RetentionValue.ToString() : ResourceStrings.GetString("PERMANENT");
                    newItem.SubItems.Add(reten);
                }
            }
        }

        
        /// <summary>
        /// Fills the list for a node of an imported local backup. The local root (null Tag) lists
        /// its computer nodes, and MAPI nodes go to PopulateMAPILocalBackupListView. A folder node
        /// lists its child nodes, then one row per file read from the folder's metadata, tagged
        /// with that file's LocalFileVersion list; size and retention come from the list's last
        /// entry.
        /// </summary>
        private void PopulateLocalBackupListView(TreeNode node)
        {
            FilesView.BeginUpdate();

            FilesView.Items.Clear();

            if (node.Tag == null)
            {
                int folderCount = node.Nodes.Count;
                for (int i = 0; i < folderCount; i++)
                {
                    ListViewItem newItem = FilesView.Items.Add(node.Nodes[i].Text);
                    newItem.Tag = node.Nodes[i].Tag;
                    newItem.ImageIndex = node.Nodes[i].ImageIndex;
                }
            }
            else
            {
                if (node.Tag.GetType().BaseType == typeof (MAPIBaseNode))
                {
                    PopulateMAPILocalBackupListView(node);
                }
                else
                {

                    //folder nodes
                    int folderCount = node.Nodes.Count;
                    for (int i = 0; i < folderCount; i++)
                    {
                        ListViewItem newItem = FilesView.Items.Add(node.Nodes[i].Text);
                        newItem.Tag = node.Nodes[i].Tag;
                        newItem.ImageIndex = node.Nodes[i].ImageIndex;
                    }

                    // files >>>
                    String directoryPath = node.Tag.ToString();
                    Dictionary<string, List<LocalFileVersion>> versionsDictionary = BackupHelper.ReadMetadata(directoryPath, localBackupRootDestination, RemoteServiceSettings.Settings.Account.UserName);
                    // Directly under an 'MS SQL Server' node, the serialized companion files are
                    // taken out of the listing.
                    if (node.Parent.Text == "MS SQL Server")
                        SQLServerDatabase.RemoveSqlSerializedFilesFromLocalView(versionsDictionary);

                    foreach (string fileName in versionsDictionary.Keys)
                    {
                        List<LocalFileVersion> versions = versionsDictionary[fileName];
                        ListViewItem newItem = FilesView.Items.Add(fileName);
                        newItem.Tag = versionsDictionary[fileName];

                        // Row icons follow the folder node's kind. Under index 7, stores starting
                        // with 'Public Folder Store' get 8 and others get 9. Under 'MS SQL Server'
                        // nodes rows get 12, under 'System State' 10, and plain files the server
                        // icon for their extension.
                        if (node.ImageIndex == RemoteTreeImgIndexes[7])//MS Exchange
                        {
                            if (newItem.Text.StartsWith("Public Folder Store"))
                            {
                                newItem.ImageIndex = RemoteTreeImgIndexes[8];
                            }
                            else
                            {
                                newItem.ImageIndex = RemoteTreeImgIndexes[9];
                            }
                        }
                        else if (node.ImageIndex == RemoteTreeImgIndexes[11]) //MS Sql
                        {
                            newItem.ImageIndex = RemoteTreeImgIndexes[12];
                        }
                        else if (node.ImageIndex == RemoteTreeImgIndexes[10])
                        {
                            newItem.ImageIndex = RemoteTreeImgIndexes[10];
                        }
                        else
                        {
                            // The extension includes the dot: 'report.pdf' gives LastIndexOf 6,
                            // and Substring(6) is '.pdf'. A name without a dot passes ''.
                            int extIte = fileName.LastIndexOf(".");
                            string ext = "";
                            if (extIte > -1)
                            {
                                ext = fileName.Substring(extIte, fileName.Length - extIte);
                            }
                            newItem.ImageIndex = SystemImageListManager.Instance.GetServerIconIndex(ext);
                        }

                        newItem.SubItems.Add(FormatSize(versions[versions.Count - 1].Size));
                        newItem.SubItems.Add(RenderRetentionValue(versions[versions.Count - 1].RetentionValue));
                    }
                }
            }

            FilesView.EndUpdate();
        }

        /// <summary>
        /// Loads the MAPI tree stored in the local backup under the node's folder path (its Tag)
        /// and appends it to that node. It always reports success.
        /// </summary>
        private bool PopulateMAPILocalBackup(TreeNode parentNode)
        {
            string path = (string) parentNode.Tag;
            ServerMAPIResources mapiResources = FactoryManager.Instance.RemoteObjectsFactory.TreeViewLoader.GetMapiResourcesLocal(path, localBackupRootDestination, localBackupFullName);
            PopulateMAPI(parentNode, mapiResources, -1);

            return true;
        }

        /// <summary>
        /// Fills one level of the local-backup tree from disk. It calls RemoteTree.BeginUpdate; the
        /// normal path ends with EndUpdate, but the two error returns skip it, and
        /// PopulateLocalRestoreRoot calls EndUpdate itself when it gets false.
        /// </summary>
        private bool PopulateLocalBackupTreeNode(TreeNode node)
        {
            RemoteTree.BeginUpdate();

            bool result = true;

            // Root level: the backup folder must hold exactly one directory, named as the current
            // account user (compared lower-cased). Each subdirectory becomes a computer node with
            // a placeholder child. Any other layout shows the import error and returns false. An
            // account folder with no subdirectories gives a root without children.
            if (node.Parent == null)
            {
                if (node.Nodes.Count == 0)
                {
                    DirectoryInfo serverRoot = new DirectoryInfo(DirectoryHelper.Normalize(this.localBackupRootDestination));
                    DirectoryInfo[] dirs = serverRoot.GetDirectories();
                    if (dirs.Length == 1)
                    {
                        DirectoryInfo serverRootDir = dirs[0];
                        if (serverRootDir.Name.ToLower() == RemoteServiceSettings.Settings.Account.UserName.ToLower())
                        {
                            DirectoryInfo[] compDirs = serverRootDir.GetDirectories();
                            if (compDirs.Length > 0)
                            {
                                foreach (DirectoryInfo compDir in compDirs)
                                {
                                    if (compDir != null)
                                    {
                                        TreeNode compNode = new TreeNode(compDir.Name, RemoteTreeImgIndexes[0], RemoteTreeImgIndexes[0]);
                                        compNode.Tag = compDir.FullName;
                                        compNode.Nodes.Add(new TreeNode("dummy"));
                                        node.Nodes.Add(compNode);
                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageDialogs.ShowErrorMessage(ResourceStrings.GetString("IMPORTLOCALBACKUPERROR"), BAResources.Instance.Title);
                            return false;
                        }
                    }
                    else
                    {
                        MessageDialogs.ShowErrorMessage(ResourceStrings.GetString("IMPORTLOCALBACKUPERROR"), BAResources.Instance.Title);
                        return false;
                    }
                }
            }
            else if (node.Nodes.Count < 2)
            {
                // Lower levels are filled once only, when the node has no children or just the
                // 'dummy' placeholder.
                if (node.Nodes.Count < 1 || node.Nodes[0].Text == "dummy")
                {
                    node.Nodes.Clear();
                    DirectoryInfo shareRoot = new DirectoryInfo((string)node.Tag);
                    // A 'folder.xml' file lists folders kept under the computer's '[Truncated]'
                    // directory. Each entry becomes a node showing its 'name' attribute and
                    // pointing at the '[Truncated]' subfolder named by its 'folderID'.
                    // '[Truncated]' itself is skipped in the directory loop below.
                    FileInfo[] FilesOfFolder = shareRoot.GetFiles("folder.xml");
                    if (FilesOfFolder.Length == 1)
                    {
                        // task 549  - we need get truncated folder names in dual view of restore tree

                        XmlDocument metadataFile = new XmlDocument();
                        // With a null XmlResolver the loader does not fetch external resources
                        // that the file refers to.
                        metadataFile.XmlResolver = null;
                        metadataFile.Load(FilesOfFolder[0].FullName);
                        XmlNodeList folderList = metadataFile.SelectNodes("//folder");

                        // The loop climbs to the node just below the top of the tree, which holds
                        // the computer's folder; the top node's Tag is unused.
                        TreeNode compNode = node;
                        while (compNode.Parent.Parent != null)
                        {
                            compNode = compNode.Parent;
                        }

                        foreach (XmlNode item in folderList)
                        {
                            string folderID = item.Attributes.GetNamedItem("folderID").InnerText;
                            string name = item.Attributes.GetNamedItem("name").InnerText;

                            DirectoryInfo dir = new DirectoryInfo((string)compNode.Tag + @"\[Truncated]\" + folderID);
                            TreeNode newNode = new TreeNode(name, RemoteTreeImgIndexes[2], RemoteTreeImgIndexes[2]);
                            newNode.Tag = dir.FullName;
                            newNode.Nodes.Add(new TreeNode("dummy"));

                            node.Nodes.Add(newNode);
                        }
                    }

                    foreach (DirectoryInfo folder in shareRoot.GetDirectories())
                    {
                        if (folder.Name != "[Truncated]")
                        {
                            TreeNode newNode;
                            // A folder matching '?_Root' is a drive: 'C_Root' is shown as 'c:\'
                            // with the drive icon and a placeholder child.
                            if(Filtering.MatchPattern("?_Root", folder.Name))
                            {
                                newNode = new TreeNode(folder.Name.ToLower().Replace("_root",":\\"), RemoteTreeImgIndexes[1], RemoteTreeImgIndexes[1]);
                                newNode.Tag = folder.FullName;
                                newNode.Nodes.Add(new TreeNode("dummy"));
                                node.Nodes.Add(newNode);
                            }
                            else
                            {
                                bool mapiNodesPresent = false;
                                bool skipFolder = false;
                                int imgIndex = RemoteTreeImgIndexes[2];
                                // Other subfolders are classified by name. 'MAPI' adds the stored
                                // MAPI tree under the current node instead of a folder node, and
                                // 'MS SQL Server', 'MSExchange' and 'System State' get their own
                                // icons.
                                switch (folder.Name)
                                {
                                    case "MAPI":
                                        result = PopulateMAPILocalBackup(node);
                                        mapiNodesPresent = true;
                                        break;
                                    case "MS SQL Server":
                                        imgIndex = RemoteTreeImgIndexes[11];
                                        break;
                                    case "MSExchange":
                                        imgIndex = RemoteTreeImgIndexes[5];
                                        break;
                                    case "System State":
                                        imgIndex = RemoteTreeImgIndexes[10];
                                        break;
                                    default:
                                        // Other folders are placed by their ancestors in FullName.
                                        // '...\PC1\MSExchange\SRV' has 'MSExchange' as parent and
                                        // gets 6. One level deeper it gets 7 and no placeholder,
                                        // so it cannot expand; two levels deeper it is not added
                                        // at all. A folder whose parent is 'MS SQL Server' gets
                                        // 11.
                                        string[] sp = folder.FullName.Split('\\');
                                        if (sp.Length > 1 && sp[sp.Length - 2] == "MSExchange")
                                            imgIndex = RemoteTreeImgIndexes[6];                                         
                                        else if (sp.Length > 2 && sp[sp.Length -3] == "MSExchange")
                                        {
                                            imgIndex = RemoteTreeImgIndexes[7];
                                            skipFolder = true;
                                        }
                                        else if (sp.Length > 3 && sp[sp.Length - 4] == "MSExchange")
                                        {
                                            mapiNodesPresent = true;
                                            skipFolder = true;
                                        }
                                        else if (sp.Length > 1 && sp[sp.Length - 2] == "MS SQL Server") //sql databases node [server FQDN]\MS SQL Server\(database instance)
                                            imgIndex = RemoteTreeImgIndexes[11];
                                        break;
                                }

                                // mapiNodesPresent suppresses the folder node, both for 'MAPI'
                                // (its content is already added by PopulateMAPILocalBackup) and
                                // for folders three levels below 'MSExchange'.
                                if (!mapiNodesPresent)
                                {
                                    newNode = new TreeNode(folder.Name, imgIndex, imgIndex);
                                    newNode.Tag = folder.FullName;

                                    if (!skipFolder)
                                    {
                                        newNode.Nodes.Add(new TreeNode("dummy"));
                                    }
                                    node.Nodes.Add(newNode);
                                }
                            }
                        }
                    }
                }
            }

            RemoteTree.EndUpdate();

            return result;
        }

        /// <summary>
        /// Adds computer nodes; a null list, which is what any node other than the server root
        /// gives, adds nothing.
        /// </summary>
        private void PopulateComputers(TreeNode node, Computers computers)
        {
            if (computers == null)
                return;            
            DoPopulateResources(node.Nodes, computers, RemoteTreeImgIndexes[0]);
        }

        /// <summary>
        /// A modified drive list is refreshed from the server before one node per drive is added
        /// with the drive icon.
        /// </summary>
        private void PopulateDrives(TreeNode node, ServerFolders drives)
        {
            if (drives == null)
                return;

            if (drives.Modified)
            {
                TryRefreshResources(drives);
            }

            DoPopulateResources(node.Nodes, drives, RemoteTreeImgIndexes[1]);
        }

        /// <summary>
        /// Adds the MAPI root for a computer. A load error still produces a root node built from
        /// that error, so the problem shows in the tree, while an empty error-free set adds
        /// nothing. A negative mapiRootIndex appends; a non-negative one inserts at that position,
        /// which RefreshNode uses to keep the old place.
        /// </summary>
        private void PopulateMAPI(TreeNode parentNode, ServerMAPIResources resources, int mapiRootIndex)
        {
            if (resources == null)
                return;

            TreeNode result;
            
            if (null != resources.Error)
            {                
                MAPIRootNode mbn = new MAPIRootNode(resources.Error);
                result = mbn.AddNode(null, true);                
            }
            else
            {
                if (resources.Count == 0)
                    return;

                result = PluginConstants.MapiBackend.GetRestoreItems(resources.ExplorerTree);
                
                // The backend can also report a failure inside the returned root; it is logged,
                // and the tree still shows what was returned.
                Exception ex = ((MAPIRootNode) result.Tag).Error;
                if (null != ex)
                {
                    Logging.Instance.LogError("GetRestoreItems for MS Exchange folder level failed", ex);
                }
            }

            // Icons are set on the whole subtree before it is inserted.
            SetMAPIImages(result);

            if (mapiRootIndex >= 0)
            {
                parentNode.Nodes.Insert(mapiRootIndex, result);
            }
            else
            {
                parentNode.Nodes.Add(result);
            }            
        }

        /// <summary>
        /// Applies SetMAPINodeImage to the node and, recursively, to every descendant, parent
        /// before children.
        /// </summary>
        private void SetMAPIImages(TreeNode node)
        {
            SetMAPINodeImage(node);

            foreach (TreeNode item in node.Nodes)
            {
                SetMAPIImages(item);
            }
        }

        /// <summary>
        /// Maps the node's MAPI image number through MAPIImgIndexesForRestore to a server-list
        /// position. Every Tag in the subtree must be a MAPIBaseNode of a listed type; any other
        /// type throws and stops PopulateMAPI.
        /// </summary>
        private void SetMAPINodeImage(TreeNode node)
        {
            MAPIBaseNode mbn = (MAPIBaseNode)node.Tag;

            switch (mbn.Type)
            {
                case PluginBackupItemType.MAPIRoot:
                case PluginBackupItemType.MAPIPublicMailbox:
                case PluginBackupItemType.MAPIMailbox:
                case PluginBackupItemType.MAPIFolder:
                case PluginBackupItemType.MAPIMessage:
                case PluginBackupItemType.MAPIAttachment:
                case PluginBackupItemType.MAPIMailboxStoresRoot:
                case PluginBackupItemType.MAPIPublicFoldersRoot:
                case PluginBackupItemType.MAPIMailboxStore:            
                    node.ImageIndex = PluginConstants.MAPIImgIndexesForRestore[mbn.ImageIndex];
                    break;
                default:
                    throw new Exception(string.Format("Unhandled MAPIBaseNode.Type: {0}", mbn.Type));
            }

           node.SelectedImageIndex = node.ImageIndex;
        }

        /// <summary>
        /// showFiles is not read here; subfolders are always added to the tree and files never are.
        /// </summary>
        private void PopulateFolders(TreeNode node, ServerFolders folders, bool showFiles)
        {
            if (folders == null)
                return;

            if (folders.Modified)
            {
                TryRefreshResources(folders);
            }

            DoPopulateResources(node.Nodes, folders, RemoteTreeImgIndexes[2]);
        }

        /// <summary>
        /// Only refreshes a modified file list; ViewFiles builds the rows later.
        /// </summary>
        private void PopulateFiles(ServerFiles files)
        {
            if (files == null)
                return;

            if (files.Modified)
            {
                TryRefreshResources(files);
            }
        }

        /// <summary>
        /// Rebuilds the list for a server node from the same GetResources call the tree uses. The
        /// sorter is detached while rows are added, so the list is not re-sorted after each Add,
        /// and putting it back sorts once. Any exception while filling is swallowed and leaves a
        /// partial list.
        /// </summary>
        public void ViewNodeResources(TreeNode node)
        {
            IComparer comp = FilesView.ListViewItemSorter;
            FilesView.ListViewItemSorter = null;

            try
            {
                ServerFolders drives = null, folders = null;
                ServerFiles files = null;
                Computers computers = null;
                ServerMAPIResources mapiResources = null;
                GetResources(node, ref files, ref folders, ref drives, ref computers, ref mapiResources);

                AdjustColumns();
                FilesView.Items.Clear();

                // Rows are added in the order computers, MAPI root, drives, folders, files. The 1
                // and 2 given to ViewFolders are the fallback image indexes passed on to
                // GetItemImageIndex.
                ViewResources(computers, RemoteTreeImgIndexes[0]);
                ViewMAPIResources(mapiResources);
                ViewFolders(drives, 1);
                ViewFolders(folders, 2);
                ViewFiles(files);
            }
            catch
            {

            }

            FilesView.ListViewItemSorter = comp;
        }

        /// <summary>
        /// Adds one row per file with icon, size in KB and retention, and skips files whose latest
        /// version is still pending. EndUpdate in finally matches BeginUpdate, including on the
        /// early return for null.
        /// </summary>
        private void ViewFiles(ServerFiles files)
        {
            FilesView.BeginUpdate();

            try
            {

                if (files == null)
                    return;

                foreach (ServerFile file in (ArrayList)files)
                {
                    if (!file.IsLastVersionPending)
                    {
                        ListViewItem newItem = new ListViewItem(Path.GetFileName(file.Name));
                        newItem.Tag = file;
                        newItem.ImageIndex = GetItemImageIndex(null, newItem, RemoteTreeImgIndexes[3]);
                        newItem.SubItems.Add(FormatSize(file.Size));
                        newItem.SubItems.Add(RenderRetentionValue(file.RetentionValue));

                        FilesView.Items.Add(newItem);
                    }
                }
            }
            finally
            {
                FilesView.EndUpdate();
            }
        }

        /// <summary>
        /// A folder row gets a size only when the folder-size cache already holds one for its path.
        /// Rows without it keep a single sub-item, which FilesComparer treats as a folder.
        /// </summary>
        private void ViewFolders(ServerFolders serverFolders, int imageIndex)
        {
            FilesView.BeginUpdate();

            try
            {
                if (serverFolders == null)
                    return;

                foreach (ServerFolder folder in (ArrayList)serverFolders)
                {
                    ListViewItem newItem = new ListViewItem(folder.Name);
                    newItem.Tag = folder;
                    newItem.ImageIndex = GetItemImageIndex(null, newItem, imageIndex);
                 
                    if (ServerFolderSizeCache.Instance.ContainsKey(folder.Path))
                    {
                        newItem.SubItems.Add(StringUtils.DisplaySizeFromBytes((double)ServerFolderSizeCache.Instance[folder.Path]));
                    }

                    FilesView.Items.Add(newItem);
                }
            }
            finally
            {
                FilesView.EndUpdate();
            }
        }

        /// <summary>
        /// 0 means permanent. 1 gives the singular day text, and any other number the plural; for
        /// example, 7 becomes '7' followed by the DAYS string.
        /// </summary>
        private string RenderRetentionValue(int retentionValue)
        {
            return retentionValue != 0 ?
                string.Format("{0} {1}", retentionValue, ResourceStrings.GetString(retentionValue==1?"DAY":"DAYS")) :
                ResourceStrings.GetString("PERMANENT");
        }

        /// <summary>
        /// Shows a byte count as whole kilobytes with invariant grouping. Below 1024 bytes, 0 gives
        /// '0' and any other size '1'. Above that, integer division drops the remainder and the 'n'
        /// format's '.00' is removed: 1536 gives 1 and '1 KB', and 2097152 gives 2048 and '2,048
        /// KB'.
        /// </summary>
        private string FormatSize(long size)
        {            
            string result = string.Empty;

            if (size < 1024)
            {
                result = size == 0 ? "0" : "1";
            }
            else
            {
                result = (size / 1024).ToString("n", new NumberFormatInfo());
                result = result.Replace(".00", string.Empty); 
            }

            return result + " KB";
            
        }

        /// <summary>
        /// Lists generic resources such as computers under their view names, with the passed index
        /// as fallback icon.
        /// </summary>
        private void ViewResources(Resources resources, int imageIndex)
        {
            FilesView.BeginUpdate();

            try
            {
                if (resources == null)
                    return;

                foreach (DalnoVan.ResourceModel.Resource resource in (ArrayList)resources)
                {
                    ListViewItem item = FilesView.Items.Add(GetResourceNameForView(resource));
                    item.Tag = resource;
                    item.ImageIndex = GetItemImageIndex(null, item, imageIndex);
                }
            }
            finally
            {
                FilesView.EndUpdate();
            }
        }

        /// <summary>
        /// Adds MAPI rows only when the selected tree node is a computer or a MAPI node. For a
        /// computer, one row is added for the child whose text matches the backend's restore root
        /// item. For a MAPI node, the rows come from a message's ChildNodes, a mailbox's
        /// ChildCollection, or the tree node's own children.
        /// </summary>
        private void ViewMAPIResources(ServerMAPIResources resources)
        {
            try
            {
                FilesView.BeginUpdate();
                
                if(null == RemoteTree.SelectedNode) return;
                if (null == RemoteTree.SelectedNode.Tag) return;

                if(RemoteTree.SelectedNode.Tag.GetType().BaseType != typeof(MAPIBaseNode)
                   && RemoteTree.SelectedNode.Tag.GetType() != typeof (Computer))
                    return;

                if (RemoteTree.SelectedNode.Tag.GetType() == typeof (Computer))
                {
                    TreeNode tn = PluginConstants.MapiBackend.GetRestoreRootItem();
                    TreeNode found = null;
                    foreach (TreeNode n2 in RemoteTree.SelectedNode.Nodes)
                    {
                        if(n2.Text == tn.Text)
                        {
                            found = n2;
                            break;
                        }
                    }

                    if(null != found)
                    {
                        ListViewItem newItem = FilesView.Items.Add(found.Text);
                        newItem.Tag = found.Tag;
                        newItem.ImageIndex = found.ImageIndex;
                    }
                }
                else
                {
                    MAPIBaseNode mbn = (MAPIBaseNode)RemoteTree.SelectedNode.Tag;
                    IEnumerable ControlCollection;
                    if (mbn.GetType() == typeof(MAPIMessageNode))
                    {
                        ControlCollection = ((MAPIMessageNode)mbn).ChildNodes;
                    }
                    else if (mbn.GetType() == typeof(MAPIMailboxNode))
                    {
                        ControlCollection = ((MAPIMailboxNode)mbn).ChildCollection;
                    }
                    else
                    {
                        ControlCollection = RemoteTree.SelectedNode.Nodes;
                    }

                    foreach (TreeNode tn in ControlCollection)
                    {
                        MAPIBaseNode mbn2 = (MAPIBaseNode)tn.Tag;
                        ListViewItem newItem = FilesView.Items.Add(tn.Text);
                        newItem.Tag = mbn2;

                        // Nodes without an icon in the tree take theirs from the MAPI image table.
                        if (tn.ImageIndex == -1)
                        {
                            newItem.ImageIndex = PluginConstants.MAPIImgIndexesForRestore[mbn2.ImageIndex];
                        }
                        else
                        {
                            newItem.ImageIndex = tn.ImageIndex;
                        }

                        // The flag is true for attachment nodes. Restorable items and attachments
                        // get a size column; restorable non-attachments also get retention, while
                        // attachments drop it, and other items drop both. Columns change row by
                        // row, so the last row decides the final column set.
                        bool mapiNodeIsMessage = mbn2.GetType() == typeof(MAPIAttachmentNode);
                        if (mbn2.IsRestorable || mapiNodeIsMessage)
                        {
                            if (this.FilesView.Columns.Count == 1)
                            {
                                this.FilesView.Columns.Add(ResourceStrings.GetString("FILEVIEW_SIZE_COLUMN"), 75, HorizontalAlignment.Left);
                            }

                            newItem.SubItems.Add(FormatSize(mbn2.SizeBytes));

                            if (!mapiNodeIsMessage)
                            {
                                if (this.FilesView.Columns.Count == 2)
                                {
                                    this.FilesView.Columns.Add(ResourceStrings.GetString("RETENTION_COLUMN"), 70, HorizontalAlignment.Left);
                                }

                                newItem.SubItems.Add(mbn2.Retention.ToString());
                            }
                            else if (this.FilesView.Columns.Count == 3)
                            {
                                this.FilesView.Columns.RemoveAt(2);
                            }
                        }
                        else
                        {
                            if (this.FilesView.Columns.Count == 3)
                            {
                                this.FilesView.Columns.RemoveAt(2);
                            }

                            if (this.FilesView.Columns.Count == 2)
                            {
                                this.FilesView.Columns.RemoveAt(1);
                            }
                        }
                    }
                }

            }
            finally
            {
                FilesView.EndUpdate();
            }
        }

#region tree

        /// <summary>
        /// Suspends the controller and then the tree; EndUpdateTree resumes them in reverse order.
        /// </summary>
        private void BeginUpdateTree()
        {
            Controller.BeginUpdate();
            RemoteTree.BeginUpdate();            
        }

        private void EndUpdateTree()
        {
            RemoteTree.EndUpdate();
            Controller.EndUpdate();
        }

        

        /// <summary>
        /// Restores the given resources into a folder, as used for drag-drop to the desktop. The
        /// task receives Clone() results rather than the listed objects. Subscribing to
        /// BackupService lets the 'restore-finished' notification end the subscription, and an
        /// empty input returns before subscribing.
        /// </summary>
        private void DownloadSelectedResources(string rootFolderPath, Resources resources)
        {
            if (((ArrayList)resources).Count == 0)
                return;

            Resources cloned = new Resources();
            foreach (DalnoVan.ResourceModel.Resource resource in (ArrayList)resources)
            {
                cloned.Add(resource.Clone());
            }

            BackupService.Instance.Subject.Attach(this);

            RestoreTask restoreTask = new RestoreTask();

            restoreTask.AddResources(cloned);
            restoreTask.LocationType = DalnoVan.Common.Location.Folder;
			restoreTask.LocationPath = rootFolderPath;
            RemoteBackup.Instance.StartRestore(restoreTask, string.Empty);            
        }

        /// <summary>
        /// Refreshes a server node; tags other than ServerFolder, Computer, MAPI nodes or null make
        /// it return. With force, the node's data is first reloaded from the server. A folder left
        /// with no files or subfolders is deselected and its parent refreshed instead, repeating
        /// upward. After deleting the only file in C:\A, A is skipped and C: is refreshed and, with
        /// nothing selected, selected.
        /// </summary>
        public void TryRefreshNode(TreeNode node, bool force)
        {
            if (node == null || null == node.TreeView || node.FullPath.StartsWith(localBackupCaption))
                return;

            ServerFolder serverFolder = node.Tag as ServerFolder;
            Computer computer = node.Tag as Computer;
			MAPIBaseNode mapiNode = node.Tag as MAPIBaseNode;

            if (null == serverFolder && 
                null == computer &&
                null == mapiNode && null != node.Tag) return;
            
            bool haveFoldersOrFiles = false;
            try
            {
                if (serverFolder != null)
                {
                    if (force)
                    {
                        serverFolder.Refresh();
                    }

                    haveFoldersOrFiles = serverFolder.Files.Count + serverFolder.Folders.Count > 0;
                }
                else if (computer != null)
                {
                    if (force)
                    {
                        computer.Folders.Refresh();
                        computer.MAPI.Refresh(RemoteServiceSettings.Settings);
                    }

                    haveFoldersOrFiles = true;
                }
                else if (null != mapiNode)
                {
                    // A MAPI node is refreshed through the MAPI data of the computer above it; the
                    // climb stops at a null Tag, the server root.
                    if (force)
                    {
                        TreeNode compNode = node;
                        Computer comp = (null != compNode.Tag) ? compNode.Tag as Computer : null;
                        while (comp == null)
                        {
                            compNode = compNode.Parent;
                            if (compNode == null || null == compNode.Tag)
                            {
                                break;
                            }
                            comp = compNode.Tag as Computer;
                        }

                        if (comp != null)
                        {
                            comp.MAPI.Refresh(RemoteServiceSettings.Settings);
                        }
                    }

                    haveFoldersOrFiles = true;
                }
                else if (node.Tag == null)
                {
                    // A null Tag is the server root; a forced refresh reloads the computer list.
                    if (force)
                    {
                        ServerResources.Computers.Refresh();
                    }

                    haveFoldersOrFiles = true;
                }

                // Any failure while refreshing is swallowed. haveFoldersOrFiles then keeps
                // whatever value it had reached, which decides the climb below.
                RefreshNode(node, force, true);
            }
            catch
            {
            }

            if (haveFoldersOrFiles)
            {                
                if (RemoteTree.SelectedNode == null)
                {                        
                    RemoteTree.SelectedNode = node;                    
                }
            }
            else
            {
                if (RemoteTree.SelectedNode == node)
                {                        
                    RemoteTree.SelectedNode = null;
                }

                TryRefreshNode(node.Parent, force);
            }
        }

        /// <summary>
        /// Deletes resources while the controller is suspended and the status reports a delete in
        /// progress. A single MAPI root is deleted as one server folder, the MAPI directory for its
        /// server, and any other MAPI type in that position throws. Computers go through the
        /// retention web call; other resources go through their own Delete.
        /// </summary>
        private void TryDeleteResources(Resources resources, DeleteCriteria criteria)
        {
            Controller.BeginUpdate();
            ApplicationStatus.Instance.IsDeleting = true;
            int retries = 10;
            while (retries > 0)
            {
                try
                {

                    if (resources.Count == 1 && resources[0].GetType().BaseType == typeof(MAPIBaseNode))
                    {
                        // MAPI specific code.... (call single-object method only due to serious memory performance issues)
                        if (resources[0].GetType() != typeof(MAPIRootNode))
                            throw new Exception(string.Format("Unexpected type: '{0}'", resources[0].GetType().Name));

                        MAPIRootNode BackLink = ((MAPIRootNode)resources[0]);
                        BAWebService2 WebService = CommunicationService.Service;

                        string MAPIDirectoryName = MAPIHelper.Server_GetMAPIDirectory();
                        RemoteMap sDirX = WebService.GetFolderObject(MAPIDirectoryName, BackLink.ServerName);

                        if (sDirX == null)
                            throw new Exception(string.Format("GetFolderObject failed for '{0}'", MAPIDirectoryName));
                        
                        WebService.DeleteFolder(sDirX, BackLink.ServerName);
                    }
                    else
                    {
                        foreach (Resource resource in ((ArrayList)resources))
                        {
                            if (resource is Computer)
                            {
                                CommunicationService.Service.RetentionDeleteComputer(resource.Name, criteria);
                            }
                            else
                            {
                                resource.Delete(criteria);
                            }
                        }
                    }
                }
                catch (WebException)
                {
                    retries--;
                }
                finally
                {
                    retries = 0;
                    Controller.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Turns the list selection into resources for restore or drag. Under a MAPI node, each
        /// selected item with versions becomes a ServerFile built from it, with VersionNumber set
        /// to its version count, and items without versions are left out. Other rows add their Tag
        /// as a Resource, so those rows must hold one.
        /// </summary>
        public Resources GetFileViewSelectedResources()
        {
            Resources resources = new Resources();

            if (RemoteTree.SelectedNode.Tag is MAPIBaseNode)
            {
                foreach (ListViewItem mapiItem in FilesView.SelectedItems)
                {
                    MAPIBaseNode mbn = (MAPIBaseNode) mapiItem.Tag;
                    if (mbn.Versions.Count > 0)
                    {
                        ServerFile sf = _MakeDummyServerFileFromMAPINode(mbn);
                        sf.MAPI.VersionNumber = (uint) (mbn.Versions.Count);                            
                        resources.Add(sf);
                    }
                }
            }
            else
            {
                foreach (ListViewItem item in FilesView.SelectedItems)
                {
                    resources.Add((DalnoVan.ResourceModel.Resource)item.Tag);
                }
            }
            return resources;
        }

        /// <summary>
        /// Same conversion for the selected tree node, which must exist. A MAPI node becomes one
        /// ServerFile; any other Tag is cast to Resource.
        /// </summary>
        public Resources GetTreeViewSelectedResources()
        {
            Resources resources = new Resources();

            if (RemoteTree.SelectedNode.Tag is MAPIBaseNode)
            {
                MAPIBaseNode mbn = (MAPIBaseNode) RemoteTree.SelectedNode.Tag;
                ServerFile sf = _MakeDummyServerFileFromMAPINode(mbn);
                sf.MAPI.VersionNumber = (uint) (mbn.Versions.Count);
                resources.Add(sf);
            }
            else
            {
                DalnoVan.ResourceModel.Resource resource = (DalnoVan.ResourceModel.Resource)RemoteTree.SelectedNode.Tag;
                resources.Add(resource);
            }
            return resources;
        }

        /// <summary>
        /// Used for drags from the tree. Local-backup nodes give an empty set, which makes
        /// FilesView_ItemDrag return without dragging.
        /// </summary>
        private Resources GetRemoteTreeSelectedResources()
        {
            Resources resources = new Resources();

            if (RemoteTree.SelectedNode != null && !RemoteTree.SelectedNode.FullPath.StartsWith(localBackupCaption))
            {                
                resources.Add((DalnoVan.ResourceModel.Resource)RemoteTree.SelectedNode.Tag);
            }            
            return resources;
        }

        /// <summary>
        /// F5 always returns to the top node and reloads it from the server, whatever was selected.
        /// </summary>
        public void KeyF5Pressed()
        {            
            RemoteTree.SelectedNode = RemoteTree.TopNode;
            
            TryRefreshNode(RemoteTree.SelectedNode, true);
            ViewNodeResources(RemoteTree.SelectedNode);
        }

        /// <summary>
        /// After an account switch the tree is emptied at once and marked unbuilt, so the next
        /// InitializeRemoteViews run rebuilds it for the new user.
        /// </summary>
        public void UserHasBeenChanged()
        {
            initialized = false;
            CleanupServerBrowserTrees();
        }

        /// <summary>
        /// Clears list rows and the top node's children, but keeps the top node itself.
        /// </summary>
        private void CleanupServerBrowserTrees()
        {            
            this.FilesView.Items.Clear();
            this.FilesView.Refresh();

            if (RemoteTree.TopNode != null)
            {
                RemoteTree.TopNode.Nodes.Clear();
                RemoteTree.Refresh();
            }
        }
#endregion

#region event handlers
        /// <summary>
        /// Focus tracking decides whether commands act on list rows or on the tree node.
        /// </summary>
        private void FilesView_GotFocus(object sender, EventArgs e)
        {
            this.listHasFocus = true;
        }

        private void RemoteTree_GotFocus(object sender, EventArgs e)
        {
            this.listHasFocus = false;
        }

        /// <summary>
        /// Server nodes are refreshed with showFiles false, which loads drives as well as MAPI data
        /// for computers. Local-backup nodes fill their next level from disk.
        /// </summary>
        private void RemoteTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (null != e.Node && !e.Node.FullPath.StartsWith(localBackupCaption))
                RefreshNode(e.Node, false, false);
            else if (null != e.Node && e.Node.FullPath.StartsWith(localBackupCaption))
                PopulateLocalBackupTreeNode(e.Node);
        }

        /// <summary>
        /// Selection shows the node's contents. Server nodes are refreshed and listed; local nodes
        /// are filled from disk (except MAPI ones, already built) and listed.
        /// </summary>
        private void RemoteTree_AfterSelect(object sender, TreeViewEventArgs e)
        {            
            if (null != e.Node && !e.Node.FullPath.StartsWith(localBackupCaption))
            {                
                    RefreshNode(e.Node, false, true);
                    ViewNodeResources(e.Node);                
            }
            else if (null != e.Node && e.Node.FullPath.StartsWith(localBackupCaption))
            {
                if (null != e.Node.Tag && e.Node.Tag.GetType().BaseType != typeof (MAPIBaseNode))
                    PopulateLocalBackupTreeNode(e.Node);
                PopulateLocalBackupListView(e.Node);
            }

            // Multi-selection is off under the root and under computer nodes, so rows there are
            // picked one at a time.
            FilesView.MultiSelect = (null != e.Node && null != e.Node.Tag && !(e.Node.Tag.GetType() == typeof (Computer)));
        }

        private void RemoteTree_Disposed(object sender, EventArgs e)
        {
            treeDisposed = true;
        }

        /// <summary>
        /// Double-click opens the row in the tree. When the Tag is not a Resource, local-backup
        /// rows are matched by the same Tag among the selected node's children, and MAPI rows are
        /// found anywhere below it. Resource rows are searched from the server root, and the found
        /// node's parent is expanded so it is visible before selection.
        /// </summary>
        private void FilesView_DoubleClick(object sender, EventArgs e)
        {
            if (FilesView.SelectedItems.Count == 0)
            {
                return;
            }

            Resource resource = FilesView.SelectedItems[0].Tag as Resource;
            if (resource == null)
            {
                if (RemoteTree.SelectedNode != null && RemoteTree.SelectedNode.FullPath.StartsWith(localBackupCaption))
                {
                    foreach (TreeNode item in RemoteTree.SelectedNode.Nodes)
                    {
                        if (item.Tag == FilesView.SelectedItems[0].Tag)
                        {
                            RemoteTree.SelectedNode = item;
                            break;
                        }
                    }
                }
                else if (FilesView.SelectedItems[0].Tag is MAPIBaseNode)
                {
                    TreeNode node = FindNodeByTag(RemoteTree.SelectedNode.Nodes, FilesView.SelectedItems[0].Tag);
                    if (node != null)
                    {
                        node.Parent.Expand();                        
                        RemoteTree.SelectedNode = node;
                    }
                }

            }
            else
            {
                // A computer's drives come into the tree when its node is expanded.
                RemoteTree.SelectedNode.Expand();
                TreeNode node = FindNodeByTag(GetRootNode().Nodes, resource);
                if (node != null)
                {
                    node.Parent.Expand();                
                    RemoteTree.SelectedNode = node;
                }
            }
        }

        /// <summary>
        /// Builds a ServerFile from a MAPI node, copying each VERSION's dates, size and number into
        /// a FileVersion in the same order, so restore and delete code can handle the MAPI item as
        /// a file.
        /// </summary>
        private ServerFile _MakeDummyServerFileFromMAPINode(MAPIBaseNode mbn)
        {
            ServerFile sf;

            FileVersion[] vers = new FileVersion[mbn.Versions.Count];
            int i = 0;
            foreach (VERSION ver in mbn.Versions)
            {
                vers[i] = new FileVersion();
                vers[i].dateChanged = ver.Modified;
                vers[i].dateCreated = ver.Created;
                vers[i].SizeOnServer = ver.Size;
                vers[i].versionNumber = (int)ver.Number;
                ++i;
            }

            sf = new ServerFile(mbn, vers);
            return sf;
        }

        /// <summary>
        /// Sorts the selected local-backup rows into the task's arrays. File rows (a List of
        /// LocalFileVersion as Tag) add their versions, the selected folder path with a trailing
        /// backslash, and the original path rebuilt from the tree path, so those three arrays stay
        /// aligned by index. MAPI rows become ServerFiles. All other rows are folders, with their
        /// disk path and real name.
        /// </summary>
        private void AddSelectedLocalListItemsToTask(RestoreTask localRestoreTask)
        {
            localRestoreTask.localBackupFileFullName = this.localBackupFullName;

            ArrayList localFilesVersions = new ArrayList();
            ArrayList localFolders = new ArrayList();
            ArrayList localFolderRealNames = new ArrayList();
            ArrayList localFilePaths = new ArrayList();
            ArrayList localFileOriginalPaths = new ArrayList();
            ArrayList localMAPIServerFiles = new ArrayList();

            foreach (ListViewItem item in FilesView.SelectedItems)
            {
                if (item.Tag.GetType() == typeof(List<LocalFileVersion>))
                {
                    // behaviour for files
                    localFilesVersions.Add(new LocalFileVersions((List<LocalFileVersion>)item.Tag));                    
                    localFilePaths.Add(RemoteTree.SelectedNode.Tag + @"\");
                    // The original path drops the first FullPath segment, the local root caption,
                    // and joins the rest with trailing backslashes: 'Root;A;B' gives 'A\B\'. Any
                    // '_Root' or '_root' in the second segment becomes ':'.
                    string[] path = RemoteTree.SelectedNode.FullPath.Split(RemoteTree.PathSeparator[0]);
                    
                    if (path.Length > 1)
                    {
                        path[1] = path[1].Replace("_Root", ":").Replace("_root", ":");
                    }

                    string originalPath = string.Empty;
                    for (int i = 1; i < path.Length; i++ )
                    {
                        originalPath += path[i] + @"\";
                    }
                    localFileOriginalPaths.Add(originalPath);
                }
                else if (item.Tag.GetType().BaseType == typeof(MAPIBaseNode))
                {
                    ServerFile ssff = _MakeDummyServerFileFromMAPINode((MAPIBaseNode) item.Tag);
                    ssff.MAPI.VersionNumber = (uint) ((MAPIBaseNode)item.Tag).Versions.Count;
                    localMAPIServerFiles.Add(ssff);
                }
                else
                {
                    //behaviour for folder
                    localFolders.Add(new DirectoryInfo(item.Tag.ToString()));
                    localFolderRealNames.Add(GetFolderRealName(RemoteTree.SelectedNode) + @"\" + item.Text);
                }
                
            }

            localRestoreTask.localFolders = (DirectoryInfo[])localFolders.ToArray(typeof(DirectoryInfo));            
            localRestoreTask.localFolderRealNames = (string[])localFolderRealNames.ToArray(typeof(string));
            
            // behaviour for files
            localRestoreTask.localFilesVersions = (LocalFileVersions[])localFilesVersions.ToArray(typeof(LocalFileVersions));
            localRestoreTask.localFilePaths = (string[])localFilePaths.ToArray(typeof(string));
            localRestoreTask.localFileOriginalPaths = (string[])localFileOriginalPaths.ToArray(typeof(string));
            localRestoreTask.localMAPIResources = (ServerFile[]) localMAPIServerFiles.ToArray(typeof (ServerFile));
        }

        /// <summary>
        /// Tree-focus local restore restores the whole selected folder; the file arrays are set
        /// empty rather than left null.
        /// </summary>
        private void AddSelectedLocalTreeNodeToTask(RestoreTask localRestoreTask)
        {
            DirectoryInfo folder = new DirectoryInfo(RemoteTree.SelectedNode.Tag.ToString());
            localRestoreTask.localFolders = new DirectoryInfo[] { folder };
            localRestoreTask.localFolderRealNames = new string[] { GetFolderRealName(RemoteTree.SelectedNode) };

            localRestoreTask.localFilesVersions = new LocalFileVersions[] {};
            localRestoreTask.localFilePaths = new string[] {};
            localRestoreTask.localFileOriginalPaths = new string[] { };            
        }

        /// <summary>
        /// Folders kept under '[Truncated]' have a disk path that does not carry their name, so
        /// their real name is the parent's real name plus the node text, found recursively. Other
        /// nodes return their disk path. A parent with Tag 'X\PC1\C_Root\Docs' and a truncated
        /// child shown as 'Long name' give 'X\PC1\C_Root\Docs\Long name'.
        /// </summary>
        private string GetFolderRealName(TreeNode node)
        {
            if (node.Tag.ToString().IndexOf(@"\[Truncated") > -1)
            {
                return GetFolderRealName(node.Parent) + @"\" + node.Text;
            }

            return node.Tag.ToString();
        }

        /// <summary>
        /// Asks for the MAPI restore location and overwrite choice; the caller checks only for
        /// Cancel.
        /// </summary>
        public DialogResult _SetOverwriteOption(MAPIBaseNode mbn, IWin32Window owner)
        {
            RestoreMAPIResourceLocationDlg dlg = new RestoreMAPIResourceLocationDlg(mbn.Text);
            return dlg.ShowDialog(owner);
        }

        /// <summary>
        /// Exchange 2010 check on whichever selection has focus; with list focus at least one row
        /// must be selected.
        /// </summary>
        bool IsExchange2010SelectedToRestore
        {
            get
            {
                object selected = (listHasFocus) ? this.FilesView.SelectedItems[0].Tag : this.RemoteTree.SelectedNode.Tag;
                return RestoreEngine.IsExchange2010(selected as Resource);
            }
        }

        /// <summary>
        /// Restore entry point. Non-MAPI selections pick a RestoreDlg mode from the selected node's
        /// icon and the list selection, pass the versions of a single chosen file, and take the
        /// task from the dialog. MAPI selections use the MAPI dialog mode or the location dialog.
        /// Local-backup data and the selection are then added, and RemoteBackup starts the restore.
        /// </summary>
        private void DownloadButton_Click(object sender, EventArgs e)
        {
            RestoreTask restoreTask = null;

            string selectedPath = RemoteTree.SelectedNode.FullPath;
            if(listHasFocus)
            {
                if (FilesView.SelectedItems.Count == 0)
                {
                    return;                    
                }
            }
            else
            {
                if (null == RemoteTree.SelectedNode) return;
            }

            if (RemoteTree.SelectedNode.Tag == null || !(RemoteTree.SelectedNode.Tag is MAPIBaseNode))
            {
                // Folder mode is the default; a node without a Tag, the server root, keeps it.
                RestoreDlg.RestoreDialogMode restoreDialogMode = RestoreDlg.RestoreDialogMode.rdmFolder;
                if(null != RemoteTree.SelectedNode.Tag)
                {
                    // Mode by tree icon: 5 to 7 give the Exchange mode (the 2010 variant when
                    // RestoreEngine says so), 11 database, and 10 system state. With a computer
                    // selected and exactly one list row, that row's icon picks database, Exchange
                    // or system state.
                    if (RemoteTree.SelectedNode.ImageIndex == RemoteTreeImgIndexes[6] || RemoteTree.SelectedNode.ImageIndex == RemoteTreeImgIndexes[7] || RemoteTree.SelectedNode.ImageIndex == RemoteTreeImgIndexes[5])
                    {
                        restoreDialogMode = IsExchange2010SelectedToRestore ? RestoreDlg.RestoreDialogMode.rdmExchange2010 : RestoreDlg.RestoreDialogMode.rdmExchange;
                    }
                    else if (RemoteTree.SelectedNode.ImageIndex == RemoteTreeImgIndexes[11])
                    {
                        restoreDialogMode = RestoreDlg.RestoreDialogMode.rdmDatabase;
                    }
                    else if (RemoteTree.SelectedNode.ImageIndex == RemoteTreeImgIndexes[10])
                    {
                        restoreDialogMode = RestoreDlg.RestoreDialogMode.rdmSystemState;
                    }
                    else if (RemoteTree.SelectedNode.ImageIndex == RemoteTreeImgIndexes[0])
                    {
                        if (listHasFocus && FilesView.SelectedItems.Count == 1 && FilesView.SelectedItems[0].ImageIndex == RemoteTreeImgIndexes[11])
                        {
                            restoreDialogMode = RestoreDlg.RestoreDialogMode.rdmDatabase;
                        }
                        else if (listHasFocus && FilesView.SelectedItems.Count == 1 && FilesView.SelectedItems[0].ImageIndex == RemoteTreeImgIndexes[5])
                        {
                            restoreDialogMode = RestoreDlg.RestoreDialogMode.rdmExchange;
                        }
                        else if (listHasFocus && FilesView.SelectedItems.Count == 1 && FilesView.SelectedItems[0].ImageIndex == RemoteTreeImgIndexes[10])
                        {
                            restoreDialogMode = RestoreDlg.RestoreDialogMode.rdmSystemState;
                        }
                    }
                    // Still folder mode with list focus: several rows mean file-system items. One
                    // row holding a server file, or a local file's version list under the local
                    // root, means single-file mode.
                    if (restoreDialogMode == RestoreDlg.RestoreDialogMode.rdmFolder && listHasFocus)
                    {
                        if (FilesView.SelectedItems.Count > 1)
                        {
                            restoreDialogMode = RestoreDlg.RestoreDialogMode.rdmFileSystemItems;
                        }
                        else
                        {
                            bool isLocalRestore = RemoteTree.SelectedNode.FullPath.StartsWith(localBackupCaption);
                            if (!isLocalRestore && typeof(ServerFile) == FilesView.SelectedItems[0].Tag.GetType())
                            {
                                restoreDialogMode = RestoreDlg.RestoreDialogMode.rdmSingleFile;
                            }
                            else if (isLocalRestore && typeof(List<LocalFileVersion>) == FilesView.SelectedItems[0].Tag.GetType())
                            {
                                restoreDialogMode = RestoreDlg.RestoreDialogMode.rdmSingleFile;
                            }
                        }
                    }
                }

                List<FileVersion> fileVersions = null;
                switch (restoreDialogMode)
                {
                    case RestoreDlg.RestoreDialogMode.rdmSingleFile:
                    case RestoreDlg.RestoreDialogMode.rdmDatabase:
                    case RestoreDlg.RestoreDialogMode.rdmExchange:
                    case RestoreDlg.RestoreDialogMode.rdmExchange2010:
                    case RestoreDlg.RestoreDialogMode.rdmSystemState:
                        // Version lists are gathered only with list focus; with tree focus
                        // fileVersions stays null. Local rows are copied element by element from
                        // LocalFileVersion into FileVersion, and server rows copy the ServerFile's
                        // Versions.
                        if (listHasFocus)
                        {
                            // focus is on listview
                            if (RemoteTree.SelectedNode.FullPath.StartsWith(localBackupCaption))
                            {
                                //single local version list selected
                                if (typeof(List<FileVersion>) == FilesView.SelectedItems[0].Tag.GetType())
                                {                                    
                                    fileVersions = (List<FileVersion>)FilesView.SelectedItems[0].Tag;
                                }
                                //group of local versions lists selected
                                if (typeof(List<LocalFileVersion>) == this.FilesView.SelectedItems[0].Tag.GetType())
                                {
                                    List<LocalFileVersion> localFileVersions = (List<LocalFileVersion>)FilesView.SelectedItems[0].Tag;
                                    fileVersions = new List<FileVersion>();

                                    foreach (LocalFileVersion lfv in localFileVersions)
                                    {
                                        fileVersions.Add(lfv);
                                    }
                                    
                                }
                            }
                            else
                            {
                                if (typeof(ServerFile) == this.FilesView.SelectedItems[0].Tag.GetType())
                                {
                                    ServerFile sef = (ServerFile)FilesView.SelectedItems[0].Tag;
                                    fileVersions = new List<FileVersion>(sef.Versions);
                                }
                            }
                        }

                        break;
                }

                RestoreDlg dlg = new RestoreDlg(restoreDialogMode, fileVersions, null, selectedPath);                
                dlg.ShowDialog();
                // Repaints the main window once the modal dialog has closed, before the cancel
                // check.
                Controller.MainForm.Refresh();
                if (dlg.IsCancelled) return;
                restoreTask = dlg.GetRestoreTask;
                dlg.Dispose();
            }
            else
            {
                // mapi restore
                if (listHasFocus)
                {
                    // A single mailbox-store row passes its versions to the MAPI dialog; other
                    // MAPI list selections open it without versions.
                    if (FilesView.SelectedItems.Count == 1 && ((MAPIBaseNode) FilesView.SelectedItems[0].Tag).Type == PluginBackupItemType.MAPIMailboxStore)
                    {
                        MAPIBaseNode mbn = (MAPIBaseNode)FilesView.SelectedItems[0].Tag;
                        ServerFile sf = _MakeDummyServerFileFromMAPINode(mbn);
                        
                        RestoreDlg dlg = new RestoreDlg(RestoreDlg.RestoreDialogMode.rdmMapi, null, sf.Versions, selectedPath);
                        if (dlg.ShowDialog() == DialogResult.Cancel) return;
                        restoreTask = dlg.GetRestoreTask;
                    }
                    else
                    {
                        RestoreDlg dlg = new RestoreDlg(RestoreDlg.RestoreDialogMode.rdmMapi, null, null, selectedPath);
                        if (dlg.ShowDialog() == DialogResult.Cancel) return;
                        restoreTask = dlg.GetRestoreTask;
                    }
                }
                else
                {
                    // Tree focus on a MAPI node shows only the location dialog; a new, empty task
                    // is then filled below.
                    if (_SetOverwriteOption((MAPIBaseNode)RemoteTree.SelectedNode.Tag, null) == DialogResult.Cancel)
                        return;
                    restoreTask = new RestoreTask();
                }
            }

            // Local restores carry the zip name, extraction root and import source, together with
            // the isLocalRestore flag.
            if (RemoteTree.SelectedNode != null && RemoteTree.SelectedNode.FullPath.StartsWith(localBackupCaption))
            {
                restoreTask.localBackupFileFullName = localBackupFullName;
                restoreTask.localBackupRootFullName = localBackupRootDestination;
                restoreTask.isLocalRestore = true;                
                restoreTask.localRestoreSource = this.localRestoreSource;
            }

            if (listHasFocus)
            {
                if (restoreTask.isLocalRestore)
                {
                    AddSelectedLocalListItemsToTask(restoreTask);
                }
                else
                {
                    restoreTask.AddResources(GetFileViewSelectedResources());
                }
            }
            else
            {
                if (restoreTask.isLocalRestore)
                {
                    AddSelectedLocalTreeNodeToTask(restoreTask);
                }
                else
                {
                    Resources resources = GetTreeViewSelectedResources();
                    restoreTask.AddResources(resources);
                }
            }

            // For local restores, the root name is the second FullPath segment, the node just
            // below the local root: 'Local (a.zip);PC1;c:\' gives 'PC1'.
            string rootNodeName = string.Empty;
            if (restoreTask.isLocalRestore)
            {
                string[] nodePathParts = RemoteTree.SelectedNode.FullPath.Split(RemoteTree.PathSeparator.ToCharArray()[0]);
                rootNodeName = nodePathParts[1];
            }

            // Disabled at once so a second click cannot start another job before DoIdle
            // re-evaluates the buttons.
            restoreButton.Enabled = btnMoreDeleteItem.Enabled = false;
            RemoteBackup.Instance.StartRestore(restoreTask, rootNodeName);
        }

        /// <summary>
        /// Handles drags from both the list and the tree. The data object is an empty file drop,
        /// used only to learn whether the target accepted a copy. If it did and the user confirms,
        /// the dragged resources are restored into the desktop folder.
        /// </summary>
        private void FilesView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            Resources resources = sender == FilesView ? GetFileViewSelectedResources() : GetRemoteTreeSelectedResources();
            if (((ArrayList)resources).Count == 0)
                return;

            DataObject dataObject = new DataObject(DataFormats.FileDrop, "");
            if (this.DoDragDrop(dataObject, DragDropEffects.Copy) == DragDropEffects.Copy)
            {
                if (MessageDialogs.QueryMessage(MessageFormat.DoFormat(ResourceStrings.GetString("COPY_TO_DESKTOP_QUERY"),
                    ((ArrayList)resources).Count), true))
                    DownloadSelectedResources(Win32.GetDesktop(), resources);
            }
        }

        #endregion tree

        /// <summary>
        /// Deletes the focused selection. MAPI nodes are first turned into server paths, and a MAPI
        /// root limits the dialog to delete-all. A single ServerFile row shows its versions so one
        /// can be chosen; otherwise the dialog only knows the count.
        /// </summary>
        private void btnMoreDeleteItemClick(object sender, EventArgs e)
        {
            Resources resources = GatherResources();
            bool MAPIRoor = false;
            resources = WrapMapiResources(resources, ref MAPIRoor);

            if (((ArrayList)resources).Count > 0)
            {
                RetentionDeleteDlg dlg;


                if (((ArrayList)resources).Count == 1 &&
                     this.FilesView.SelectedItems.Count > 0 &&
                     this.FilesView.SelectedItems[0].Tag.GetType() == typeof(ServerFile))
                {
                    dlg = new RetentionDeleteDlg(
                                                    new List<FileVersion>(((ServerFile) this.FilesView.SelectedItems[0].Tag).Versions)                                                    
                                                 );
                }
                else
                {
                    dlg = new RetentionDeleteDlg(((ArrayList)resources).Count);
                }

                dlg.EnableOnlyDeleteAll(MAPIRoor);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Cached sizes for the selected folder and its parents would be out of date
                    // after the delete, so they are cleared first.
                    ServerFolder developedFolder = RemoteTree.SelectedNode.Tag as ServerFolder;

                    if (null != developedFolder)
                    {
                        ServerFolderSizeCache.Instance.CleanCacheForFolderAndParentFolders(developedFolder.Path);
                    }

                    // A specific version is deleted directly through the web service; other
                    // choices start a delete job with criteria built from the dialog.
                    if (((ArrayList) resources).Count == 1 &&
                        dlg.SelectedOption == RetentionDeleteDlg.DeleteOption.DeleteSpecific)
                    {
                        DeleteSpecificVersion(dlg.SelectedVersion);
                    }
                    else
                    {
                        RemoteBackup.Instance.StartDelete
                            (
                                resources,
                                string.Empty,
                                FormDeleteCritea(dlg));
                    }

                    // With tree focus the selected node may itself be gone, so its parent (or the
                    // top node) is selected, force-refreshed and listed. With list focus, the
                    // current node is refreshed.
                    if (!this.listHasFocus && RemoteTree.SelectedNode != null )
                    {                                            
                        TreeNode node = RemoteTree.SelectedNode.Parent ?? RemoteTree.TopNode;

                        RemoteTree.SelectedNode = node;                        
                        TryRefreshNode(node, true);                        
                        RemoteTree.Focus();
                        ViewNodeResources(RemoteTree.SelectedNode);
                    }
                    else
                    {
                        TryRefreshNode(RemoteTree.SelectedNode, true);
                        RemoteTree.Focus();
                        ViewNodeResources(RemoteTree.SelectedNode);
                    }
                }
            }
        }

        /// <summary>
        /// Only the 'delete all before' option uses the dialog's date. Any other option uses
        /// DateTime.MaxValue as the cutoff, later than any version's date, and KeepLatestVersion is
        /// copied as chosen.
        /// </summary>
        private DeleteCriteria FormDeleteCritea(RetentionDeleteDlg retentionDeleteDlg)
        {
            bool deleteOldVersions = retentionDeleteDlg.SelectedOption == RetentionDeleteDlg.DeleteOption.DeleteAllBefore;            
            return new DeleteCriteria
            {
                DeleteAllBefore = deleteOldVersions ? retentionDeleteDlg.DeleteAllVersionBefore : DateTime.MaxValue,
                KeepLatestVersion = retentionDeleteDlg.KeepLatestVersion
            };
        }

        /// <summary>
        /// Deletes one version, choosing the Exchange store call by path shape. Doubled backslashes
        /// are collapsed first. '\MSExchange\SRV\Store\f' splits into '', 'MSExchange', 'SRV',
        /// 'Store' and 'f', which is five parts with 'MSExchange' second, so it is an Exchange
        /// store version. A message containing the BAWS009004 code shows an information message;
        /// other failures are logged.
        /// </summary>
        private void DeleteSpecificVersion(FileVersion version)
        {
            string[] fullNameSplit = version.fullName.Replace(@"\\",@"\").Split('\\');            
            bool isExchange = fullNameSplit.Length == 5 && fullNameSplit[1] == "MSExchange";

            CommunicationService.Service.Timeout = 64000;
            try
            {
                if (isExchange)
                {
                    CommunicationService.Service.DeleteExchangeStoreVersion(version);
                }
                else
                {
                    CommunicationService.Service.DeleteVersionEx(version, true);
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("BAWS009004") > 0)
                    MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("CANNOT_DELETE_SOURCEFILE"));
                else
                    Logging.Instance.LogError(ResourceStrings.GetString("DELETE_VERSION_FAILED"), ex);
            }

        }

        /// <summary>
        /// Runs before each selection change, including those made by GoToNode, and stores the path
        /// being left for the Back button.
        /// </summary>
        private void RemoteTree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {            
            PreviousFolder = (null != RemoteTree.SelectedNode) ? RemoteTree.SelectedNode.FullPath : null;
        }

        /// <summary>
        /// Sets toolbar image indexes and all run-time captions from resource strings. It also
        /// stores localBackupCaption and the two folder-size captions used in comparisons
        /// elsewhere, so it must run before any local-backup path test.
        /// </summary>
        protected void Localize()
        {            
           sbBackButton.ImageIndex = 0;
           sbForwardButton.ImageIndex = 1;
           sbUpButton.ImageIndex = 2;
           sbCmdRefresh.ImageIndex = 3;
           sbBackButton.ToolTipText = ResourceStrings.GetString("BACKBUTTON_TT");
           sbForwardButton.ToolTipText = ResourceStrings.GetString("FORWARDBUTTON_TT");           
           sbUpButton.ToolTipText = ResourceStrings.GetString("UPBUTTON_TT");
           sbCmdRefresh.ToolTipText = ResourceStrings.GetString("REFRESHBUTTON_TT");
           btnMoreAlterRetentionItem.ToolTipText = ResourceStrings.GetString("ALTERRETENTION_TT");
           btnMoreAlterRetentionItem.Text = ResourceStrings.GetString("ALTERRETENTIONBUTTON");
           //Local Import
           stripBtnImportLocalBackup.ImageIndex = 4;
           stripBtnImportLocalBackup.Text = ResourceStrings.GetString("IMPORTLOCALBACKUPBUTTON");
           btnImportFromFile.Text = ResourceStrings.GetString("IMPORTFROMFILE");
           btnImportFromFolder.Text = ResourceStrings.GetString("IMPORTFROMFOLDER");
           //text strings            
           restoreButton.Text = ResourceStrings.GetString("DOWNLOADBUTTON");
           btnMore.Text = ResourceStrings.GetString("MOREBUTTON");
           btnMoreDeleteItem.Text = ResourceStrings.GetString("DELETEBUTTON");
           btnMoreAlterRetentionItem.Text = ResourceStrings.GetString("ALTERRETENTIONBUTTON");
           this.btnMoreDeleteItem.Text = ResourceStrings.GetString("DELETEBUTTON");
           calculateFolderSizeCaption = ResourceStrings.GetString("CALCULATE_FOLDERSIZE");
           cancelCalculationCaption = ResourceStrings.GetString("CANCEL_CALCULATION");
           this.btnMoreCalcualteFolderSizeItem.Text = calculateFolderSizeCaption;

           lblFolders.Text = ResourceStrings.GetString("LBLFOLDERS");
           localBackupCaption = ResourceStrings.GetString("ROOT_LOCALBACKUP_NODE");

        }

        /// <summary>
        /// Matches the folders label's height to the list header by reading the top of the first
        /// row's bounds. When the list is empty, a blank row is added for the measurement and
        /// removed again.
        /// </summary>
        public void AdjustLabelFolders()
        {
            if (FilesView.Items.Count == 0)
            {
                FilesView.Items.Add(new ListViewItem(string.Empty));
                lblFolders.Height = FilesView.Items[0].Bounds.Top;
                FilesView.Items.Clear();
            }
            else
            {
                lblFolders.Height = FilesView.Items[0].Bounds.Top;
            }
            
        }

        /// <summary>
        /// Orders list rows. Folder-like rows (one sub-item) come before rows with more sub-items,
        /// and rows of the same kind compare by the chosen column. The direction applies only
        /// within a kind, so folders stay above files both ways.
        /// </summary>
        private class FilesComparer : IComparer
        {
            private enum CompareType
            {
                DirToDir = 221, 
                DirToFile = 223,
                FileToDir = 253,
                FileToFile = 255
            }

            private int columnToCompare = 0;

            public SortOrder Order
            {
                get
                {
                    return order;
                }
                set
                {
                    order = value;
                }
            }

            public int SortColumn
            {
                get { return columnToCompare; }
                set { columnToCompare = value; }
            }

            CompareType GetCompareType(ListViewItem itemX, ListViewItem itemY)
            {
                // high nibble describes the first item, low nibble the second one
                int result = (itemX.SubItems.Count == 1 ? 208 : 240);
                if (itemY.SubItems.Count == 1)
                {
                    result |= 13;
                }
                else
                {
                    result |= 15;
                }
                // Traced: a folder row against a file row gives 208 | 15 = 223, DirToFile, and a
                // file row against a folder row gives 240 | 13 = 253, FileToDir. Two one-sub-item
                // rows give 208 | 13 = 221, DirToDir.
                return (CompareType)result;
            }

            public int Compare(object x, object y)
            {
                int returnVal = 0;
                ListViewItem itemX = (ListViewItem)x;
                ListViewItem itemY = (ListViewItem)y;

                CompareType type = GetCompareType(itemX, itemY);

                // Folders compare by their first sub-item, the name, whatever column is chosen.
                switch(type)
                {
                    case CompareType.DirToDir:                        
                        returnVal = string.Compare(itemX.SubItems[0].Text, itemY.SubItems[0].Text);
                        break;
                    case CompareType.DirToFile:
                        returnVal = -1;
                        break;
                    case CompareType.FileToDir:
                        returnVal = 1;
                        break;
                    case CompareType.FileToFile:
                        // MAPI rows: when the first item is a MAPIFolderNode, columns 0, 1 and 2
                        // compare name, size and version count, casting the second item too. Other
                        // MAPI items compare by text.
                        if (itemX.Tag is MAPIBaseNode)
                        {
                            if(itemX.Tag is MAPIFolderNode)
                            {
                                switch (columnToCompare)
                                {
                                    case 0: // name
                                        returnVal = string.Compare(itemX.Text, itemY.Text);
                                        break;
                                    case 1: // size
                                        long cv = ((MAPIFolderNode)itemX.Tag).SizeBytes;
                                        returnVal = cv.CompareTo(((MAPIFolderNode)itemY.Tag).SizeBytes);
                                        break;
                                    case 2: // version count
                                        int co = ((MAPIFolderNode)itemX.Tag).Versions.Count;
                                        returnVal = co.CompareTo(((MAPIFolderNode)itemY.Tag).Versions.Count);
                                        break;
                                }
                            }
                            else
                            {
                                returnVal = string.Compare(itemX.Text, itemY.Text);
                            }
                        }
                        else
                        {                                
                            // Two ServerFile rows compare by file name, size or number of versions
                            // for columns 0, 1 and 2, and other columns leave the result 0. Mixed
                            // rows fall back to text.
                            if (itemX.Tag is ServerFile && itemY.Tag is ServerFile)
                            {
                                ServerFile fileX = (ServerFile)itemX.Tag;
                                ServerFile fileY = (ServerFile)itemY.Tag;

                                switch (columnToCompare)
                                {
                                    case 0: // name
                                        returnVal = string.Compare(fileX.FileName, fileY.FileName);
                                        break;
                                    case 1: // size                                        
                                        long co = fileX.Size;
                                        returnVal = co.CompareTo(fileY.Size);
                                        break;
                                    case 2: // version count
                                        returnVal = fileX.NumberOfVersions.CompareTo(fileY.NumberOfVersions);
                                        break;
                                }
                            }
                            else
                            {
                                returnVal = string.Compare(itemX.Text, itemY.Text);
                            }
                        }

                        break;
                }

                //change sort direction according to SortReverseDirection flag
                if (type == CompareType.DirToDir || type == CompareType.FileToFile)
                {
                    if (order == SortOrder.Descending)
                    {
                        returnVal *= -1;
                    }
                }

                return returnVal;
            }

            private SortOrder order = SortOrder.Ascending;
        }            

        /// <summary>
        /// Clicking the sorted column flips the direction, and a new column sorts ascending.
        /// FilesView.Sort then reapplies the comparer.
        /// </summary>
        private void FilesView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            FilesComparer fc = (FilesComparer) FilesView.ListViewItemSorter;

            if (e.Column == fc.SortColumn)
            {
                if (fc.Order == SortOrder.Ascending)
                {
                    fc.Order = SortOrder.Descending;
                }
                else
                {
                    fc.Order = SortOrder.Ascending;
                }
            }
            else
            {
                fc.SortColumn = e.Column;
                fc.Order = SortOrder.Ascending;
            }


            fc.SortColumn = e.Column;
            FilesView.Sort();
        }

        /// <summary>
        /// GoToNode fires BeforeSelect, which stores the current path in PreviousFolder. Clearing
        /// it afterwards makes Back a single step, and the page left becomes the Forward target.
        /// </summary>
        private void sbBackButton_Click(object sender, EventArgs e)
        {
            String current = this.RemoteTree.SelectedNode.FullPath;
            this.GoToNode(this.PreviousFolder);
            this.PreviousFolder = null;
            this.NextFolder = current;
        }

        /// <summary>
        /// Mirror of Back: the page left becomes PreviousFolder (also written by BeforeSelect), and
        /// NextFolder is cleared.
        /// </summary>
        private void sbForwardButton_Click(object sender, EventArgs e)
        {
            String current = this.RemoteTree.SelectedNode.FullPath;
            this.GoToNode(this.NextFolder);
            this.NextFolder = null;
            this.PreviousFolder = current;
        }

        /// <summary>
        /// DoIdle enables Up only while the selected node has a parent.
        /// </summary>
        private void sbUpButton_Click(object sender, EventArgs e)
        {
            RemoteTree.SelectedNode = RemoteTree.SelectedNode.Parent;
        }

        /// <summary>
        /// Forced refresh of the selected node, with a wait cursor on the main window during the
        /// reload.
        /// </summary>
        private void sbCmdRefresh_Click(object sender, EventArgs e)
        {
            Controller.MainForm.Cursor = Cursors.WaitCursor;
            TryRefreshNode(RemoteTree.SelectedNode, true);
            ViewNodeResources(RemoteTree.SelectedNode);
            Controller.MainForm.Cursor = Cursors.Default;
        }

        //Local Import
        string RenderLocalRestoreName(string name)
        {
            // Local root caption followed by the imported name in parentheses, such as the caption
            // plus ' (backup.zip)'.
            return string.Format("{0} ({1})", localBackupCaption, name);
        }

        /// <summary>
        /// After a warning and a folder choice, the current local root is removed and a previous
        /// zip extraction deleted before the source switches to ImportFolder. The chosen folder is
        /// then read in place and never removed by later cleanup.
        /// </summary>
        private void ImportLocalBackupFromFolder()
        {
            if (MessageBox.Show(ResourceStrings.GetString("IMPORTLOCALBACKUPWARNING"), BAResources.Instance.Title, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                return; 

            string rootBackupFolder = Win32.BrowseForFolder("");

            if (!string.IsNullOrEmpty(rootBackupFolder))
            {                
                this.ClearRemoteTree();
                DeleteLocalRestoreTempFolder();
                localRestoreSource = LocalRestoreSource.ImportFolder;                
                this.localBackupRootDestination = rootBackupFolder;
                
                PopulateLocalRestoreRoot(RenderLocalRestoreName(Path.GetFileName(rootBackupFolder)));
            }
        }

        /// <summary>
        /// Extracts a chosen zip into a new folder and shows its contents as a local root.
        /// </summary>
        private void ImportLocalBackupFromFile()
        {
            if (MessageBox.Show(ResourceStrings.GetString("IMPORTLOCALBACKUPWARNING"), BAResources.Instance.Title, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                return; 

            string localZipFileName = Win32.BrowseForFile("", "local backup files (*.zip)|*.zip", "");

            if (!string.IsNullOrEmpty(localZipFileName))
            {
                ClearRemoteTree();
                // The old temp folder is removed while the source still names the previous
                // import, so only an extracted copy is deleted, never a user-chosen folder.
                DeleteLocalRestoreTempFolder();                
                localRestoreSource = LocalRestoreSource.FileImport;
                // Extraction goes to a folder named by the first 8 characters of a new GUID, at
                // the root of the drive holding the temp path. A temp path on D: gives 'D:\' plus
                // eight characters plus '\'.
                string tempDrive = Directory.GetDirectoryRoot(RemoteServiceSettings.Settings.TempDirectoryPath);
                string guid = Guid.NewGuid().ToString().Substring(0, 8);
                localBackupRootDestination = tempDrive + guid + @"\";
                localBackupFullName = localZipFileName;

                if (!Directory.Exists(localBackupRootDestination))
                    Directory.CreateDirectory(localBackupRootDestination);                

                Controller.MainForm.Cursor = Cursors.WaitCursor;
                DalnoVan.ZipLib.Common.ZipHelper.UnzipLocalBakupStructure(this.localBackupFullName, this.localBackupRootDestination, RemoteServiceSettings.Settings.TempDirectoryPath);
                Controller.MainForm.Cursor = Cursors.Default;

                PopulateLocalRestoreRoot(RenderLocalRestoreName(Path.GetFileName(localBackupFullName)));                
            }
        }

        /// <summary>
        /// Adds the local root as a new top-level node and fills its first level. On failure the
        /// node is removed, and EndUpdate balances the BeginUpdate that PopulateLocalBackupTreeNode
        /// left open on its error path.
        /// </summary>
        private void PopulateLocalRestoreRoot(String rootNodeName)
        {
            TreeNode rootLocalBackupNode = new TreeNode(rootNodeName, RemoteTreeImgIndexes[4], RemoteTreeImgIndexes[4]);
            this.RemoteTree.Nodes.Add(rootLocalBackupNode);

            if (!PopulateLocalBackupTreeNode(rootLocalBackupNode))
            {
                RemoteTree.Nodes.Remove(rootLocalBackupNode);
                RemoteTree.EndUpdate();
            }
        }

        private void btnImportFromFile_Click(object sender, EventArgs e)
        {
            ImportLocalBackupFromFile();
        }

        private void btnImportFromFolder_Click(object sender, EventArgs e)
        {
            ImportLocalBackupFromFolder();
        }

        /// <summary>
        /// Asks for a new retention value, prefilled from the settings, and a confirmation, then
        /// changes retention for the focused selection. Database files get their serialized
        /// companions added, and MAPI items become server paths before the job starts.
        /// </summary>
        private void btnMoreAlterRetentionItemClick(object sender, EventArgs e)
        {            
            RetentionAlterDlg dlg = new RetentionAlterDlg();
            dlg.RetentionValue = RemoteServiceSettings.Settings.RetentionValue;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                DialogResult sureDialogResult = MessageBox.Show(this,
                        string.Format(ResourceStrings.GetString("RETENTIONALTER_QUESTION"), dlg.RetentionValue),
                        ResourceStrings.GetString("RETENTIONALTERDLG_TITLE"),
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);

                if (sureDialogResult == DialogResult.Yes)
                {
                    Resources resources = GatherResources();
                    
                    if (((ArrayList) resources).Count > 0)
                    {
                        AddSqlSerializedFiles(resources);
                        bool MAPIRoot = false;
                        Resources newresources = WrapMapiResources(resources, ref MAPIRoot);
                        RemoteBackup.Instance.StartAlterRetention(newresources, string.Empty, dlg.RetentionValue);
                    }
                }
            }
        }

        /// <summary>
        /// For each selected server file whose directory starts with '\MS SQL Server\', adds a
        /// ServerFile for its serialized companion, named by SQLServerDatabase, with size 0 and no
        /// versions. Matches are collected first, because adding to the list while enumerating it
        /// would end the loop with an exception.
        /// </summary>
        private void AddSqlSerializedFiles(Resources resources)
        {
            List<ServerFile> serializedDBs = new List<ServerFile>();
            foreach (object resource in ((ArrayList) resources))
            {
                ServerFile file = resource as ServerFile;
                if (null != file && file.Directory.StartsWith(@"\MS SQL Server\"))
                {
                    serializedDBs.Add(file);
                }
            }

            foreach (ServerFile origDB in serializedDBs)
            {
                string serializedFileName = SQLServerDatabase.GetDatabaseSerializedFileName(origDB.FileName);
                string serializedFilePath = string.Format(@"{0}\{1}\{2}", origDB.Computer, origDB.Directory, serializedFileName);
                resources.Add(new ServerFile(serializedFilePath, 0, null));
            }
        }

        /// <summary>
        /// Replaces MAPI tree nodes with the server paths that store them and leaves other
        /// resources unchanged. A MAPI root becomes the server's MAPI folder and sets the flag;
        /// mailbox stores and mailboxes become server folders looked up by ID; a MAPI folder
        /// becomes two ServerFiles. Any failure is logged, and the items converted so far are
        /// returned.
        /// </summary>
        private Resources WrapMapiResources(Resources resources, ref bool mapiRootMapInResources)
        {
            Resources newRes = new Resources();
            mapiRootMapInResources = false;

            try
            {
                for (int i = 0; i < ((ArrayList) resources).Count; i++)
                {
                    object baseObject = resources.GetResourceAsObject(i);
                    object newResource = baseObject;
                    if (baseObject is MAPIRootNode)
                    {
                        MAPIRootNode root = (MAPIRootNode) baseObject;
                        newResource = new ServerFolder(root.ServerName + @"\MAPI\");
                        mapiRootMapInResources = true;
                    }
                    else if (baseObject is MAPIMailboxStoreNode)
                    {
                        MAPIMailboxStoreNode store = (MAPIMailboxStoreNode) baseObject;
                        ServerMAPIResources.ServerItemFolderDescription folder =
                            ServerMAPIResources.MapiObjectsDescription[store.ID];

                        newResource = new ServerFolder(folder.Computer + @"\" + folder.ServerFolder);
                    }
                    else if (baseObject is MAPIMailboxNode)
                    {
                        MAPIMailboxNode mbx = (MAPIMailboxNode) baseObject;
                        ServerMAPIResources.ServerItemFolderDescription folder =
                            ServerMAPIResources.MapiObjectsDescription[mbx.ID];

                        newResource = new ServerFolder(folder.Computer + @"\" + folder.ServerFolder);
                    }
                    else if (baseObject is MAPIFolderNode)
                    {
                        MAPIFolderNode fld = (MAPIFolderNode) baseObject;

                        ServerMAPIResources.ServerItemFolderDescription folder =
                            ServerMAPIResources.MapiObjectsDescription[fld.ID];

                        // folder metadata should be inside folder
                        newResource = new ServerFile(folder.Computer + @"\" + folder.ServerFolder + @"\Templates\" + folder.FileName,
                            0,
                            new FileVersion[]
                                {
                                });

                        // The template file is added here and the versions file by the shared Add
                        // below, so each MAPI folder contributes two entries.
                        newRes.Add(newResource);

                        // folder version metadata should be inside versions subfolder
                        newResource = new ServerFile(folder.Computer + @"\" + folder.ServerFolder + @"\Folders\" + folder.FileName,
                            0,
                            new FileVersion[]
                                {
                                });
                    }

                    newRes.Add(newResource);
                }
            }
            catch (Exception e)
            {
                Logging.Instance.LogError(e);
            }

            return newRes;
        }

        /// <summary>
        /// Raw Tags of the focused selection. Unlike the other selection helpers, it keeps MAPI
        /// nodes and local-backup entries as they are.
        /// </summary>
        Resources GatherResources()
        {
            Resources resources = new Resources();
            if (listHasFocus)
            {
                if (this.FilesView.SelectedItems.Count > 0)
                {
                    foreach (ListViewItem item in this.FilesView.SelectedItems)
                    {
                        resources.Add(item.Tag);
                    }
                }
            }
            else
            {
                if (this.RemoteTree.SelectedNode != null)
                {
                    resources.Add(this.RemoteTree.SelectedNode.Tag);
                }
            }

            return resources;
        }

        /// <summary>
        /// The entry's caption decides the action. With the cancel caption, the running calculation
        /// for the folder's computer is stopped; with the calculate caption, one is started and the
        /// caption switches to cancel. An analytics event is sent on every click.
        /// </summary>
        private void btnMoreCalcualteFolderSizeItemClick(object sender, EventArgs e)
        {
            SendDataToDeskmetrics();
            ServerFolder selectedFolder = RemoteTree.SelectedNode.Tag as ServerFolder;
            if (null != selectedFolder)
            {
                try
                {
                    if (btnMoreCalcualteFolderSizeItem.Text == cancelCalculationCaption)
                    {
                        ServerFolderSizeCache.Instance.StopFolderSizeCalculation(selectedFolder.computerName);
                    }
                    else if (btnMoreCalcualteFolderSizeItem.Text == calculateFolderSizeCaption)
                    {
                        ServerFolderSizeCache.Instance.CalculateFolderSize(selectedFolder.Path, selectedFolder.computerName);
                        btnMoreCalcualteFolderSizeItem.Text = cancelCalculationCaption;
                    }
                }
                catch(SoapException ex)   //WS version problem >>> we need display symbol instead of folder size...
                {
                    // A SOAP fault resets the caption so the user can start again.
                    Logging.Instance.LogWarning("Folder size calculation failed, probably this feature has not been implemented on the server side so far", ex);
                    btnMoreCalcualteFolderSizeItem.Text = calculateFolderSizeCaption;
                }
            }
        }

        /// <summary>
        /// When a calculation finishes, the caption is reset and the list redrawn so the cached
        /// sizes appear.
        /// </summary>
        private void FolderSizeCalculationFinished(object sender, EventArgs e)
        {
            btnMoreCalcualteFolderSizeItem.Text = calculateFolderSizeCaption;
            OnServerFolderSizeCacheResetted(sender, e);
        }

        /// <summary>
        /// Any cache reset relists the selected node, so folder sizes in the list match the cache.
        /// </summary>
        private void OnServerFolderSizeCacheResetted(object sender, EventArgs e)
        {
            ViewNodeResources(RemoteTree.SelectedNode);
        }

        /// <summary>
        /// Records one data-usage event and sends it asynchronously through the analytics logger.
        /// </summary>
        private void SendDataToDeskmetrics()
        {
            AnalyticsLogger dataSender = new AnalyticsLogger();
            
            dataSender.Start();
            dataSender.TrackEvent(AnalyticsLogger.AnalyticsEvents.DataUsageLoad, "Loading data usage on server");
            
            dataSender.SendDataAsync();
        }


        /// <summary>
        /// One remembered GetResources result, keyed by node path and the mapiOnly flag and valid
        /// for ten seconds. A new snapshot replaces the old one.
        /// </summary>
        private class ResourceHash
        {

            string nodePath;
            ServerFiles files;
            ServerFolders folders;
            ServerFolders drives;
            Computers computers;
            ServerMAPIResources mapiResources;
            bool mapiOnly;

            DateTime snapshotTime;
            bool snapshotTaken;
            
            /// <summary>
            /// Ten-second lifetime: a snapshot taken at time t is reused at t plus 9 s but not at t
            /// plus 10 s.
            /// </summary>
            TimeSpan expire = new TimeSpan(0, 0, 0, 10, 0);

            public void TakeSnapshot(string nodePath, ServerFiles files, ServerFolders folders,
                        ServerFolders drives, Computers computers, ServerMAPIResources mapiResources,
                        bool mapiOnly)
            {
                this.nodePath = nodePath;
                this.files = files;
                this.folders = folders;
                this.drives = drives;
                this.computers = computers;
                this.mapiResources = mapiResources;
                this.mapiOnly = mapiOnly;

                this.snapshotTime = DateTime.Now;
                this.snapshotTaken = true;
            }

            /// <summary>
            /// The age must be strictly below the lifetime, so a snapshot exactly ten seconds old
            /// is fetched again.
            /// </summary>
            public bool CanUseSnapshot(string nodePath, bool mapiOnly)
            {
                bool canUse = (snapshotTaken
                    && this.nodePath == nodePath
                    && this.mapiOnly == mapiOnly
                    && DateTime.Now.Subtract(snapshotTime) < expire);

                return canUse;
            }

            /// <summary>
            /// Copies all five remembered collections, nulls included, back into the caller's
            /// variables.
            /// </summary>
            public void RestoreSnapshot(ref ServerFiles files, ref ServerFolders folders, 
                        ref ServerFolders drives, ref Computers computers, 
                        ref ServerMAPIResources mapiResources)
            {
                files = this.files;
                folders = this.folders;
                drives = this.drives;
                computers = this.computers;
                mapiResources = this.mapiResources;
            }

        }
    }
}
