/*
 * Modal dialog for editing a file retention period in days, built around one RetentionControl
 * whose value it exposes through RetentionValue. The constructor builds the controls and then
 * replaces the designer texts and icon with localized ones. OK and Cancel close the dialog through
 * their DialogResult, and Defaults copies the value from the remote service settings into the
 * control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DalnoVan.Facade.Options;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Facade.Dialogs
{
    /// <summary>
    /// Summary description for RetentionAlterDlg.
    /// </summary>
    public class RetentionAlterDlg : Form
    {
        #region Fields

        private IContainer components;
        private Button btnOk;
        private Button btnCancel;
        private Button btnDefaults;
        private RetentionControl retentionControl;
        private Label lblExplainText;

        #endregion

        #region Properties

        /// <summary>
        /// Passes straight through to the embedded control; a write also selects limited for a
        /// value above 0 and unlimited otherwise.
        /// </summary>
        public int RetentionValue
        {
            get { return retentionControl.RetentionValue; }
            set { retentionControl.RetentionValue = value; }
        }

        #endregion Properties

        #region Constructors

        public RetentionAlterDlg()
        {
            InitializeComponent();
            // Has to follow InitializeComponent because it writes to the controls created there.
            Localize();
        }
        
        #endregion

        #region Methods

        protected void Localize()
        {
            Icon = BAResources.Instance.GetTrayIcon("App.ico");

            Text = ResourceStrings.GetString("RETENTIONALTERDLG_TITLE"); 
            btnOk.Text = ResourceStrings.GetString("BTNOK");
            btnCancel.Text = ResourceStrings.GetString("BACKBUTTON");
            btnDefaults.Text = ResourceStrings.GetString("RETENTIONALTERDLG_DEFAULTS");
            lblExplainText.Text = ResourceStrings.GetString("RETENTIONALTERDLG_EXPLAIN");

            retentionControl.Localize(ResourceStrings.GetString("SCHEDULETASKS_LIMITED_TEXT"),
                                      ResourceStrings.GetString("SCHEDULETASKS_UNLIMITED_TEXT"));
            // Empty prior text leaves the row starting with the limited/unlimited dropdown.
            retentionControl.PriorText = string.Empty;
            retentionControl.OlderText = ResourceStrings.GetString("RETENTIONALTERDLG_OLDERTHEN");
        }

        private void BtnDefaultsClick(object sender, EventArgs e)
        {
            // Goes through the control's RetentionValue setter, so a default of 0 also switches
            // the dropdown to unlimited.
            retentionControl.RetentionValue = RemoteServiceSettings.Settings.RetentionValue;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(RetentionAlterDlg));
            btnOk = new Button();
            btnCancel = new Button();
            btnDefaults = new Button();
            lblExplainText = new Label();
            retentionControl = new RetentionControl();
            SuspendLayout();

            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(261, 72);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 0;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;

            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(342, 72);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 0;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;

            btnDefaults.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnDefaults.Location = new Point(12, 72);
            btnDefaults.Name = "btnDefaults";
            btnDefaults.Size = new Size(137, 23);
            btnDefaults.TabIndex = 0;
            btnDefaults.Text = "Defaults";
            btnDefaults.UseVisualStyleBackColor = true;
            btnDefaults.Click += BtnDefaultsClick;

            lblExplainText.AutoSize = true;
            lblExplainText.Location = new Point(12, 13);
            lblExplainText.Name = "lblExplainText";
            lblExplainText.Size = new Size(98, 13);
            lblExplainText.TabIndex = 2;
            lblExplainText.Text = "Retention for file(s):";

            retentionControl.DaysText = "day(s)";
            retentionControl.Location = new Point(2, 29);
            retentionControl.Name = "retentionControl";
            retentionControl.OlderText = "when older than";
            retentionControl.PriorText = "";
            retentionControl.RetentionValue = 30;
            retentionControl.Size = new Size(424, 28);
            retentionControl.TabIndex = 1;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(429, 107);
            Controls.Add(lblExplainText);
            Controls.Add(retentionControl);
            Controls.Add(btnDefaults);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "RetentionAlterDlg";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "File Retention";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
