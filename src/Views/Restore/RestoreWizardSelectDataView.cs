using System;
using System.Collections;
using System.Windows.Forms;
using DalnoVan.Common;
using DalnoVan.Forms;
using DalnoVan.ResourceModel;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Views.Restore
{
    using Resources = DalnoVan.ResourceModel.Resources;

    /// <summary>
    /// The restore wizard's data step ("restore-data"): the online storage view's server tree and
    /// list, where a computer, folder or files are chosen, and the version to restore as the
    /// restore dialog offers it (latest, backed up before a date, or one version of the file
    /// chosen). Next stays disabled while nothing is chosen.
    /// </summary>
    public class RestoreWizardSelectDataView : RestoreWizardStepView
    {
        private readonly BASystemView dataView = new BASystemView();
        private readonly GroupBox gbVersions = new GroupBox();
        private readonly RadioButton radioLatestVersion = new RadioButton();
        private readonly RadioButton radioByDate = new RadioButton();
        private readonly RadioButton radioVersionSpecific = new RadioButton();
        private readonly DateTimePicker dateTimePicker = new DateTimePicker();
        private readonly ComboBox comboVersionSpecific = new ComboBox();
        /// <summary>The file whose versions the list shows.</summary>
        private ServerFile versionsOf;
        private RestoreTask shownTask;

        public RestoreWizardSelectDataView()
            : base(ResourceStrings.GetString("LBLRESTORESTEP1"), ResourceStrings.GetString("RW_NEXTBUTTON"))
        {
            gbVersions.Text = ResourceStrings.GetString("LBLRESTORESTEP2");
            gbVersions.Dock = DockStyle.Bottom;
            gbVersions.Height = 96;
            AddVersionChoice(radioLatestVersion, ResourceStrings.GetString("RESTOREOPTIONSDLG_LATESTVERSION"), 20, null);
            AddVersionChoice(radioByDate, ResourceStrings.GetString("RESTOREOPTIONSDLG_BYDATE"), 44, dateTimePicker);
            AddVersionChoice(radioVersionSpecific, ResourceStrings.GetString("RESTOREOPTIONSDLG_SPECIFICVERSION"), 68, comboVersionSpecific);
            // As in the restore dialog, only the day counts: versions changed before that day.
            dateTimePicker.Value = DateTime.Today;
            comboVersionSpecific.DropDownStyle = ComboBoxStyle.DropDownList;
            radioLatestVersion.Checked = true;
            ShowVersions(null);

            dataView.ControlsPanel.Dock = DockStyle.Fill;
            Page.Controls.Add(dataView.ControlsPanel);
            Page.Controls.Add(gbVersions);
            dataView.FilesView.SelectedIndexChanged += delegate { FilesSelected(); };
            dataView.RemoteTree.AfterSelect += delegate { FilesSelected(); };
        }

        private void AddVersionChoice(RadioButton radio, string text, int top, Control value)
        {
            radio.Text = text;
            radio.SetBounds(14, top, 150, 20);
            gbVersions.Controls.Add(radio);
            if (value != null)
            {
                value.SetBounds(170, top - 1, 300, 20);
                gbVersions.Controls.Add(value);
            }
        }

        /// <summary>
        /// Rows chosen in the list, else the folder or computer chosen in the tree (not its root).
        /// </summary>
        private Resources ChosenResources()
        {
            TreeNode node = dataView.RemoteTree.SelectedNode;
            if (node != null && dataView.FilesView.SelectedItems.Count > 0)
            {
                return dataView.GetFileViewSelectedResources();
            }
            return node != null && node.Parent != null ? dataView.GetTreeViewSelectedResources() : new Resources();
        }

        /// <summary>
        /// One file chosen offers its versions; choosing more files keeps the versions shown, and
        /// the version's number is then restored of each of them.
        /// </summary>
        private void FilesSelected()
        {
            ListView files = dataView.FilesView;
            if (files.SelectedItems.Count <= 1)
            {
                ShowVersions(files.SelectedItems.Count == 1 ? files.SelectedItems[0].Tag as ServerFile : null);
            }
            NextButton.Enabled = ((ArrayList)ChosenResources()).Count > 0;
        }

        private void ShowVersions(ServerFile file)
        {
            if (file == versionsOf && file != null)
            {
                return;
            }
            versionsOf = file;
            comboVersionSpecific.Items.Clear();
            if (file != null)
            {
                foreach (FileVersion version in file.Versions)
                {
                    comboVersionSpecific.Items.Add(string.Format("{0} ({1}:{2})", version.versionNumber, ResourceStrings.GetString("FILEVIEW_MODIFICATION_DATE_COLUMN"), version.dateChanged.ToLocalTime()));
                }
            }
            radioVersionSpecific.Enabled = comboVersionSpecific.Enabled = comboVersionSpecific.Items.Count > 0;
            if (comboVersionSpecific.Items.Count > 0)
            {
                comboVersionSpecific.SelectedIndex = 0;
            }
            else if (radioVersionSpecific.Checked)
            {
                radioLatestVersion.Checked = true;
            }
        }

        protected override void BeforeActivate()
        {
            // A new wizard run starts from the latest version; Back and Next keep the choice.
            if (Controller.State.Data != shownTask)
            {
                shownTask = (RestoreTask)Controller.State.Data;
                radioLatestVersion.Checked = true;
            }
            FilesSelected();
        }

        /// <summary>The server tree loads when the online storage view would load it: on its first showing.</summary>
        protected override void Activated()
        {
            ((IView)dataView).BeforeActivate();
            ((IView)dataView).Activated();
            base.Activated();
        }

        protected override void NextView()
        {
            RestoreTask task = (RestoreTask)Controller.State.Data;
            ((ArrayList)task.Resources).Clear();
            task.AddResources(ChosenResources());
            task.RestoreType = radioByDate.Checked ? RestoreMethod.BYDATE : radioVersionSpecific.Checked ? RestoreMethod.VERSIONSPECIFIC : RestoreMethod.LATEST;
            task.RestoreDate = radioByDate.Checked ? dateTimePicker.Value.Date : DateTime.MinValue;
            task.RestoreFileVersion = radioVersionSpecific.Checked ? versionsOf.Versions[comboVersionSpecific.SelectedIndex] : null;
            Controller.GoTo("restore-rules", "initialization", task);
        }

        protected override void GoBack()
        {
            Controller.GoTo("restore-start", "initialization", Controller.State.Data);
        }
    }
}
