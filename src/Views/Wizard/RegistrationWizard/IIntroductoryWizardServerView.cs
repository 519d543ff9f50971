using DalnoVan.Forms;

namespace DalnoVan.Views.Wizard.RegistrationWizard
{
    /// <summary>
    /// The step where the backup server's address is typed and tested.
    /// </summary>
    public interface IIntroductoryWizardServerView : ILocalizableView
    {
        string ServerUrl { get; set; }

        void RefreshData(string serverUrl);

        void UpdateUrlTestResult(bool connectionIsValid, bool versionIsValid);
    }
}
