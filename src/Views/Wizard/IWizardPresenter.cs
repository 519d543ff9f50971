namespace DalnoVan.Views.Wizard
{
    /// <summary>
    /// Presenter of a step of the registration wizard, as RegistrationWizardController drives it.
    /// </summary>
    public interface IWizardPresenter
    {
        /// <summary>Title shown above the step while it is active.</summary>
        string ViewTitle { get; }

        RegistrationWizardModel Model { set; }

        RegistrationWizardController Controller { set; }

        /// <summary>Checks the step's data; false keeps the wizard on the step.</summary>
        bool CanReleaseViewForNextStep();

        /// <summary>Copies the step's data into the model.</summary>
        void GrabDataFromView();
    }
}
