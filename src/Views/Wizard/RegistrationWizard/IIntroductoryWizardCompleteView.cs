using DalnoVan.Forms;

namespace DalnoVan.Views.Wizard.RegistrationWizard
{
    /// <summary>
    /// The last step, which may offer to start the backup wizard.
    /// </summary>
    public interface IIntroductoryWizardCompleteView : ILocalizableView
    {
        bool StartBackupWizard { get; }

        /// <summary>True hides the backup wizard offer.</summary>
        bool FirstStart { set; }
    }
}
