/*
 * Edits the file filter of a backup schedule task or a restore task inside a WinForms user
 * control. AppointTask or AppointRestoreTask copies a task's filter items into two in-memory
 * lists, Exclude and Include, which are bound to the two list boxes. The radio buttons choose
 * which list is active and enable only that list's controls. Add and remove handlers change the
 * lists in place and then make the bound list boxes redraw through their CurrencyManager.
 * SaveFilterTask writes the lists, filter type and hidden-files flag back to the schedule task,
 * IsFilterModified compares them with it, and UndoFilterTask reloads the task to drop unsaved
 * edits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Common;
using DalnoVan.Common.Scheduler;
using DalnoVan.Common.StateConstants;
using DalnoVan.Forms;
using DalnoVan.Facade.Dialogs;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils;
using DalnoVan.Utils.IO;
using DalnoVan.Utils.System;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Views
{
    public class FilterView : UserControl, IView, IViewIdle
    {
        /// <summary>
        /// Holds one list per filter type, for Exclude and Include only. DataFilterType.None has no
        /// entry, so filters[None] throws. These list objects are created once and stay bound to
        /// the list boxes, so every reload refills them in place.
        /// </summary>
        private readonly IDictionary<DataFilterType, IList<FilterItem>> filters = new Dictionary<DataFilterType, IList<FilterItem>>();
        /// <summary>
        /// Maps each filter type to its radio button. AssociateFilterTypes also stores the key in
        /// each button's Tag, which is how the shared CheckedChanged handler finds the type.
        /// </summary>
        private readonly IDictionary<DataFilterType, RadioButton> filterButtons = new Dictionary<DataFilterType, RadioButton>();
        /// <summary>
        /// Format strings for each FilterItemType, filled once by Localize. Only AnyExtension,
        /// Folder and PathPattern have an entry.
        /// </summary>
        private readonly IDictionary<FilterItemType, string> filterItemTemplates = new Dictionary<FilterItemType, string>();

        /// <summary>
        /// Backing value for FileFilterType. Only filterTypeRadioButton_CheckedChanged writes it,
        /// so it always follows the last radio button that raised the event.
        /// </summary>
        private DataFilterType fileFilterType;
        private ListBox lstFilesToExclude;
        private ListBox lstFiles;
        private Button btnAddPattern;
        private Button btnAddTypesOnlyFiles;
        private Button btnAddTypes;
        private Button btnAddFolder;
        public Panel MainPanel;
        private TableLayoutPanel mainLayoutPanel;

        /// <summary>
        /// Only one of editedTask and editedRestoreTask is meant to be set at a time. AppointTask
        /// and AppointRestoreTask each clear the other.
        /// </summary>
        private ScheduleTask editedTask;
        private RestoreTask editedRestoreTask;
        private GroupBox pnlFilterBox;
        private Button btnRemoveOnlyFiles;
        private Button btnRemove;
        private RadioButton radioExceptFiles;
        private RadioButton radioOnlyFiles;
        private RadioButton radioAllFiles;
        private GroupBox pnlHiddenGroupBox;
        private CheckBox checkBoxHiddenFiles;
        private System.ComponentModel.IContainer components;
        private FolderBrowserDialog folderBrowse;

        public FilterView()
        {
            // The order matters. Controls must exist before AssociateFilterTypes wires them, and
            // Localize fills filterItemTemplates, which the list formatting needs.
            InitializeComponent();
            AssociateFilterTypes();
            Localize();
            // Rescales the children by the ratio of the average character size of an 8.25pt font
            // to that of the current font. For example, if Font is already 8.25pt, both ratios are
            // 1 and ScaleChilds changes nothing.
            Font f = new Font(Font.Name, 8.25f);
            SizeF newSize = Form.GetAutoScaleSize(f);
            SizeF oldSize = Form.GetAutoScaleSize(Font);
            ScaleChilds(this, newSize.Width / oldSize.Width, newSize.Height / oldSize.Height);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // subscribe to updating, while parent form loaded
            if (ParentForm is BackupTabView)
            {
                ((BackupTabView)ParentForm).TaskUpdated += TaskUpdated;
            }
        }

        /// <summary>
        /// Scales only the direct children of parentControl. Control.Scale also scales each child's
        /// own controls, so the whole tree below MainPanel is covered.
        /// </summary>
        private void ScaleChilds(Control parentControl, float ratioX, float ratioY)
        {
            foreach (Control ctrl in parentControl.Controls)
            {
                if(ratioX != 1.0f || ratioY != 1.0f)
                {
                    ctrl.Scale(new SizeF(ratioX, ratioY));
                }
            }
        }

        private void TaskUpdated(object sender, TaskUpdatedEventArgs e)
        {
            // Tasks are matched by name. The fresh task is read from the controller state, not
            // from e.Task, and reloading it through UpdateView rebuilds both lists, so any unsaved
            // edits are lost.
            if (editedTask != null && e.Task.TaskName == editedTask.TaskName)
            {
                editedTask = ((ScheduleTaskStateData) Controller.State.Data).Task;

                // The event can arrive on another thread, so the reload is marshalled to the UI
                // thread before it touches any controls.
                if (InvokeRequired)
                {
                    DalnoVan.Known.Objects.Framework.Action del = UpdateView;
                    Invoke(del);
                }
                else
                {
                    UpdateView();
                }
            }
        }

        protected void Localize()
        {
            // Profiles other than these two keep the designer's title text.
            switch (RemoteServiceSettings.Settings.UserProfile)
            {
                case UserProfileTypes.HomeUser:
                    pnlFilterBox.Text = ResourceStrings.GetString(@"FILTER_TITLEHOME");
                    break;
                case UserProfileTypes.BusinessUser:
                    pnlFilterBox.Text = ResourceStrings.GetString(@"FILTER_TITLE");
                    break;
            }
            checkBoxHiddenFiles.Text = ResourceStrings.GetString(@"FILTER_SHOWHIDDEN");

            radioExceptFiles.Text = ResourceStrings.GetString(@"FILTER_EXCEPTFILES");
            radioAllFiles.Text = ResourceStrings.GetString(@"FILTER_ALLFILES");
            radioOnlyFiles.Text = ResourceStrings.GetString(@"FILTER_ONLYFILES");

            btnAddFolder.Text = ResourceStrings.GetString(@"FILTER_ADDFOLDER");
            btnAddTypes.Text = ResourceStrings.GetString(@"FILTER_ADDFILETYPES");
            btnAddPattern.Text = ResourceStrings.GetString(@"FILTER_ADDPATHPATTERN");
            btnRemove.Text = ResourceStrings.GetString(@"REMOVE");
            btnAddTypesOnlyFiles.Text = ResourceStrings.GetString(@"FILTER_ADDFILETYPES");
            btnRemoveOnlyFiles.Text = ResourceStrings.GetString(@"REMOVE");
            pnlHiddenGroupBox.Text = ResourceStrings.GetString(@"FILTER_HIDDENFILES");

            // Dictionary.Add throws on a duplicate key, so Localize must run only once per
            // instance, as the constructor does.
            filterItemTemplates.Add(FilterItemType.AnyExtension, ResourceStrings.GetString(@"FILTER_ANYTYPEFORMAT"));
            filterItemTemplates.Add(FilterItemType.Folder, ResourceStrings.GetString(@"FILTER_FOLDERFORMAT"));
            filterItemTemplates.Add(FilterItemType.PathPattern, ResourceStrings.GetString(@"FILTER_PATHPATTERNFORMAT"));
        }

        #region IView Members

        public bool CanActivate(bool onActivation)
        {
            // Only checks that state data exists. BeforeActivate then casts that data to
            // ScheduleTaskStateData, and the cast throws if the data is of any other type.
            return Controller.State.Data != null;
        }

        public void BeforeActivate()
        {
            editedTask = ((ScheduleTaskStateData) Controller.State.Data).Task;
            AppointTask(editedTask);
            EnableButtons();
        }

        public void Activated()
        {
        }

        public bool CanDeactivate(bool onDeactivation)
        {
            return true;
        }

        public void Deactivated()
        {
            editedTask = null;
        }

        public void DoIdle()
        {
            EnableButtons();
        }

        public DalnoVan.Common.Scheduler.ScheduleTask CurrentTask
        {
            get { return editedTask; }
        }

        /// <summary>
        /// Reads the checkbox live, so it reflects unsaved edits rather than the task's stored
        /// value.
        /// </summary>
        public bool IncludeHiddenFiles
        {
            get { return checkBoxHiddenFiles.Checked; }
        }

        public IList<FilterItem> Filter
        {
            get
            {
                // Valid only in Exclude or Include mode. In None mode the lookup throws, because
                // filters has no None entry.
                return filters[FileFilterType];
            }
        }

        public DataFilterType FileFilterType
        {
            get { return fileFilterType; }
            set
            {
                // The indexer throws for a type with no registered button, so the null check never
                // sees a missing key.
                RadioButton rb = filterButtons[value];
                if (rb != null)
                {
                    rb.Checked = true;
                    // Setting Checked raises CheckedChanged only when the state actually changes,
                    // and the unchecked sibling raises it too. Calling the handler directly
                    // afterwards makes the chosen button's mode the one that finally applies, even
                    // when it was already checked.
                    filterTypeRadioButton_CheckedChanged(rb, EventArgs.Empty);
                }
            }
        }

        public void InitializeView()
        {
            editedTask = ((ScheduleTaskStateData) Controller.State.Data).Task;
            UpdateView();
        }

        public void UpdateView()
        {
            AppointTask(editedTask);
            EnableButtons();
        }

        #endregion

        /// <summary>
        /// For a restore wizard, the hidden-files group is removed from the layout. Otherwise it is
        /// put back in row 0, above the filter box in row 1. The control must already have a
        /// Parent, because its BackColor is copied from it.
        /// </summary>
        public void DoPopulateWizardStyle(bool restoreWizard)
        {
            if (restoreWizard)
            {
                if (mainLayoutPanel.Controls.Contains(pnlHiddenGroupBox))
                {
                    int index = mainLayoutPanel.Controls.GetChildIndex(pnlHiddenGroupBox);
                    mainLayoutPanel.Controls.RemoveAt(index);
                }
            }
            else
            {
                if (!mainLayoutPanel.Controls.Contains(pnlHiddenGroupBox))
                {
                    mainLayoutPanel.Controls.Add(pnlHiddenGroupBox, 0, 0);
                }
                checkBoxHiddenFiles.Show();
                pnlHiddenGroupBox.Show();
                mainLayoutPanel.Refresh();
            }
            // Wizard props
            Dock = DockStyle.Fill;
            BackColor = Parent.BackColor;
            pnlFilterBox.ForeColor = Color.Black;
            radioOnlyFiles.ForeColor = Color.Black;
            radioAllFiles.ForeColor = Color.Black;
            radioExceptFiles.ForeColor = Color.Black;
            checkBoxHiddenFiles.ForeColor = Color.Black;
            pnlFilterBox.BackColor = Color.Transparent;
        }

        #region mode setup methods

        /// <summary>
        /// Clears both lists before switching the mode, then refills them from the task and
        /// rebinds. The filter type is applied while the lists are still empty. Callers such as
        /// UpdateView run EnableButtons afterwards, so the remove buttons match the refilled lists.
        /// </summary>
        public void AppointTask(ScheduleTask task)
        {
            editedRestoreTask = null;
            editedTask = task;
            checkBoxHiddenFiles.Checked = task.ShowHiddenFiles;

            ClearFilter();
            FileFilterType = task.FilterType;

            foreach (FilterItem item in editedTask.ExceptFilesFilter)
            {
                filters[DataFilterType.Exclude].Add(item);
            }

            foreach (FilterItem item in editedTask.OnlyFilesFilter)
            {
                filters[DataFilterType.Include].Add(item);
            }

            DataBind();
        }

        /// <summary>
        /// A restore task has one filter, which always goes into the Exclude list. The hidden-files
        /// checkbox is left as it is.
        /// </summary>
        public void AppointRestoreTask(RestoreTask task)
        {
            editedTask = null;
            editedRestoreTask = task;

            ClearFilter();
            FileFilterType = task.FilterType;

            foreach (FilterItem item in editedRestoreTask.Filter)
            {
                filters[DataFilterType.Exclude].Add(item);
            }

            DataBind();
        }

        public void EnableButtons()
        {
            // disable remove buttons when nothing is selected in the list:
            btnRemove.Enabled = lstFiles.SelectedItems.Count > 0 && (FileFilterType == DataFilterType.Exclude);
            // Each remove button is enabled only in its own mode. The Include side checks the list
            // box's Text rather than its selection count.
            btnRemoveOnlyFiles.Enabled = lstFilesToExclude.Text.Length > 0 && (FileFilterType == DataFilterType.Include);
        }

        private void ClearFilter()
        {
            foreach (KeyValuePair<DataFilterType, IList<FilterItem>> items in filters)
            {
                items.Value.Clear();
            }
        }

        /// <summary>
        /// Formats an item's Content with the template for its Type, so each item's Type must have
        /// a template in filterItemTemplates.
        /// </summary>
        private string PrepareFilterItem(FilterItem item)
        {
            return string.Format(filterItemTemplates[item.Type], item.Content);
        }

        #endregion

        #region filter config View initialize methods
        private void AssociateFilterTypes()
        {
            filters.Add(DataFilterType.Exclude, new List<FilterItem>());
            filters.Add(DataFilterType.Include, new List<FilterItem>());

            filterButtons.Add(DataFilterType.None, radioAllFiles);
            filterButtons.Add(DataFilterType.Exclude, radioExceptFiles);
            filterButtons.Add(DataFilterType.Include, radioOnlyFiles);
            foreach (KeyValuePair<DataFilterType, RadioButton> btn in filterButtons)
            {
                btn.Value.Tag = btn.Key;
            }

            lstFiles.FormattingEnabled = true;
            // Both list boxes show FilterItem objects through the Format event, so their displayed
            // text comes from the localized templates.
            lstFiles.Format += FilterItemFormat;
            lstFilesToExclude.FormattingEnabled = true;
            lstFilesToExclude.Format += FilterItemFormat;
        }

        private void DataBind()
        {
            // lstFilesToExclude is bound to the Include list, and lstFiles to the Exclude list.
            lstFiles.DataSource = filters[DataFilterType.Exclude];
            lstFilesToExclude.DataSource = filters[DataFilterType.Include];
            // The lists are refilled in place, and binding the same list again does not redraw.
            RefreshBindingList(DataFilterType.Exclude);
            RefreshBindingList(DataFilterType.Include);
        }

        private void FilterItemFormat(object sender, ListControlConvertEventArgs e)
        {
            if (e.ListItem is FilterItem)
            {
                e.Value = PrepareFilterItem((FilterItem) e.ListItem);
            }
        }

        private void RefreshBindingList(DataFilterType dataFilterType)
        {
            // Both lists share the control's BindingContext, so one lookup through lstFiles finds
            // the CurrencyManager for either list. Refresh makes the bound list box re-read the
            // items.
            CurrencyManager currMgr = lstFiles.BindingContext[filters[dataFilterType]] as CurrencyManager;
            if (currMgr != null) currMgr.Refresh();
        }

        private void AddPatternToList(FilterItem filterItem, DataFilterType dataFilterType)
        {
            // The duplicate check is made against the task's stored Filter, not the list being
            // edited. The new item goes in at index 0, so it shows at the top. If no task is set,
            // nothing is inserted, but the list still refreshes.
            if (editedTask != null && !editedTask.Filter.Contains(filterItem))
            {
                filters[dataFilterType].Insert(0, filterItem);
            }
            else if (editedRestoreTask != null && !editedRestoreTask.Filter.Contains(filterItem))
            {
                filters[dataFilterType].Insert(0, filterItem);
            }

            RefreshBindingList(dataFilterType);
            EnableButtons();
        }

        private void SetExceptFilesMode(bool enable)
        {
            btnAddFolder.Enabled = enable;
            btnAddTypes.Enabled = enable;
            btnAddPattern.Enabled = enable;
            // This may enable Remove with nothing selected. The handler calls EnableButtons right
            // after, which recomputes the button from the selection.
            btnRemove.Enabled = enable;
            lstFiles.Enabled = enable;
        }

        private void SetOnlyFilesMode(bool enable)
        {
            btnAddTypesOnlyFiles.Enabled = enable;
            lstFilesToExclude.Enabled = enable;
        }

        #endregion

        #region public filter methods
        /// <summary>
        /// Rebuilds the lists from the task's stored filters, which throws away every add and
        /// remove since the last save.
        /// </summary>
        public void UndoFilterTask()
        {
            if (editedTask != null)
            {
                AppointTask(editedTask);
            }
            if (editedRestoreTask != null)
            {
                AppointRestoreTask(editedRestoreTask);
            }
        }

        /// <summary>
        /// Only a schedule task is written back, so restore-task edits are not saved here. Each
        /// task list is cleared and refilled with the current items.
        /// </summary>
        public void SaveFilterTask()
        {
            if (editedTask != null)
            {
                editedTask.ShowHiddenFiles = checkBoxHiddenFiles.Checked;
                editedTask.FilterType = FileFilterType;

                editedTask.ExceptFilesFilter.Clear();
                editedTask.ExceptFilesFilter.AddRange(filters[DataFilterType.Exclude]);

                editedTask.OnlyFilesFilter.Clear();
                editedTask.OnlyFilesFilter.AddRange(filters[DataFilterType.Include]);
            }
        }

        /// <summary>
        /// The cheap comparisons run first. Only if the flag, mode and counts all match are the
        /// items checked. Order is ignored: a saved [A, B] against a current [B, A] has equal
        /// counts and every item is found, so the filter counts as unchanged.
        /// </summary>
        public bool IsFilterModified()
        {
            bool changed = false;
            if (editedTask != null)
            {
                changed |= editedTask.ShowHiddenFiles != checkBoxHiddenFiles.Checked;
                changed |= editedTask.FilterType != FileFilterType;
                changed |= editedTask.ExceptFilesFilter.Count != lstFiles.Items.Count;
                changed |= editedTask.OnlyFilesFilter.Count != lstFilesToExclude.Items.Count;

                if (!changed)
                {
                    foreach (FilterItem item in filters[DataFilterType.Exclude])
                    {
                        if (!editedTask.ExceptFilesFilter.Contains(item))
                        {
                            changed = true;
                            break;
                        }
                    }
                }
                if (!changed)
                {
                    foreach (FilterItem item in filters[DataFilterType.Include])
                    {
                        if (!editedTask.OnlyFilesFilter.Contains(item))
                        {
                            changed = true;
                            break;
                        }
                    }
                }
            }
            return changed;
        }
        #endregion
        #region user events

        private void filterTypeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                // Runs for every button whose Checked state changes, including the one being
                // unchecked. Whichever button raises the event last sets the mode.
                fileFilterType = (DataFilterType) rb.Tag;
                switch (fileFilterType)
                {
                    case DataFilterType.None:
                        SetExceptFilesMode(false);
                        SetOnlyFilesMode(false);
                        break;
                    case DataFilterType.Exclude:
                        SetExceptFilesMode(true);
                        SetOnlyFilesMode(false);
                        break;
                    case DataFilterType.Include:
                        SetExceptFilesMode(false);
                        SetOnlyFilesMode(true);
                        break;
                }
                EnableButtons();
            }
        }

        private void btnAddFolder_Click(object sender, EventArgs e)
        {
            // An empty or null path means the folder browser was cancelled, so nothing is added.
            string path = Win32.BrowseForFolder(string.Empty);
            if (!string.IsNullOrEmpty(path))
            {
                FilterItem filterItem = new FilterItem();
                filterItem.Content = path;
                filterItem.Type = FilterItemType.Folder;
                AddPatternToList(filterItem, DataFilterType.Exclude);
            }
        }

        private void btnAddTypes_Click(object sender, EventArgs e)
        {
            InputDialog inputDlg = new InputDialog();
            inputDlg.Text = ResourceStrings.GetString("FILTER_INPUTFILETYPESTITLE");
            inputDlg.Description = ResourceStrings.GetString("FILTER_FILECOMMENT");
            if (inputDlg.ShowDialog() == DialogResult.OK)
            {
                FilterItem filterItem = new FilterItem();
                filterItem.Content = inputDlg.InputText;
                filterItem.Type = FilterItemType.AnyExtension;
                AddPatternToList(filterItem, DataFilterType.Exclude);
            }
        }

        private void btnAddPattern_Click(object sender, EventArgs e)
        {
            InputDialog inputDlg = new InputDialog();
            inputDlg.Text = ResourceStrings.GetString("FILTER_INPUTPATTERNTITLE");
            inputDlg.Description = ResourceStrings.GetString("FILTER_FOLDERCOMMENT");
            if (inputDlg.ShowDialog() == DialogResult.OK)
            {
                FilterItem filterItem = new FilterItem();
                filterItem.Content = inputDlg.InputText;
                filterItem.Type = FilterItemType.PathPattern;
                AddPatternToList(filterItem, DataFilterType.Exclude);
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            lstFiles.BeginUpdate();
            try
            {
                // The indices are copied first, because removing items from the bound list changes
                // SelectedIndices. Removing from the highest index down keeps the lower indices
                // valid. For example, with [1, 3] selected, index 3 goes before index 1.
                ArrayList selected = new ArrayList(lstFiles.SelectedIndices);
                for (int i = selected.Count - 1; i >= 0; i--)
                {
                    filters[DataFilterType.Exclude].RemoveAt((int) selected[i]);
                }
            }
            finally
            {
                // This runs in finally, so the list box is redrawn and updating resumes even if a
                // removal throws.
                RefreshBindingList(DataFilterType.Exclude);
                lstFiles.EndUpdate();
            }
        }

        private void btnAddTypesOnlyFiles_Click(object sender, EventArgs e)
        {
            InputDialog inputDlg = new InputDialog();
            inputDlg.Text = ResourceStrings.GetString("FILTER_INPUTFILETYPESTITLE");
            inputDlg.Description = ResourceStrings.GetString("FILTER_FILECOMMENT");

            if (inputDlg.ShowDialog() == DialogResult.OK)
            {
                FilterItem filterItem = new FilterItem();
                filterItem.Content = inputDlg.InputText;
                filterItem.Type = FilterItemType.AnyExtension;
                // In Include mode, only file-type items can be added. Folders and path patterns
                // are Exclude-only.
                AddPatternToList(filterItem, DataFilterType.Include);
            }
        }

        private void btnRemoveOnlyFiles_Click(object sender, EventArgs e)
        {
            lstFilesToExclude.BeginUpdate();
            try
            {
                // Same descending removal as btnRemove_Click, applied to the Include list shown in
                // lstFilesToExclude.
                ArrayList selected = new ArrayList(lstFilesToExclude.SelectedIndices);
                for (int i = selected.Count - 1; i >= 0; i--)
                {
                    filters[DataFilterType.Include].RemoveAt((int) selected[i]);
                }
            }
            finally
            {
                RefreshBindingList(DataFilterType.Include);
                lstFilesToExclude.EndUpdate();
            }
        }

        private void lstFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableButtons();
        }

        private void lstOnlyFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableButtons();
        }

        #endregion
        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the hidden-files group in row 0 and the filter box in row 1 of a single-column
        /// table. All three radio buttons share one CheckedChanged handler, and radioExceptFiles
        /// starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            lstFilesToExclude = new ListBox();
            lstFiles = new ListBox();
            btnAddPattern = new Button();
            btnAddTypesOnlyFiles = new Button();
            btnAddTypes = new Button();
            btnAddFolder = new Button();
            MainPanel = new Panel();
            mainLayoutPanel = new TableLayoutPanel();
            pnlFilterBox = new GroupBox();
            btnRemoveOnlyFiles = new Button();
            btnRemove = new Button();
            radioExceptFiles = new RadioButton();
            radioOnlyFiles = new RadioButton();
            radioAllFiles = new RadioButton();
            pnlHiddenGroupBox = new GroupBox();
            checkBoxHiddenFiles = new CheckBox();
            folderBrowse = new FolderBrowserDialog();
            MainPanel.SuspendLayout();
            mainLayoutPanel.SuspendLayout();
            pnlFilterBox.SuspendLayout();
            pnlHiddenGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // lstFilesToExclude
            // 
            lstFilesToExclude.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                | AnchorStyles.Right)));
            lstFilesToExclude.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lstFilesToExclude.Location = new Point(39, 216);
            lstFilesToExclude.Name = "lstFilesToExclude";
            lstFilesToExclude.SelectionMode = SelectionMode.MultiExtended;
            lstFilesToExclude.Size = new Size(459, 108);
            lstFilesToExclude.TabIndex = 14;
            lstFilesToExclude.SelectedIndexChanged += lstOnlyFiles_SelectedIndexChanged;
            // 
            // lstFiles
            // 
            lstFiles.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                | AnchorStyles.Right)));
            lstFiles.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lstFiles.Location = new Point(39, 80);
            lstFiles.Name = "lstFiles";
            lstFiles.SelectionMode = SelectionMode.MultiExtended;
            lstFiles.Size = new Size(459, 108);
            lstFiles.TabIndex = 14;
            lstFiles.SelectedIndexChanged += lstFiles_SelectedIndexChanged;
            // 
            // btnAddPattern
            // 
            btnAddPattern.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            btnAddPattern.BackColor = SystemColors.Control;
            btnAddPattern.FlatStyle = FlatStyle.System;
            btnAddPattern.Font = new Font("Tahoma", 8.25f);
            btnAddPattern.Location = new Point(504, 136);
            btnAddPattern.Name = "btnAddPattern";
            btnAddPattern.Size = new Size(110, 23);
            btnAddPattern.TabIndex = 13;
            btnAddPattern.Text = "Add Path Pattern";
            btnAddPattern.UseVisualStyleBackColor = false;
            btnAddPattern.Click += btnAddPattern_Click;
            // 
            // btnAddTypesOnlyFiles
            // 
            btnAddTypesOnlyFiles.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            btnAddTypesOnlyFiles.BackColor = SystemColors.Control;
            btnAddTypesOnlyFiles.FlatStyle = FlatStyle.System;
            btnAddTypesOnlyFiles.Font = new Font("Tahoma", 8.25f);
            btnAddTypesOnlyFiles.Location = new Point(504, 216);
            btnAddTypesOnlyFiles.Name = "btnAddTypesOnlyFiles";
            btnAddTypesOnlyFiles.Size = new Size(110, 23);
            btnAddTypesOnlyFiles.TabIndex = 13;
            btnAddTypesOnlyFiles.Text = "Add File Types";
            btnAddTypesOnlyFiles.UseVisualStyleBackColor = false;
            btnAddTypesOnlyFiles.Click += btnAddTypesOnlyFiles_Click;
            // 
            // btnAddTypes
            // 
            btnAddTypes.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            btnAddTypes.BackColor = SystemColors.Control;
            btnAddTypes.FlatStyle = FlatStyle.System;
            btnAddTypes.Font = new Font("Tahoma", 8.25f);
            btnAddTypes.Location = new Point(504, 109);
            btnAddTypes.Name = "btnAddTypes";
            btnAddTypes.Size = new Size(110, 23);
            btnAddTypes.TabIndex = 13;
            btnAddTypes.Text = "Add File Types";
            btnAddTypes.UseVisualStyleBackColor = false;
            btnAddTypes.Click += btnAddTypes_Click;
            // 
            // btnAddFolder
            // 
            btnAddFolder.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            btnAddFolder.BackColor = SystemColors.Control;
            btnAddFolder.FlatStyle = FlatStyle.System;
            btnAddFolder.Font = new Font("Tahoma", 8.25f);
            btnAddFolder.Location = new Point(504, 80);
            btnAddFolder.Name = "btnAddFolder";
            btnAddFolder.Size = new Size(110, 23);
            btnAddFolder.TabIndex = 13;
            btnAddFolder.Text = "Add Folder";
            btnAddFolder.UseVisualStyleBackColor = false;
            btnAddFolder.Click += btnAddFolder_Click;
            // 
            // MainPanel
            // 
            MainPanel.AutoScroll = true;
            MainPanel.BackColor = Color.Transparent;
            MainPanel.Controls.Add(mainLayoutPanel);
            MainPanel.Dock = DockStyle.Fill;
            MainPanel.Location = new Point(0, 0);
            MainPanel.Name = "MainPanel";
            MainPanel.Padding = new Padding(7);
            MainPanel.Size = new Size(688, 446);
            MainPanel.TabIndex = 2;
            // 
            // mainLayoutPanel
            // 
            mainLayoutPanel.AutoScroll = true;
            mainLayoutPanel.AutoSize = true;
            mainLayoutPanel.ColumnCount = 1;
            mainLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            mainLayoutPanel.Controls.Add(pnlFilterBox, 0, 1);
            mainLayoutPanel.Controls.Add(pnlHiddenGroupBox, 0, 0);
            mainLayoutPanel.Dock = DockStyle.Fill;
            mainLayoutPanel.Location = new Point(7, 7);
            mainLayoutPanel.Name = "mainLayoutPanel";
            mainLayoutPanel.RowCount = 2;
            mainLayoutPanel.RowStyles.Add(new RowStyle());
            mainLayoutPanel.RowStyles.Add(new RowStyle());
            mainLayoutPanel.Size = new Size(674, 432);
            mainLayoutPanel.TabIndex = 51;
            // 
            // pnlFilterBox
            // 
            pnlFilterBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                | AnchorStyles.Right)));
            pnlFilterBox.BackColor = Color.Transparent;
            pnlFilterBox.Controls.Add(lstFilesToExclude);
            pnlFilterBox.Controls.Add(lstFiles);
            pnlFilterBox.Controls.Add(btnAddPattern);
            pnlFilterBox.Controls.Add(btnAddTypesOnlyFiles);
            pnlFilterBox.Controls.Add(btnAddTypes);
            pnlFilterBox.Controls.Add(btnAddFolder);
            pnlFilterBox.Controls.Add(btnRemoveOnlyFiles);
            pnlFilterBox.Controls.Add(btnRemove);
            pnlFilterBox.Controls.Add(radioExceptFiles);
            pnlFilterBox.Controls.Add(radioOnlyFiles);
            pnlFilterBox.Controls.Add(radioAllFiles);
            pnlFilterBox.FlatStyle = FlatStyle.Flat;
            pnlFilterBox.Font = new Font("Tahoma", 8.25f, FontStyle.Bold);
            pnlFilterBox.Location = new Point(3, 81);
            pnlFilterBox.Name = "pnlFilterBox";
            pnlFilterBox.Size = new Size(668, 340);
            pnlFilterBox.TabIndex = 43;
            pnlFilterBox.TabStop = false;
            pnlFilterBox.Text = "Files and folder filter";
            // 
            // btnRemoveOnlyFiles
            // 
            btnRemoveOnlyFiles.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            btnRemoveOnlyFiles.BackColor = SystemColors.Control;
            btnRemoveOnlyFiles.FlatStyle = FlatStyle.System;
            btnRemoveOnlyFiles.Font = new Font("Tahoma", 8.25f);
            btnRemoveOnlyFiles.Location = new Point(504, 245);
            btnRemoveOnlyFiles.Name = "btnRemoveOnlyFiles";
            btnRemoveOnlyFiles.Size = new Size(110, 23);
            btnRemoveOnlyFiles.TabIndex = 15;
            btnRemoveOnlyFiles.Text = "Remove";
            btnRemoveOnlyFiles.UseVisualStyleBackColor = false;
            btnRemoveOnlyFiles.Click += btnRemoveOnlyFiles_Click;
            // 
            // btnRemove
            // 
            btnRemove.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            btnRemove.BackColor = SystemColors.Control;
            btnRemove.FlatStyle = FlatStyle.System;
            btnRemove.Font = new Font("Tahoma", 8.25f);
            btnRemove.Location = new Point(504, 165);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(110, 23);
            btnRemove.TabIndex = 15;
            btnRemove.Text = "Remove";
            btnRemove.UseVisualStyleBackColor = false;
            btnRemove.Click += btnRemove_Click;
            // 
            // radioExceptFiles
            // 
            radioExceptFiles.AutoSize = true;
            radioExceptFiles.Checked = true;
            radioExceptFiles.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            radioExceptFiles.Location = new Point(16, 48);
            radioExceptFiles.Name = "radioExceptFiles";
            radioExceptFiles.Size = new Size(118, 17);
            radioExceptFiles.TabIndex = 5;
            radioExceptFiles.TabStop = true;
            radioExceptFiles.Text = "Except specific files and folders";
            radioExceptFiles.CheckedChanged += filterTypeRadioButton_CheckedChanged;
            // 
            // radioOnlyFiles
            // 
            radioOnlyFiles.AutoSize = true;
            radioOnlyFiles.CheckAlign = ContentAlignment.TopLeft;
            radioOnlyFiles.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            radioOnlyFiles.Location = new Point(16, 193);
            radioOnlyFiles.Name = "radioOnlyFiles";
            radioOnlyFiles.Size = new Size(154, 17);
            radioOnlyFiles.TabIndex = 6;
            radioOnlyFiles.Text = "Exclude all but specific files";
            radioOnlyFiles.TextAlign = ContentAlignment.TopLeft;
            radioOnlyFiles.CheckedChanged += filterTypeRadioButton_CheckedChanged;
            // 
            // radioAllFiles
            // 
            radioAllFiles.AutoSize = true;
            radioAllFiles.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            radioAllFiles.Location = new Point(16, 24);
            radioAllFiles.Name = "radioAllFiles";
            radioAllFiles.Size = new Size(94, 17);
            radioAllFiles.TabIndex = 4;
            radioAllFiles.Text = "No file filtering";
            radioAllFiles.CheckedChanged += filterTypeRadioButton_CheckedChanged;
            // 
            // pnlHiddenGroupBox
            // 
            pnlHiddenGroupBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                | AnchorStyles.Right)));
            pnlHiddenGroupBox.BackColor = Color.Transparent;
            pnlHiddenGroupBox.Controls.Add(checkBoxHiddenFiles);
            pnlHiddenGroupBox.FlatStyle = FlatStyle.Flat;
            pnlHiddenGroupBox.Font = new Font("Tahoma", 8.25f, FontStyle.Bold);
            pnlHiddenGroupBox.Location = new Point(3, 3);
            pnlHiddenGroupBox.Name = "pnlHiddenGroupBox";
            pnlHiddenGroupBox.Size = new Size(668, 72);
            pnlHiddenGroupBox.TabIndex = 49;
            pnlHiddenGroupBox.TabStop = false;
            pnlHiddenGroupBox.Text = "Hidden files and folders";
            // 
            // checkBoxHiddenFiles
            // 
            checkBoxHiddenFiles.AutoSize = true;
            checkBoxHiddenFiles.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            checkBoxHiddenFiles.Location = new Point(16, 32);
            checkBoxHiddenFiles.Name = "checkBoxHiddenFiles";
            checkBoxHiddenFiles.Size = new Size(118, 17);
            checkBoxHiddenFiles.TabIndex = 4;
            checkBoxHiddenFiles.Text = "Include hidden files";
            // 
            // FilterView
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            Controls.Add(MainPanel);
            Name = "FilterView";
            Size = new Size(688, 446);
            MainPanel.ResumeLayout(false);
            MainPanel.PerformLayout();
            mainLayoutPanel.ResumeLayout(false);
            pnlFilterBox.ResumeLayout(false);
            pnlFilterBox.PerformLayout();
            pnlHiddenGroupBox.ResumeLayout(false);
            pnlHiddenGroupBox.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
