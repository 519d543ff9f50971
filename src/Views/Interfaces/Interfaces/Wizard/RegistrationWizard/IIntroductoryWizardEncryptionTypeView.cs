using DalnoVan.Forms;

namespace DalnoVan.Views.Interfaces.Interfaces.Wizard.RegistrationWizard
{
    /// <summary>
    /// The secret key step: the key, and for a new key its confirmation and reminder.
    /// </summary>
    public interface IIntroductoryWizardEncryptionTypeView : ILocalizableView
    {
        string EncryptionKey { get; set; }

        string KeyReminder { get; set; }

        /// <summary>True when the account already has a key, which is then only checked.</summary>
        bool HasEncryptionKey { set; }

        bool ValidateData();
    }
}
