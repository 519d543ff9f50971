using DalnoVan.Known.Objects.Framework;
using DalnoVan.Views.Wizard;

namespace DalnoVan
{
    /// <summary>
    /// What the client's updates must wait for: no update is offered while the registration wizard is open.
    /// </summary>
    public class UpdateRules
    {
        private WizardStateEnum registrationWizardState = WizardStateEnum.Closed;

        private UpdateRules()
        {
        }

        public static UpdateRules Instance
        {
            get { return Singleton<UpdateRules>.Instance; }
        }

        public WizardStateEnum RegistrationWizardState
        {
            get { return registrationWizardState; }
        }

        public void SetRegistrationWizardState(WizardStateEnum state)
        {
            registrationWizardState = state;
        }
    }
}
