namespace DalnoVan.Views.Wizard
{
    /// <summary>
    /// Passes the wizard form's buttons to the controller and the controller's title and step
    /// changes to the form.
    /// </summary>
    public class WizardMainViewPresenter
    {
        private readonly RegistrationWizardController controller;

        public WizardMainViewPresenter(RegistrationWizardController controller)
        {
            this.controller = controller;
        }

        public IWizardMainView View { get; set; }

        public void OnWizardInfoMessageChanged(object sender, WizardInfoMessageEventArgs e)
        {
            View.InfoMessage = e.Message;
        }

        public void OnWizardStateChanged(object sender, WizardStateChangedEventArgs e)
        {
            View.UpdateNavigation(e.State);
        }

        public void OnNext()
        {
            controller.NavigateNextView();
        }

        public void OnBack()
        {
            controller.NavigatePrevView();
        }

        public void OnCancel()
        {
            controller.CancelRegistration();
        }
    }
}
