using DalnoVan.Known.Objects.Framework;
using DalnoVan.Views.Wizard;

namespace DalnoVan
{
    /// <summary>
    /// What the client's updates must wait for. The registration wizard reports here when it opens
    /// and closes, but no update offer asks (UpdateManager offers an update as soon as the service
    /// announces it), so no state is kept.
    /// </summary>
    public class UpdateRules
    {
        private UpdateRules()
        {
        }

        public static UpdateRules Instance
        {
            get { return Singleton<UpdateRules>.Instance; }
        }

        /// <param name="state">Whether the wizard opens or closes; nothing reads it.</param>
        public void SetRegistrationWizardState(WizardStateEnum state)
        {
        }
    }
}
