/*
 * Presenter for the wizard completion page: it localizes the view when ready and decides on
 * activation whether the start-backup option applies. It copies the user's choice into the
 * registration model on request. The view must be set before OnViewReady or OnViewActivated, and
 * the model before GrabDataFromView.
 */
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Resources.Constants;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Views.Wizard.RegistrationWizard
{
    public class IntroductoryWizardCompleteViewPresenter : IWizardPresenter
    {
        private IIntroductoryWizardCompleteView view;
        private RegistrationWizardModel model;
        private RegistrationWizardController controller;

        #region IWizardPresenter Members

        public IIntroductoryWizardCompleteView View
        {
            get
            {
                return this.view;
            }
            set
            {
                this.view = value;
            }
        }

        public void OnViewReady()
        {
            this.View.Localize();
        }

        public void OnViewActivated()
        {
            // Example: with no existing task names and StartedWithoutAccountName true the result
            // is false, so the checkbox is shown and checked; any existing task gives true and
            // hides it.
            this.View.FirstStart = FactoryManager.Instance.RemoteObjectsFactory.TasksManager.GetAllTaskNames().Length > 0 || !RemoteServiceSettings.Settings.StartedWithoutAccountName;
        }

        public string ViewTitle
        {
            get
            {
                return ResourceStrings.GetString("LBLCONGRATULATIONS");
            }
        }

        /// <summary>
        /// Write-only; GrabDataFromView writes into this model, so it must be set first.
        /// </summary>
        public RegistrationWizardModel Model
        {
            set
            {
                this.model = value;
            }
        }

        public RegistrationWizardController Controller
        {
            set
            {
            }
        }

        public bool CanReleaseViewForNextStep()
        {
            return true;
        }

        public void GrabDataFromView()
        {
            // A hidden checkbox yields false here, regardless of its checked state.
            this.model.RegistrationSettings.StartBackupWizard = this.View.StartBackupWizard;
        }

        #endregion
    }
}
