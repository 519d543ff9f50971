using System.Collections.Generic;
using System.Windows.Forms;
using DalnoVan.Common;
using DalnoVan.Common.Scheduler;
using DalnoVan.Forms;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Views.Restore
{
    /// <summary>
    /// The restore wizard's last step ("restore-filter"): the restore's file filter, edited as a
    /// task's filter is. Finish closes the wizard with OK, and the home view then starts the
    /// restore of the task through the service's Backuper.
    /// </summary>
    public class RestoreWizardFilterView : RestoreWizardStepView
    {
        private readonly FilterView filterView = new FilterView();
        private RestoreTask shownTask;

        public RestoreWizardFilterView()
            : base(ResourceStrings.GetString("LBLRESTORESTEP4"), ResourceStrings.GetString("RW_FINISHBUTTON"))
        {
            filterView.Parent = Page;
            filterView.DoPopulateWizardStyle(true);
        }

        protected override void BeforeActivate()
        {
            // A new wizard run shows its task's filter; Back and Next keep the page as it was left.
            if (Controller.State.Data != shownTask)
            {
                shownTask = (RestoreTask)Controller.State.Data;
                filterView.AppointRestoreTask(shownTask);
            }
        }

        private void SaveFilter()
        {
            shownTask.FilterType = filterView.FileFilterType;
            shownTask.Filter = shownTask.FilterType == DataFilterType.None ? new List<FilterItem>() : new List<FilterItem>(filterView.Filter);
        }

        protected override void NextView()
        {
            SaveFilter();
            Controller.WizardForm.DialogResult = DialogResult.OK;
        }

        protected override void GoBack()
        {
            SaveFilter();
            Controller.GoTo("restore-rules", "initialization", shownTask);
        }
    }
}
