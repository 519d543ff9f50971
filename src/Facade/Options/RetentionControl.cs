/*
 * A one-row control for a retention period in days that is either limited or unlimited. A two-item
 * dropdown chooses the mode, and a spinner from 0 to 1000 holds the days. Choosing unlimited saves
 * the spinner value, then zeroes and disables the spinner; choosing limited restores the saved
 * value. RetentionValue reads the spinner directly, so unlimited reads as 0. Spinner value and
 * text changes are reported through OnRetentionValueChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Facade.Options
{
    /// <summary>
    /// Summary description for RetentionControl.
    /// </summary>
    public class RetentionControl : UserControl
    {
        #region RetentionValueEnum enum

        /// <summary>
        /// The numeric values match the item indexes that UpdateDropdown adds and that the
        /// RetentionValue setter selects.
        /// </summary>
        private enum RetentionValueEnum
        {
            Limited = 0,
            Unlimited = 1
        }
        #endregion

        #region CboItem class

        /// <summary>
        /// The ComboBox displays each item through ToString, which returns Text.
        /// </summary>
        private class CboItem
        {
            #region Properties

            public string Text { get; set; }
            public RetentionValueEnum Value { get; set; }

            #endregion

            #region Constructors

            public CboItem(string text, RetentionValueEnum value)
            {
                Text = text;
                Value = value;
            }

            #endregion

            #region Methods

            public override string ToString()
            {
                return Text;
            }

            #endregion
        }

        #endregion

        #region Constructors

        public RetentionControl()
        {
            cboTexts[0] = string.Empty;
            cboTexts[1] = string.Empty;

            InitializeComponent();
            // Fills the dropdown with its two items; setting SelectedIndex on an empty dropdown
            // would throw ArgumentOutOfRangeException.
            Localize();
            // Text edits raise the same event as ValueChanged does.
            updnRetention.TextChanged += updnRetention_TextChanged;

            toolTip.AutoPopDelay = 0;
            toolTip.InitialDelay = 0;
            toolTip.ReshowDelay = 0;
            // ShowAlways lets the tooltip appear even when the parent form is not active.
            toolTip.ShowAlways = true;
        }

        #endregion
        #region Fields

        /// <summary>
        /// The last limited value, which is restored to the spinner when the user switches back
        /// from unlimited.
        /// </summary>
        private int retentionValue;

        public delegate void RetentionValueChanged(int newRetentionValue);
        private event RetentionValueChanged retentionValueChanged;
        
        private readonly ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Index 0 holds the limited item text and index 1 the unlimited item text.
        /// </summary>
        private readonly string[] cboTexts = new string[2];

        private IContainer components;
        private Label lblDefault;
        private ComboBox cboRetentionCase;
        private Label lblOlder;
        private NumericUpDown updnRetention;
        private Label lblDays;
        private FlowLayoutPanel flowLayoutPanel;

        #endregion

        #region Events

        public event RetentionValueChanged OnRetentionValueChanged
        {
            add
            {
                retentionValueChanged += value;
            }
            remove
            {
                retentionValueChanged -= value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setter example: 30 puts 30 in the spinner and selects index 0, and the handler then
        /// restores 30 and enables the spinner. 0 selects index 1, and the handler saves 0 and
        /// disables the spinner. If the index does not change, the handler does not run. Values
        /// outside 0 to 1000 make NumericUpDown throw ArgumentOutOfRangeException.
        /// </summary>
        public int RetentionValue
        {
            get
            {
                return (int)updnRetention.Value;
            }
            set
            {
                retentionValue = value;

                updnRetention.Value = value;
                cboRetentionCase.SelectedIndex = value > 0 ? 0 : 1;
            }
        }

        #endregion Properties

        #region Methods

        public void Localize()
        {
            Localize(ResourceStrings.GetString("RETENTION_LIMITED"),
                     ResourceStrings.GetString("RETENTION_UNLIMITED"));
        }

        /// <summary>
        /// Rebuilding the items clears them first, which drops any current selection.
        /// </summary>
        public void Localize(string limitedOptionText, string unlimitedOptionText)
        {
            lblDefault.Text = ResourceStrings.GetString("DEFAULT_TEXT");
            lblOlder.Text = ResourceStrings.GetString("OLDER_THAN");
            lblDays.Text = ResourceStrings.GetString("DAYSLABEL");

            cboTexts[0] = limitedOptionText;
            cboTexts[1] = unlimitedOptionText;
            UpdateDropdown();
        }

        private void UpdateDropdown()
        {
            if (cboRetentionCase.Items.Count > 0)
            {
                cboRetentionCase.Items.Clear();
            }
            
            cboRetentionCase.Items.Add(new CboItem(cboTexts[0], RetentionValueEnum.Limited));
            cboRetentionCase.Items.Add(new CboItem(cboTexts[1], RetentionValueEnum.Unlimited));
        }

        private void cboRetentionCase_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedType = (CboItem)cboRetentionCase.SelectedItem;

            var isLimitedRetention = selectedType.Value == RetentionValueEnum.Limited;

            if (isLimitedRetention)
            {
                updnRetention.Value = retentionValue;
                updnRetention.Enabled = true;
            }else
            {
                // Saved before zeroing, so the old value survives: 45 becomes 0 on unlimited and
                // comes back as 45 on limited.
                retentionValue = (int) updnRetention.Value;

                updnRetention.Enabled = false;
                // Setting the value raises ValueChanged, so listeners receive 0.
                updnRetention.Value = 0;
            }

            // The tooltip repeats the selected item's text.
            toolTip.SetToolTip(cboRetentionCase, cboRetentionCase.Text);
        }

        private void updnRetention_ValueChanged(object sender, EventArgs e)
        {
            if (retentionValueChanged != null)
            {
                // The cast drops any fraction; with the default of zero decimal places the spinner
                // holds whole days.
                retentionValueChanged((int)updnRetention.Value);
            }
        }

        private void updnRetention_TextChanged(object sender, EventArgs e)
        {
            if (retentionValueChanged != null)
            {
                retentionValueChanged((int)updnRetention.Value);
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

        #endregion Methods

        #region Properties

        public string PriorText
        {
            get
            {
                return lblDefault.Text;
            }
            set
            {
                lblDefault.Text = value;
            }
        }

        public string OlderText
        {
            get
            {
                return lblOlder.Text;
            }
            set
            {
                lblOlder.Text = value;
            }
        }

        public string DaysText
        {
            get
            {
                return lblDays.Text;
            }
            set
            {
                lblDays.Text = value;
            }
        }


        /// <summary>
        /// Each write rebuilds the dropdown, so the selection has to be set again afterwards.
        /// </summary>
        public string LimitedOptionText
        {
            get
            {
                return cboTexts[0];
            }
            set
            {
                cboTexts[0] = value;
                UpdateDropdown();
            }
        }

        public string UnlimitedOptionText
        {
            get
            {
                return cboTexts[1];
            }
            set
            {
                cboTexts[1] = value;
                UpdateDropdown();
            }
        }

        #endregion Properties

        #region Component Designer generated code

        private void InitializeComponent()
        {
            lblDefault = new Label();
            cboRetentionCase = new ComboBox();
            lblOlder = new Label();
            updnRetention = new NumericUpDown();
            lblDays = new Label();
            flowLayoutPanel = new FlowLayoutPanel();
            ((ISupportInitialize)updnRetention).BeginInit();
            flowLayoutPanel.SuspendLayout();
            SuspendLayout();

            lblDefault.AutoSize = true;
            lblDefault.Dock = DockStyle.Left;
            lblDefault.Location = new Point(3, 0);
            lblDefault.Name = "lblDefault";
            lblDefault.Size = new Size(47, 27);
            lblDefault.TabIndex = 0;
            lblDefault.Text = "Default :";
            lblDefault.TextAlign = ContentAlignment.MiddleLeft;

            cboRetentionCase.DropDownStyle = ComboBoxStyle.DropDownList;
            cboRetentionCase.FormattingEnabled = true;
            cboRetentionCase.Location = new Point(56, 3);
            cboRetentionCase.Name = "cboRetentionCase";
            cboRetentionCase.Size = new Size(229, 21);
            cboRetentionCase.TabIndex = 1;
            cboRetentionCase.SelectedIndexChanged += cboRetentionCase_SelectedIndexChanged;

            lblOlder.AutoSize = true;
            lblOlder.Dock = DockStyle.Left;
            lblOlder.Location = new Point(291, 0);
            lblOlder.Name = "lblOlder";
            lblOlder.Size = new Size(54, 27);
            lblOlder.TabIndex = 2;
            lblOlder.Text = "older than";
            lblOlder.TextAlign = ContentAlignment.MiddleLeft;

            updnRetention.Location = new Point(351, 3);
            updnRetention.Maximum = new decimal(new[] { 1000, 0, 0, 0 });
            updnRetention.Name = "updnRetention";
            updnRetention.Size = new Size(43, 20);
            updnRetention.TabIndex = 3;
            updnRetention.Value = new decimal(new[] { 30, 0, 0, 0 });
            updnRetention.ValueChanged += updnRetention_ValueChanged;

            lblDays.AutoSize = true;
            lblDays.Dock = DockStyle.Left;
            lblDays.Location = new Point(400, 0);
            lblDays.Name = "lblDays";
            lblDays.Size = new Size(35, 27);
            lblDays.TabIndex = 4;
            lblDays.Text = "day(s)";
            lblDays.TextAlign = ContentAlignment.MiddleLeft;

            flowLayoutPanel.Controls.Add(lblDefault);
            flowLayoutPanel.Controls.Add(cboRetentionCase);
            flowLayoutPanel.Controls.Add(lblOlder);
            flowLayoutPanel.Controls.Add(updnRetention);
            flowLayoutPanel.Controls.Add(lblDays);
            flowLayoutPanel.Dock = DockStyle.Fill;
            flowLayoutPanel.Location = new Point(0, 0);
            flowLayoutPanel.Name = "flowLayoutPanel";
            flowLayoutPanel.Size = new Size(446, 27);
            flowLayoutPanel.TabIndex = 5;
            flowLayoutPanel.WrapContents = false;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(flowLayoutPanel);
            Name = "RetentionControl";
            Size = new Size(446, 27);
            ((ISupportInitialize)updnRetention).EndInit();
            flowLayoutPanel.ResumeLayout(false);
            flowLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
