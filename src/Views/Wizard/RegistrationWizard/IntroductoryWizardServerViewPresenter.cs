/*
 * Backs the server page: it copies the typed address into the shared registration model, probes
 * the service and tells the view what happened. The view sets View and calls OnViewReady at
 * construction. Model and Controller are write-only and must be set before activation, testing or
 * navigation, or those calls dereference null. A test and a release check both run the same two
 * probes. Each probe opens its own service instance and turns any exception into a logged false.
 */
using System;
using System.Text;
using System.Windows.Forms;

using DalnoVan.Diagnostics;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Service.Communication;

namespace DalnoVan.Views.Wizard.RegistrationWizard
{
    public class IntroductoryWizardServerViewPresenter : IWizardPresenter
    {
        #region IIntroductoryWizardServerView Members

        private IIntroductoryWizardServerView view;

        public IIntroductoryWizardServerView View
        {
            get { return view; }
            set { view = value; }
        }

        #region IIntroductoryWizardServerPresenter Members

        public void OnViewReady()
        {
            this.View.Localize();
        }

        public void OnViewActivated()
        {
            // Shows the URL the model holds, so an address stored by a test or by GrabDataFromView
            // reappears when the page is entered again.
            this.View.RefreshData(model.RegistrationSettings.BackupServiceServerUrl);
        }

        public string ViewTitle
        {
            get { return ResourceStrings.GetString("LBLSERVERINFO"); }
        }

        #endregion

        #endregion

        #region IWizardPresenter Members

        private RegistrationWizardModel model;

        public RegistrationWizardModel Model
        {
            set { model = value; }
        }

        private RegistrationWizardController controller;

        public RegistrationWizardController Controller
        {
            set { controller = value; }
        }

        public bool CanReleaseViewForNextStep()
        {
            // The address is stored in the model before the probes run, so it is kept even when
            // they fail.
            this.GrabDataFromView();

            bool connectionIsValid = ValidateServerUrl();
            bool versionIsValid = ValidateServerVersion();

            this.view.UpdateUrlTestResult(connectionIsValid, versionIsValid);

            // True only when both checks pass: (true, true) gives true, (true, false) gives false,
            // and a false connection gives false whatever the version result.
            return connectionIsValid ? versionIsValid : connectionIsValid;
        }

        public void GrabDataFromView()
        {
            model.RegistrationSettings.BackupServiceServerUrl = view.ServerUrl;
        }

        public void OnProceedToNextStep()
        {
            this.controller.NavigateNextView();
        }

        public void OnTestConnection()
        {
            // C# evaluates arguments left to right, so ValidateServerUrl copies the view's address
            // into the model before ValidateServerVersion requests its own service instance from
            // that model.
            this.view.UpdateUrlTestResult(ValidateServerUrl(), ValidateServerVersion());
        }

        #endregion

        private bool ValidateServerUrl()
        {
            bool result = false;

            // Stores the typed address in the model before any service instance is requested,
            // which is why a test alone also updates the model.
            model.RegistrationSettings.BackupServiceServerUrl = view.ServerUrl;

            try
            {
                using (WebService.BAService.BAWebService2 webService = model.GetWebServiceSecureInstance("Installer",
                                                                                                  "PASSWORD_PLACEHOLDER",
                                                                                                  Microsoft.Web.Services2.Security.Tokens.PasswordOption.SendPlainText))
                {
                    result = webService.CheckServer(Application.ProductVersion);
                }
            }
            catch (Exception exception)
            {
                Logging.Instance.LogError(ResourceStrings.GetString("LOGERROR_CONNECTION_FAILED"), exception);
            }

            return result;
        }


        private bool ValidateServerVersion()
        {
            bool result = false;

            try
            {
                using (WebService.BAService.BAWebService2 webService = this.model.GetWebServiceSecureInstance("Installer",
                                                                                                               "PASSWORD_PLACEHOLDER",
                                                                                                               Microsoft.Web.Services2.Security.Tokens.PasswordOption.SendPlainText))
                {
                    // new Version throws on a null or badly formed string; the catch below turns
                    // that into false.
                    Version serverVersion = new Version(RetryProcessHelper.GetWebserviceVersion(webService));
                    // The comparison is strict: a server reporting "4.0" compares equal and fails,
                    // while "4.1" passes.
                    result = serverVersion > new Version(4, 0);
                }
            }
            catch (Exception exception)
            {
                Logging.Instance.LogError(ResourceStrings.GetString("LOGERROR_CONNECTION_FAILED"), exception);
            }

            return result;
        }
    }
}
