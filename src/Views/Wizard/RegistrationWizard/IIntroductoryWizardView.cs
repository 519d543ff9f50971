using DalnoVan.Forms;

namespace DalnoVan.Views.Wizard.RegistrationWizard
{
    /// <summary>
    /// The wizard's welcome step.
    /// </summary>
    public interface IIntroductoryWizardView : ILocalizableView
    {
        bool UseRegistrationLink { set; }
    }
}
