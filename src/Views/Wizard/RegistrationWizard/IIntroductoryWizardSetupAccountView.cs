using DalnoVan.Forms;

namespace DalnoVan.Views.Wizard.RegistrationWizard
{
    /// <summary>
    /// The sign-in step: account name, password and this computer's name.
    /// </summary>
    public interface IIntroductoryWizardSetupAccountView : ILocalizableView
    {
        string UserName { get; set; }

        string Password { get; set; }

        string ComputerName { set; }

        bool UseRegistrationLink { set; }

        /// <summary>True when both name and password are filled in.</summary>
        bool ValidateData();
    }
}
