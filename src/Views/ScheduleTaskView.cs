/*
 * Edits the scheduler settings and retention value of a backup schedule task. BeforeActivate or
 * InitializeView takes the task from the controller's state data. AppointTask then selects the
 * matching type in the combo, which swaps the visible panel, and UpdateView fills that panel
 * through the Bind methods. Going the other way, the BackBind methods build a fresh scheduler from
 * the controls: IsTaskValid checks it, and DoSaveTaskProperties puts it on the task. When
 * saveTaskWhenDeactivate is set, leaving the view validates first and then saves. The parent
 * form's TaskUpdated event re-appoints the task on the UI thread.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Common;
using DalnoVan.Common.Controls;
using DalnoVan.Common.Scheduler;
using DalnoVan.Common.Scheduler.Schedulers;
using DalnoVan.Common.StateConstants;
using DalnoVan.Facade.Options;
using DalnoVan.Forms;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.System;
using DalnoVan.Service.Business.Scheduler.Structures;
using Action=System.Action;
#endregion

namespace DalnoVan.Views
{
    [UIView(SupportHistory = false)]
    public class ScheduleTaskView : UserControl ,IView,IViewIdle
    {
        public Panel MainPanel;
        private ColumnHeader SizeHeader;
        /// <summary>
        /// Localize replaces the designer's string items with ScheduleItem objects. Every handler
        /// casts SelectedItem to ScheduleItem, so Localize must run before any selection is made.
        /// </summary>
        private ComboBox ScheduleTypeName;
        public Panel DetailsPanel;
        private Label FreqLabel;
        private Label WizardLabel;
        private GroupBox WeekPanel;
        private Label lblDay7;
        private Label lblDay6;
        private Label lblDay5;
        private Label lblDay4;
        private Label lblDay3;
        private Label lblDay2;
        private Label lblDay1;
        private CheckBox cbxDay1;
        private CheckBox cbxDay2;
        private CheckBox cbxDay3;
        private CheckBox cbxDay4;
        private CheckBox cbxDay5;
        private CheckBox cbxDay6;
        private CheckBox cbxDay7;
        private Label WeekHourLabel;
        private Panel WeekPanelWithTime;
        private Label HourLabel;
        private GroupBox FrequencyPanel;
        private Label DayLabel;
        /// <summary>
        /// Items are listed in reverse, Saturday first and Sunday last, so index 6 maps to
        /// scheduler day 0 through Count - index - 1.
        /// </summary>
        private DomainUpDown StartDay;
        private Label WeekLabel;
        private DomainUpDown StartWeek;
        private Panel FrequentlyPanelWithHour;
        private Label OnceHourLabel;
        private GroupBox OncePanel;
        private Label DateLabel;
        private DateTimePicker datePicker;
        private Panel OncePanelWithHour;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// There is one time picker per schedule panel: tpOther for monthly, tpRunOnce for once,
        /// tpMultiDays for entering multi-daily times, and tpWeek for weekly.
        /// </summary>
        private BATimePicker tpMultiDays;
        private Panel multiDayPanel;
        private ListBox lbScheduledRuns;
        private Label ScheduledRunsLabel;
        private Button btnAdd;
        private Button btnRemove;
        private Label multiHoursLabel;
        private BATimePicker tpRunOnce;
        private BATimePicker tpWeek;
        private RetentionControl retentionControl;
        private GroupBox retentionGroupBox;
        private GroupBox scheduleGroupBox;
        private BATimePicker tpOther;

        /// <summary>
        /// The order matters here. Localize needs the controls that InitializeComponent creates,
        /// and SetDefaults needs the items that Localize adds. Selecting MultipleDaily in
        /// SetDefaults fires the panel switch, so multiDayPanel is visible by default.
        /// </summary>
        public ScheduleTaskView()
        {
            InitializeComponent();
            Localize();

            SetDefaults();
        }

        /// <summary>
        /// The direct cast requires this view to be hosted inside a BackupTabView. The subscription
        /// lets changes to a task made elsewhere refresh the controls.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            BackupTabView parent = (BackupTabView) ParentForm;
            parent.TaskUpdated += TaskUpdated;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.MainPanel = new System.Windows.Forms.Panel();
            this.DetailsPanel = new System.Windows.Forms.Panel();
            this.scheduleGroupBox = new System.Windows.Forms.GroupBox();
            this.FrequentlyPanelWithHour = new System.Windows.Forms.Panel();
            this.HourLabel = new System.Windows.Forms.Label();
            this.FrequencyPanel = new System.Windows.Forms.GroupBox();
            this.DayLabel = new System.Windows.Forms.Label();
            this.StartDay = new System.Windows.Forms.DomainUpDown();
            this.WeekLabel = new System.Windows.Forms.Label();
            this.StartWeek = new System.Windows.Forms.DomainUpDown();
            this.OncePanelWithHour = new System.Windows.Forms.Panel();
            this.OnceHourLabel = new System.Windows.Forms.Label();
            this.OncePanel = new System.Windows.Forms.GroupBox();
            this.datePicker = new System.Windows.Forms.DateTimePicker();
            this.DateLabel = new System.Windows.Forms.Label();
            this.multiDayPanel = new System.Windows.Forms.Panel();
            this.lbScheduledRuns = new System.Windows.Forms.ListBox();
            this.ScheduledRunsLabel = new System.Windows.Forms.Label();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.multiHoursLabel = new System.Windows.Forms.Label();
            this.WeekPanelWithTime = new System.Windows.Forms.Panel();
            this.WeekPanel = new System.Windows.Forms.GroupBox();
            this.lblDay7 = new System.Windows.Forms.Label();
            this.lblDay6 = new System.Windows.Forms.Label();
            this.lblDay5 = new System.Windows.Forms.Label();
            this.lblDay4 = new System.Windows.Forms.Label();
            this.lblDay3 = new System.Windows.Forms.Label();
            this.lblDay2 = new System.Windows.Forms.Label();
            this.lblDay1 = new System.Windows.Forms.Label();
            this.cbxDay1 = new System.Windows.Forms.CheckBox();
            this.cbxDay2 = new System.Windows.Forms.CheckBox();
            this.cbxDay3 = new System.Windows.Forms.CheckBox();
            this.cbxDay4 = new System.Windows.Forms.CheckBox();
            this.cbxDay5 = new System.Windows.Forms.CheckBox();
            this.cbxDay6 = new System.Windows.Forms.CheckBox();
            this.cbxDay7 = new System.Windows.Forms.CheckBox();
            this.WeekHourLabel = new System.Windows.Forms.Label();
            this.FreqLabel = new System.Windows.Forms.Label();
            this.ScheduleTypeName = new System.Windows.Forms.ComboBox();
            this.retentionGroupBox = new System.Windows.Forms.GroupBox();
            this.WizardLabel = new System.Windows.Forms.Label();
            this.SizeHeader = new System.Windows.Forms.ColumnHeader();
            this.tpOther = new DalnoVan.Common.Controls.BATimePicker();
            this.tpRunOnce = new DalnoVan.Common.Controls.BATimePicker();
            this.tpMultiDays = new DalnoVan.Common.Controls.BATimePicker();
            this.tpWeek = new DalnoVan.Common.Controls.BATimePicker();
            this.retentionControl = new DalnoVan.Facade.Options.RetentionControl();
            this.MainPanel.SuspendLayout();
            this.DetailsPanel.SuspendLayout();
            this.scheduleGroupBox.SuspendLayout();
            this.FrequentlyPanelWithHour.SuspendLayout();
            this.FrequencyPanel.SuspendLayout();
            this.OncePanelWithHour.SuspendLayout();
            this.OncePanel.SuspendLayout();
            this.multiDayPanel.SuspendLayout();
            this.WeekPanelWithTime.SuspendLayout();
            this.WeekPanel.SuspendLayout();
            this.retentionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MainPanel.BackColor = System.Drawing.Color.Transparent;
            this.MainPanel.Controls.Add(this.DetailsPanel);
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Padding = new System.Windows.Forms.Padding(10);
            this.MainPanel.Size = new System.Drawing.Size(780, 365);
            this.MainPanel.TabIndex = 2;
            // 
            // DetailsPanel
            // 
            this.DetailsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DetailsPanel.BackColor = System.Drawing.Color.Transparent;
            this.DetailsPanel.Controls.Add(this.scheduleGroupBox);
            this.DetailsPanel.Controls.Add(this.retentionGroupBox);
            this.DetailsPanel.Controls.Add(this.WizardLabel);
            this.DetailsPanel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.DetailsPanel.Location = new System.Drawing.Point(10, 10);
            this.DetailsPanel.Name = "DetailsPanel";
            this.DetailsPanel.Size = new System.Drawing.Size(780, 352);
            this.DetailsPanel.TabIndex = 0;
            // 
            // scheduleGroupBox
            // 
            this.scheduleGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scheduleGroupBox.Controls.Add(this.FrequentlyPanelWithHour);
            this.scheduleGroupBox.Controls.Add(this.OncePanelWithHour);
            this.scheduleGroupBox.Controls.Add(this.multiDayPanel);
            this.scheduleGroupBox.Controls.Add(this.WeekPanelWithTime);
            this.scheduleGroupBox.Controls.Add(this.FreqLabel);
            this.scheduleGroupBox.Controls.Add(this.ScheduleTypeName);
            this.scheduleGroupBox.Location = new System.Drawing.Point(3, 3);
            this.scheduleGroupBox.Name = "scheduleGroupBox";
            this.scheduleGroupBox.Size = new System.Drawing.Size(754, 248);
            this.scheduleGroupBox.TabIndex = 59;
            this.scheduleGroupBox.TabStop = false;
            this.scheduleGroupBox.Text = "Schedule backup task";
            // 
            // FrequentlyPanelWithHour
            // 
            this.FrequentlyPanelWithHour.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FrequentlyPanelWithHour.Controls.Add(this.HourLabel);
            this.FrequentlyPanelWithHour.Controls.Add(this.tpOther);
            this.FrequentlyPanelWithHour.Controls.Add(this.FrequencyPanel);
            this.FrequentlyPanelWithHour.Location = new System.Drawing.Point(0, 56);
            this.FrequentlyPanelWithHour.Name = "FrequentlyPanelWithHour";
            this.FrequentlyPanelWithHour.Size = new System.Drawing.Size(742, 159);
            this.FrequentlyPanelWithHour.TabIndex = 45;
            this.FrequentlyPanelWithHour.Visible = false;
            // 
            // HourLabel
            // 
            this.HourLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.HourLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.HourLabel.Location = new System.Drawing.Point(8, 8);
            this.HourLabel.Name = "HourLabel";
            this.HourLabel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.HourLabel.Size = new System.Drawing.Size(154, 19);
            this.HourLabel.TabIndex = 9;
            this.HourLabel.Text = "Hour";
            // 
            // FrequencyPanel
            // 
            this.FrequencyPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FrequencyPanel.BackColor = System.Drawing.Color.White;
            this.FrequencyPanel.Controls.Add(this.DayLabel);
            this.FrequencyPanel.Controls.Add(this.StartDay);
            this.FrequencyPanel.Controls.Add(this.WeekLabel);
            this.FrequencyPanel.Controls.Add(this.StartWeek);
            this.FrequencyPanel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.FrequencyPanel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.FrequencyPanel.Location = new System.Drawing.Point(8, 40);
            this.FrequencyPanel.Name = "FrequencyPanel";
            this.FrequencyPanel.Size = new System.Drawing.Size(734, 104);
            this.FrequencyPanel.TabIndex = 12;
            this.FrequencyPanel.TabStop = false;
            this.FrequencyPanel.Text = "Start at";
            // 
            // DayLabel
            // 
            this.DayLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.DayLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.DayLabel.Location = new System.Drawing.Point(159, 32);
            this.DayLabel.Name = "DayLabel";
            this.DayLabel.Size = new System.Drawing.Size(100, 16);
            this.DayLabel.TabIndex = 3;
            this.DayLabel.Text = "Day";
            // 
            // StartDay
            // 
            this.StartDay.BackColor = System.Drawing.SystemColors.Window;
            this.StartDay.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.StartDay.Location = new System.Drawing.Point(159, 64);
            this.StartDay.Name = "StartDay";
            this.StartDay.ReadOnly = true;
            this.StartDay.Size = new System.Drawing.Size(113, 21);
            this.StartDay.TabIndex = 2;
            this.StartDay.Wrap = true;
            // 
            // WeekLabel
            // 
            this.WeekLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.WeekLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.WeekLabel.Location = new System.Drawing.Point(32, 32);
            this.WeekLabel.Name = "WeekLabel";
            this.WeekLabel.Size = new System.Drawing.Size(100, 16);
            this.WeekLabel.TabIndex = 1;
            this.WeekLabel.Text = "Week";
            // 
            // StartWeek
            // 
            this.StartWeek.BackColor = System.Drawing.SystemColors.Window;
            this.StartWeek.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.StartWeek.Location = new System.Drawing.Point(32, 64);
            this.StartWeek.Name = "StartWeek";
            this.StartWeek.ReadOnly = true;
            this.StartWeek.Size = new System.Drawing.Size(113, 21);
            this.StartWeek.TabIndex = 1;
            this.StartWeek.Wrap = true;
            // 
            // OncePanelWithHour
            // 
            this.OncePanelWithHour.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OncePanelWithHour.Controls.Add(this.tpRunOnce);
            this.OncePanelWithHour.Controls.Add(this.OnceHourLabel);
            this.OncePanelWithHour.Controls.Add(this.OncePanel);
            this.OncePanelWithHour.Location = new System.Drawing.Point(0, 56);
            this.OncePanelWithHour.Name = "OncePanelWithHour";
            this.OncePanelWithHour.Size = new System.Drawing.Size(742, 186);
            this.OncePanelWithHour.TabIndex = 46;
            this.OncePanelWithHour.Visible = false;
            // 
            // OnceHourLabel
            // 
            this.OnceHourLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.OnceHourLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.OnceHourLabel.Location = new System.Drawing.Point(8, 8);
            this.OnceHourLabel.Name = "OnceHourLabel";
            this.OnceHourLabel.Size = new System.Drawing.Size(154, 19);
            this.OnceHourLabel.TabIndex = 9;
            this.OnceHourLabel.Text = "Hour";
            // 
            // OncePanel
            // 
            this.OncePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OncePanel.BackColor = System.Drawing.Color.White;
            this.OncePanel.Controls.Add(this.datePicker);
            this.OncePanel.Controls.Add(this.DateLabel);
            this.OncePanel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OncePanel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.OncePanel.Location = new System.Drawing.Point(8, 40);
            this.OncePanel.Name = "OncePanel";
            this.OncePanel.Size = new System.Drawing.Size(734, 90);
            this.OncePanel.TabIndex = 12;
            this.OncePanel.TabStop = false;
            this.OncePanel.Text = "Start at";
            // 
            // datePicker
            // 
            this.datePicker.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.datePicker.Location = new System.Drawing.Point(136, 40);
            this.datePicker.Name = "datePicker";
            this.datePicker.Size = new System.Drawing.Size(240, 21);
            this.datePicker.TabIndex = 1;
            // 
            // DateLabel
            // 
            this.DateLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.DateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.DateLabel.Location = new System.Drawing.Point(32, 40);
            this.DateLabel.Name = "DateLabel";
            this.DateLabel.Size = new System.Drawing.Size(100, 16);
            this.DateLabel.TabIndex = 1;
            this.DateLabel.Text = "Date";
            // 
            // multiDayPanel
            // 
            this.multiDayPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.multiDayPanel.Controls.Add(this.lbScheduledRuns);
            this.multiDayPanel.Controls.Add(this.ScheduledRunsLabel);
            this.multiDayPanel.Controls.Add(this.btnAdd);
            this.multiDayPanel.Controls.Add(this.tpMultiDays);
            this.multiDayPanel.Controls.Add(this.btnRemove);
            this.multiDayPanel.Controls.Add(this.multiHoursLabel);
            this.multiDayPanel.Location = new System.Drawing.Point(0, 56);
            this.multiDayPanel.Name = "multiDayPanel";
            this.multiDayPanel.Size = new System.Drawing.Size(739, 156);
            this.multiDayPanel.TabIndex = 47;
            this.multiDayPanel.Visible = false;
            // 
            // lbScheduledRuns
            // 
            this.lbScheduledRuns.Location = new System.Drawing.Point(168, 40);
            this.lbScheduledRuns.Name = "lbScheduledRuns";
            this.lbScheduledRuns.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbScheduledRuns.Size = new System.Drawing.Size(128, 95);
            this.lbScheduledRuns.TabIndex = 2;
            this.lbScheduledRuns.SelectedIndexChanged += new System.EventHandler(this.lbScheduledRuns_SelectedIndexChanged);
            // 
            // ScheduledRunsLabel
            // 
            this.ScheduledRunsLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ScheduledRunsLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ScheduledRunsLabel.Location = new System.Drawing.Point(8, 48);
            this.ScheduledRunsLabel.Name = "ScheduledRunsLabel";
            this.ScheduledRunsLabel.Size = new System.Drawing.Size(144, 16);
            this.ScheduledRunsLabel.TabIndex = 22;
            this.ScheduledRunsLabel.Text = "Scheduled runs";
            // 
            // btnAdd
            // 
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAdd.Location = new System.Drawing.Point(312, 6);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(85, 23);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);

            // 
            // btnRemove
            // 
            this.btnRemove.Enabled = false;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRemove.Location = new System.Drawing.Point(312, 40);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(85, 23);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "Remove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // multiHoursLabel
            // 
            this.multiHoursLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.multiHoursLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.multiHoursLabel.Location = new System.Drawing.Point(8, 8);
            this.multiHoursLabel.Name = "multiHoursLabel";
            this.multiHoursLabel.Size = new System.Drawing.Size(154, 19);
            this.multiHoursLabel.TabIndex = 9;
            this.multiHoursLabel.Text = "Hour";
            // 
            // WeekPanelWithTime
            // 
            this.WeekPanelWithTime.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.WeekPanelWithTime.Controls.Add(this.WeekPanel);
            this.WeekPanelWithTime.Controls.Add(this.tpWeek);
            this.WeekPanelWithTime.Controls.Add(this.WeekHourLabel);
            this.WeekPanelWithTime.Location = new System.Drawing.Point(0, 56);
            this.WeekPanelWithTime.Name = "WeekPanelWithTime";
            this.WeekPanelWithTime.Size = new System.Drawing.Size(742, 184);
            this.WeekPanelWithTime.TabIndex = 44;
            this.WeekPanelWithTime.Visible = false;
            // 
            // WeekPanel
            // 
            this.WeekPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.WeekPanel.BackColor = System.Drawing.Color.Transparent;
            this.WeekPanel.Controls.Add(this.lblDay7);
            this.WeekPanel.Controls.Add(this.lblDay6);
            this.WeekPanel.Controls.Add(this.lblDay5);
            this.WeekPanel.Controls.Add(this.lblDay4);
            this.WeekPanel.Controls.Add(this.lblDay3);
            this.WeekPanel.Controls.Add(this.lblDay2);
            this.WeekPanel.Controls.Add(this.lblDay1);
            this.WeekPanel.Controls.Add(this.cbxDay1);
            this.WeekPanel.Controls.Add(this.cbxDay2);
            this.WeekPanel.Controls.Add(this.cbxDay3);
            this.WeekPanel.Controls.Add(this.cbxDay4);
            this.WeekPanel.Controls.Add(this.cbxDay5);
            this.WeekPanel.Controls.Add(this.cbxDay6);
            this.WeekPanel.Controls.Add(this.cbxDay7);
            this.WeekPanel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.WeekPanel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.WeekPanel.Location = new System.Drawing.Point(8, 40);
            this.WeekPanel.Name = "WeekPanel";
            this.WeekPanel.Size = new System.Drawing.Size(734, 140);
            this.WeekPanel.TabIndex = 5;
            this.WeekPanel.TabStop = false;
            this.WeekPanel.Text = "Start at";
            // 
            // lblDay7
            // 
            this.lblDay7.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblDay7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDay7.Location = new System.Drawing.Point(48, 96);
            this.lblDay7.Name = "lblDay7";
            this.lblDay7.Size = new System.Drawing.Size(82, 24);
            this.lblDay7.TabIndex = 7;
            this.lblDay7.Text = "Sunday";
            this.lblDay7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDay6
            // 
            this.lblDay6.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblDay6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDay6.Location = new System.Drawing.Point(258, 64);
            this.lblDay6.Name = "lblDay6";
            this.lblDay6.Size = new System.Drawing.Size(95, 24);
            this.lblDay6.TabIndex = 6;
            this.lblDay6.Text = "Saturday";
            this.lblDay6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDay5
            // 
            this.lblDay5.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblDay5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDay5.Location = new System.Drawing.Point(153, 64);
            this.lblDay5.Name = "lblDay5";
            this.lblDay5.Size = new System.Drawing.Size(83, 24);
            this.lblDay5.TabIndex = 13;
            this.lblDay5.Text = "Friday";
            this.lblDay5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDay4
            // 
            this.lblDay4.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblDay4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDay4.Location = new System.Drawing.Point(48, 64);
            this.lblDay4.Name = "lblDay4";
            this.lblDay4.Size = new System.Drawing.Size(82, 24);
            this.lblDay4.TabIndex = 4;
            this.lblDay4.Text = "Thursday";
            this.lblDay4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDay3
            // 
            this.lblDay3.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblDay3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDay3.Location = new System.Drawing.Point(258, 32);
            this.lblDay3.Name = "lblDay3";
            this.lblDay3.Size = new System.Drawing.Size(95, 24);
            this.lblDay3.TabIndex = 3;
            this.lblDay3.Text = "Wednesday";
            this.lblDay3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDay2
            // 
            this.lblDay2.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblDay2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDay2.Location = new System.Drawing.Point(153, 32);
            this.lblDay2.Name = "lblDay2";
            this.lblDay2.Size = new System.Drawing.Size(83, 24);
            this.lblDay2.TabIndex = 2;
            this.lblDay2.Text = "Tuesday";
            this.lblDay2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDay1
            // 
            this.lblDay1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblDay1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDay1.Location = new System.Drawing.Point(48, 32);
            this.lblDay1.Name = "lblDay1";
            this.lblDay1.Size = new System.Drawing.Size(82, 24);
            this.lblDay1.TabIndex = 1;
            this.lblDay1.Text = "Monday";
            this.lblDay1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbxDay1
            // 
            this.cbxDay1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbxDay1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cbxDay1.ForeColor = System.Drawing.Color.Black;
            this.cbxDay1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbxDay1.Location = new System.Drawing.Point(32, 32);
            this.cbxDay1.Name = "cbxDay1";
            this.cbxDay1.Size = new System.Drawing.Size(20, 24);
            this.cbxDay1.TabIndex = 0;
            // 
            // cbxDay2
            // 
            this.cbxDay2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbxDay2.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cbxDay2.ForeColor = System.Drawing.Color.Black;
            this.cbxDay2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbxDay2.Location = new System.Drawing.Point(137, 32);
            this.cbxDay2.Name = "cbxDay2";
            this.cbxDay2.Size = new System.Drawing.Size(20, 24);
            this.cbxDay2.TabIndex = 1;
            // 
            // cbxDay3
            // 
            this.cbxDay3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbxDay3.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cbxDay3.ForeColor = System.Drawing.Color.Black;
            this.cbxDay3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbxDay3.Location = new System.Drawing.Point(242, 32);
            this.cbxDay3.Name = "cbxDay3";
            this.cbxDay3.Size = new System.Drawing.Size(20, 24);
            this.cbxDay3.TabIndex = 2;
            // 
            // cbxDay4
            // 
            this.cbxDay4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbxDay4.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cbxDay4.ForeColor = System.Drawing.Color.Black;
            this.cbxDay4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbxDay4.Location = new System.Drawing.Point(32, 64);
            this.cbxDay4.Name = "cbxDay4";
            this.cbxDay4.Size = new System.Drawing.Size(20, 24);
            this.cbxDay4.TabIndex = 3;
            // 
            // cbxDay5
            // 
            this.cbxDay5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbxDay5.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cbxDay5.ForeColor = System.Drawing.Color.Black;
            this.cbxDay5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbxDay5.Location = new System.Drawing.Point(137, 64);
            this.cbxDay5.Name = "cbxDay5";
            this.cbxDay5.Size = new System.Drawing.Size(20, 24);
            this.cbxDay5.TabIndex = 5;
            // 
            // cbxDay6
            // 
            this.cbxDay6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbxDay6.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cbxDay6.ForeColor = System.Drawing.Color.Black;
            this.cbxDay6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbxDay6.Location = new System.Drawing.Point(242, 64);
            this.cbxDay6.Name = "cbxDay6";
            this.cbxDay6.Size = new System.Drawing.Size(20, 24);
            this.cbxDay6.TabIndex = 5;
            // 
            // cbxDay7
            // 
            this.cbxDay7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbxDay7.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cbxDay7.ForeColor = System.Drawing.Color.Black;
            this.cbxDay7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbxDay7.Location = new System.Drawing.Point(32, 96);
            this.cbxDay7.Name = "cbxDay7";
            this.cbxDay7.Size = new System.Drawing.Size(20, 24);
            this.cbxDay7.TabIndex = 6;
            // 
            // WeekHourLabel
            // 
            this.WeekHourLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.WeekHourLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.WeekHourLabel.Location = new System.Drawing.Point(8, 8);
            this.WeekHourLabel.Name = "WeekHourLabel";
            this.WeekHourLabel.Size = new System.Drawing.Size(154, 19);
            this.WeekHourLabel.TabIndex = 6;
            this.WeekHourLabel.Text = "Hour";
            // 
            // FreqLabel
            // 
            this.FreqLabel.AutoSize = true;
            this.FreqLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.FreqLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.FreqLabel.Location = new System.Drawing.Point(8, 25);
            this.FreqLabel.Name = "FreqLabel";
            this.FreqLabel.Size = new System.Drawing.Size(108, 13);
            this.FreqLabel.TabIndex = 38;
            this.FreqLabel.Text = "Perform this task:";
            // 
            // ScheduleTypeName
            // 
            this.ScheduleTypeName.BackColor = System.Drawing.SystemColors.Window;
            this.ScheduleTypeName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ScheduleTypeName.ItemHeight = 13;
            this.ScheduleTypeName.Items.AddRange(new object[] {
            "Monthly",
            "Weekly",
            "Daily",
            "Once"});
            this.ScheduleTypeName.Location = new System.Drawing.Point(168, 25);
            this.ScheduleTypeName.Name = "ScheduleTypeName";
            this.ScheduleTypeName.Size = new System.Drawing.Size(128, 21);
            this.ScheduleTypeName.TabIndex = 3;
            this.ScheduleTypeName.SelectedIndexChanged += new System.EventHandler(this.ScheduleType_SelectedIndexChanged);
            // 
            // retentionGroupBox
            // 
            this.retentionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.retentionGroupBox.Controls.Add(this.retentionControl);
            this.retentionGroupBox.Location = new System.Drawing.Point(3, 257);
            this.retentionGroupBox.Name = "retentionGroupBox";
            this.retentionGroupBox.Size = new System.Drawing.Size(754, 61);
            this.retentionGroupBox.TabIndex = 58;
            this.retentionGroupBox.TabStop = false;
            this.retentionGroupBox.Text = "Set retention";
            // 
            // WizardLabel
            // 
            this.WizardLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.WizardLabel.AutoSize = true;
            this.WizardLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.WizardLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.WizardLabel.Location = new System.Drawing.Point(13, 331);
            this.WizardLabel.Name = "WizardLabel";
            this.WizardLabel.Size = new System.Drawing.Size(334, 13);
            this.WizardLabel.TabIndex = 43;
            this.WizardLabel.Text = "Pick frequency and starting time of default scheduler task";
            this.WizardLabel.Visible = false;

            // 
            // SizeHeader
            // 
            this.SizeHeader.Text = "Size";
            this.SizeHeader.Width = 104;
            // 
            // tpOther
            // 
            this.tpOther.CustomFormat = "H:mm";
            this.tpOther.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.tpOther.Location = new System.Drawing.Point(168, 6);
            this.tpOther.Name = "tpOther";
            this.tpOther.ShowUpDown = true;
            this.tpOther.Size = new System.Drawing.Size(128, 21);
            this.tpOther.TabIndex = 0;
            // 
            // tpRunOnce
            // 
            this.tpRunOnce.CustomFormat = "H:mm";
            this.tpRunOnce.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.tpRunOnce.Location = new System.Drawing.Point(168, 6);
            this.tpRunOnce.Name = "tpRunOnce";
            this.tpRunOnce.ShowUpDown = true;
            this.tpRunOnce.Size = new System.Drawing.Size(128, 21);
            this.tpRunOnce.TabIndex = 0;
            // 
            // tpMultiDays
            // 
            this.tpMultiDays.CustomFormat = "H:mm";
            this.tpMultiDays.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.tpMultiDays.Location = new System.Drawing.Point(168, 6);
            this.tpMultiDays.Name = "tpMultiDays";
            this.tpMultiDays.ShowUpDown = true;
            this.tpMultiDays.Size = new System.Drawing.Size(128, 21);
            this.tpMultiDays.TabIndex = 0;
            // 
            // tpWeek
            // 
            this.tpWeek.CustomFormat = "H:mm";
            this.tpWeek.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.tpWeek.Location = new System.Drawing.Point(168, 6);
            this.tpWeek.Name = "tpWeek";
            this.tpWeek.ShowUpDown = true;
            this.tpWeek.Size = new System.Drawing.Size(128, 21);
            this.tpWeek.TabIndex = 0;
            // 
            // retentionControl
            // 
            this.retentionControl.DaysText = "DAYSLABEL";
            this.retentionControl.LimitedOptionText = "";
            this.retentionControl.Location = new System.Drawing.Point(11, 18);
            this.retentionControl.Margin = new System.Windows.Forms.Padding(4);
            this.retentionControl.Name = "retentionControl";
            this.retentionControl.OlderText = "OLDER_THAN";
            this.retentionControl.PriorText = "DEFAULT_TEXT";
            this.retentionControl.RetentionValue = 0;
            this.retentionControl.Size = new System.Drawing.Size(698, 36);
            this.retentionControl.TabIndex = 57;
            this.retentionControl.UnlimitedOptionText = "";
            // 
            // ScheduleTaskView
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.MainPanel);
            this.Name = "ScheduleTaskView";
            this.Size = new System.Drawing.Size(780, 365);
            this.MainPanel.ResumeLayout(false);
            this.DetailsPanel.ResumeLayout(false);
            this.DetailsPanel.PerformLayout();
            this.scheduleGroupBox.ResumeLayout(false);
            this.scheduleGroupBox.PerformLayout();
            this.FrequentlyPanelWithHour.ResumeLayout(false);
            this.FrequencyPanel.ResumeLayout(false);
            this.OncePanelWithHour.ResumeLayout(false);
            this.OncePanel.ResumeLayout(false);
            this.multiDayPanel.ResumeLayout(false);
            this.WeekPanelWithTime.ResumeLayout(false);
            this.WeekPanel.ResumeLayout(false);
            this.retentionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #region Properties

        /// <summary>
        /// Only stores the flag; nothing else in this class reads runOnceDone.
        /// </summary>
        public bool RunOnceDone
        {
            get
            {
                return runOnceDone;
            }
            set
            {
                runOnceDone = value;
            }
        }
        /// <summary>
        /// Read by CanDeactivate and Deactivated. BeforeActivate and InitializeView reset it to
        /// false, so callers must set it after activation for leaving the view to validate and
        /// save.
        /// </summary>
        public bool SaveTaskWhenDeactivate
        {
            get
            {
                return saveTaskWhenDeactivate;
            }

            set
            {
                saveTaskWhenDeactivate = value;
            }
        }

        /// <summary>
        /// Returns the task being edited. It is null before activation and after Deactivated.
        /// </summary>
        public ScheduleTask CurrentTask
        {
            get
            {
              return editedTask;
            }
        }

        #endregion

        #region IView implementation

        /// <summary>
        /// The view may open only in the new-task state, or in the edit state when the state data
        /// carries a task. Any other state name is refused.
        /// </summary>
        bool IView.CanActivate(bool onActivation)
        {
            return VerifyScheduleTaskState();
        }

        /// <summary>
        /// AppointTask reads task.RealScheduler, so the state data must carry a task here, even in
        /// the new-task state.
        /// </summary>
        void IView.BeforeActivate()
        {
             editedTask = GetControllerData().Task;
             AppointTask(editedTask);
             saveTaskWhenDeactivate = false;
        }

        void IView.Activated()
        {
        }

        /// <summary>
        /// With saving off, leaving is always allowed. Otherwise a failed check shows a message
        /// through ProcessValidation and keeps the view open.
        /// </summary>
        bool IView.CanDeactivate(bool onDeactivation)
        {
            if ( !saveTaskWhenDeactivate )
            {
                return true;                
            }
            
            return IsTaskValid();      
        }

        /// <summary>
        /// Saving writes into the task object held by the state data. Clearing editedTask
        /// afterwards makes TaskUpdated ignore any later events.
        /// </summary>
        void IView.Deactivated()
        {
            if (saveTaskWhenDeactivate)
            {
                DoSaveTask();
            }

            editedTask = null;
        }

        #endregion

        #region IViewIdle implementation

        void IViewIdle.DoIdle()
        {
        }

        #endregion
        #region Appointment of task

        /// <summary>
        /// Selecting the combo item fires ScheduleType_SelectedIndexChanged, so the right panel is
        /// shown before UpdateView binds values. The scheduler's type must be one of the combo
        /// items, because UpdateView picks the Bind method, and the cast of RealScheduler, from the
        /// selected item.
        /// </summary>
        public void AppointTask(ScheduleTask task)
        {
            editedTask = task;

            SetRequiredTaskType(task.RealScheduler.ScheduleType);

            UpdateView();
        }

        /// <summary>
        /// Linear search that stops at the first item whose Type matches. With no match, the
        /// current selection stays as it is.
        /// </summary>
        private void SetRequiredTaskType(ScheduleType type)
        {
            for (int i = 0; i < ScheduleTypeName.Items.Count; i++)
            {
                if (((ScheduleItem)ScheduleTypeName.Items[i]).Type == type)
                {
                    ScheduleTypeName.SelectedIndex = i;
                    break;
                }
            }
        }
        
        /// <summary>
        /// Restyles the view for use in a wizard: transparent backgrounds, black text and no
        /// border. It also reveals WizardLabel, which the designer hides.
        /// </summary>
        public void DoPopulateWizardStyle()
        {
            DetailsPanel.BackColor = Color.Transparent;
            
            FrequencyPanel.BackColor = Color.Transparent;
            OncePanel.BackColor = Color.Transparent;
            WeekPanel.BackColor = Color.Transparent;

            FrequencyPanel.ForeColor = Color.Black;
            OncePanel.ForeColor = Color.Black;
            WeekPanel.ForeColor = Color.Black;
            WeekLabel.ForeColor = Color.Black;
            DateLabel.ForeColor = Color.Black;
            DayLabel.ForeColor = Color.Black;
            HourLabel.ForeColor = Color.Black;
            OnceHourLabel.ForeColor = Color.Black;
            WeekHourLabel.ForeColor = Color.Black;
            FreqLabel.ForeColor = Color.Black;

            WizardLabel.ForeColor = Color.Black;
            WizardLabel.Visible = true;
            DetailsPanel.BorderStyle = BorderStyle.None;
            DetailsPanel.BackColor = Color.Transparent;
        }

        /// <summary>
        /// The as cast yields null when the state data is another type, and callers dereference
        /// .Task on the result directly.
        /// </summary>
        private ScheduleTaskStateData GetControllerData()
        {
            return Controller.State.Data as ScheduleTaskStateData;
        }

        /// <summary>
        /// Only these two controller state names allow activation.
        /// </summary>
        private bool VerifyScheduleTaskState()
        {
            switch (Controller.State.Name)
            {
                case "new-scheduler-task":
                    return true;
                case "edit-scheduler-task":
                    return (GetControllerData().Task != null);
            }

            return false;
        }

        #endregion

        #region Update UI

        /// <summary>
        /// Only hour and minute matter, because every picker shows H:mm; the date part is a fixed
        /// filler. For StartHour 14 and StartMinute 5 the picker shows 14:05.
        /// </summary>
        private DateTime GetScheduledTime()
        {
            return new DateTime(1990, 5, 1, editedTask.RealScheduler.StartHour, editedTask.RealScheduler.StartMinute, 0);
        }

        /// <summary>
        /// With no type selected, nothing is bound, and the retention value is not set either.
        /// </summary>
        public void UpdateView()
        {
            if (ScheduleTypeName.SelectedItem !=null)
            {
                ScheduleType type = ((ScheduleItem) ScheduleTypeName.SelectedItem).Type;
                switch (type)
                {
                    case ScheduleType.Once:
                        BindOnce();
                        break;
                    case ScheduleType.Weekly:
                        BindWeekly();
                        break;
                    case ScheduleType.MultipleDaily:
                        BindMultipleDaily();
                        break;
                    case ScheduleType.Monthly:
                        BindMonthly();
                        break;
                }

                retentionControl.RetentionValue = editedTask.RetentionValue;
            }
            
        }

        /// <summary>
        /// Converts scheduler values back to reversed list indices. StartWeek 0 gives index 4 - 0 -
        /// 1 = 3, the FIRST entry. StartDay 1 gives index 7 - 1 - 1 = 5, the MONDAY entry.
        /// </summary>
        private void BindMonthly()
        {
            tpOther.Value = GetScheduledTime();

            Monthly monthly = (Monthly)editedTask.RealScheduler;

            StartWeek.SelectedIndex = StartWeek.Items.Count - monthly.StartWeek - 1;
            StartDay.SelectedIndex = StartDay.Items.Count - monthly.StartDay - 1;
        }
        /// <summary>
        /// The entry picker is preset to fifteen minutes from now rather than taken from the task.
        /// The task's times go through the TimeList setter, which stores a Clone() and refreshes
        /// the list box.
        /// </summary>
        private void BindMultipleDaily()
        {
            tpMultiDays.Value = DateTime.Now.AddMinutes(15);
            TimeList = ((MultipleDaily)editedTask.RealScheduler).MultiTimes;
        }
        /// <summary>
        /// Day numbers 1 to 7 map to cbxDay1 to cbxDay7, which Localize labels Monday to Sunday.
        /// </summary>
        private void BindWeekly()
        {
            tpWeek.Value = GetScheduledTime();

            BindDaysChecks(((Weekly)editedTask.RealScheduler).StartDays); 
        }
        /// <summary>
        /// datePicker receives the whole RunOnceDate, while the time of day is shown separately in
        /// tpRunOnce.
        /// </summary>
        private void BindOnce()
        {
            tpRunOnce.Value = GetScheduledTime();
            datePicker.Value = ((Once) editedTask.RealScheduler).RunOnceDate;
        }

        /// <summary>
        /// Only numbers 1 to 7 tick a box; other values are ignored, and duplicates change nothing.
        /// </summary>
        private void BindDaysChecks(ICollection<int> list)
        {
            cbxDay1.Checked = list.Contains(1);
            cbxDay2.Checked = list.Contains(2);
            cbxDay3.Checked = list.Contains(3);
            cbxDay4.Checked = list.Contains(4);
            cbxDay5.Checked = list.Contains(5);
            cbxDay6.Checked = list.Contains(6);
            cbxDay7.Checked = list.Contains(7);
        }

        #endregion     
        #region Validation
        /// <summary>
        /// Shows the message for each failure status and, for some of them, focuses the control to
        /// fix. Correct and any unlisted status fall to default and show nothing.
        /// </summary>
        private void ProcessValidation(TaskValidationStatus status)
        {
            switch (status)
            {
                case TaskValidationStatus.NoTimeSelected:
                    MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("NO_TIMEITEM_SPECIFIED"), true);
                    btnAdd.Focus();
                    break;

                case TaskValidationStatus.RunOnceInPast:
                    MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("RUNONCE_DATE_ERROR"), true);
                    break;

                case TaskValidationStatus.NoMonthlySelected:
                    MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("TASK_DAY_QUERY"), true);
                    StartDay.Focus();
                    break;

                case TaskValidationStatus.NoWeeklyDaySelected:
                    MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("TASK_ONEDAY_REQUIRED"), true);
                    break;

                case TaskValidationStatus.NoMonthlyWeekSelected:
                    MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("TASK_WEEK_QUERY"), true);
                    StartWeek.Focus();
                    break;

                default:
                    break;
            }

        }

        /// <summary>
        /// Builds a throwaway scheduler from the controls without touching editedTask, so a failed
        /// check leaves the task unchanged. Validity comes entirely from that scheduler's IsValid.
        /// </summary>
        public bool IsTaskValid()
        {
            BaseScheduler scheduler = null;
            switch (((ScheduleItem)ScheduleTypeName.SelectedItem).Type)
            {
                case ScheduleType.Once:
                    scheduler = BackBindOnce();
                    break;
                case ScheduleType.Weekly:
                    scheduler = BackBindWeekly();
                    break;
                case ScheduleType.MultipleDaily:
                    scheduler = BackBindMultipleDaily();
                    break;
                case ScheduleType.Monthly:
                    scheduler = BackBindMonthly();
                    break;
            }

            TaskValidationStatus status = scheduler.IsValid;
            if (status != TaskValidationStatus.Correct)
            {
                ProcessValidation(status);
            }

            return (status == TaskValidationStatus.Correct);
        }

        #endregion

        #region Getting data

        /// <summary>
        /// test is taken before StartHour and StartMinute are overwritten, so it holds the new
        /// object's default moment. RunOnceDone is reset to false only when the entered moment
        /// differs from that default. With tpRunOnce at 9:30, the run date becomes the picked day
        /// at 09:30:00, and the picker's own time of day is dropped.
        /// </summary>
        private Once BackBindOnce()
        {
            Once once = new Once();
            
            DateTime test = new DateTime(once.RunOnceDate.Year, once.RunOnceDate.Month, once.RunOnceDate.Day, once.StartHour,
                once.StartMinute, 0);
            
            once.StartHour = tpRunOnce.Value.Hour;
            once.StartMinute = tpRunOnce.Value.Minute;
            once.RunOnceDate = new DateTime(datePicker.Value.Year, datePicker.Value.Month, datePicker.Value.Day, once.StartHour, once.StartMinute, 0);
            if (once.RunOnceDate != test)
            {
                once.RunOnceDone = false;
            }
            return once;
        }

        /// <summary>
        /// Clear guarantees that only checked days end up in the list, added in ascending order.
        /// With Monday and Friday checked, StartDays becomes {1, 5}.
        /// </summary>
        private Weekly BackBindWeekly()
        {
            Weekly weekly = new Weekly();
            weekly.StartDays.Clear();
            if (cbxDay1.Checked) weekly.StartDays.Add(1);
            if (cbxDay2.Checked) weekly.StartDays.Add(2);
            if (cbxDay3.Checked) weekly.StartDays.Add(3);
            if (cbxDay4.Checked) weekly.StartDays.Add(4);
            if (cbxDay5.Checked) weekly.StartDays.Add(5);
            if (cbxDay6.Checked) weekly.StartDays.Add(6);
            if (cbxDay7.Checked) weekly.StartDays.Add(7);

            weekly.StartHour = tpWeek.Value.Hour;
            weekly.StartMinute = tpWeek.Value.Minute;

            return weekly;
        }

        /// <summary>
        /// The getter hands out timeList.Clone(), not the working list that the Add and Remove
        /// buttons change.
        /// </summary>
        private MultipleDaily BackBindMultipleDaily()
        {
            return new MultipleDaily {MultiTimes = TimeList};
        }

        /// <summary>
        /// This is the inverse of BindMonthly's index conversion. StartWeek index 3 (FIRST) gives 4
        /// - 3 - 1 = 0, and StartDay index 5 (MONDAY) gives 7 - 5 - 1 = 1.
        /// </summary>
        private Monthly BackBindMonthly()
        {
            Monthly monthly = new Monthly
                                  {
                                      StartWeek = StartWeek.Items.Count - StartWeek.SelectedIndex - 1,
                                      StartDay = StartDay.Items.Count - StartDay.SelectedIndex - 1,
                                      StartHour = tpOther.Value.Hour,
                                      StartMinute = tpOther.Value.Minute
                                  };
            return monthly;
        }

        #endregion

        #region Saving data

        /// <summary>
        /// Replaces the scheduler object rather than changing it. LastStart is read before the swap
        /// and copied onto the new scheduler, so the record of the last run survives a change of
        /// type. Nothing is validated here; CanDeactivate calls IsTaskValid before Deactivated
        /// saves.
        /// </summary>
        public void DoSaveTaskProperties()
        {
            DateTime lastExecution = editedTask.RealScheduler.LastStart;
            switch (((ScheduleItem)ScheduleTypeName.SelectedItem).Type)
            {
                case ScheduleType.Once:
                    editedTask.RealScheduler = BackBindOnce();
                    break;
                case ScheduleType.Weekly:
                    editedTask.RealScheduler = BackBindWeekly();
                    break;
                case ScheduleType.MultipleDaily:
                    editedTask.RealScheduler = BackBindMultipleDaily();
                    break;
                case ScheduleType.Monthly:
                    editedTask.RealScheduler = BackBindMonthly();
                    break;
            }

            editedTask.RealScheduler.LastStart = lastExecution;
            editedTask.RetentionValue = retentionControl.RetentionValue;
        }

        public void DoSaveTask()
        {
            DoSaveTaskProperties();
        }

        #endregion
        #region Events

        /// <summary>
        /// All four panels share the position (0, 56), and each case shows one of them and hides
        /// the other three. FrequencyPanel sits inside FrequentlyPanelWithHour, so setting it
        /// visible only shows when that parent is visible.
        /// </summary>
        private void ScheduleType_SelectedIndexChanged(object sender, EventArgs e)
        {
            Point p = new Point(0, 56);

            switch (((ScheduleItem)ScheduleTypeName.SelectedItem).Type)
            {
                case ScheduleType.Once:
                    OncePanelWithHour.Visible = true;
                    OncePanelWithHour.Location = p;
                    FrequencyPanel.Visible = true;
                    FrequentlyPanelWithHour.Visible = false;
                    WeekPanelWithTime.Visible = false;
                    multiDayPanel.Visible = false;
                    break;

                case ScheduleType.MultipleDaily:
                    multiDayPanel.Location = p;
                    multiDayPanel.Visible = true;
                    OncePanelWithHour.Visible = false;
                    FrequencyPanel.Visible = true;
                    FrequentlyPanelWithHour.Visible = false;
                    WeekPanelWithTime.Visible = false;
                    break;

                case ScheduleType.Weekly:
                    WeekPanelWithTime.Visible = true;
                    WeekPanelWithTime.Location = p;
                    FrequencyPanel.Visible = true;
                    OncePanelWithHour.Visible = false;
                    FrequentlyPanelWithHour.Visible = false;
                    multiDayPanel.Visible = false;
                    break;

                case ScheduleType.Monthly:
                    FrequentlyPanelWithHour.Visible = true;
                    FrequentlyPanelWithHour.Location = p;
                    FrequencyPanel.Visible = true;
                    OncePanelWithHour.Visible = false;
                    WeekPanelWithTime.Visible = false;
                    multiDayPanel.Visible = false;
                    break;
            }

        }
        
        /// <summary>
        /// Tasks are matched by TaskName, and the fresh task is read from the controller state, not
        /// from e.Task. Invoke moves the rebind onto the combo's UI thread when the event comes
        /// from another thread. Values not yet saved in the controls are overwritten.
        /// </summary>
        private void TaskUpdated(object sender, TaskUpdatedEventArgs e)
        {
            if (editedTask != null && e.Task.TaskName == editedTask.TaskName)
            {
                ScheduleTask task = GetControllerData().Task;
                if (ScheduleTypeName.InvokeRequired)
                {
                    Action<ScheduleTask> d = AppointTask;

                    ScheduleTypeName.Invoke(d, new object[] { task });
                }
                else
                {
                    AppointTask(task);
                }
            }
        }

        #endregion

        /// <summary>
        /// Working list for the multi-daily panel. The list box mirrors it index for index, and
        /// btnRemove_Click relies on that.
        /// </summary>
        private TimeList timeList = new TimeList();
        private ScheduleTask editedTask;
        private bool saveTaskWhenDeactivate;
        private bool runOnceDone;


        /// <summary>
        /// Index 0 of each reversed list is SATURDAY and FOURTH, which BackBindMonthly reads as day
        /// 6 and week 3. Selecting MultipleDaily fires the panel switch.
        /// </summary>
        private void SetDefaults()
        {
            StartDay.SelectedIndex = 0;
            StartWeek.SelectedIndex = 0;
            for (int i = 0; i < ScheduleTypeName.Items.Count; i++)
            {
                if (((ScheduleItem)ScheduleTypeName.Items[i]).Type == ScheduleType.MultipleDaily)
                {
                    ScheduleTypeName.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Does the same work as IView.BeforeActivate, for callers that drive the view directly.
        /// </summary>
        public void InitializeView()
        {
            editedTask = GetControllerData().Task;
            AppointTask(editedTask);
            saveTaskWhenDeactivate = false;
        }

        /// <summary>
        /// Both up-down lists are filled in reverse, and BindMonthly and BackBindMonthly undo that
        /// with Count - index - 1. Changing the number or order of entries here changes which
        /// stored value each entry means.
        /// </summary>
        protected void Localize()
        {
            WizardLabel.Text = ResourceStrings.GetString("DEFAULTSCHEDULE_TEXT");
            FreqLabel.Text = ResourceStrings.GetString("FREQLABEL");
            FrequencyPanel.Text = ResourceStrings.GetString("FREQUENCYPANEL");
            OncePanel.Text = ResourceStrings.GetString("FREQUENCYPANEL");
            WeekPanel.Text = ResourceStrings.GetString("FREQUENCYPANEL");
            WeekLabel.Text = ResourceStrings.GetString("WEEKLABEL");
            DateLabel.Text = ResourceStrings.GetString("DATELABEL");
            DayLabel.Text = ResourceStrings.GetString("DAYLABEL");
            string hourLabel = ResourceStrings.GetString("HOURLABEL") + ":";
            HourLabel.Text = hourLabel;
            OnceHourLabel.Text = hourLabel;
            WeekHourLabel.Text = hourLabel;
            SizeHeader.Text = ResourceStrings.GetString("FILEVIEW_SIZE_COLUMN");

            ScheduleTypeName.Items.Clear();
            ScheduleTypeName.Items.AddRange(PresentationHelper.GetScheduleTypeItems().ToArray());


            StartWeek.Items.Clear();

            StartWeek.Items.Add(" " + ResourceStrings.GetString("FOURTH"));
            StartWeek.Items.Add(" " + ResourceStrings.GetString("THIRD"));
            StartWeek.Items.Add(" " + ResourceStrings.GetString("SECOND"));
            StartWeek.Items.Add(" " + ResourceStrings.GetString("FIRST"));

            StartDay.Items.Clear();

            StartDay.Items.Add(" " + ResourceStrings.GetString("SATURDAY"));
            StartDay.Items.Add(" " + ResourceStrings.GetString("FRIDAY"));
            StartDay.Items.Add(" " + ResourceStrings.GetString("THURSDAY"));
            StartDay.Items.Add(" " + ResourceStrings.GetString("WEDNESDAY"));
            StartDay.Items.Add(" " + ResourceStrings.GetString("TUESDAY"));
            StartDay.Items.Add(" " + ResourceStrings.GetString("MONDAY"));
            StartDay.Items.Add(" " + ResourceStrings.GetString("SUNDAY"));

            lblDay1.Text = ResourceStrings.GetString("MONDAY");
            lblDay2.Text = ResourceStrings.GetString("TUESDAY");
            lblDay3.Text = ResourceStrings.GetString("WEDNESDAY");
            lblDay4.Text = ResourceStrings.GetString("THURSDAY");
            lblDay5.Text = ResourceStrings.GetString("FRIDAY");
            lblDay6.Text = ResourceStrings.GetString("SATURDAY");
            lblDay7.Text = ResourceStrings.GetString("SUNDAY");


            multiHoursLabel.Text = hourLabel;
            ScheduledRunsLabel.Text = ResourceStrings.GetString("SCHEDULED_RUNS") + ":";
            btnAdd.Text = ResourceStrings.GetString("ADD");
            btnRemove.Text = ResourceStrings.GetString("REMOVE");
            scheduleGroupBox.Text = ResourceStrings.GetString("SCHEDULE_BACKUP_TASK");
            retentionGroupBox.Text = ResourceStrings.GetString("SET_RETENTION");
            retentionControl.Localize(ResourceStrings.GetString("SCHEDULETASKS_LIMITED_TEXT"),ResourceStrings.GetString("SCHEDULETASKS_UNLIMITED_TEXT"));
        }

        /// <summary>
        /// The IndexOf check skips a time already in the list, according to Time's equality, so
        /// adding the same time twice adds one entry.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            Time t = new Time(tpMultiDays.Value);
            if (timeList.IndexOf(t) == -1)
                timeList.Add(t);

            UpdateListBox();
        }

        /// <summary>
        /// The getter and the setter both go through Clone(). The setter also redraws the list box.
        /// </summary>
        protected TimeList TimeList
        {
            get { return timeList.Clone(); }
            set
            {
                timeList = value.Clone();
                UpdateListBox();
            }
        }

        /// <summary>
        /// Rebuilds the list box from timeList, so list box index i is always timeList item i.
        /// BeginUpdate and EndUpdate suppress redrawing during the rebuild.
        /// </summary>
        protected void UpdateListBox()
        {
            lbScheduledRuns.BeginUpdate();
            lbScheduledRuns.Items.Clear();
            lbScheduledRuns.Items.AddRange(timeList.ToArray());
            lbScheduledRuns.EndUpdate();
        }

        /// <summary>
        /// Remove is enabled only while at least one entry is selected.
        /// </summary>
        private void lbScheduledRuns_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnRemove.Enabled = lbScheduledRuns.SelectedIndex >= 0;
        }

        /// <summary>
        /// The selected indices are copied before the list changes, then removed from the highest
        /// index down so earlier removals don't shift the ones still waiting. With {1, 3} selected,
        /// 3 goes first, then 1; in ascending order the second removal would hit the item that had
        /// been at 4. The finally block redraws the list box even if RemoveAt throws, then gives it
        /// focus.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                ArrayList arr = new ArrayList(lbScheduledRuns.SelectedIndices);  
                for (int i = arr.Count - 1; i >= 0; i--)
                    timeList.RemoveAt((int)arr[i]);
            }
            finally
            {
                UpdateListBox();
                lbScheduledRuns.Select();
            }
        }
    }
}
