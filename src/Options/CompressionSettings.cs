/*
 * A Windows Forms dialog for editing the compression settings held in
 * RemoteServiceSettings.Settings: an enabled flag, an extension list, and a minimum and maximum
 * file size. On load it makes sure a settings object exists, then copies its values into the
 * controls through BindSettings. Ok runs IsValid on the two size boxes, builds a new object from
 * the controls with BackBindSettings, stores it, calls RemoteServiceSettings.Update and closes.
 * Invalid input shows a localized warning instead. Defaults refills the controls from a freshly
 * constructed settings object without storing anything.
 */
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Resources;
using DalnoVan.Utils.System;

namespace DalnoVan.Options
{
    /// <summary>
    /// Summary description for CompressionSettings.
    /// </summary>
    public class CompressionSettings : Form
    {
        private CheckBox chkEnableCompression;
        private Label lblExtension;
        private TextBox txtExtensions;
        private TextBox txtMinSize;
        private TextBox txtMaxSize;
        private Label lblMinimumSize;
        private Label lblMaximumSize;
        private Button btnDefaults;
        private Button btnSave;
        private Button btnCancel;
        private ToolTip toolTip1;
        private System.ComponentModel.IContainer components;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public CompressionSettings()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Localize must follow InitializeComponent because it overwrites the designer's
            // English texts with resource strings.
            Icon = BAResources.Instance.GetTrayIcon("App.ico");
            Localize();
            SetToolTips();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is created only inside InitializeComponent, so the null check covers
            // disposal before that ran.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Initialize

        /// <summary>
        /// Required method for Designer support -
        /// do not modify the contents of this method with the code editor
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chkEnableCompression = new System.Windows.Forms.CheckBox();
            this.lblExtension = new System.Windows.Forms.Label();
            this.txtExtensions = new System.Windows.Forms.TextBox();
            this.txtMinSize = new System.Windows.Forms.TextBox();
            this.txtMaxSize = new System.Windows.Forms.TextBox();
            this.lblMinimumSize = new System.Windows.Forms.Label();
            this.lblMaximumSize = new System.Windows.Forms.Label();
            this.btnDefaults = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // chkEnableCompression
            // 
            chkEnableCompression.Checked = true;
            chkEnableCompression.CheckState = System.Windows.Forms.CheckState.Checked;
            chkEnableCompression.Location = new System.Drawing.Point(16, 184);
            chkEnableCompression.Name = "chkEnableCompression";
            chkEnableCompression.Size = new System.Drawing.Size(352, 24);
            chkEnableCompression.TabIndex = 3;
            chkEnableCompression.Text = "Enable compression";
            chkEnableCompression.CheckedChanged += new System.EventHandler(this.chkEnableCompression_CheckedChanged);
            // 
            // lblExtension
            // 
            lblExtension.Location = new System.Drawing.Point(16, 16);
            lblExtension.Name = "lblExtension";
            lblExtension.Size = new System.Drawing.Size(424, 23);
            lblExtension.TabIndex = 1;
            lblExtension.Text = "Extensions of files that should never be compressed:";
            // 
            // txtExtensions
            // 
            txtExtensions.Location = new System.Drawing.Point(16, 40);
            txtExtensions.Name = "txtExtensions";
            txtExtensions.Size = new System.Drawing.Size(424, 20);
            txtExtensions.TabIndex = 0;
            txtExtensions.Text = "";
            // 
            // txtMinSize
            // 
            txtMinSize.Location = new System.Drawing.Point(16, 96);
            txtMinSize.Name = "txtMinSize";
            txtMinSize.Size = new System.Drawing.Size(192, 20);
            txtMinSize.TabIndex = 1;
            txtMinSize.Text = "";
            // 
            // txtMaxSize
            // 
            txtMaxSize.Location = new System.Drawing.Point(16, 152);
            txtMaxSize.Name = "txtMaxSize";
            txtMaxSize.Size = new System.Drawing.Size(192, 20);
            txtMaxSize.TabIndex = 2;
            txtMaxSize.Text = "";
            // 
            // lblMinimumSize
            // 
            lblMinimumSize.Location = new System.Drawing.Point(16, 72);
            lblMinimumSize.Name = "lblMinimumSize";
            lblMinimumSize.Size = new System.Drawing.Size(352, 23);
            lblMinimumSize.TabIndex = 5;
            lblMinimumSize.Text = "Minimum file size:";
            // 
            // lblMaximumSize
            // 
            lblMaximumSize.Location = new System.Drawing.Point(16, 128);
            lblMaximumSize.Name = "lblMaximumSize";
            lblMaximumSize.Size = new System.Drawing.Size(352, 23);
            lblMaximumSize.TabIndex = 6;
            lblMaximumSize.Text = "Maximum file size:";
            // 
            // btnDefaults
            // 
            btnDefaults.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btnDefaults.Location = new System.Drawing.Point(16, 224);
            btnDefaults.Name = "btnDefaults";
            btnDefaults.Size = new System.Drawing.Size(144, 23);
            btnDefaults.TabIndex = 6;
            btnDefaults.Text = "Defaults";
            btnDefaults.Click += new System.EventHandler(this.btnDefaults_Click);
            // 
            // btnSave
            // 
            btnSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btnSave.Location = new System.Drawing.Point(280, 224);
            btnSave.Name = "btnSave";
            btnSave.TabIndex = 4;
            btnSave.Text = "Ok";
            btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btnCancel.Location = new System.Drawing.Point(368, 224);
            btnCancel.Name = "btnCancel";
            btnCancel.TabIndex = 5;
            btnCancel.Text = "Cancel";
            btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // CompressionSettings
            // 
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            BackColor = System.Drawing.Color.FromArgb(244, 247, 250);
            ClientSize = new System.Drawing.Size(456, 262);
            Controls.Add(btnCancel);
            Controls.Add(btnSave);
            Controls.Add(btnDefaults);
            Controls.Add(lblMaximumSize);
            Controls.Add(lblMinimumSize);
            Controls.Add(txtMaxSize);
            Controls.Add(txtMinSize);
            Controls.Add(txtExtensions);
            Controls.Add(lblExtension);
            Controls.Add(chkEnableCompression);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CompressionSettings";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Compression settings";
            TopMost = true;
            Load += new System.EventHandler(this.CompressionSettings_Load);
            this.ResumeLayout(false);

        }

        #endregion

        #region Private

        /// <summary>
        /// Localize
        /// </summary>
        private void Localize()
        {
            Text = ResourceStrings.GetString("COMPRESSION_SETTINGS");
            lblExtension.Text = ResourceStrings.GetString("LBL_EXTENSIONS_BLACK_LIST");
            lblMaximumSize.Text = ResourceStrings.GetString("LBL_MAXIMUM_FILE_SIZE");
            lblMinimumSize.Text = ResourceStrings.GetString("LBL_MINIMUM_FILE_SIZE");
            chkEnableCompression.Text = ResourceStrings.GetString("LBL_ENABLE_COMPRESSION");
            btnDefaults.Text = ResourceStrings.GetString("LBL_DEFAULTS");
            btnSave.Text = ResourceStrings.GetString("BTNOK");
            btnCancel.Text = ResourceStrings.GetString("CANCELBUTTON");
        }

        /// <summary>
        /// Set ToolTips
        /// </summary>
        private void SetToolTips()
        {
            toolTip1.SetToolTip(txtMinSize, ResourceStrings.GetString("HINT_TXT_MINIMUM"));
            toolTip1.SetToolTip(txtMaxSize, ResourceStrings.GetString("HINT_TXT_MAXIMUM"));
        }

        /// <summary>
        /// BindDefaults
        /// </summary>
        private void BindDefaults()
        {
            // The defaults are whatever the settings type's parameterless constructor sets;
            // nothing is stored until Ok succeeds.
            var Settings = new DalnoVan.Common.Entities.Settings.CompressionSettings();
            BindSettings(Settings);
        }
        /// <summary>
        /// Bind Settings to object
        /// </summary>
        private void BindSettings(DalnoVan.Common.Entities.Settings.CompressionSettings settings)
        {
            // A null argument leaves every control as it was.
            if (settings != null)
            {
                txtMaxSize.Text = settings.MaximumSize.ToString();
                txtMinSize.Text = settings.MinimumSize.ToString();
                txtExtensions.Text = settings.Extensions;
                // When the value changes, this raises chkEnableCompression_CheckedChanged, which
                // enables or disables the three text boxes to match.
                chkEnableCompression.Checked = settings.Enabled;
            }
        }
        /// <summary>
        /// Revert data to settings object
        /// </summary>
        /// <returns>CompressionSettings</returns>
        private DalnoVan.Common.Entities.Settings.CompressionSettings BackBindSettings()
        {
            // long.Parse throws on non-numeric text, so this is only safe to reach after IsValid
            // has returned true, as btnSave_Click ensures; the extension text is stored exactly as
            // typed.
            return new DalnoVan.Common.Entities.Settings.CompressionSettings
            {
                Enabled = chkEnableCompression.Checked,
                Extensions = txtExtensions.Text,
                MaximumSize = long.Parse(txtMaxSize.Text),
                MinimumSize = long.Parse(txtMinSize.Text)
            };
        }

        /// <summary>
        /// Check Form Validation
        /// </summary>
        private bool IsValid()
        {
            long MinSize;
            // Parsing stops at the first failure, and MaxSize then keeps its initial 0, which is
            // harmless because Result is already false.
            bool Result = long.TryParse(txtMinSize.Text, out MinSize);
            long MaxSize = 0;
            Result = Result && long.TryParse(txtMaxSize.Text, out MaxSize);
            // Both sizes must be non-negative, e.g. "-1" fails here even though it parses.
            Result = Result && MinSize >= 0 && MaxSize >= 0;
            // A maximum of 0 skips the ordering check, so min 500 with max 0 passes, while min 100
            // with max 100 fails because the maximum must be strictly greater.
            if (MaxSize > 0)
            {
                Result = Result && MaxSize > MinSize;
            }
            return Result;
        }
        #endregion

        #region Events

        /// <summary>
        /// chkEnableCompression_CheckedChanged
        /// </summary>
        private void chkEnableCompression_CheckedChanged(object sender, EventArgs e)
        {
            // The chained assignment gives all three boxes the checkbox state; IsValid still
            // checks the size boxes when they are disabled.
            txtExtensions.Enabled =
                txtMaxSize.Enabled =
                    txtMinSize.Enabled = chkEnableCompression.Checked;
        }

        /// <summary>
        /// btnDefaults_Click
        /// </summary>
        private void btnDefaults_Click(object sender, EventArgs e)
        {
            BindDefaults();
        }

        /// <summary>
        /// btnCancel_Click
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing is written, so edits in the controls are discarded.
            Close();
        }

        /// <summary>
        /// btnSave_Click
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (IsValid())
            {
                // The stored object is replaced as a whole, not edited in place, and Update runs
                // before the dialog closes.
                RemoteServiceSettings.Settings.CompressionSettings = BackBindSettings();
                RemoteServiceSettings.Update();
                Close();
            }
            else
            {
                // The dialog stays open with the entered values so they can be corrected.
                MessageDialogs.ShowWarningMessage(ResourceStrings.GetString("COMPRESSION_SETTINGS_VALIDATION"));
            }
        }

        #endregion

        private void CompressionSettings_Load(object sender, EventArgs e)
        {
            // With no stored settings, a default object is created and Update is called before
            // binding, so this happens even if the dialog is then cancelled.
            if (RemoteServiceSettings.Settings.CompressionSettings == null)
            {
                RemoteServiceSettings.Settings.CompressionSettings = new DalnoVan.Common.Entities.Settings.CompressionSettings();
                RemoteServiceSettings.Update();
            }
            BindSettings(RemoteServiceSettings.Settings.CompressionSettings);
        }

    }
}
