/*
 * Renders backup and restore progress inside a Windows Forms user control. ShowView creates a
 * presenter that drives the view. Callers on other threads reach it through setters and methods
 * that re-post themselves onto the UI thread with BeginInvoke, and each pending call's
 * IAsyncResult is recorded in a ViewUpdaterImpl. ShowSizeProgress turns one
 * ProcessedSizeProgressData snapshot into either the backup grid or the restore labels, derives
 * the estimated time and the total percentage, and mirrors that percentage on the parent form's
 * taskbar. FileProgressText and FolderProgressText keep the latest text objects in fields, which
 * the label painters read again on every resize to shorten paths to the current width.
 * ClearProgress resets every counter with -1, which ChangeFiles and ChangePercentage show as a
 * dash.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Common.Aero;
using DalnoVan.Common.Aero.Interop;
using DalnoVan.Utils.System;
using DalnoVan.Utils.Text;
using DalnoVan.Entities.Progress;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Common;
using DalnoVan.Common.Controls;
using DalnoVan.XPTaskBar;

namespace DalnoVan.Views.Details
{
    /// <summary>
    /// Details info panel
    /// </summary>
    public class DetailsView : UserControl, IDetailsView
    {
        // indexes in presentation grid
        private const int IdxPrVerFiles = 0;
        /// <summary>
        /// Row indexes into lvwBackupProgress. Row 0 holds file counts, row 1 byte amounts and row
        /// 2 sent amounts, matching the three items built in InitializeComponent and relabelled by
        /// index in Localize.
        /// </summary>
        private const int IdxPrVerBytes = 1;
        private const int IdxPrVerSent = 2;

        /// <summary>
        /// Column indexes. Column 0 holds the row caption, so data columns start at 1 in the header
        /// order Full, Patch, NoNeed, Skipped, Done, Total, %Done; changing that order in
        /// InitializeComponent breaks every grid write below.
        /// </summary>
        private const int IdxPrHorFull = 1;
        private const int IdxPrHorPatch = 2;
        private const int IdxPrHorNoNeed = 3;
        private const int IdxPrHorSkipped = 4;
        private const int IdxPrHorDone = 5;
        private const int IdxPrHorTotal = 6;
        private const int IdxPrHorPercDone = 7;

        /// <summary>
        /// Starts false, so the constructor hides the details table. btnDetails_Click flips it and
        /// also uses it to choose the button caption.
        /// </summary>
        private bool isDetailsShown;      // true iff details are currently displayed

        /// <summary>
        /// Presenter holding the logic behind this view.
        /// </summary>
        private DetailsViewPresenter presenter;

        /// <summary>
        /// Implementation of the <see cref="IViewUpdater"/> interface
        /// required by the <seealso cref="IDetailsView"/> interface.
        /// </summary>
        private readonly ViewUpdaterImpl viewUpdater;

        /// <summary>
        /// Latest file text pushed in through FileProgressText. It stays null until the first
        /// assignment, and DoUpdateFileLabel returns early while it is null.
        /// </summary>
        private FileProgressText fileProgressText;
        /// <summary>
        /// Latest folder text pushed in through FolderProgressText. It stays null until the first
        /// assignment, and DoUpdatePathLabel returns early while it is null.
        /// </summary>
        private ProgressText folderProgressText;

        /// <summary>
        /// Builds the controls, then hides both detail sections and the details table before
        /// creating the height controller and the updater. ShowView must be called afterwards to
        /// attach a presenter.
        /// </summary>
        public DetailsView()
        {
            InitializeComponent();

            #region Set Common Ellipse style.
            // One combined End, Word and Start ellipsis style is shared by both progress labels.
            // It replaces the None value that InitializeComponent assigns to them.
            EllipsisFormat style = EllipsisFormat.End | EllipsisFormat.Word | EllipsisFormat.Start;
            FolderProgressLabel.AutoEllipsis = style;
            FileProgressLabel.AutoEllipsis = style;
            #endregion

            BackupDetailsVisible = false;
            RestoreDetailsVisible = false;

            // The height controller is bound to mainLayoutPanel, the same table whose row children
            // the visibility properties below show and hide.
            HeightController = new DetailsHeightController(mainLayoutPanel);
            // isDetailsShown is still false at this point, so the view always starts in the basic
            // layout without the details table.
            DetailsVisible = isDetailsShown;

            // Created last. The thread-marshalling members pass every BeginInvoke result to
            // viewUpdater, so it must exist before any off-thread update arrives.
            viewUpdater = new ViewUpdaterImpl(this);
        }

        /// <summary>
        /// Forces creation of the window handle so that InvokeRequired and BeginInvoke can be used
        /// before the control is shown. If CreateHandle throws InvalidOperationException, the
        /// exception is swallowed and the handle simply stays uncreated.
        /// </summary>
        public void DoCreateHandle()
        {
            // Retrieve non existing handle
            try
            {
                if (!IsHandleCreated)
                {
                    CreateHandle();
                }
            }
            catch (InvalidOperationException)
            {
                // invalid operation
            }
        }

        public void ShowView()
        {
            // Each call creates a fresh presenter bound to this view, and then tells it the view
            // is ready.
            presenter = new DetailsViewPresenter(this);
            presenter.OnViewReady();
        }

        /// <summary>
        /// Performs the details panel layout maintenance tasks. See more on this in the
        /// <see cref="DetailsHeightController"/> documentation entry.
        /// </summary>
        public DetailsHeightController HeightController { get; private set; }

        #region IDetailsView Event handlers

        /// <summary>
        /// This method is raised when the user presses the Details button.
        /// </summary>
        /// <param name="sender">Invoker object</param>
        /// <param name="e">Event data</param>
        private void btnDetails_Click(object sender, EventArgs e)
        {
            // Flipping the field and then applying it keeps isDetailsShown and the details table's
            // visibility in step.
            isDetailsShown = !isDetailsShown;
            DetailsVisible = isDetailsShown;

            // The caption names the mode that the next click switches to: BASICDETAILS while
            // details are shown, ADVANCEDDETAILS while they are hidden.
            btnDetails.Text = ResourceStrings.GetString(isDetailsShown
                ? "BASICDETAILS" : "ADVANCEDDETAILS");
        }

        /// <summary>
        /// This method is raised when the user presses 'Cancel' button. This method
        /// requests the user confirmation of canceling the operation.
        /// </summary>
        /// <param name="sender">Invoker object</param>
        /// <param name="e">Event data</param>
        private void btnCancelBackup_Click(object sender, EventArgs e)
        {
            // Asks for confirmation in a Yes/No box with a localized question before cancelling.
            DialogResult res = MessageBox.Show(
                ResourceStrings.GetString("CANCEL_PROCESS"),
                MessageDialogs.CustomLogo,
                MessageBoxButtons.YesNo);
            // Any result other than No goes on to cancel; with Yes/No buttons that means only an
            // explicit Yes cancels.
            if (DialogResult.No != res)
            {
                DetailsViewPresenter.OnCanceled();
            }
        }

        #endregion

        #region Backup and Restore details visibility control

        /// <summary>
        /// Gets or sets a flag indicating whether the view should show
        /// restore information.
        /// </summary>
        public bool RestoreDetailsVisible
        {
            // Shows or hides the restore table inside tblDetails through that panel's
            // ControlVisible accessor; the backup grid below uses the same accessor.
            get { return tblDetails.ControlVisible(tblRestoreProgressInfo).Visible; }
            set { tblDetails.ControlVisible(tblRestoreProgressInfo).Visible = value; }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether the view should show
        /// backup information.
        /// </summary>
        public bool BackupDetailsVisible
        {
            get { return tblDetails.ControlVisible(lvwBackupProgress).Visible; }
            set { tblDetails.ControlVisible(lvwBackupProgress).Visible = value; }
        }

        protected bool UploadedInfoVisible
        {
            // Reports true only when both the caption and the value label are visible.
            get { return lblUploadedSize.Visible && lblUploadedSizeValue.Visible; }
            set
            {
                // The write is skipped when the requested value equals the getter. A pair with
                // mixed visibility reads as false, so setting true shows both labels, while
                // setting false leaves the pair as it is.
                if (value != UploadedInfoVisible)
                {
                    lblUploadedSize.Visible = lblUploadedSizeValue.Visible = value;
                }
            }
        }

        public bool TotalProgressVisible
        {
            // Each of these flags shows or hides one row child of mainLayoutPanel through the
            // panel's ControlVisible accessor: total bar, file bar, details table, common info and
            // status bar.
            get { return mainLayoutPanel.ControlVisible(tblTotalProgress).Visible; }
            set { mainLayoutPanel.ControlVisible(tblTotalProgress).Visible = value; }
        }

        public bool FileProgressVisible
        {
            get { return mainLayoutPanel.ControlVisible(tblProgressBar).Visible; }
            set { mainLayoutPanel.ControlVisible(tblProgressBar).Visible = value; }
        }

        /// <summary>
        /// This flag is true iff the Details panel is shown.
        /// </summary>
        protected bool DetailsVisible
        {
            get { return mainLayoutPanel.ControlVisible(tblDetails).Visible; }
            set { mainLayoutPanel.ControlVisible(tblDetails).Visible = value; }
        }

        /// <summary>
        /// Common information: Avg.Speed, Time, Size.
        /// </summary>
        public bool CommonInfoVisible
        {
            get { return mainLayoutPanel.ControlVisible(tblCommonInfo).Visible; }
            set { mainLayoutPanel.ControlVisible(tblCommonInfo).Visible = value; }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether the status bar (with
        /// 'Cancel' and 'Details' buttins) is visible.
        /// </summary>
        protected bool StatusBarVisible
        {
            get { return mainLayoutPanel.ControlVisible(tblStatusBar).Visible; }
            set { mainLayoutPanel.ControlVisible(tblStatusBar).Visible = value; }
        }
        #endregion

        #region .Label test methods

        /// <summary>
        /// Changes the Number of Files filed
        /// </summary>
        /// <param name="newValue">Files number value</param>
        /// <param name="idxVer">Row index</param>
        /// <param name="idxHor">Column index</param>
        /// <returns>true iff value was changed</returns>
        private bool ChangeFiles(long newValue, int idxVer, int idxHor)
        {
            // Writes the count into the grid cell at row idxVer and column idxHor, and returns
            // true only when the text actually changes. A value of -1 is the placeholder and shows
            // as a dash. For example, 42 writes "42", and a repeated call with 42 returns false.
            bool retVal = false;
            string s = newValue.ToString();
            if (newValue == -1)
            {
                s = "-";
            }
            if (lvwBackupProgress.Items[idxVer].SubItems[idxHor].Text != s)
            {
                lvwBackupProgress.Items[idxVer].SubItems[idxHor].Text = s;
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Changes the Number of Files filed
        /// </summary>
        /// <param name="newValue">Files number value</param>
        /// <param name="valueLabel">The label that should be updated</param>
        /// <returns>true iff value was changed</returns>
        private static bool ChangeFiles(long newValue, Label valueLabel)
        {
            // Same rule for a single label: -1 shows as a dash, and the result tells whether the
            // text changed. ShowSizeProgress uses that result in the restore case to decide
            // whether to refresh the compression figure.
            bool retVal = false;
            var s = newValue.ToString();
            if (newValue == -1) s = "-";
            if (valueLabel.Text != s)
            {
                valueLabel.Text = s;
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Changes the Total Number of Bytes filed
        /// </summary>
        /// <param name="newValue">Bytes number value</param>
        /// <param name="idxVer">Row index</param>
        /// <param name="idxHor">Column index</param>
        /// <returns>true iff value was changed</returns>
        private bool ChangeBytes(long newValue, int idxVer, int idxHor)
        {
            // Formats the amount with StringUtils.BytesToStr and writes it only when the cell text
            // differs. There is no -1 special case here, so after ClearProgress the byte cells
            // show whatever BytesToStr produces for -1.
            bool retVal = false;
            string s = StringUtils.BytesToStr(newValue);

            if (lvwBackupProgress.Items[idxVer].SubItems[idxHor].Text != s)
            {
                lvwBackupProgress.Items[idxVer].SubItems[idxHor].Text = s;
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Changes the Total Number of Bytes filed
        /// </summary>
        /// <param name="newValue">Bytes number value</param>
        /// <param name="valueLabel">The label that should be updated</param>
        /// <returns>true iff value was changed</returns>
        private bool ChangeBytes(long newValue, Label valueLabel)
        {
            // Label counterpart of the grid ChangeBytes, with the same compare-before-write rule
            // and the same BytesToStr formatting.
            bool retVal = false;
            var s = StringUtils.BytesToStr(newValue);

            if (valueLabel.Text != s)
            {
                valueLabel.Text = s;
                retVal = true;
            }
            return retVal;
        }

        private void UpdateEstimatedTime(long remainingSeconds)
        {
            // Values of 0 and 1 leave the previous text in place. The label therefore keeps its
            // last estimate, or the dash from ClearProgress, once the remaining time is a second
            // or less.
            if (remainingSeconds > 1)
            {
                lblEstimatedTimeValue.Text = StringUtils.FormatTime(remainingSeconds);
            }
        }

        /// <summary>
        /// Changes the percentage of completeness filed
        /// </summary>
        /// <param name="totalValue">Total value</param>
        /// <param name="doneValue">Done (of totalValue) value</param>
        /// <param name="idxVer">Row index</param>
        /// <param name="idxHor">Column index</param>
        /// <returns>true iff value was changed</returns>
        private bool ChangePercentage(
            long totalValue, long doneValue,
            int idxVer, int idxHor, bool forBytes)
        {
            // A value of -1 or below for either argument yields a dash. With forBytes, both values
            // are first reduced to whole mebibytes by integer division, so amounts under 1 MiB
            // count as 0. For example, a total of 3,145,728 and done of 1,048,576 give t = 3 and d
            // = 1, which shows 33.
            bool retVal = false;
            string s = "-";

            if (totalValue > -1 && doneValue > -1)
            {
                int perc;
                long t;
                long d;

                if (forBytes)
                {
                    t = totalValue / (1024 * 1024);
                    d = doneValue / (1024 * 1024);
                }
                else
                {
                    t = totalValue;
                    d = doneValue;
                }
                // A zero total gives 0 instead of dividing by zero. Integer division truncates, so
                // 2 of 3 files shows 66, not 67.
                perc = t == 0 ? 0 : (int)((100 * d) / t);

                // Restores 100 when the raw values are equal and positive but mebibyte truncation
                // made the total 0. For example, 500,000 of 500,000 bytes gives t = 0 and would
                // otherwise show 0.
                if ((perc == 0) && (totalValue == doneValue) && (totalValue > 0))
                {
                    perc = 100;
                }

                s = perc.ToString();
            }
            // Writes only on change, and reports whether it did, like ChangeFiles.
            if (lvwBackupProgress.Items[idxVer].SubItems[idxHor].Text != s)
            {
                lvwBackupProgress.Items[idxVer].SubItems[idxHor].Text = s;
                retVal = true;
            }
            return retVal;
        }

        #endregion

        /// <summary>
        /// Redraws both progress labels from the stored text objects. It runs whenever either text
        /// is set and whenever mainLayoutPanel resizes, because the fitted path depends on the
        /// parent's width.
        /// </summary>
        private void RepaintProgressText()
        {
            DoUpdateFileLabel(FileProgressLabel, ResourceStrings.GetString("FILE_RESOURCE"));
            DoUpdatePathLabel(FolderProgressLabel, ResourceStrings.GetString("FOLDER_RESOURCE"));
        }

        /// <summary>
        /// Maps each listed SharedAction value to its resource key. Any unlisted value falls to the
        /// default and shows a fixed English text instead of a localized string.
        /// </summary>
        private static void ShowSharedAction(Control label, SharedAction action)
        {
            string resName;
            switch (action)
            {
                case SharedAction.UploadingBatchFile:
                    resName = "UPLOADING_BATCHFILES";
                    break;
                case SharedAction.DownloadingBatchFile:
                    resName = "DOWNLOADING_BATCHFILES";
                    break;
                case SharedAction.MapNetworkSource:
                    resName = "MAP_NETWORK_SOURCE";
                    break;
                case SharedAction.PostScriptRunning:
                    resName = "POST_SCRIPT_RUNNING";
                    break;
                case SharedAction.PreScriptRunning:
                    resName = "PRE_SCRIPT_RUNNING";
                    break;
                case SharedAction.RepatchingResource:
                    resName = "REPATCHING_RESOURCE";
                    break;
                case SharedAction.ShadowCopy:
                    resName = "SHADOW_COPY";
                    break;
                case SharedAction.UnmapNetworkSource:
                    resName = "UNMAP_NETWORK_SOURCE";
                    break;
                case SharedAction.UnzippingFile:
                    resName = "UNZIPPING_FILE";
                    break;
                case SharedAction.VssServiceStart:
                    resName = "VSS_SERVICE_START";
                    break;
                case SharedAction.VssSnapshotCreate:
                    resName = "VSS_SNAPSHOT_CREATE";
                    break;
                case SharedAction.VssSnapshotDelete:
                    resName = "VSS_SNAPSHOT_DELETE";
                    break;
                default:
                    resName = String.Empty;
                    break;
            }
            label.Text = String.IsNullOrEmpty(resName) ? "Undefined shared action" : ResourceStrings.GetString(resName);
        }

        /// <summary>
        /// Builds the file line. An active shared action replaces the file text entirely.
        /// Otherwise, a name that exists on disk is shown as its folder, shortened with
        /// MessageFormat.CutText to the width left over, joined to the file name; any other name is
        /// shown unchanged.
        /// </summary>
        private void DoUpdateFileLabel(Control label, string format)
        {
            // things may come to this method somehow before the format value gets initialized
            if (null == fileProgressText)
            {
                return;
            }

            if (fileProgressText.Action != SharedAction.None)
            {
                ShowSharedAction(label, fileProgressText.Action);
                return;
            }

            // File.Exists decides the split. For a name that is not an existing file, such as a
            // directory, fileName is the whole string and no shortening happens.
            bool isFile = File.Exists(fileProgressText.Name);
            string fileName = isFile ? Path.GetFileName(fileProgressText.Name) : fileProgressText.Name;
            // The width budget subtracts a 20-pixel margin and the measured width of state, format
            // and file name together from the parent width. For a 615-pixel parent and a 300-pixel
            // measurement, the folder part gets 295 pixels.
            Size fullSize = MessageFormat.GetTextSize(fileProgressText.State + format + fileName, label.Font, label.Handle);

            int maxWidth = label.Parent.Width - 20 - fullSize.Width;
            string textToShow = fileName;

            if (isFile)
            {
                // Only a separator after index 0 splits off a folder. A name with no separator, or
                // with one only at the start, keeps just the file name.
                int dirSepPos = fileProgressText.Name.LastIndexOf(Path.DirectorySeparatorChar);
                // Folder-Name is not in the Root-directory

                if (dirSepPos > 0)
                {
                    string path = fileProgressText.Name.Substring(0, dirSepPos);
                    string folder = MessageFormat.CutText(path, label, maxWidth);
                    textToShow = Win32.MapPath(folder, fileName);
                }
            }

            // The State text is the template. If it contains a {1} placeholder, the resource
            // format string is passed as an extra argument; otherwise only the text to show is
            // passed.
            label.Text = fileProgressText.State.Contains("{1}") ?
                MessageFormat.DoFormat(fileProgressText.State, format, textToShow) :
                MessageFormat.DoFormat(fileProgressText.State, textToShow);
        }

        /// <summary>
        /// Builds the folder line. The BACKUP_PERFORM_TASK state is rendered from its resource
        /// string with the name as the argument. Otherwise the name stays whole when it fits. When
        /// it does not fit, only one part is shortened: the last folder if it alone is wider than
        /// the free space, otherwise the parent path, to the width left after the last folder.
        /// </summary>
        private void DoUpdatePathLabel(Control label, string format)
        {
            if (null == folderProgressText)
                return;

            if (folderProgressText.State == "BACKUP_PERFORM_TASK")
            {
                // This is a special Details-HUD message. Instead of manual concatenation of
                // strings, we rather use the native string.Format()
                label.Text = String.Format(
                    ResourceStrings.GetString("BACKUP_PERFORM_TASK"), folderProgressText.Name);
                return;
            }

            // Measures the template and format without the name, to find how much room the name
            // itself has.
            Size folderSizeEmpty = MessageFormat.GetTextSize(folderProgressText.State + format, label.Font, label.Handle);
            Size fullSize = MessageFormat.GetTextSize(folderProgressText.Name, label.Font, label.Handle);
            string textToShow = folderProgressText.Name;
            // The name fits when the parent width reaches the template width plus the name width
            // plus 20. For example, a 615-pixel parent with a 150-pixel template and a 500-pixel
            // name overflows (670 needed), leaving 615 - 150 - 20 = 445 pixels free.
            if (label.Parent.Width < folderSizeEmpty.Width + fullSize.Width + 20)
            {
                // Full name doesn't fit the space
                int freeWidth = label.Parent.Width - folderSizeEmpty.Width - 20;
                string path;
                string folder;
                // Splitting at the last separator turns C:\Data\Docs into path C:\Data and folder
                // Docs. A name without a separator after index 0 is treated as a single folder
                // with an empty path.
                int dirSepPos = folderProgressText.Name.LastIndexOf(Path.DirectorySeparatorChar);
                if (dirSepPos > 0)
                {
                    // Folder-Name is not in the Root-directory
                    path = folderProgressText.Name.Substring(0, dirSepPos);
                    folder = folderProgressText.Name.Remove(0, dirSepPos + 1);
                }
                else
                {
                    // in the Root-directory
                    path = "";
                    folder = folderProgressText.Name;
                }

                Size folderSize = MessageFormat.GetTextSize(folder, label.Font, label.Handle);
                // With 445 free pixels and a 100-pixel folder name, the path is cut to 345 pixels.
                // With a 500-pixel folder name, the folder itself is cut and the path is kept
                // whole.
                if (freeWidth < folderSize.Width)
                {
                    // Folder needs cutting
                    folder = MessageFormat.CutText(folder, label, freeWidth);
                }
                else
                {
                    // Path needs cutting
                    path = MessageFormat.CutText(path, label, freeWidth - folderSize.Width);
                }
                // The two parts are joined again with Win32.MapPath, the same helper the file
                // label uses.
                textToShow = Win32.MapPath(path, folder);
            }

            label.Text = folderProgressText.State.Contains("{1}") ?
                MessageFormat.DoFormat(folderProgressText.State, format, textToShow) :
                MessageFormat.DoFormat(folderProgressText.State, textToShow);
        }

        /// <summary>
        /// Gets a flag indicating whether the shut down computer after work
        /// complete checkbox is checked.
        /// </summary>
        public bool IsShutdownChecked
        {
            get { return cbxShutdownComputer.Checked; }
        }

        /// <summary>
        /// Sets the file progress to "no file is processing" state.
        /// </summary>
        public void ZeroizeFileProgress()
        {
            // Called off the UI thread, the method re-posts itself with BeginInvoke, records the
            // IAsyncResult in viewUpdater and returns without waiting. The setters and
            // ShowSizeProgress below follow the same pattern.
            if (InvokeRequired)
            {
                viewUpdater.AddAsyncResult(BeginInvoke((MethodInvoker)ZeroizeFileProgress));
                return;
            }

            // Shows "0 %" and leaves the folder label and all counters alone, unlike
            // ClearProgress, which shows a dash and resets everything.
            FileProgressLabel.Text = ResourceStrings.GetString("NO_FILE_PROCESSING");
            FileProgress.Value = 0;
            lblFilePercentageValue.Text = "0 %";
        }

        /// <summary>
        /// Hides the file progress bar.
        /// </summary>
        public void DisableFileProgress()
        {
            // Does not marshal to the UI thread, unlike the setters below, so it expects to be
            // called on that thread; EnableFileProgress has the same precondition.
            FileProgressVisible = false;
        }

        public void EnableFileProgress()
        {
            FileProgressVisible = true;
        }

        public FileProgressText FileProgressText
        {
            set
            {
                // The delegate assigns the property again, so on the UI thread the same setter
                // runs and takes the direct branch.
                if (InvokeRequired)
                {
                    viewUpdater.AddAsyncResult(BeginInvoke((MethodInvoker)delegate
                                                               {
                                                                   FileProgressText = value;
                                                               }));
                    return;
                }
                // Stored before repainting because RepaintProgressText reads the field, not the
                // incoming value. Later resizes repaint from this same object.
                fileProgressText = value;

                RepaintProgressText();
            }
        }

        public ProgressText FolderProgressText
        {
            set
            {
                if (InvokeRequired)
                {
                    viewUpdater.AddAsyncResult(BeginInvoke((MethodInvoker)delegate
                                                               {
                                                                   FolderProgressText = value;
                                                               }));
                    return;
                }
                // Like the file setter, this repaints both labels, so the file line is refreshed
                // as well.
                folderProgressText = value;

                RepaintProgressText();
            }
        }

        /// <summary>
        /// Clears the information related to the progress or completeness of operation.
        /// Sets the elements to their default state.
        /// </summary>
        public void ClearProgress()
        {
            // Re-posted as a whole, so the reset below always runs in one piece on the UI thread.
            if (InvokeRequired)
            {
                viewUpdater.AddAsyncResult(BeginInvoke((MethodInvoker)delegate
                                                           {
                                                               ClearProgress();
                                                           }));
                return;
            }

            // reshow file progress
            EnableFileProgress();

            FileProgressLabel.Text = ResourceStrings.GetString("NO_FILE_PROCESSING");
            FolderProgressLabel.Text = ResourceStrings.GetString("NO_BACKUP_RESTORE_PROGRESS");
            lblUploadedSizeValue.Text = "-";

            // -1 is the placeholder for every counter here. ChangeFiles and ChangePercentage turn
            // it into a dash, while the byte cells get the BytesToStr rendering of -1.
            ChangeFiles(-1, IdxPrVerFiles, IdxPrHorTotal);
            ChangeBytes(-1, IdxPrVerBytes, IdxPrHorTotal);
            ChangeFiles(-1, lblNbRestoreFilesValue);

            // The shutdown box is enabled only when Win32.CanShutDownComputer reports true, and
            // that is re-evaluated on every reset.
            cbxShutdownComputer.Enabled = Win32.CanShutDownComputer;

            #region All Progress bars initialization

            // This resets the file progress-percentbar
            FileProgress.Value = 0;
            lblFilePercentageValue.Text = "-";

            // This resets the total progress-percentbar
            Totalprogress.Value = 0;
            // Also clears the taskbar indicator of the parent form, so it no longer shows the
            // previous run's percentage.
            this.ParentForm.SetTaskbarProgressState(ThumbnailProgressState.NoProgress);
            lblTotalPercentageValue.Text = "-";

            //This resets the default value of Avg.Speed.
            lblAvgSpeedValue.Text = "-";
            lblEstimatedTimeValue.Text = "-";
            lblElapsedTimeValue.Text = "-";
            lblCompressionValue.Text = "-";
            lblTotalSizeValue.Text = "-";
            #endregion

            #region Backup Progress Fields Initialization
            ChangeFiles(-1, IdxPrVerFiles, IdxPrHorFull);
            ChangeFiles(-1, IdxPrVerFiles, IdxPrHorPatch);
            ChangeFiles(-1, IdxPrVerFiles, IdxPrHorNoNeed);
            ChangeFiles(-1, IdxPrVerFiles, IdxPrHorSkipped);
            ChangeFiles(-1, IdxPrVerFiles, IdxPrHorDone);
            // Passing -1 for both totals makes ChangePercentage show a dash in the %Done column of
            // this row.
            ChangePercentage(-1, -1, IdxPrVerFiles, IdxPrHorPercDone, false);

            ChangeFiles(-1, IdxPrVerSent, IdxPrHorFull);
            ChangeFiles(-1, IdxPrVerSent, IdxPrHorPatch);
            ChangeFiles(-1, IdxPrVerSent, IdxPrHorNoNeed);
            ChangeFiles(-1, IdxPrVerSent, IdxPrHorSkipped);
            ChangeFiles(-1, IdxPrVerSent, IdxPrHorDone);
            ChangePercentage(-1, -1, IdxPrVerSent, IdxPrHorPercDone, false);

            ChangeBytes(-1, IdxPrVerBytes, IdxPrHorFull);
            ChangeBytes(-1, IdxPrVerBytes, IdxPrHorPatch);
            ChangeBytes(-1, IdxPrVerBytes, IdxPrHorNoNeed);
            ChangeBytes(-1, IdxPrVerBytes, IdxPrHorSkipped);
            ChangeBytes(-1, IdxPrVerBytes, IdxPrHorDone);
            ChangePercentage(-1, -1, IdxPrVerBytes, IdxPrHorPercDone, true);
            #endregion

            #region Restore Progress Fields Initialization

            ChangeFiles(-1, lblFilesRestoredValue);
            ChangeBytes(-1, lblBytesRestoredValue);
            ChangeBytes(-1, lblBytesRecievedValue);
            ChangeFiles(-1, lblFilesSkippedValue);
            ChangeBytes(-1, lblBytesSkippedValue);

            #endregion

            FileProgressLabel.Tag = null;
            FolderProgressLabel.Tag = null;
        }

        /// <summary>
        /// Sets a flag indicating whether the cancel button is enabled.
        /// </summary>
        public bool CancelBackupEnabled
        {
            set
            {
                if (InvokeRequired)
                {
                    viewUpdater.AddAsyncResult(BeginInvoke((MethodInvoker)delegate
                                                               {
                                                                   CancelBackupEnabled = value;
                                                               }));
                    return;
                }
                btnCancelBackup.Enabled = value;
            }
        }

        /// <summary>
        /// Sets a flag indicating whether the 'Show Details' button is enabled.
        /// </summary>
        public bool ShowDetailsEnable
        {
            set
            {
                if (InvokeRequired)
                {
                    viewUpdater.AddAsyncResult(BeginInvoke((MethodInvoker)delegate
                                                               {
                                                                   ShowDetailsEnable = value;
                                                               }));
                    return;
                }
                btnDetails.Enabled = value;
            }
        }

        /// <summary>
        /// Sets the action type. This changes the titles to make them context sensitive.
        /// </summary>
        public ActionType ActionType
        {
            set
            {
                if (InvokeRequired)
                {
                    viewUpdater.AddAsyncResult(BeginInvoke((MethodInvoker)delegate
                                                               {
                                                                   ActionType = value;
                                                               }));
                    return;
                }

                // Only Backup and Restore relabel the captions; any other value leaves them as
                // they are. Localize sets lblTotalSize and lblUploadedSize from different keys, so
                // the captions shown depend on whether Localize or this setter ran last.
                switch (value)
                {
                    case ActionType.Backup:
                        lblAvgSpeed.Text = ResourceStrings.GetString("AVGUPLSPEED");
                        lblTotalSize.Text = ResourceStrings.GetString("REPORT_SIZEUPLOADED");
                        lblUploadedSize.Text = ResourceStrings.GetString("REPORT_SIZETOTAL");
                        break;
                    case ActionType.Restore:
                        lblAvgSpeed.Text = ResourceStrings.GetString("AVGDOWNLSPEED");
                        lblTotalSize.Text = ResourceStrings.GetString("REPORT_SIZEDOWNLOADED");
                        lblUploadedSize.Text = ResourceStrings.GetString("REPORT_RESTORESIZETOTAL");
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the visual representation SizeProgress data.
        /// </summary>
        /// <param name="data">Progress data</param>
        /// <param name="action">Action type</param>
        public void ShowSizeProgress(ProcessedSizeProgressData data, ActionType action)
        {
            // Applies one progress snapshot. Elapsed time, the retry text and the file bar are
            // updated for every action. The Backup branch then fills the grid and derives time and
            // total percentage from TotalBytes, and the Restore branch fills the restore labels
            // from TotalRestoreBytes. An exception anywhere inside is swallowed, so the panel can
            // be left partly updated.
            if (InvokeRequired)
            {
                viewUpdater.AddAsyncResult(BeginInvoke((MethodInvoker)delegate
                                                           {
                                                               ShowSizeProgress(data, action);
                                                           }));
                return;
            }
            try
            {
                bool repaintFile;
                bool repaintSent;
                int totalPerc;

                // Elapsed time is measured from data.StartTime against the local clock. The same
                // span feeds the remaining-time estimates below.
                TimeSpan timeFromStart = DateTime.Now - data.StartTime;
                lblElapsedTimeValue.Text = StringUtils.FormatTime((long)timeFromStart.TotalSeconds);
                lblRetries.Text = string.Format("r: {0} ,tr: {1}", data.CurrentFileRetries, data.TotalFileRetries);

                #region Percent of completion
                // CurrentProgress is treated as a percentage and drives both the file bar and its
                // label.
                FileProgress.Value = data.CurrentProgress;
                lblFilePercentageValue.Text = data.CurrentProgress + " %";
                #endregion

                switch (action)
                {
                    #region Backup
                    case ActionType.Backup:
                        // now we are sure that the progressbar works
                        TotalProgressVisible = true;
                        UploadedInfoVisible = true;

                        #region Total Fields Initialization

                        // Totals go into the Total column: the file count in the Files row and the
                        // byte total in the Bytes row.
                        ChangeFiles(data.TotalFiles, IdxPrVerFiles, IdxPrHorTotal);
                        ChangeBytes(data.TotalBytes, IdxPrVerBytes, IdxPrHorTotal);

                        #endregion

                        lblUploadedSizeValue.Text = StringUtils.DisplaySizeFromBytes(data.TotalBytes);

                        long estSecs = 0;

                        // The remaining time scales elapsed time by remaining work over processed
                        // work, counting the current file's bytes as processed. For example, 60 s
                        // elapsed with 250 of 1,000 bytes done gives 60 * 750 / 250 = 180 s. Bytes
                        // are preferred, file counts are the fallback, and with neither total the
                        // estimate is 0.
                        if (data.TotalBytes > 0)
                        {
                            if (data.TotalProcessedBytes + data.CurrentFileProcessedBytes > 0)
                            {
                                estSecs = (long)(timeFromStart.TotalSeconds * (data.TotalBytes - (data.TotalProcessedBytes + data.CurrentFileProcessedBytes))) / (data.TotalProcessedBytes + data.CurrentFileProcessedBytes);
                            }
                            // A zero estimate while TotalProcessedBytes is still below TotalBytes
                            // becomes 1, so an unfinished run is not given a zero remaining time.
                            estSecs = data.TotalBytes != data.TotalProcessedBytes && estSecs == 0 ? 1 : estSecs;
                        }
                        else if (data.TotalFiles > 0)
                        {
                            if (data.TotalProcessedFiles > 0)
                            {
                                estSecs = (long)(timeFromStart.TotalSeconds * (data.TotalFiles - data.TotalProcessedFiles)) / data.TotalProcessedFiles;
                            }
                            estSecs = data.TotalFiles != data.TotalProcessedFiles && estSecs == 0 ? 1 : estSecs;
                        }
                        else
                        {
                            estSecs = 0;
                        }

                        // Clamps a negative estimate to 0. A negative value arises when processed
                        // work exceeds the total.
                        if (estSecs < 0)
                            estSecs = 0;
                        
                        UpdateEstimatedTime(estSecs);

                        // For Backup, lblTotalSizeValue shows FullFileSendBytes and
                        // lblUploadedSizeValue shows TotalBytes, matching the captions that the
                        // ActionType setter assigns for Backup.
                        lblTotalSizeValue.Text = StringUtils.DisplaySizeFromBytes(data.FullFileSendBytes);

                        #region Backup Presentation Fields Update (section 1 of 2)

                        // The Files row gets counts, and the Bytes and Sent rows get sizes per
                        // category; NoNeed and Skipped have no sent figure. The change flags from
                        // the Full and Patch file counts decide whether compression is refreshed
                        // below.
                        repaintFile = ChangeFiles(data.FullFileProcessedFiles, IdxPrVerFiles, IdxPrHorFull);
                        ChangeBytes(data.FullFileProcessedBytes, IdxPrVerBytes, IdxPrHorFull);
                        ChangeBytes(data.FullFileSendBytes, IdxPrVerSent, IdxPrHorFull);
                        repaintSent = ChangeFiles(data.PatchFileProcessedFiles, IdxPrVerFiles, IdxPrHorPatch);
                        ChangeBytes(data.PatchFileProcessedBytes, IdxPrVerBytes, IdxPrHorPatch);
                        ChangeBytes(data.PatchFileSendBytes, IdxPrVerSent, IdxPrHorPatch);
                        ChangeFiles(data.NoNeedFileProcessedFiles, IdxPrVerFiles, IdxPrHorNoNeed);
                        ChangeBytes(data.NoNeedFileProcessedBytes, IdxPrVerBytes, IdxPrHorNoNeed);
                        ChangeFiles(data.SkippedFileProcessedFiles, IdxPrVerFiles, IdxPrHorSkipped);
                        ChangeBytes(data.SkippedFileProcessedBytes, IdxPrVerBytes, IdxPrHorSkipped);
                        ChangeFiles(data.TotalProcessedFiles, IdxPrVerFiles, IdxPrHorDone);
                        ChangeBytes(data.TotalProcessedBytes, IdxPrVerBytes, IdxPrHorDone);
                        // The file percentage uses raw counts, while the byte percentage is
                        // computed on whole mebibytes.
                        ChangePercentage(data.TotalFiles, data.TotalProcessedFiles, IdxPrVerFiles, IdxPrHorPercDone, false);
                        ChangePercentage(data.TotalBytes, data.TotalProcessedBytes, IdxPrVerBytes, IdxPrHorPercDone, true);

                        #endregion

                        #region Calculate totalPercent
                        // Total percentage prefers bytes, then files, and is otherwise 0. For
                        // example, 300 of 1,200 bytes gives 25.
                        totalPerc = 100;
                        if (data.TotalBytes > 0)
                        {
                            totalPerc = (int)(data.TotalProcessedBytes * 100 / data.TotalBytes);
                        }
                        else if (data.TotalFiles > 0)
                        {
                            totalPerc = (int)(data.TotalProcessedFiles * 100 / data.TotalFiles);
                        }
                        else
                        {
                            totalPerc = 0;
                        }

                        // Make sure the total progress never loses its percentage.
                        if (data.TotalFiles == 1 && totalPerc > data.CurrentProgress)
                        {
                            totalPerc = data.CurrentProgress;
                        }
                        // The bar never moves backwards. A value lower than the one already shown
                        // is replaced by the current bar value, until ClearProgress resets it to
                        // 0.
                        if (totalPerc < Totalprogress.Value)
                        {
                            totalPerc = Totalprogress.Value;
                        }
                        // Capped at 100 because processed amounts can exceed the stated total.
                        if (totalPerc > 100)
                        {
                            totalPerc = 100;
                        }

                        #region Update 'Total progress' textbox and progressbar

                        lblTotalPercentageValue.Text = totalPerc + " %";
                        Totalprogress.Value = totalPerc;
                        // The taskbar mirrors the bar value after it has been applied to the bar.
                        this.ParentForm.SetTaskbarProgress(Totalprogress.Value);

                        #endregion

                        #endregion

                        lblAvgSpeedValue.Text = data.CurrentSpeed;

                        // The compression text is refreshed only when the Full or Patch file count
                        // changed in this call. A value of 0 while bytes have been sent shows as
                        // "< 1 %" rather than "0 %".
                        if (repaintSent || repaintFile)
                        {
                            long curPerc = data.Compression;

                            lblCompressionValue.Text = (curPerc == 0 && data.TotalSendBytes > 0)
                                ? "< 1 %" : curPerc + " %";
                        }
                        break;
                    #endregion

                    #region Restore
                    case ActionType.Restore:
                        // without the file counter there's no way to say how many files we have
                        if (data.TotalRestoreBytes > 0 || data.TotalRestoreFiles > 0)
                        {
                            // Visibility is written only when it differs from the wanted state.
                            if (!lblNbRestoreFiles.Visible)
                            {
                                lblNbRestoreFiles.Visible = true;
                            }
                            if (!lblNbRestoreFilesValue.Visible)
                            {
                                lblNbRestoreFilesValue.Visible = true;
                            }

                            // With a known restore total, the total bar and the size pair appear.
                            // With neither total, the else branch hides them, since no percentage
                            // can be derived.
                            TotalProgressVisible = true;
                            UploadedInfoVisible = true;
                        }
                        else
                        {
                            if (lblNbRestoreFiles.Visible)
                            {
                                lblNbRestoreFiles.Visible = false;
                            }
                            if (lblNbRestoreFilesValue.Visible)
                            {
                                lblNbRestoreFilesValue.Visible = false;
                            }

                            TotalProgressVisible = false;
                            UploadedInfoVisible = false;
                        }
                        lblUploadedSizeValue.Text = StringUtils.DisplaySizeFromBytes(data.TotalRestoreBytes);
                        ChangeFiles(data.TotalRestoreFiles, lblNbRestoreFilesValue);
                        if (data.TotalRestoreBytes > 0)
                        {
                            lblUploadedSizeValue.Text = StringUtils.DisplaySizeFromBytes(data.TotalRestoreBytes);
                        }

                        lblTotalSizeValue.Text = StringUtils.DisplaySizeFromBytes(data.FullFileSendBytes);

                        #region Restore Fields Update

                        // Only a change in the restored-file count sets the repaint flag.
                        // Compression then tests FullFileSendBytes, not TotalSendBytes, for its "<
                        // 1 %" case.
                        repaintFile = ChangeFiles(data.FullFileProcessedFiles, lblFilesRestoredValue);
                        ChangeBytes(data.FullFileProcessedBytes, lblBytesRestoredValue);
                        ChangeBytes(data.FullFileSendBytes, lblBytesRecievedValue);
                        ChangeFiles(data.SkippedFileProcessedFiles, lblFilesSkippedValue);
                        ChangeBytes(data.SkippedFileProcessedBytes, lblBytesSkippedValue);
                        #endregion

                        lblAvgSpeedValue.Text = data.CurrentSpeed;

                        if (repaintFile)
                        {
                            long curPerc = data.Compression;

                            lblCompressionValue.Text = (curPerc == 0 && data.FullFileSendBytes > 0)
                                ? "< 1 %" : curPerc + " %";
                        }

                        // The restore estimate uses the backup formula but counts
                        // FullFileProcessedBytes plus the current file's bytes against
                        // TotalRestoreBytes. File counts are again the fallback.
                        estSecs = 0;

                        if (data.TotalRestoreBytes > 0)
                        {
                            if (data.FullFileProcessedBytes + data.CurrentFileProcessedBytes > 0)
                            {
                                estSecs = (long)(timeFromStart.TotalSeconds *
                                    (data.TotalRestoreBytes - (data.FullFileProcessedBytes + data.CurrentFileProcessedBytes)) /
                                    (data.FullFileProcessedBytes + data.CurrentFileProcessedBytes));
                            }

                            // Here a zero estimate is raised to 1 only when the restored bytes
                            // already reach or pass the total.
                            estSecs = (data.TotalRestoreBytes <= data.FullFileProcessedBytes && estSecs == 0) ? 1 : estSecs;
                        }
                        else if (data.TotalRestoreFiles > 0)
                        {
                            if (data.TotalProcessedFiles > 0)
                            {
                                estSecs = (long)(timeFromStart.TotalSeconds * (data.TotalRestoreFiles - data.TotalProcessedFiles)) / data.TotalProcessedFiles;
                            }
                            estSecs = data.TotalRestoreFiles != data.TotalProcessedFiles && estSecs == 0 ? 1 : estSecs;
                        }
                        else
                        {
                            estSecs = 0;
                        }

                        if (estSecs < 0)
                            estSecs = 0;

                        UpdateEstimatedTime(estSecs);

                        #region Calculate totalPerc
                        if (data.TotalRestoreBytes > 0)
                        {
                            // The restore percentage includes the current file's bytes. For
                            // example, 400 done plus 100 in progress of 2,000 gives 500 * 100 /
                            // 2,000 = 25.
                            totalPerc = (int)((data.FullFileProcessedBytes + data.CurrentFileProcessedBytes) * 100 / data.TotalRestoreBytes);
                        }
                        else if (data.TotalRestoreFiles > 0)
                        {
                            totalPerc = (int)(data.TotalProcessedFiles * 100 / data.TotalRestoreFiles);
                        }
                        else
                        {
                            totalPerc = 0;
                        }

                        // The restore branch applies the single-file cap and the 100 ceiling but
                        // not the never-decrease rule, so its bar follows each snapshot directly.
                        if (data.TotalRestoreFiles == 1 && totalPerc > data.CurrentProgress)
                        {
                            totalPerc = data.CurrentProgress;
                        }

                        if (totalPerc > 100)
                        {
                            totalPerc = 100;
                        }

                        lblTotalPercentageValue.Text = totalPerc + " %";
                        Totalprogress.Value = totalPerc;
                        this.ParentForm.SetTaskbarProgress(Totalprogress.Value);
                        #endregion
                        break;
                    #endregion
                }
            }
            catch (Exception)
            {
                // Just for safety - do not allow raising exceptions
                // since it crashes the backup
            }
        }

        #region IDetailsView Members
        /// <summary>
        /// Gets an implementation of the <see cref="IViewUpdater"/> interface.
        /// </summary>
        public IViewUpdater ViewUpdater
        {
            // Exposes the same updater that collects the IAsyncResult of each posted update.
            get { return viewUpdater; }
        }
        #endregion

        /// <summary>
        /// Updates SCREEN language
        /// </summary>
        public void Localize()
        {
            // Re-reads every caption from resources. It resets btnDetails to ADVANCEDDETAILS
            // regardless of isDetailsShown, and the size captions keep these keys until the
            // ActionType setter runs.
            btnCancelBackup.Text = ResourceStrings.GetString("BTNCANCELBACKUP");
            btnDetails.Text = ResourceStrings.GetString("ADVANCEDDETAILS");
            lblTotalPercentage.Text = ResourceStrings.GetString("TOTAL_PROGRESS");
            lblFilePercentage.Text = ResourceStrings.GetString("FILE_PROGRESS");

            lblEstimatedTime.Text = ResourceStrings.GetString("LBLESTIMATEDTIME");
            lblElapsedTime.Text = ResourceStrings.GetString("LBLELAPSEDTIME");
            lblTotalSize.Text = ResourceStrings.GetString("REPORT_SIZETOTAL");
            lblUploadedSize.Text = ResourceStrings.GetString("REPORT_SIZEUPLOADED");

            cbxShutdownComputer.Text = ResourceStrings.GetString("CBXSHUTDOWNCOMPUTER");

            #region lvwBackupProgress
            // Grid captions are set by index, so these indexes must stay in step with the Idx
            // constants and with the item and column order in InitializeComponent. Column 0 keeps
            // its empty caption.
            lvwBackupProgress.Items[0].Text = ResourceStrings.GetString("BPFILES");
            lvwBackupProgress.Items[1].Text = ResourceStrings.GetString("BPBYTES");
            lvwBackupProgress.Items[2].Text = ResourceStrings.GetString("BPSENT");
            lvwBackupProgress.Columns[1].Text = ResourceStrings.GetString("BPFULL");
            lvwBackupProgress.Columns[2].Text = ResourceStrings.GetString("BPPATCH");
            lvwBackupProgress.Columns[3].Text = ResourceStrings.GetString("BPNONEED");
            lvwBackupProgress.Columns[4].Text = ResourceStrings.GetString("BPSKIPPED");
            lvwBackupProgress.Columns[5].Text = ResourceStrings.GetString("BPDONE");
            lvwBackupProgress.Columns[6].Text = ResourceStrings.GetString("BPTOTAL");
            lvwBackupProgress.Columns[7].Text = ResourceStrings.GetString("BPPERCDONE");
            #endregion

            #region tblRestoreProgressInfo
            lblFilesRestored.Text = ResourceStrings.GetString("LBLFILESRESTORED");
            lblBytesRestored.Text = ResourceStrings.GetString("LBLBYTESRESTORED");
            lblBytesRecieved.Text = ResourceStrings.GetString("LBLBYTESRECIEVED");
            lblNbRestoreFiles.Text = ResourceStrings.GetString("REPORT_FILETOTAL");
            lblFilesSkipped.Text = ResourceStrings.GetString("LBLFILESSKIPPED");
            lblBytesSkipped.Text = ResourceStrings.GetString("LBLBYTESSKIPPED");
            lblElapsedTime.Text = ResourceStrings.GetString("LBLELAPSEDTIME");
            lblCompression.Text = ResourceStrings.GetString("LBLCOMPRESSION");
            #endregion

        }

        public void HideAdvancedDetails()
        {
            // Hides the details table without touching isDetailsShown or the button caption. If
            // the flag is true at that moment, the next Details click sets it to false, so the
            // table stays hidden and the caption becomes ADVANCEDDETAILS.
            DetailsVisible = false;
        }

        /// <summary>
        /// Splits the width into Columns.Count + 1 units. The caption column gets two units, each
        /// middle column one, and the last column takes the remainder, which absorbs rounding. With
        /// 8 columns and a width of 609, nw = 67: the caption column is 134, six columns are 67,
        /// and the last is 609 - 536 = 73.
        /// </summary>
        private void lvwBackupProgress_SizeChanged(object sender, EventArgs e)
        {
            // +1 is for the additional left column with no name (half of the width)
            int nw = lvwBackupProgress.Width / (lvwBackupProgress.Columns.Count + 1);

            // now resize the columns
            lvwBackupProgress.Columns[0].Width = 2 * nw;
            for (int i = 1; i < lvwBackupProgress.Columns.Count - 1; i++)
            {
                lvwBackupProgress.Columns[i].Width = nw;
            }
            lvwBackupProgress.Columns[lvwBackupProgress.Columns.Count - 1].Width = lvwBackupProgress.Width - (lvwBackupProgress.Columns.Count * nw);

            // let Us draw again
            lvwBackupProgress.HeaderStyle = ColumnHeaderStyle.Clickable;
            lvwBackupProgress.Refresh();
            lvwBackupProgress.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lvwBackupProgress.Refresh();
        }

        private void cbxShutdownComputer_BeforeCheckChanged(object sender, CheckState oldState, CheckState newState, ref bool cancel)
        {
            // Only ticking asks for confirmation. A negative answer sets cancel, so the box stays
            // unchecked; unticking is never questioned.
            if (CheckState.Checked == newState)
            {
                cancel = !MessageDialogs.QueryMessage(
                    ResourceStrings.GetString("SHUTDOWN_COMPUTER_POPUP"));
            }
        }

        private void mainLayoutPanel_Resize(object sender, EventArgs e)
        {
            // Repainting on resize re-fits both path labels to the new width, since both labels
            // compute their shortening from the parent's width.
            RepaintProgressText();
        }

        /// <summary>
        /// Passes finalization on to the presenter if ShowView has created one; before ShowView it
        /// does nothing.
        /// </summary>
        public void Finilize()
        {
            if (null != presenter)
            {
                presenter.Finilize();
            }
        }

        #region Component Designer generated code

        private IContainer components;
        private Label lblCompressionValue;
        private Label lblCompression;
        private Label lblAvgSpeed;
        private Label lblAvgSpeedValue;
        private Label lblEstimatedTimeValue;
        private Label lblEstimatedTime;
        private Label lblTotalSize;
        private Label lblTotalSizeValue;
        private Label lblElapsedTimeValue;
        private Label lblElapsedTime;
        private Label lblUploadedSize;
        private Label lblUploadedSizeValue;
        private Button btnDetails;
        private Label lblRetries;
        private Button btnCancelBackup;
        private BACheckBox cbxShutdownComputer;
        private Label lblNbRestoreFiles;
        private Label lblNbRestoreFilesValue;
        private Label lblBytesRecievedValue;
        private Label lblBytesRecieved;
        private ListView lvwBackupProgress;
        private ColumnHeader Name1;
        private ColumnHeader Full;
        private ColumnHeader Patch;
        private ColumnHeader NoNeed;
        private ColumnHeader Skipped;
        private ColumnHeader Done;
        private ColumnHeader Total;
        private ColumnHeader DonePerc;
        private Label lblBytesSkipped;
        private Label lblBytesSkippedValue;
        private Label lblBytesRestoredValue;
        private Label lblBytesRestored;
        private Label lblFilesSkipped;
        private Label lblFilesSkippedValue;
        private Label lblFilesRestoredValue;
        private Label lblFilesRestored;
        private ProgressBarBA Totalprogress;
        private Label lblTotalPercentageValue;
        private Label lblTotalPercentage;
        private Label lblFilePercentageValue;
        private Label lblFilePercentage;
        /// <summary>
        /// Both progress labels are BAEllipsisLabel instances, and the constructor replaces their
        /// AutoEllipsis style.
        /// </summary>
        private BAEllipsisLabel FileProgressLabel;
        private BAEllipsisLabel FolderProgressLabel;
        /// <summary>
        /// mainLayoutPanel and tblDetails are BATableLayoutPanel instances, whose ControlVisible
        /// accessor the visibility properties use.
        /// </summary>
        private BATableLayoutPanel mainLayoutPanel;
        private TableLayoutPanel tblRestoreProgressInfo;
        private TableLayoutPanel tblCommonInfo;
        private TableLayoutPanel tblStatusBar;
        private TableLayoutPanel tblTotalProgress;
        private ProgressBarBA FileProgress;
        private BATableLayoutPanel tblDetails;
        private TableLayoutPanel tblProgressBar;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose and only when it is set; the base
            // call runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. mainLayoutPanel stacks, in rows 0 to 6, the folder label, file
        /// label, file bar, total bar, details table, common info and status bar, and row 7 takes
        /// the leftover height. The three list items supply the Files, Bytes and Sent rows that
        /// ChangeFiles, ChangeBytes and ChangePercentage index into.
        /// </summary>
        private void InitializeComponent()
        {
            ListViewItem listViewItem1 = new ListViewItem(new string[] {
                "Files", "0", "0", "0", "0", "0", "0", "0"}, -1, Color.Empty, Color.Empty,
                new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))));
            ListViewItem listViewItem2 = new ListViewItem(new string[] {
                "Bytes (MB)", "0", "0", "0", "0", "0", "0", "0"}, -1, Color.Empty, Color.Empty,
                new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))));
            ListViewItem listViewItem3 = new ListViewItem(new ListViewItem.ListViewSubItem[] {
                new ListViewItem.ListViewSubItem(null, "Sent (MB)", SystemColors.WindowText, SystemColors.Window, new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)))),
                new ListViewItem.ListViewSubItem(null, "0", SystemColors.WindowText, SystemColors.Window, new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)))),
                new ListViewItem.ListViewSubItem(null, "0"),
                new ListViewItem.ListViewSubItem(null, "-", SystemColors.WindowText, SystemColors.Window, new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)))),
                new ListViewItem.ListViewSubItem(null, "-", SystemColors.WindowText, SystemColors.Window, new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)))),
                new ListViewItem.ListViewSubItem(null, "-"),
                new ListViewItem.ListViewSubItem(null, "-", SystemColors.WindowText, SystemColors.Window, new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)))),
                new ListViewItem.ListViewSubItem(null, "-", SystemColors.WindowText, SystemColors.Window, new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0))))}, -1);
            this.mainLayoutPanel = new BATableLayoutPanel();
            this.tblDetails = new BATableLayoutPanel();
            this.lvwBackupProgress = new ListView();
            this.Name1 = new ColumnHeader();
            this.Full = new ColumnHeader();
            this.Patch = new ColumnHeader();
            this.NoNeed = new ColumnHeader();
            this.Skipped = new ColumnHeader();
            this.Done = new ColumnHeader();
            this.Total = new ColumnHeader();
            this.DonePerc = new ColumnHeader();
            this.tblRestoreProgressInfo = new TableLayoutPanel();
            this.lblNbRestoreFilesValue = new Label();
            this.lblNbRestoreFiles = new Label();
            this.lblBytesSkippedValue = new Label();
            this.lblBytesSkipped = new Label();
            this.lblBytesRecievedValue = new Label();
            this.lblFilesSkippedValue = new Label();
            this.lblBytesRecieved = new Label();
            this.lblFilesSkipped = new Label();
            this.lblBytesRestored = new Label();
            this.lblBytesRestoredValue = new Label();
            this.lblFilesRestoredValue = new Label();
            this.lblFilesRestored = new Label();
            this.tblProgressBar = new TableLayoutPanel();
            this.lblFilePercentage = new Label();
            this.lblFilePercentageValue = new Label();
            this.FileProgress = new ProgressBarBA();
            this.tblStatusBar = new TableLayoutPanel();
            this.btnDetails = new Button();
            this.btnCancelBackup = new Button();
            this.cbxShutdownComputer = new BACheckBox();
            this.tblTotalProgress = new TableLayoutPanel();
            this.Totalprogress = new ProgressBarBA();
            this.lblTotalPercentage = new Label();
            this.lblTotalPercentageValue = new Label();
            this.tblCommonInfo = new TableLayoutPanel();
            this.lblUploadedSize = new Label();
            this.lblTotalSize = new Label();
            this.lblCompression = new Label();
            this.lblElapsedTime = new Label();
            this.lblEstimatedTime = new Label();
            this.lblAvgSpeed = new Label();
            this.lblCompressionValue = new Label();
            this.lblUploadedSizeValue = new Label();
            this.lblTotalSizeValue = new Label();
            this.lblElapsedTimeValue = new Label();
            this.lblEstimatedTimeValue = new Label();
            this.lblAvgSpeedValue = new Label();
            this.FileProgressLabel = new BAEllipsisLabel();
            this.FolderProgressLabel = new BAEllipsisLabel();
            this.lblRetries = new Label();
            this.mainLayoutPanel.SuspendLayout();
            this.tblDetails.SuspendLayout();
            this.tblRestoreProgressInfo.SuspendLayout();
            this.tblProgressBar.SuspendLayout();
            this.tblStatusBar.SuspendLayout();
            this.tblTotalProgress.SuspendLayout();
            this.tblCommonInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLayoutPanel
            // 
            this.mainLayoutPanel.AutoScroll = true;
            this.mainLayoutPanel.ColumnCount = 1;
            this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mainLayoutPanel.Controls.Add(this.tblDetails, 0, 4);
            this.mainLayoutPanel.Controls.Add(this.tblProgressBar, 0, 2);
            this.mainLayoutPanel.Controls.Add(this.tblStatusBar, 0, 6);
            this.mainLayoutPanel.Controls.Add(this.tblTotalProgress, 0, 3);
            this.mainLayoutPanel.Controls.Add(this.tblCommonInfo, 0, 5);
            this.mainLayoutPanel.Controls.Add(this.FileProgressLabel, 0, 1);
            this.mainLayoutPanel.Controls.Add(this.FolderProgressLabel, 0, 0);
            this.mainLayoutPanel.Dock = DockStyle.Fill;
            this.mainLayoutPanel.Location = new Point(0, 0);
            this.mainLayoutPanel.Name = "mainLayoutPanel";
            this.mainLayoutPanel.RowCount = 8;
            this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            this.mainLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mainLayoutPanel.Size = new Size(615, 385);
            this.mainLayoutPanel.TabIndex = 3;
            this.mainLayoutPanel.Resize += new EventHandler(this.mainLayoutPanel_Resize);
            // 
            // tblDetails
            // 
            this.tblDetails.AutoSize = true;
            this.tblDetails.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tblDetails.ColumnCount = 1;
            this.tblDetails.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblDetails.Controls.Add(this.lvwBackupProgress, 0, 0);
            this.tblDetails.Controls.Add(this.tblRestoreProgressInfo, 0, 1);
            this.tblDetails.Dock = DockStyle.Fill;
            this.tblDetails.Location = new Point(0, 96);
            this.tblDetails.Margin = new Padding(0);
            this.tblDetails.Name = "tblDetails";
            this.tblDetails.RowCount = 2;
            this.tblDetails.RowStyles.Add(new RowStyle());
            this.tblDetails.RowStyles.Add(new RowStyle());
            this.tblDetails.Size = new Size(615, 158);
            this.tblDetails.TabIndex = 4;
            // 
            // lvwBackupProgress
            // 
            this.lvwBackupProgress.AutoArrange = false;
            this.lvwBackupProgress.BorderStyle = BorderStyle.FixedSingle;
            this.lvwBackupProgress.Columns.AddRange(new ColumnHeader[] {
                this.Name1,
                this.Full,
                this.Patch,
                this.NoNeed,
                this.Skipped,
                this.Done,
                this.Total,
                this.DonePerc});
            this.lvwBackupProgress.Dock = DockStyle.Fill;
            this.lvwBackupProgress.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lvwBackupProgress.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvwBackupProgress.Items.AddRange(new ListViewItem[] {
                listViewItem1,
                listViewItem2,
                listViewItem3});
            this.lvwBackupProgress.Location = new Point(3, 3);
            this.lvwBackupProgress.MultiSelect = false;
            this.lvwBackupProgress.Name = "lvwBackupProgress";
            this.lvwBackupProgress.Scrollable = false;
            this.lvwBackupProgress.Size = new Size(609, 80);
            this.lvwBackupProgress.TabIndex = 11;
            this.lvwBackupProgress.UseCompatibleStateImageBehavior = false;
            this.lvwBackupProgress.View = View.Details;
            this.lvwBackupProgress.SizeChanged += new EventHandler(this.lvwBackupProgress_SizeChanged);
            // 
            // Name1
            // 
            this.Name1.Text = "";
            this.Name1.Width = 75;
            // 
            // Full
            // 
            this.Full.Text = "Full";
            this.Full.TextAlign = HorizontalAlignment.Right;
            this.Full.Width = 61;
            // 
            // Patch
            // 
            this.Patch.Text = "Patch";
            this.Patch.TextAlign = HorizontalAlignment.Right;
            this.Patch.Width = 61;
            // 
            // NoNeed
            // 
            this.NoNeed.Text = "NoNeed";
            this.NoNeed.TextAlign = HorizontalAlignment.Right;
            this.NoNeed.Width = 61;
            // 
            // Skipped
            // 
            this.Skipped.Text = "Skipped";
            this.Skipped.TextAlign = HorizontalAlignment.Right;
            this.Skipped.Width = 61;
            // 
            // Done
            // 
            this.Done.Text = "Done";
            this.Done.TextAlign = HorizontalAlignment.Right;
            this.Done.Width = 61;
            // 
            // Total
            // 
            this.Total.Text = "Total";
            this.Total.TextAlign = HorizontalAlignment.Right;
            this.Total.Width = 61;
            // 
            // DonePerc
            // 
            this.DonePerc.Text = "%Done";
            this.DonePerc.TextAlign = HorizontalAlignment.Right;
            this.DonePerc.Width = 50;
            // 
            // tblRestoreProgressInfo
            // 
            this.tblRestoreProgressInfo.AutoSize = true;
            this.tblRestoreProgressInfo.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tblRestoreProgressInfo.ColumnCount = 4;
            this.tblRestoreProgressInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160F));
            this.tblRestoreProgressInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tblRestoreProgressInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160F));
            this.tblRestoreProgressInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tblRestoreProgressInfo.Controls.Add(this.lblNbRestoreFilesValue, 3, 2);
            this.tblRestoreProgressInfo.Controls.Add(this.lblNbRestoreFiles, 2, 2);
            this.tblRestoreProgressInfo.Controls.Add(this.lblBytesSkippedValue, 3, 1);
            this.tblRestoreProgressInfo.Controls.Add(this.lblBytesSkipped, 2, 1);
            this.tblRestoreProgressInfo.Controls.Add(this.lblBytesRecievedValue, 1, 2);
            this.tblRestoreProgressInfo.Controls.Add(this.lblFilesSkippedValue, 3, 0);
            this.tblRestoreProgressInfo.Controls.Add(this.lblBytesRecieved, 0, 2);
            this.tblRestoreProgressInfo.Controls.Add(this.lblFilesSkipped, 2, 0);
            this.tblRestoreProgressInfo.Controls.Add(this.lblBytesRestored, 0, 1);
            this.tblRestoreProgressInfo.Controls.Add(this.lblBytesRestoredValue, 1, 1);
            this.tblRestoreProgressInfo.Controls.Add(this.lblFilesRestoredValue, 1, 0);
            this.tblRestoreProgressInfo.Controls.Add(this.lblFilesRestored, 0, 0);
            this.tblRestoreProgressInfo.Dock = DockStyle.Fill;
            this.tblRestoreProgressInfo.Location = new Point(0, 86);
            this.tblRestoreProgressInfo.Margin = new Padding(0);
            this.tblRestoreProgressInfo.Name = "tblRestoreProgressInfo";
            this.tblRestoreProgressInfo.RowCount = 3;
            this.tblRestoreProgressInfo.RowStyles.Add(new RowStyle());
            this.tblRestoreProgressInfo.RowStyles.Add(new RowStyle());
            this.tblRestoreProgressInfo.RowStyles.Add(new RowStyle());
            this.tblRestoreProgressInfo.Size = new Size(615, 72);
            this.tblRestoreProgressInfo.TabIndex = 5;
            // 
            // lblNbRestoreFilesValue
            // 
            this.lblNbRestoreFilesValue.Anchor = AnchorStyles.Right;
            this.lblNbRestoreFilesValue.AutoSize = true;
            this.lblNbRestoreFilesValue.BackColor = Color.Transparent;
            this.lblNbRestoreFilesValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblNbRestoreFilesValue.Location = new Point(598, 53);
            this.lblNbRestoreFilesValue.Name = "lblNbRestoreFilesValue";
            this.lblNbRestoreFilesValue.Size = new Size(14, 13);
            this.lblNbRestoreFilesValue.TabIndex = 22;
            this.lblNbRestoreFilesValue.Text = "0";
            this.lblNbRestoreFilesValue.TextAlign = ContentAlignment.TopRight;
            // 
            // lblNbRestoreFiles
            // 
            this.lblNbRestoreFiles.Anchor = AnchorStyles.Left;
            this.lblNbRestoreFiles.AutoSize = true;
            this.lblNbRestoreFiles.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblNbRestoreFiles.Location = new Point(310, 53);
            this.lblNbRestoreFiles.Name = "lblNbRestoreFiles";
            this.lblNbRestoreFiles.Size = new Size(68, 13);
            this.lblNbRestoreFiles.TabIndex = 19;
            this.lblNbRestoreFiles.Text = "Total files :";
            // 
            // lblBytesSkippedValue
            // 
            this.lblBytesSkippedValue.Anchor = AnchorStyles.Right;
            this.lblBytesSkippedValue.AutoSize = true;
            this.lblBytesSkippedValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblBytesSkippedValue.Location = new Point(598, 29);
            this.lblBytesSkippedValue.Name = "lblBytesSkippedValue";
            this.lblBytesSkippedValue.Size = new Size(14, 13);
            this.lblBytesSkippedValue.TabIndex = 23;
            this.lblBytesSkippedValue.Text = "0";
            this.lblBytesSkippedValue.TextAlign = ContentAlignment.TopRight;
            // 
            // lblBytesSkipped
            // 
            this.lblBytesSkipped.Anchor = AnchorStyles.Left;
            this.lblBytesSkipped.AutoSize = true;
            this.lblBytesSkipped.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblBytesSkipped.Location = new Point(310, 29);
            this.lblBytesSkipped.Name = "lblBytesSkipped";
            this.lblBytesSkipped.Size = new Size(123, 13);
            this.lblBytesSkipped.TabIndex = 22;
            this.lblBytesSkipped.Text = "Bytes Skipped (MB) :";
            // 
            // lblBytesRecievedValue
            // 
            this.lblBytesRecievedValue.Anchor = AnchorStyles.Right;
            this.lblBytesRecievedValue.AutoSize = true;
            this.lblBytesRecievedValue.BackColor = Color.Transparent;
            this.lblBytesRecievedValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblBytesRecievedValue.Location = new Point(290, 53);
            this.lblBytesRecievedValue.Name = "lblBytesRecievedValue";
            this.lblBytesRecievedValue.Size = new Size(14, 13);
            this.lblBytesRecievedValue.TabIndex = 22;
            this.lblBytesRecievedValue.Text = "0";
            this.lblBytesRecievedValue.TextAlign = ContentAlignment.TopRight;
            // 
            // lblFilesSkippedValue
            // 
            this.lblFilesSkippedValue.Anchor = AnchorStyles.Right;
            this.lblFilesSkippedValue.AutoSize = true;
            this.lblFilesSkippedValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblFilesSkippedValue.Location = new Point(598, 5);
            this.lblFilesSkippedValue.Name = "lblFilesSkippedValue";
            this.lblFilesSkippedValue.Size = new Size(14, 13);
            this.lblFilesSkippedValue.TabIndex = 22;
            this.lblFilesSkippedValue.Text = "0";
            this.lblFilesSkippedValue.TextAlign = ContentAlignment.TopRight;
            // 
            // lblBytesRecieved
            // 
            this.lblBytesRecieved.Anchor = AnchorStyles.Left;
            this.lblBytesRecieved.AutoSize = true;
            this.lblBytesRecieved.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblBytesRecieved.Location = new Point(3, 48);
            this.lblBytesRecieved.MinimumSize = new Size(0, 24);
            this.lblBytesRecieved.Name = "lblBytesRecieved";
            this.lblBytesRecieved.Size = new Size(130, 24);
            this.lblBytesRecieved.TabIndex = 19;
            this.lblBytesRecieved.Text = "Bytes Received (MB) :";
            this.lblBytesRecieved.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblFilesSkipped
            // 
            this.lblFilesSkipped.Anchor = AnchorStyles.Left;
            this.lblFilesSkipped.AutoSize = true;
            this.lblFilesSkipped.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblFilesSkipped.Location = new Point(310, 5);
            this.lblFilesSkipped.Name = "lblFilesSkipped";
            this.lblFilesSkipped.Size = new Size(86, 13);
            this.lblFilesSkipped.TabIndex = 21;
            this.lblFilesSkipped.Text = "Files Skipped :";
            // 
            // lblBytesRestored
            // 
            this.lblBytesRestored.Anchor = AnchorStyles.Left;
            this.lblBytesRestored.AutoSize = true;
            this.lblBytesRestored.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblBytesRestored.Location = new Point(3, 24);
            this.lblBytesRestored.MinimumSize = new Size(0, 24);
            this.lblBytesRestored.Name = "lblBytesRestored";
            this.lblBytesRestored.Size = new Size(130, 24);
            this.lblBytesRestored.TabIndex = 19;
            this.lblBytesRestored.Text = "Bytes Restored (MB) :";
            this.lblBytesRestored.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblBytesRestoredValue
            // 
            this.lblBytesRestoredValue.Anchor = AnchorStyles.Right;
            this.lblBytesRestoredValue.AutoSize = true;
            this.lblBytesRestoredValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblBytesRestoredValue.Location = new Point(290, 29);
            this.lblBytesRestoredValue.Name = "lblBytesRestoredValue";
            this.lblBytesRestoredValue.Size = new Size(14, 13);
            this.lblBytesRestoredValue.TabIndex = 21;
            this.lblBytesRestoredValue.Text = "0";
            this.lblBytesRestoredValue.TextAlign = ContentAlignment.TopRight;
            // 
            // lblFilesRestoredValue
            // 
            this.lblFilesRestoredValue.Anchor = AnchorStyles.Right;
            this.lblFilesRestoredValue.AutoSize = true;
            this.lblFilesRestoredValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblFilesRestoredValue.Location = new Point(290, 5);
            this.lblFilesRestoredValue.Name = "lblFilesRestoredValue";
            this.lblFilesRestoredValue.Size = new Size(14, 13);
            this.lblFilesRestoredValue.TabIndex = 20;
            this.lblFilesRestoredValue.Text = "0";
            this.lblFilesRestoredValue.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblFilesRestored
            // 
            this.lblFilesRestored.AutoSize = true;
            this.lblFilesRestored.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblFilesRestored.Location = new Point(3, 0);
            this.lblFilesRestored.MinimumSize = new Size(0, 24);
            this.lblFilesRestored.Name = "lblFilesRestored";
            this.lblFilesRestored.Size = new Size(93, 24);
            this.lblFilesRestored.TabIndex = 19;
            this.lblFilesRestored.Text = "Files Restored :";
            this.lblFilesRestored.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tblProgressBar
            // 
            this.tblProgressBar.AutoSize = true;
            this.tblProgressBar.ColumnCount = 3;
            this.tblProgressBar.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            this.tblProgressBar.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
            this.tblProgressBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblProgressBar.Controls.Add(this.lblFilePercentage, 0, 0);
            this.tblProgressBar.Controls.Add(this.lblFilePercentageValue, 1, 0);
            this.tblProgressBar.Controls.Add(this.FileProgress, 2, 0);
            this.tblProgressBar.Dock = DockStyle.Fill;
            this.tblProgressBar.Location = new Point(0, 48);
            this.tblProgressBar.Margin = new Padding(0);
            this.tblProgressBar.Name = "tblProgressBar";
            this.tblProgressBar.RowCount = 1;
            this.tblProgressBar.RowStyles.Add(new RowStyle());
            this.tblProgressBar.Size = new Size(615, 24);
            this.tblProgressBar.TabIndex = 4;
            // 
            // lblFilePercentage
            // 
            this.lblFilePercentage.Anchor = AnchorStyles.Left;
            this.lblFilePercentage.AutoSize = true;
            this.lblFilePercentage.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblFilePercentage.Location = new Point(3, 5);
            this.lblFilePercentage.Name = "lblFilePercentage";
            this.lblFilePercentage.Size = new Size(26, 13);
            this.lblFilePercentage.TabIndex = 20;
            this.lblFilePercentage.Text = "File";
            // 
            // lblFilePercentageValue
            // 
            this.lblFilePercentageValue.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.lblFilePercentageValue.AutoSize = true;
            this.lblFilePercentageValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblFilePercentageValue.Location = new Point(157, 0);
            this.lblFilePercentageValue.Name = "lblFilePercentageValue";
            this.lblFilePercentageValue.Size = new Size(30, 24);
            this.lblFilePercentageValue.TabIndex = 21;
            this.lblFilePercentageValue.Text = "0 %";
            this.lblFilePercentageValue.TextAlign = ContentAlignment.MiddleRight;
            // 
            // FileProgress
            // 
            this.FileProgress.BackColor = Color.FromArgb(255, 238, 226);
            this.FileProgress.Dock = DockStyle.Fill;
            this.FileProgress.Location = new Point(193, 3);
            this.FileProgress.Maximum = 100;
            this.FileProgress.Minimum = 0;
            this.FileProgress.Name = "FileProgress";
            this.FileProgress.ProgressBarColor = Color.FromArgb(254, 188, 141);
            this.FileProgress.ProgressBarColorShade = Color.FromArgb(255, 238, 226);
            this.FileProgress.Size = new Size(419, 18);
            this.FileProgress.TabIndex = 22;
            this.FileProgress.Value = 0;
            // 
            // tblStatusBar
            // 
            this.tblStatusBar.AutoSize = true;
            this.tblStatusBar.ColumnCount = 4;
            this.tblStatusBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblStatusBar.ColumnStyles.Add(new ColumnStyle());
            this.tblStatusBar.ColumnStyles.Add(new ColumnStyle());
            this.tblStatusBar.ColumnStyles.Add(new ColumnStyle());
            this.tblStatusBar.Controls.Add(this.lblRetries, 1, 0);
            this.tblStatusBar.Controls.Add(this.btnDetails, 2, 0);
            this.tblStatusBar.Controls.Add(this.btnCancelBackup, 3, 0);
            this.tblStatusBar.Controls.Add(this.cbxShutdownComputer, 0, 0);
            this.tblStatusBar.Dock = DockStyle.Fill;
            this.tblStatusBar.Location = new Point(0, 326);
            this.tblStatusBar.Margin = new Padding(0);
            this.tblStatusBar.Name = "tblStatusBar";
            this.tblStatusBar.RowCount = 1;
            this.tblStatusBar.RowStyles.Add(new RowStyle());
            this.tblStatusBar.Size = new Size(615, 29);
            this.tblStatusBar.TabIndex = 4;
            // 
            // lblRetries
            // 
            this.lblRetries.Anchor = AnchorStyles.Left;
            this.lblRetries.AutoSize = true;
            this.lblRetries.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblRetries.Location = new Point(408, 8);
            this.lblRetries.Name = "lblRetries";
            this.lblRetries.Size = new Size(54, 13);
            this.lblRetries.TabIndex = 17;
            this.lblRetries.Text = "r: 0, tr: 0";
            this.lblRetries.TextAlign = ContentAlignment.MiddleCenter;
            this.lblRetries.Visible = false;
            // 
            // btnDetails
            // 
            this.btnDetails.AccessibleDescription = "";
            this.btnDetails.AccessibleName = "";
            this.btnDetails.Anchor = AnchorStyles.Right;
            this.btnDetails.BackColor = SystemColors.Control;
            this.btnDetails.FlatStyle = FlatStyle.System;
            this.btnDetails.Font = new Font("Tahoma", 8.25F);
            this.btnDetails.ForeColor = SystemColors.ControlText;
            this.btnDetails.ImeMode = ImeMode.NoControl;
            this.btnDetails.Location = new Point(468, 3);
            this.btnDetails.Name = "btnDetails";
            this.btnDetails.Size = new Size(69, 23);
            this.btnDetails.TabIndex = 18;
            this.btnDetails.Text = "Details >>";
            this.btnDetails.UseVisualStyleBackColor = false;
            this.btnDetails.Click += new EventHandler(this.btnDetails_Click);
            // 
            // btnCancelBackup
            // 
            this.btnCancelBackup.AccessibleDescription = "";
            this.btnCancelBackup.AccessibleName = "";
            this.btnCancelBackup.Anchor = AnchorStyles.Right;
            this.btnCancelBackup.BackColor = SystemColors.Control;
            this.btnCancelBackup.FlatStyle = FlatStyle.System;
            this.btnCancelBackup.Font = new Font("Tahoma", 8.25F);
            this.btnCancelBackup.ForeColor = SystemColors.ControlText;
            this.btnCancelBackup.ImeMode = ImeMode.NoControl;
            this.btnCancelBackup.Location = new Point(543, 3);
            this.btnCancelBackup.Name = "btnCancelBackup";
            this.btnCancelBackup.Size = new Size(69, 23);
            this.btnCancelBackup.TabIndex = 10;
            this.btnCancelBackup.Text = "Cancel";
            this.btnCancelBackup.UseVisualStyleBackColor = false;
            this.btnCancelBackup.Click += new EventHandler(this.btnCancelBackup_Click);
            // 
            // cbxShutdownComputer
            // 
            this.cbxShutdownComputer.Anchor = AnchorStyles.Left;
            this.cbxShutdownComputer.AutoSize = true;
            this.cbxShutdownComputer.ImeMode = ImeMode.NoControl;
            this.cbxShutdownComputer.Location = new Point(3, 6);
            this.cbxShutdownComputer.Name = "cbxShutdownComputer";
            this.cbxShutdownComputer.Size = new Size(202, 17);
            this.cbxShutdownComputer.TabIndex = 9;
            this.cbxShutdownComputer.Text = "Shutdown computer when completed";
            this.cbxShutdownComputer.BeforeCheckChanged += new BeforeCheckChangedHandler(this.cbxShutdownComputer_BeforeCheckChanged);
            // 
            // tblTotalProgress
            // 
            this.tblTotalProgress.AutoSize = true;
            this.tblTotalProgress.ColumnCount = 3;
            this.tblTotalProgress.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            this.tblTotalProgress.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
            this.tblTotalProgress.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblTotalProgress.Controls.Add(this.Totalprogress, 2, 0);
            this.tblTotalProgress.Controls.Add(this.lblTotalPercentage, 0, 0);
            this.tblTotalProgress.Controls.Add(this.lblTotalPercentageValue, 1, 0);
            this.tblTotalProgress.Dock = DockStyle.Fill;
            this.tblTotalProgress.Location = new Point(0, 72);
            this.tblTotalProgress.Margin = new Padding(0);
            this.tblTotalProgress.Name = "tblTotalProgress";
            this.tblTotalProgress.RowCount = 1;
            this.tblTotalProgress.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tblTotalProgress.Size = new Size(615, 24);
            this.tblTotalProgress.TabIndex = 4;
            // 
            // Totalprogress
            // 
            this.Totalprogress.BackColor = Color.FromArgb(255, 238, 226);
            this.Totalprogress.Dock = DockStyle.Fill;
            this.Totalprogress.Location = new Point(193, 3);
            this.Totalprogress.Maximum = 100;
            this.Totalprogress.Minimum = 0;
            this.Totalprogress.Name = "Totalprogress";
            this.Totalprogress.ProgressBarColor = Color.FromArgb(254, 188, 141);
            this.Totalprogress.ProgressBarColorShade = Color.FromArgb(255, 238, 226);
            this.Totalprogress.Size = new Size(419, 18);
            this.Totalprogress.TabIndex = 23;
            this.Totalprogress.Value = 0;
            // 
            // lblTotalPercentage
            // 
            this.lblTotalPercentage.Anchor = AnchorStyles.Left;
            this.lblTotalPercentage.AutoSize = true;
            this.lblTotalPercentage.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalPercentage.Location = new Point(3, 5);
            this.lblTotalPercentage.Name = "lblTotalPercentage";
            this.lblTotalPercentage.Size = new Size(36, 13);
            this.lblTotalPercentage.TabIndex = 20;
            this.lblTotalPercentage.Text = "Total";
            this.lblTotalPercentage.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblTotalPercentageValue
            // 
            this.lblTotalPercentageValue.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.lblTotalPercentageValue.AutoSize = true;
            this.lblTotalPercentageValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalPercentageValue.Location = new Point(157, 0);
            this.lblTotalPercentageValue.Name = "lblTotalPercentageValue";
            this.lblTotalPercentageValue.Size = new Size(30, 24);
            this.lblTotalPercentageValue.TabIndex = 21;
            this.lblTotalPercentageValue.Text = "0 %";
            this.lblTotalPercentageValue.TextAlign = ContentAlignment.MiddleRight;
            // 
            // tblCommonInfo
            // 
            this.tblCommonInfo.AutoSize = true;
            this.tblCommonInfo.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tblCommonInfo.ColumnCount = 4;
            this.mainLayoutPanel.SetColumnSpan(this.tblCommonInfo, 3);
            this.tblCommonInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            this.tblCommonInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tblCommonInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            this.tblCommonInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tblCommonInfo.Controls.Add(this.lblUploadedSize, 2, 2);
            this.tblCommonInfo.Controls.Add(this.lblTotalSize, 2, 1);
            this.tblCommonInfo.Controls.Add(this.lblCompression, 2, 0);
            this.tblCommonInfo.Controls.Add(this.lblElapsedTime, 0, 2);
            this.tblCommonInfo.Controls.Add(this.lblEstimatedTime, 0, 1);
            this.tblCommonInfo.Controls.Add(this.lblAvgSpeed, 0, 0);
            this.tblCommonInfo.Controls.Add(this.lblCompressionValue, 3, 0);
            this.tblCommonInfo.Controls.Add(this.lblUploadedSizeValue, 3, 2);
            this.tblCommonInfo.Controls.Add(this.lblTotalSizeValue, 3, 1);
            this.tblCommonInfo.Controls.Add(this.lblElapsedTimeValue, 1, 2);
            this.tblCommonInfo.Controls.Add(this.lblEstimatedTimeValue, 1, 1);
            this.tblCommonInfo.Controls.Add(this.lblAvgSpeedValue, 1, 0);
            this.tblCommonInfo.Dock = DockStyle.Fill;
            this.tblCommonInfo.Location = new Point(0, 254);
            this.tblCommonInfo.Margin = new Padding(0);
            this.tblCommonInfo.Name = "tblCommonInfo";
            this.tblCommonInfo.RowCount = 3;
            this.tblCommonInfo.RowStyles.Add(new RowStyle());
            this.tblCommonInfo.RowStyles.Add(new RowStyle());
            this.tblCommonInfo.RowStyles.Add(new RowStyle());
            this.tblCommonInfo.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tblCommonInfo.Size = new Size(615, 72);
            this.tblCommonInfo.TabIndex = 6;
            // 
            // lblUploadedSize
            // 
            this.lblUploadedSize.Anchor = AnchorStyles.Left;
            this.lblUploadedSize.AutoSize = true;
            this.lblUploadedSize.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblUploadedSize.Location = new Point(310, 53);
            this.lblUploadedSize.Name = "lblUploadedSize";
            this.lblUploadedSize.Size = new Size(63, 13);
            this.lblUploadedSize.TabIndex = 31;
            this.lblUploadedSize.Text = "Uploaded:";
            this.lblUploadedSize.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblTotalSize
            // 
            this.lblTotalSize.Anchor = AnchorStyles.Left;
            this.lblTotalSize.AutoSize = true;
            this.lblTotalSize.BackColor = Color.Transparent;
            this.lblTotalSize.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalSize.ForeColor = SystemColors.ControlText;
            this.lblTotalSize.Location = new Point(310, 29);
            this.lblTotalSize.Name = "lblTotalSize";
            this.lblTotalSize.Size = new Size(64, 13);
            this.lblTotalSize.TabIndex = 29;
            this.lblTotalSize.Text = "Total size:";
            this.lblTotalSize.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblCompression
            // 
            this.lblCompression.Anchor = AnchorStyles.Left;
            this.lblCompression.AutoSize = true;
            this.lblCompression.BackColor = Color.Transparent;
            this.lblCompression.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblCompression.ForeColor = SystemColors.ControlText;
            this.lblCompression.Location = new Point(310, 5);
            this.lblCompression.Name = "lblCompression";
            this.lblCompression.Size = new Size(86, 13);
            this.lblCompression.TabIndex = 28;
            this.lblCompression.Text = "Compression :";
            this.lblCompression.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblElapsedTime
            // 
            this.lblElapsedTime.Anchor = AnchorStyles.Left;
            this.lblElapsedTime.AutoSize = true;
            this.lblElapsedTime.BackColor = Color.Transparent;
            this.lblElapsedTime.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblElapsedTime.ForeColor = SystemColors.ControlText;
            this.lblElapsedTime.Location = new Point(3, 48);
            this.lblElapsedTime.MinimumSize = new Size(2, 24);
            this.lblElapsedTime.Name = "lblElapsedTime";
            this.lblElapsedTime.Size = new Size(87, 24);
            this.lblElapsedTime.TabIndex = 25;
            this.lblElapsedTime.Text = "Elapsed Time :";
            this.lblElapsedTime.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblEstimatedTime
            // 
            this.lblEstimatedTime.Anchor = AnchorStyles.Left;
            this.lblEstimatedTime.AutoSize = true;
            this.lblEstimatedTime.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblEstimatedTime.Location = new Point(3, 24);
            this.lblEstimatedTime.MinimumSize = new Size(2, 24);
            this.lblEstimatedTime.Name = "lblEstimatedTime";
            this.lblEstimatedTime.Size = new Size(98, 24);
            this.lblEstimatedTime.TabIndex = 26;
            this.lblEstimatedTime.Text = "Estimated Time:";
            this.lblEstimatedTime.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblAvgSpeed
            // 
            this.lblAvgSpeed.Anchor = AnchorStyles.Left;
            this.lblAvgSpeed.AutoSize = true;
            this.lblAvgSpeed.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblAvgSpeed.Location = new Point(3, 0);
            this.lblAvgSpeed.MinimumSize = new Size(0, 24);
            this.lblAvgSpeed.Name = "lblAvgSpeed";
            this.lblAvgSpeed.Size = new Size(94, 24);
            this.lblAvgSpeed.TabIndex = 27;
            this.lblAvgSpeed.Text = "Avg.Upl.Speed :";
            this.lblAvgSpeed.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblCompressionValue
            // 
            this.lblCompressionValue.Anchor = AnchorStyles.Right;
            this.lblCompressionValue.AutoSize = true;
            this.lblCompressionValue.BackColor = Color.Transparent;
            this.lblCompressionValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblCompressionValue.ForeColor = SystemColors.ControlText;
            this.lblCompressionValue.Location = new Point(568, 5);
            this.lblCompressionValue.Name = "lblCompressionValue";
            this.lblCompressionValue.Size = new Size(44, 13);
            this.lblCompressionValue.TabIndex = 29;
            this.lblCompressionValue.Text = "100 %";
            this.lblCompressionValue.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblUploadedSizeValue
            // 
            this.lblUploadedSizeValue.Anchor = AnchorStyles.Right;
            this.lblUploadedSizeValue.AutoSize = true;
            this.lblUploadedSizeValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblUploadedSizeValue.Location = new Point(588, 53);
            this.lblUploadedSizeValue.Name = "lblUploadedSizeValue";
            this.lblUploadedSizeValue.Size = new Size(24, 13);
            this.lblUploadedSizeValue.TabIndex = 24;
            this.lblUploadedSizeValue.Text = "0 B";
            this.lblUploadedSizeValue.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblTotalSizeValue
            // 
            this.lblTotalSizeValue.BackColor = Color.Transparent;
            this.lblTotalSizeValue.Dock = DockStyle.Fill;
            this.lblTotalSizeValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalSizeValue.ForeColor = SystemColors.ControlText;
            this.lblTotalSizeValue.Location = new Point(460, 24);
            this.lblTotalSizeValue.Name = "lblTotalSizeValue";
            this.lblTotalSizeValue.Size = new Size(152, 24);
            this.lblTotalSizeValue.TabIndex = 24;
            this.lblTotalSizeValue.Text = "0 B";
            this.lblTotalSizeValue.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblElapsedTimeValue
            // 
            this.lblElapsedTimeValue.Anchor = AnchorStyles.Right;
            this.lblElapsedTimeValue.AutoSize = true;
            this.lblElapsedTimeValue.BackColor = Color.Transparent;
            this.lblElapsedTimeValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblElapsedTimeValue.ForeColor = SystemColors.ControlText;
            this.lblElapsedTimeValue.Location = new Point(249, 53);
            this.lblElapsedTimeValue.Name = "lblElapsedTimeValue";
            this.lblElapsedTimeValue.Size = new Size(55, 13);
            this.lblElapsedTimeValue.TabIndex = 26;
            this.lblElapsedTimeValue.Text = "00:00:00";
            this.lblElapsedTimeValue.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblEstimatedTimeValue
            // 
            this.lblEstimatedTimeValue.Anchor = AnchorStyles.Right;
            this.lblEstimatedTimeValue.AutoSize = true;
            this.lblEstimatedTimeValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblEstimatedTimeValue.Location = new Point(249, 29);
            this.lblEstimatedTimeValue.Name = "lblEstimatedTimeValue";
            this.lblEstimatedTimeValue.Size = new Size(55, 13);
            this.lblEstimatedTimeValue.TabIndex = 27;
            this.lblEstimatedTimeValue.Text = "00:00:00";
            this.lblEstimatedTimeValue.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblAvgSpeedValue
            // 
            this.lblAvgSpeedValue.Anchor = AnchorStyles.Right;
            this.lblAvgSpeedValue.AutoSize = true;
            this.lblAvgSpeedValue.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblAvgSpeedValue.Location = new Point(192, 5);
            this.lblAvgSpeedValue.Name = "lblAvgSpeedValue";
            this.lblAvgSpeedValue.Size = new Size(112, 13);
            this.lblAvgSpeedValue.TabIndex = 28;
            this.lblAvgSpeedValue.Text = "0 Kbps (0 KByte/s)";
            this.lblAvgSpeedValue.TextAlign = ContentAlignment.MiddleRight;
            // 
            // FileProgressLabel
            // 
            this.FileProgressLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.FileProgressLabel.AutoEllipsis = EllipsisFormat.None;
            this.FileProgressLabel.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
            this.FileProgressLabel.ForeColor = SystemColors.ControlText;
            this.FileProgressLabel.ImeMode = ImeMode.NoControl;
            this.FileProgressLabel.Location = new Point(3, 29);
            this.FileProgressLabel.MaximumSize = new Size(0, 24);
            this.FileProgressLabel.Name = "FileProgressLabel";
            this.FileProgressLabel.Size = new Size(609, 13);
            this.FileProgressLabel.TabIndex = 5;
            this.FileProgressLabel.Text = "File: no";
            this.FileProgressLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // FolderProgressLabel
            // 
            this.FolderProgressLabel.AutoEllipsis = EllipsisFormat.None;
            this.FolderProgressLabel.AutoSize = true;
            this.FolderProgressLabel.Dock = DockStyle.Fill;
            this.FolderProgressLabel.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
            this.FolderProgressLabel.ImeMode = ImeMode.NoControl;
            this.FolderProgressLabel.Location = new Point(3, 0);
            this.FolderProgressLabel.MaximumSize = new Size(0, 24);
            this.FolderProgressLabel.MinimumSize = new Size(0, 24);
            this.FolderProgressLabel.Name = "FolderProgressLabel";
            this.FolderProgressLabel.Size = new Size(609, 24);
            this.FolderProgressLabel.TabIndex = 7;
            this.FolderProgressLabel.Text = "Folder: none";
            this.FolderProgressLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // DetailsView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.mainLayoutPanel);
            this.Name = "DetailsView";
            this.Size = new Size(615, 385);
            this.mainLayoutPanel.ResumeLayout(false);
            this.mainLayoutPanel.PerformLayout();
            this.tblDetails.ResumeLayout(false);
            this.tblDetails.PerformLayout();
            this.tblRestoreProgressInfo.ResumeLayout(false);
            this.tblRestoreProgressInfo.PerformLayout();
            this.tblProgressBar.ResumeLayout(false);
            this.tblProgressBar.PerformLayout();
            this.tblStatusBar.ResumeLayout(false);
            this.tblStatusBar.PerformLayout();
            this.tblTotalProgress.ResumeLayout(false);
            this.tblTotalProgress.PerformLayout();
            this.tblCommonInfo.ResumeLayout(false);
            this.tblCommonInfo.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
