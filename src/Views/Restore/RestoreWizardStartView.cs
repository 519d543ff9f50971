using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Common;
using DalnoVan.Forms;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Views.Restore
{
    /// <summary>
    /// The restore wizard's first step ("restore-start"): says what the wizard does. Next goes to
    /// the data step with the RestoreTask that the steps fill, made here when the wizard starts.
    /// </summary>
    public class RestoreWizardStartView : RestoreWizardStepView
    {
        public RestoreWizardStartView()
            : base(ResourceStrings.GetString("RESTOREWIZARDLABEL"), ResourceStrings.GetString("RW_NEXTBUTTON"))
        {
            BackButton.Enabled = false;
            Page.Padding = new Padding(16);
            Page.Controls.Add(new Label { Dock = DockStyle.Fill, BackColor = Color.Transparent, Text = ResourceStrings.GetString("RESTOREWIZARD_INTRO") });
        }

        protected override void BeforeActivate()
        {
            // Mono's ShowDialog keeps the result of the wizard's last run, which Cancel (Close)
            // would then return; a new run (no task yet) starts from none.
            if (Controller.State.Data == null)
            {
                Controller.WizardForm.DialogResult = DialogResult.None;
            }
        }

        protected override void NextView()
        {
            Controller.GoTo("restore-data", "initialization", Controller.State.Data as RestoreTask ?? new RestoreTask());
        }
    }
}
