namespace DalnoVan
{
    partial class AboutForm 
    {
        private System.Windows.Forms.Panel MainPanel;
        private System.Windows.Forms.Label lblCopyright;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.Label lblVersion;
        public System.Windows.Forms.Label lblEdition;
        private System.Windows.Forms.Label lblVersionHeading;
        private System.Windows.Forms.Label lblAutomaticBackupHeading;
        private System.Windows.Forms.Label lblAutomaticBackup;
        private Common.Controls.BAPanel panel1;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblValueStatus;
        private System.Windows.Forms.LinkLabel lblLinkValueStatus;
        private bool m_acceptLinkclick;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

                DalnoVan.Known.Objects.Framework.Singleton<UpdateManager>.Instance.Detach(this);
                Facade.BAApplication.Subject.Detach(this);

                DalnoVan.Known.Objects.Framework.Singleton<Remoting.Client.Factory.FactoryManager>.Instance.RemoteObjectsFactory.AccountInfoManager.AccountChanged -= new DalnoVan.Remoting.Client.Interfaces.AccountChangedHandler(Instance_AccountChanged);
                DalnoVan.Known.Objects.Framework.Singleton<Remoting.Client.Factory.FactoryManager>.Instance.RemoteObjectsFactory.TasksManager.TasksLoaded -= new DalnoVan.Known.Objects.Framework.Action(TasksManager_TasksLoaded);
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.MainPanel = new System.Windows.Forms.Panel();
            this.panel1 = new DalnoVan.Common.Controls.BAPanel();
            this.lblLinkValueStatus = new System.Windows.Forms.LinkLabel();
            this.lblValueStatus = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblAutomaticBackup = new System.Windows.Forms.Label();
            this.lblAutomaticBackupHeading = new System.Windows.Forms.Label();
            this.lblVersionHeading = new System.Windows.Forms.Label();
            this.lblEdition = new System.Windows.Forms.Label();
            this.lblWarning = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.MainPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(211)))), ((int)(((byte)(233)))));
            this.MainPanel.Controls.Add(this.panel1);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(623, 519);
            this.MainPanel.TabIndex = 0;
            this.MainPanel.SizeChanged += new System.EventHandler(this.MainPanel_SizeChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.lblLinkValueStatus);
            this.panel1.Controls.Add(this.lblValueStatus);
            this.panel1.Controls.Add(this.lblStatus);
            this.panel1.Controls.Add(this.lblAutomaticBackup);
            this.panel1.Controls.Add(this.lblAutomaticBackupHeading);
            this.panel1.Controls.Add(this.lblVersionHeading);
            this.panel1.Controls.Add(this.lblEdition);
            this.panel1.Controls.Add(this.lblWarning);
            this.panel1.Controls.Add(this.lblCopyright);
            this.panel1.Controls.Add(this.lblVersion);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(623, 519);
            this.panel1.TabIndex = 21;
            // 
            // lblLinkValueStatus
            // 
            this.lblLinkValueStatus.Location = new System.Drawing.Point(143, 105);
            this.lblLinkValueStatus.Name = "lblLinkValueStatus";
            this.lblLinkValueStatus.Size = new System.Drawing.Size(328, 16);
            this.lblLinkValueStatus.TabIndex = 23;
            this.lblLinkValueStatus.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLinkValueStatus_LinkClicked);
            this.lblLinkValueStatus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblLinkValueStatus_MouseDown);
            // 
            // lblValueStatus
            // 
            this.lblValueStatus.Location = new System.Drawing.Point(143, 105);
            this.lblValueStatus.Name = "lblValueStatus";
            this.lblValueStatus.Size = new System.Drawing.Size(328, 16);
            this.lblValueStatus.TabIndex = 22;
            this.lblValueStatus.Text = "on";
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(8, 105);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(134, 16);
            this.lblStatus.TabIndex = 21;
            this.lblStatus.Text = "automatic backup";
            // 
            // lblAutomaticBackup
            // 
            this.lblAutomaticBackup.Location = new System.Drawing.Point(143, 78);
            this.lblAutomaticBackup.Name = "lblAutomaticBackup";
            this.lblAutomaticBackup.Size = new System.Drawing.Size(328, 16);
            this.lblAutomaticBackup.TabIndex = 20;
            this.lblAutomaticBackup.Text = "on";
            // 
            // lblAutomaticBackupHeading
            // 
            this.lblAutomaticBackupHeading.Location = new System.Drawing.Point(8, 78);
            this.lblAutomaticBackupHeading.Name = "lblAutomaticBackupHeading";
            this.lblAutomaticBackupHeading.Size = new System.Drawing.Size(134, 16);
            this.lblAutomaticBackupHeading.TabIndex = 19;
            this.lblAutomaticBackupHeading.Text = "automatic backup";
            // 
            // lblVersionHeading
            // 
            this.lblVersionHeading.Location = new System.Drawing.Point(8, 16);
            this.lblVersionHeading.Name = "lblVersionHeading";
            this.lblVersionHeading.Size = new System.Drawing.Size(134, 16);
            this.lblVersionHeading.TabIndex = 18;
            this.lblVersionHeading.Text = "version";
            // 
            // lblEdition
            // 
            this.lblEdition.AutoSize = true;
            this.lblEdition.Location = new System.Drawing.Point(143, 32);
            this.lblEdition.Name = "lblEdition";
            this.lblEdition.Size = new System.Drawing.Size(39, 13);
            this.lblEdition.TabIndex = 16;
            this.lblEdition.Text = "edition";
            // 
            // lblWarning
            // 
            this.lblWarning.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblWarning.Location = new System.Drawing.Point(8, 154);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(456, 92);
            this.lblWarning.TabIndex = 15;
            this.lblWarning.Text = resources.GetString("lblWarning.Text");
            // 
            // lblCopyright
            // 
            this.lblCopyright.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblCopyright.Location = new System.Drawing.Point(8, 264);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(456, 40);
            this.lblCopyright.TabIndex = 14;
            this.lblCopyright.Text = "© 2003-2005 DalnoVan BV, Netherlands. All rights reserved.";
            // 
            // lblVersion
            //
            this.lblVersion.AutoSize = true;
            this.lblVersion.ForeColor = System.Drawing.Color.Black;
            this.lblVersion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblVersion.Location = new System.Drawing.Point(143, 16);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(46, 13);
            this.lblVersion.TabIndex = 13;
            this.lblVersion.Text = "version:";
            // 
            // AboutForm
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(211)))), ((int)(((byte)(233)))));
            this.ClientSize = new System.Drawing.Size(623, 519);
            this.Controls.Add(this.MainPanel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.Name = "AboutForm";
            this.Text = "About DalnoVan";
            this.MainPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
