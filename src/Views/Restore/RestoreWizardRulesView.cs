/*
 * Runs one page of the restore wizard, where the user picks the restore location (default,
 * original or a browsed folder), an overwrite rule, and whether to calculate size. BeforeActivate
 * copies these settings from the RestoreTask in Controller.State.Data into the controls. NextView
 * writes them back and moves to "restore-filter". Back returns to "restore-data", and Cancel
 * closes the wizard form. The alternative radio button sits in a different container from the
 * other two, so the CheckedChanged handlers clear each other by hand, using ignoreCheckEvents to
 * stop nested events from re-running that logic.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DalnoVan.Common;
using DalnoVan.Common.Language;
using DalnoVan.Forms;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.System;
using DalnoVan.Common.Controls;

namespace DalnoVan.Views.Restore
{
    public class RestoreWizardRulesView : ScaledForm, IView, IViewIdle, IWizardView
    {
        private PaintPanel MainPanel;
        private PaintPanel BackgroundPanel;
        private PaintPanel panel3;
        private PaintPanel panel1;
        private Button BackButton;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button NextButton;
        private System.Windows.Forms.GroupBox LocationBox;
        private System.Windows.Forms.RadioButton radioDefaultLocation;
        private System.Windows.Forms.RadioButton radioOriginalLocation;
        private System.Windows.Forms.Label lblSpace;
        private PaintPanel rulesPanel;
        private System.Windows.Forms.Label lblSpace2;
        private System.Windows.Forms.CheckBox checkBoxSize;
        private System.Windows.Forms.Panel panelAlternative;
        private System.Windows.Forms.RadioButton radioAlternativeLocation;
        private System.Windows.Forms.Button btnAlternative;
        private System.Windows.Forms.Label lblAlternativeSpace1;
        private System.Windows.Forms.Label lblAlternativeSpace2;
        private System.Windows.Forms.FolderBrowserDialog folderBrowser;
        private System.Windows.Forms.Label lblRestoreRules;
        private DalnoVan.Common.Controls.OverwriteRuleControl overwriteRuleControl;
        private System.Windows.Forms.TextBox tbxAlternative;
        private System.Windows.Forms.Button CancelButton;

        /// <summary>
        /// Set while one radio handler changes another radio's Checked state, so the nested
        /// CheckedChanged returns at once instead of toggling controls again.
        /// </summary>
        private bool ignoreCheckEvents = false;

        public RestoreWizardRulesView()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Must run after InitializeComponent, because it overwrites the designer's placeholder
            // texts and colours with localized strings.
            Localize();
            
            // Set the image to the right image. Resize picture box to show it.
            pictureBox1.Image = DalnoVan.Resources.BAResources.Instance.Get40pxLogo();
            // The picture box is docked right, so sizing it to the logo lets the docked-fill
            // header label take the remaining banner width.
            pictureBox1.Width = pictureBox1.Image.Width;
        }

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
            this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.MainPanel = new DalnoVan.Common.Controls.PaintPanel();
            this.BackgroundPanel = new DalnoVan.Common.Controls.PaintPanel();
            this.rulesPanel = new DalnoVan.Common.Controls.PaintPanel();
            this.checkBoxSize = new System.Windows.Forms.CheckBox();
            this.overwriteRuleControl = new DalnoVan.Common.Controls.OverwriteRuleControl();
            this.lblSpace2 = new System.Windows.Forms.Label();
            this.lblSpace = new System.Windows.Forms.Label();
            this.LocationBox = new System.Windows.Forms.GroupBox();
            this.radioOriginalLocation = new System.Windows.Forms.RadioButton();
            this.radioDefaultLocation = new System.Windows.Forms.RadioButton();
            this.panelAlternative = new System.Windows.Forms.Panel();
            this.radioAlternativeLocation = new System.Windows.Forms.RadioButton();
            this.lblAlternativeSpace1 = new System.Windows.Forms.Label();
            this.tbxAlternative = new System.Windows.Forms.TextBox();
            this.lblAlternativeSpace2 = new System.Windows.Forms.Label();
            this.btnAlternative = new System.Windows.Forms.Button();
            this.panel3 = new DalnoVan.Common.Controls.PaintPanel();
            this.lblRestoreRules = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new DalnoVan.Common.Controls.PaintPanel();
            this.CancelButton = new System.Windows.Forms.Button();
            this.BackButton = new System.Windows.Forms.Button();
            this.NextButton = new System.Windows.Forms.Button();
            this.MainPanel.SuspendLayout();
            this.BackgroundPanel.SuspendLayout();
            this.rulesPanel.SuspendLayout();
            this.LocationBox.SuspendLayout();
            this.panelAlternative.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.Controls.Add(this.BackgroundPanel);
            this.MainPanel.Controls.Add(this.panel3);
            this.MainPanel.Controls.Add(this.panel1);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(854, 559);
            this.MainPanel.TabIndex = 2;
            this.MainPanel.SizeChanged += new System.EventHandler(this.MainPanel_SizeChanged);
            // 
            // BackgroundPanel
            // 
            this.BackgroundPanel.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundPanel.Controls.Add(this.rulesPanel);
            this.BackgroundPanel.Location = new System.Drawing.Point(0, 40);
            this.BackgroundPanel.Name = "BackgroundPanel";
            this.BackgroundPanel.Size = new System.Drawing.Size(712, 412);
            this.BackgroundPanel.TabIndex = 10;
            // 
            // rulesPanel
            // 
            this.rulesPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(244)), ((System.Byte)(247)), ((System.Byte)(250)));
            this.rulesPanel.Controls.Add(this.checkBoxSize);
            this.rulesPanel.Controls.Add(this.overwriteRuleControl);
            this.rulesPanel.Controls.Add(this.lblSpace2);
            this.rulesPanel.Controls.Add(this.lblSpace);
            this.rulesPanel.Controls.Add(this.LocationBox);
            this.rulesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rulesPanel.Location = new System.Drawing.Point(0, 0);
            this.rulesPanel.Name = "rulesPanel";
            this.rulesPanel.Padding = new System.Windows.Forms.Padding(5);
            this.rulesPanel.Size = new System.Drawing.Size(712, 412);
            this.rulesPanel.TabIndex = 0;
            // 
            // checkBoxSize
            // 
            this.checkBoxSize.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.checkBoxSize.ForeColor = Color.Black;
            this.checkBoxSize.Location = new System.Drawing.Point(8, 238);
            this.checkBoxSize.Name = "checkBoxSize";
            this.checkBoxSize.Size = new System.Drawing.Size(687, 20);
            this.checkBoxSize.TabIndex = 0;
            this.checkBoxSize.Text = "Calculate report size";
            // 
            // overwriteRuleControl
            // 
            this.overwriteRuleControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.overwriteRuleControl.Location = new System.Drawing.Point(4, 106);
            this.overwriteRuleControl.Name = "overwriteRuleControl";
            this.overwriteRuleControl.Rule = DalnoVan.Common.OverWriteStatus.NEW;
            this.overwriteRuleControl.Size = new System.Drawing.Size(707, 124);
            this.overwriteRuleControl.TabIndex = 5;
            // 
            // lblSpace2
            // 
            this.lblSpace2.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSpace2.Location = new System.Drawing.Point(5, 106);
            this.lblSpace2.Name = "lblSpace2";
            this.lblSpace2.Size = new System.Drawing.Size(702, 5);
            this.lblSpace2.TabIndex = 3;
            // 
            // lblSpace
            // 
            this.lblSpace.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSpace.Location = new System.Drawing.Point(5, 101);
            this.lblSpace.Name = "lblSpace";
            this.lblSpace.Size = new System.Drawing.Size(702, 5);
            this.lblSpace.TabIndex = 1;
            // 
            // LocationBox
            // 
            this.LocationBox.Controls.Add(this.radioOriginalLocation);
            this.LocationBox.Controls.Add(this.radioDefaultLocation);
            this.LocationBox.Controls.Add(this.panelAlternative);
            this.LocationBox.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.LocationBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.LocationBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.LocationBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.LocationBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.LocationBox.Location = new System.Drawing.Point(5, 5);
            this.LocationBox.Name = "LocationBox";
            this.LocationBox.Size = new System.Drawing.Size(702, 96);
            this.LocationBox.TabIndex = 0;
            this.LocationBox.TabStop = false;
            this.LocationBox.Text = "Location:";
            // 
            // radioOriginalLocation
            // 
            this.radioOriginalLocation.Location = new System.Drawing.Point(14, 46);
            this.radioOriginalLocation.Name = "radioOriginalLocation";
            this.radioOriginalLocation.Size = new System.Drawing.Size(500, 18);
            this.radioOriginalLocation.TabIndex = 1;
            this.radioOriginalLocation.Text = "Original location";
            this.radioOriginalLocation.CheckedChanged += new System.EventHandler(this.radioOriginalLocation_CheckedChanged);
            // 
            // radioDefaultLocation
            // 
            this.radioDefaultLocation.Location = new System.Drawing.Point(14, 22);
            this.radioDefaultLocation.Name = "radioDefaultLocation";
            this.radioDefaultLocation.Size = new System.Drawing.Size(500, 18);
            this.radioDefaultLocation.TabIndex = 0;
            this.radioDefaultLocation.Text = "Default location";
            this.radioDefaultLocation.CheckedChanged += new System.EventHandler(this.radioDefaultLocation_CheckedChanged);
            // 
            // panelAlternative
            // 
            this.panelAlternative.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.panelAlternative.Controls.Add(this.radioAlternativeLocation);
            this.panelAlternative.Controls.Add(this.lblAlternativeSpace1);
            this.panelAlternative.Controls.Add(this.tbxAlternative);
            this.panelAlternative.Controls.Add(this.lblAlternativeSpace2);
            this.panelAlternative.Controls.Add(this.btnAlternative);
            this.panelAlternative.Location = new System.Drawing.Point(14, 66);
            this.panelAlternative.Name = "panelAlternative";
            this.panelAlternative.Size = new System.Drawing.Size(672, 21);
            this.panelAlternative.TabIndex = 0;
            // 
            // radioAlternativeLocation
            // 
            this.radioAlternativeLocation.Location = new System.Drawing.Point(0, 2);
            this.radioAlternativeLocation.Name = "radioAlternativeLocation";
            this.radioAlternativeLocation.Size = new System.Drawing.Size(136, 21);
            this.radioAlternativeLocation.TabIndex = 0;
            this.radioAlternativeLocation.Text = "Selected Location";
            this.radioAlternativeLocation.CheckedChanged += new System.EventHandler(this.radioAlternativeLocation_CheckedChanged);
            // 
            // lblAlternativeSpace1
            // 
            this.lblAlternativeSpace1.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblAlternativeSpace1.ForeColor = System.Drawing.Color.Transparent;
            this.lblAlternativeSpace1.Location = new System.Drawing.Point(0, 0);
            this.lblAlternativeSpace1.Name = "lblAlternativeSpace1";
            this.lblAlternativeSpace1.Size = new System.Drawing.Size(5, 21);
            this.lblAlternativeSpace1.TabIndex = 2;
            // 
            // tbxAlternative
            // 
            this.tbxAlternative.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.tbxAlternative.Location = new System.Drawing.Point(142, 0);
            this.tbxAlternative.Name = "tbxAlternative";
            this.tbxAlternative.ReadOnly = true;
            this.tbxAlternative.Size = new System.Drawing.Size(430, 20);
            this.tbxAlternative.TabIndex = 0;
            // 
            // lblAlternativeSpace2
            // 
            this.lblAlternativeSpace2.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblAlternativeSpace2.Location = new System.Drawing.Point(667, 0);
            this.lblAlternativeSpace2.Name = "lblAlternativeSpace2";
            this.lblAlternativeSpace2.Size = new System.Drawing.Size(5, 21);
            this.lblAlternativeSpace2.TabIndex = 0;
            // 
            // btnAlternative
            // 
            this.btnAlternative.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnAlternative.BackColor = System.Drawing.SystemColors.Control;
            this.btnAlternative.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnAlternative.Location = new System.Drawing.Point(585, 0);
            this.btnAlternative.Name = "btnAlternative";
            this.btnAlternative.Size = new System.Drawing.Size(80, 22);
            this.btnAlternative.TabIndex = 1;
            this.btnAlternative.Text = "Browse";
            this.btnAlternative.UseVisualStyleBackColor = false;
            this.btnAlternative.Click += new System.EventHandler(this.btnAlternative_Click);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(244)), ((System.Byte)(247)), ((System.Byte)(250)));
            this.panel3.Controls.Add(this.lblRestoreRules);
            this.panel3.Controls.Add(this.pictureBox1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.panel3.Size = new System.Drawing.Size(854, 40);
            this.panel3.TabIndex = 18;
            // 
            // lblRestoreRules
            // 
            this.lblRestoreRules.BackColor = System.Drawing.Color.Transparent;
            this.lblRestoreRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRestoreRules.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblRestoreRules.ForeColor = System.Drawing.Color.Black;
            this.lblRestoreRules.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblRestoreRules.Location = new System.Drawing.Point(8, 0);
            this.lblRestoreRules.Name = "lblRestoreRules";
            this.lblRestoreRules.Size = new System.Drawing.Size(521, 40);
            this.lblRestoreRules.TabIndex = 2;
            this.lblRestoreRules.Text = "Setup data filter";
            this.lblRestoreRules.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox1.Location = new System.Drawing.Point(529, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(325, 40);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.CancelButton);
            this.panel1.Controls.Add(this.BackButton);
            this.panel1.Controls.Add(this.NextButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 527);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(854, 32);
            this.panel1.TabIndex = 1;
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.CancelButton.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.CancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CancelButton.Location = new System.Drawing.Point(758, 4);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(87, 23);
            this.CancelButton.TabIndex = 2;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = false;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            this.CancelButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.CancelButton_KeyUp);
            // 
            // BackButton
            // 
            this.BackButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.BackButton.BackColor = System.Drawing.SystemColors.Control;
            this.BackButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.BackButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.BackButton.Location = new System.Drawing.Point(566, 4);
            this.BackButton.Name = "BackButton";
            this.BackButton.Size = new System.Drawing.Size(88, 23);
            this.BackButton.TabIndex = 1;
            this.BackButton.Text = "Back";
            this.BackButton.UseVisualStyleBackColor = false;
            this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
            this.BackButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.BackButton_KeyUp);
            // 
            // NextButton
            // 
            this.NextButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.NextButton.BackColor = System.Drawing.SystemColors.Control;
            this.NextButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.NextButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.NextButton.Location = new System.Drawing.Point(662, 4);
            this.NextButton.Name = "NextButton";
            this.NextButton.Size = new System.Drawing.Size(87, 23);
            this.NextButton.TabIndex = 0;
            this.NextButton.Text = "Next";
            this.NextButton.UseVisualStyleBackColor = false;
            this.NextButton.Click += new System.EventHandler(this.RegisterComputerButton_Click);
            this.NextButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.NextButton_KeyUp);
            // 
            // RestoreWizardRulesView
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(186)), ((System.Byte)(211)), ((System.Byte)(233)));
            this.ClientSize = new System.Drawing.Size(854, 559);
            this.ControlBox = false;
            this.Controls.Add(this.MainPanel);
            this.Name = "RestoreWizardRulesView";
            this.Text = "IntroductoryWizardDefaultSchedulerView";
            this.MainPanel.ResumeLayout(false);
            this.BackgroundPanel.ResumeLayout(false);
            this.rulesPanel.ResumeLayout(false);
            this.LocationBox.ResumeLayout(false);
            this.panelAlternative.ResumeLayout(false);
            this.panelAlternative.PerformLayout();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region IWizardView Members

        /// <summary>
        /// Explicit interface entry that forwards to the private NextView, so the wizard can
        /// advance the same way the Next button does.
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

        void IView.BeforeActivate()
        {
            // Requires the controller's state data to be a RestoreTask; any other type makes this
            // cast throw.
            RestoreTask restoretask = (RestoreTask)Controller.State.Data;
            DalnoVan.Common.Location filterType = restoretask.LocationType;

            // A Location value other than these three leaves the radio buttons and path text
            // exactly as they were.
            switch (filterType)
            {
                case DalnoVan.Common.Location.DEFAULT:
                    radioDefaultLocation.Checked = true;
                    radioOriginalLocation.Checked = false;
                    radioAlternativeLocation.Checked = false;
                    // Only the alternative choice shows a path, so it is cleared here to stop a
                    // stale folder from making Next look valid.
                    tbxAlternative.Text = "";
                    break;
                case DalnoVan.Common.Location.ALTERNATIVE:
                    radioDefaultLocation.Checked = false;
                    radioOriginalLocation.Checked = false;
                    radioAlternativeLocation.Checked = true;
                    tbxAlternative.Text = restoretask.LocationPath;
                    break;
                case DalnoVan.Common.Location.ORIGINAL:
                    radioDefaultLocation.Checked = false;
                    radioOriginalLocation.Checked = true;
                    radioAlternativeLocation.Checked = false;
                    tbxAlternative.Text = "";
                    break;
            }

            overwriteRuleControl.Rule = restoretask.Rules;
            // Chained assignment: the stored setting overwrites the task's previous CalculateSize
            // on every activation, and the checkbox shows the same value.
            checkBoxSize.Checked = restoretask.CalculateSize = RemoteServiceSettings.Settings.CalculateRestoreSize;

            // Runs after the radios are set. For example, ALTERNATIVE with an empty LocationPath
            // leaves Next disabled.
            EnableButtons();
        }

        void IView.Activated()
        {
            // Giving Next the focus lets Enter reach NextButton_KeyUp straight away.
            NextButton.Focus();

        }

        bool IView.CanDeactivate(bool onDeactivation)
        {
            return true;
        }

        void IView.Deactivated()
        {
        }

        #endregion

        #region IViewIdle Members

        void IViewIdle.DoIdle()
        {
        }

        #endregion

        private void EnableButtons()
        {
            // Next is disabled only when the alternative option is checked and no folder has been
            // chosen. Default or original always enable it.
            NextButton.Enabled = radioAlternativeLocation.Checked ? tbxAlternative.Text.Length > 0 : true;
        }

        private void NextView()
        {
            RestoreTask restoretask = (RestoreTask)Controller.State.Data;

            // If no radio is checked, LocationType and LocationPath keep their earlier values.
            // Rules and CalculateSize are still updated below.
            if (radioAlternativeLocation.Checked)
            {
                restoretask.LocationType = DalnoVan.Common.Location.ALTERNATIVE;
                restoretask.LocationPath = tbxAlternative.Text;
            }
            else if (radioDefaultLocation.Checked)
            {
                restoretask.LocationType = DalnoVan.Common.Location.DEFAULT;
                // The default path is built when the user clicks Next, from the restore directory
                // and the current date in the resource date format. It can differ from the path
                // shown in the label, which was built when the form was constructed.
                restoretask.LocationPath =
                    Win32.MapPath(RemoteServiceSettings.Settings.RestoreDirectory,
                                  DateTime.Now.ToString(ResourceStrings.DateFormatString));
            }
            else if (radioOriginalLocation.Checked)
            {
                restoretask.LocationType = DalnoVan.Common.Location.ORIGINAL;
                // The original location needs no path, so an empty string is stored.
                restoretask.LocationPath = "";
            }

            restoretask.Rules = overwriteRuleControl.Rule;
            restoretask.CalculateSize = checkBoxSize.Checked;

            // The same RestoreTask object is passed on, so the next page sees the values written
            // above.
            Controller.GoTo("restore-filter", "initialization", Controller.State.Data);
        }

        protected void Localize()
        {
            Image backgroundImg = DalnoVan.Resources.BAResources.Instance.GetWizardBackgroundImage();
            // With no background image, the panel keeps its designer appearance.
            if (backgroundImg != null)
                BackgroundPanel.BackgroundImage = backgroundImg;

            MainPanel.BackColor = Color.FromArgb(186, 211, 233);

            //main header of the page in the blue banner
            lblRestoreRules.Text = ResourceStrings.GetString("LBLRESTORESTEP3");

            //Buttons
            NextButton.Text = ResourceStrings.GetString("RW_NEXTBUTTON");
            BackButton.Text = ResourceStrings.GetString("RW_BACKBUTTON");
            CancelButton.Text = ResourceStrings.GetString("CANCELBUTTON");

            LocationBox.Text = ResourceStrings.GetString("RESTORELOCATION");
            radioAlternativeLocation.Text = ResourceStrings.GetString("RESTORELOCATIONALTERNATIVE");

            // The label shows the default path as computed at construction. NextView recomputes it
            // rather than reading it from here.
            radioDefaultLocation.Text = ResourceStrings.GetString("RESTORELOCATIONDEFAULT") + " (" +
                                        Win32.MapPath(RemoteServiceSettings.Settings.RestoreDirectory, DateTime.Now.ToString(ResourceStrings.DateFormatString)) + ")";
            radioOriginalLocation.Text = ResourceStrings.GetString("RESTORELOCATIONORIGINAL");

            checkBoxSize.Text = ResourceStrings.GetString("RESTORECALCULATESIZE");
            btnAlternative.Text = ResourceStrings.GetString("BROWSEBUTTON");
        }

        private void BackButton_Click(object sender, EventArgs e)
        {
            Controller.GoTo("restore-data", "initialization", Controller.State.Data);
        }

        private void BackButton_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter acts on key release and is marked handled, so a focused button can be
            // triggered from the keyboard the same way as by a click.
            if (e.KeyCode == Keys.Enter)
            {
                Controller.GoTo("restore-data", "initialization", Controller.State.Data);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Wired to the Next button's Click event in InitializeComponent.
        /// </summary>
        private void RegisterComputerButton_Click(object sender, EventArgs e)
        {
            NextView();
        }

        private void NextButton_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                NextView();
                e.Handled = true;
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Closes the whole wizard form; nothing is written back to the RestoreTask.
            Controller.WizardForm.Close();
        }

        private void CancelButton_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                Controller.WizardForm.Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Fires both when this option becomes checked and when it becomes unchecked. In either
        /// case it clears the alternative choice and disables Browse.
        /// </summary>
        private void radioDefaultLocation_CheckedChanged(object sender, EventArgs e)
        {
            if (ignoreCheckEvents)
                return;
            ignoreCheckEvents = true;

            // The flag is set, so the alternative radio's handler fired by this change returns
            // without acting.
            radioAlternativeLocation.Checked = false;
            btnAlternative.Enabled = false;

            ignoreCheckEvents = false;

            EnableButtons();
        }

        /// <summary>
        /// Mirrors the default-location handler: choosing original clears the alternative choice
        /// and disables Browse.
        /// </summary>
        private void radioOriginalLocation_CheckedChanged(object sender, EventArgs e)
        {
            if (ignoreCheckEvents)
                return;
            ignoreCheckEvents = true;

            radioAlternativeLocation.Checked = false;
            btnAlternative.Enabled = false;

            ignoreCheckEvents = false;

            EnableButtons();
        }

        /// <summary>
        /// Clearing the other two radios is needed because this button lives in panelAlternative,
        /// outside their container. Radio buttons only exclude each other automatically within the
        /// same container.
        /// </summary>
        private void radioAlternativeLocation_CheckedChanged(object sender, EventArgs e)
        {
            if (ignoreCheckEvents)
                return;
            ignoreCheckEvents = true;

            if (radioAlternativeLocation.Checked)
            {
                radioOriginalLocation.Checked = false;
                radioDefaultLocation.Checked = false;
                btnAlternative.Enabled = true;
            }
            else
            {
                // Reached when another handler unchecks this radio while the flag is clear, or
                // when it is unchecked directly.
                btnAlternative.Enabled = false;
            }

            ignoreCheckEvents = false;
            EnableButtons();
        }

        private void btnAlternative_Click(object sender, EventArgs e)
        {
            string path;
            // The current path is used as the starting folder only when it is non-empty and still
            // exists on disk.
            if (!String.IsNullOrEmpty(tbxAlternative.Text) && Directory.Exists(tbxAlternative.Text))
            {
                path = Win32.BrowseForFolder(ResourceStrings.GetString("SELECT_RESTORE_FOLDER"), tbxAlternative.Text);
            }
            else
            {
                path = Win32.BrowseForFolder(ResourceStrings.GetString("SELECT_RESTORE_FOLDER"));
            }

            // An empty or null result leaves the text box and Next state unchanged.
            if (!String.IsNullOrEmpty(path))
            {
                tbxAlternative.Text = path;
                EnableButtons();
            }
        }

        private void MainPanel_SizeChanged(object sender, EventArgs e)
        {
            // Lays the content panel between the header and the button bar with a 5-pixel margin.
            // At the designer size, the header height 40 gives Top 45, the button bar top 527
            // gives Height 482, and MainPanel width 854 gives Width 844.
            BackgroundPanel.Top = panel3.Height + 5;
            BackgroundPanel.Height = panel1.Top - BackgroundPanel.Top;
            BackgroundPanel.Left = 5;
            BackgroundPanel.Width = MainPanel.Width - 10;
        }
    }
}
