/*
 * Dialog that asks how stored file versions are deleted: all versions, all versions before a date,
 * or one chosen version, with an optional keep-latest flag. The constructor used picks the mode. A
 * version list gives single-file mode and fills the combo, while a resource count gives multiple
 * mode with the specific-version choice turned off. Each radio change records the choice and calls
 * UpdateOptions, which enables only the inputs that apply. After the dialog closes, the caller
 * reads SelectedOption, DeleteAllVersionBefore, KeepLatestVersion and SelectedVersion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Facade.Dialogs
{
    /// <summary>
    /// Summary description for RetentionDeleteDlg.
    /// </summary>
    public class RetentionDeleteDlg : Form
    {
        #region Properties

        /// <summary>
        /// Starts at AllVersions, the enum default, which matches the radio button checked in the
        /// designer; setting it changes only the stored value, not the radio buttons.
        /// </summary>
        public DeleteOption SelectedOption
        {
            get { return deleteOption; }
            set { deleteOption = value; }
        }

        public DateTime DeleteAllVersionBefore
        {
            get { return dtPicker.Value; }
            set { dtPicker.Value = value; }
        }

        public bool KeepLatestVersion
        {
            get { return cbKeepLatestVersion.Checked; }
            set { cbKeepLatestVersion.Checked = value; }
        }

        public DeleteDialogMode Mode { get; set; }

        private readonly IList<FileVersion> versions = new List<FileVersion>();

        /// <summary>
        /// The backing list instance never changes: non-empty input replaces its contents, null or
        /// empty input leaves them as they are, and the combo is rebound in every case.
        /// </summary>
        public IList<FileVersion> Versions
        {
            get { return versions; }
            private set
            {
                if (value != null && value.Count > 0)
                {
                    versions.Clear();

                    foreach (var fileVersion in value)
                    {
                        versions.Add(fileVersion);
                    }
                }

                comboVersions.DataSource = versions;
            }
        }

        public FileVersion SelectedVersion
        {
            // With nothing selected (-1) it falls back to the first version; on an empty list the
            // indexer throws ArgumentOutOfRangeException.
            get { return versions[(comboVersions.SelectedIndex == -1 ? 0 : comboVersions.SelectedIndex)]; }
        }

        #endregion Properties

        #region Constructors

        public RetentionDeleteDlg(List<FileVersion> versions)
        {
            InitializeComponent();
            Localize();

            Mode = DeleteDialogMode.SingleFile;
            Versions = versions;
        }

        public RetentionDeleteDlg(int countOfResources)
        {
            InitializeComponent();
            Localize();

            Mode = DeleteDialogMode.Multipal;
            this.countOfResources = countOfResources;

            // No version list exists for several resources, so the specific-version option cannot
            // be offered.
            rbDeleteSpecific.Enabled = false;
        }
       
        #endregion

        #region Fields

        private DeleteOption deleteOption;
        private int countOfResources;
        private bool isMapiRootNode;

        private IContainer components;
        private GroupBox gbVersion;
        private CheckBox cbKeepLatestVersion;
        private RadioButton rbDeleteAllBefore;
        private RadioButton rbAllVersions;
        private DateTimePicker dtPicker;
        private Button btnCancel;
        private Button btnOk;
        private ComboBox comboVersions;
        private RadioButton rbDeleteSpecific;

        #endregion

        #region Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs once the form loads, so any EnableOnlyDeleteAll call made between construction
            // and showing is already reflected.
            UpdateOptions();
        }

        protected void Localize()
        {
            Icon = BAResources.Instance.GetTrayIcon("App.ico");

            Text = ResourceStrings.GetString("RETENTIONDELETEDLG_TITLE");
            btnOk.Text = ResourceStrings.GetString("BTNOK");
            btnCancel.Text= ResourceStrings.GetString("BTNCLOSE");
            rbAllVersions.Text = ResourceStrings.GetString("RETENTIONDELETEDLG_ALLVERSIONS");
            rbDeleteAllBefore.Text = ResourceStrings.GetString("RETENTIONDELETEDLG_DELETEALLBEFORE");
            rbDeleteSpecific.Text = ResourceStrings.GetString("RESTOREOPTIONSDLG_SPECIFICVERSION");
            cbKeepLatestVersion.Text = ResourceStrings.GetString("RETENTIONDELETEDLG_KEEPLATESTVERSION");
        }

        /// <summary>
        /// Fires for the button being unchecked as well as the one being checked; reading the
        /// Checked states rather than the sender gives the same result either way.
        /// </summary>
        private void OptionsCheckedChanged(object sender, EventArgs e)
        {
            if (rbAllVersions.Checked)
            {
                deleteOption = DeleteOption.AllVersions;
            }
            else if (rbDeleteAllBefore.Checked)
            {
                deleteOption = DeleteOption.DeleteAllBefore;
            }
            else if (rbDeleteSpecific.Checked)
            {
                deleteOption = DeleteOption.DeleteSpecific;
            }

            UpdateOptions();
        }

        private void UpdateOptions()
        {
            dtPicker.Enabled = rbDeleteAllBefore.Checked;

            comboVersions.Enabled = rbDeleteSpecific.Checked;

            // isMapiRootNode keeps this from re-enabling the checkbox after EnableOnlyDeleteAll
            // has disabled it.
            cbKeepLatestVersion.Enabled = !rbDeleteSpecific.Checked && !isMapiRootNode;

            if (rbDeleteSpecific.Checked)
            {
                // Also clears the tick, so KeepLatestVersion reads false for a specific-version
                // delete.
                cbKeepLatestVersion.Checked = false;
            }
        }

        private void FormatVersionString(object sender, ListControlConvertEventArgs e)
        {
            var fileVersion = e.ListItem as FileVersion;

            if (fileVersion != null)
            {
                // Shows the version number followed, in parentheses, by the localized
                // modification-date label and the change date.
                e.Value = string.Format("{0} ({1}: {2})", fileVersion.versionNumber,
                                        ResourceStrings.GetString("FILEVIEW_MODIFICATION_DATE_COLUMN"),
                                        ((FileInformation)fileVersion).dateChanged);
            }
        }

        /// <summary>
        /// A false argument changes nothing; true leaves only the all-versions radio, which is
        /// checked by default, usable.
        /// </summary>
        public void EnableOnlyDeleteAll(bool mapiRootNodeInResources)
        {
            if (mapiRootNodeInResources == true)
            {
                rbDeleteAllBefore.Enabled = false;
                rbDeleteSpecific.Enabled = false;
                cbKeepLatestVersion.Enabled = false;
                isMapiRootNode = true;
            }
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
            var resources = new ComponentResourceManager(typeof(RetentionDeleteDlg));
            gbVersion = new GroupBox();
            comboVersions = new ComboBox();
            dtPicker = new DateTimePicker();
            cbKeepLatestVersion = new CheckBox();
            rbDeleteSpecific = new RadioButton();
            rbDeleteAllBefore = new RadioButton();
            rbAllVersions = new RadioButton();
            btnCancel = new Button();
            btnOk = new Button();
            gbVersion.SuspendLayout();
            SuspendLayout();

            gbVersion.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbVersion.Controls.Add(comboVersions);
            gbVersion.Controls.Add(dtPicker);
            gbVersion.Controls.Add(cbKeepLatestVersion);
            gbVersion.Controls.Add(rbDeleteSpecific);
            gbVersion.Controls.Add(rbDeleteAllBefore);
            gbVersion.Controls.Add(rbAllVersions);
            gbVersion.Location = new Point(12, 12);
            gbVersion.Name = "gbVersion";
            gbVersion.Size = new Size(452, 131);
            gbVersion.TabIndex = 0;
            gbVersion.TabStop = false;
            gbVersion.Text = " Version ";

            comboVersions.Enabled = false;
            comboVersions.FormattingEnabled = true;
            comboVersions.Location = new Point(169, 75);
            comboVersions.Name = "comboVersions";
            comboVersions.Size = new Size(266, 21);
            comboVersions.TabIndex = 4;
            comboVersions.Format += FormatVersionString;

            dtPicker.Enabled = false;
            dtPicker.Location = new Point(169, 47);
            dtPicker.Name = "dtPicker";
            dtPicker.Size = new Size(266, 20);
            dtPicker.TabIndex = 3;

            cbKeepLatestVersion.AutoSize = true;
            cbKeepLatestVersion.Location = new Point(16, 103);
            cbKeepLatestVersion.Name = "cbKeepLatestVersion";
            cbKeepLatestVersion.Size = new Size(116, 17);
            cbKeepLatestVersion.TabIndex = 2;
            cbKeepLatestVersion.Text = "Keep latest version";
            cbKeepLatestVersion.UseVisualStyleBackColor = true;

            rbDeleteSpecific.AutoSize = true;
            rbDeleteSpecific.Location = new Point(16, 75);
            rbDeleteSpecific.Name = "rbDeleteSpecific";
            rbDeleteSpecific.Size = new Size(135, 17);
            rbDeleteSpecific.TabIndex = 1;
            rbDeleteSpecific.Text = "Delete specific version:";
            rbDeleteSpecific.UseVisualStyleBackColor = true;
            rbDeleteSpecific.CheckedChanged += OptionsCheckedChanged;

            rbDeleteAllBefore.AutoSize = true;
            rbDeleteAllBefore.Location = new Point(16, 47);
            rbDeleteAllBefore.Name = "rbDeleteAllBefore";
            rbDeleteAllBefore.Size = new Size(147, 17);
            rbDeleteAllBefore.TabIndex = 1;
            rbDeleteAllBefore.Text = "Delete all versions before:";
            rbDeleteAllBefore.UseVisualStyleBackColor = true;
            rbDeleteAllBefore.CheckedChanged += OptionsCheckedChanged;

            rbAllVersions.AutoSize = true;
            rbAllVersions.Checked = true;
            rbAllVersions.Location = new Point(16, 19);
            rbAllVersions.Name = "rbAllVersions";
            rbAllVersions.Size = new Size(78, 17);
            rbAllVersions.TabIndex = 0;
            rbAllVersions.TabStop = true;
            rbAllVersions.Text = "All versions";
            rbAllVersions.UseVisualStyleBackColor = true;
            rbAllVersions.CheckedChanged += OptionsCheckedChanged;

            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(389, 149);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;

            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(308, 149);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 1;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(476, 181);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            Controls.Add(gbVersion);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "RetentionDeleteDlg";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Delete";
            gbVersion.ResumeLayout(false);
            gbVersion.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        #region Nested enums

        /// <summary>
        /// Each value corresponds to one radio button; OptionsCheckedChanged does the mapping.
        /// </summary>
        public enum DeleteOption
        {
            AllVersions,
            DeleteAllBefore,
            DeleteSpecific
        }

        public enum DeleteDialogMode
        {
            SingleFile,
            Multipal
        }

        #endregion
    }
}
