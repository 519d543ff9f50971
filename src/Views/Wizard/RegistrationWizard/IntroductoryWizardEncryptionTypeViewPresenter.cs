/*
 * Drives the encryption-key wizard step between its view and the shared registration model. The
 * view creates it and calls OnViewReady. Model and Controller are assigned from outside and must
 * be set before activation, since refresh, validation and navigation all dereference them. On
 * activation the key box is cleared and the stored reminder and key mode are pushed to the view.
 * Before leaving, the view's values are copied into the model, validated locally and, for an
 * existing key, checked against the web service.
 */
using DalnoVan.Forms;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.System;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Views.Interfaces.Interfaces.Wizard.RegistrationWizard;
using Action = DalnoVan.Known.Objects.Framework.Action;
using DalnoVan.WebService.BAService;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Entities;


namespace DalnoVan.Views.Wizard.RegistrationWizard
{
    public class IntroductoryWizardEncryptionTypeViewPresenter : IWizardPresenter
    {
        private IIntroductoryWizardEncryptionTypeView view;
        private RegistrationWizardModel model;
        private RegistrationWizardController controller;

        public IIntroductoryWizardEncryptionTypeView View
        {
            get { return view; }
            set { view = value; }
        }

        #region IWizardPresenter interface

        public void OnViewReady()
        {
            View.Localize();
        }

        public void OnViewActivated()
        {
            this.OnRefreshData();
        }

        public void OnRefreshData()
        {
            // The key is never pre-filled, so the user must type it each time the step is shown;
            // the reminder is restored from the model.
            View.EncryptionKey = string.Empty;
            View.KeyReminder = model.RegistrationSettings.AccountSettings.SecretKeyReminder;
            View.HasEncryptionKey = model.HasEncryptionKey;
        }

        public void OnProceedToNextStep()
        {
            controller.NavigateNextView();
        }

        public string ViewTitle
        {
            get { return ResourceStrings.GetString("LBLSETSECRETKEY"); }
        }

        public RegistrationWizardModel Model
        {
            set { model = value; }
        }

        public RegistrationWizardController Controller
        {
            set { controller = value; }
        }

        public bool CanReleaseViewForNextStep()
        {
            bool result = false;

            // Copies the view values into the model before validating, so the model holds them
            // even when this returns false.
            GrabDataFromView();

            if (View.ValidateData())
            {
                // A new key needs only the local checks; an existing key must also be accepted by
                // the service.
                result = model.HasEncryptionKey ? VerifyData() : true; 
            }

            return result;
        }

        public void GrabDataFromView()
        {
            model.RegistrationSettings.AccountSettings.SecretKey = View.EncryptionKey;
            model.RegistrationSettings.AccountSettings.SecretKeyReminder = View.KeyReminder;
        }

        #endregion

        public void OnSendEncryptionKeyReminder()
        {
            // The completion handler is assigned before the send call, so the success message is
            // in place when the service reports that the e-mail went out.
            Singleton<FactoryManager>.Instance.RemoteObjectsFactory.EMailService.KeyByEMailSentHandler = new Action(delegate
            {
                MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("EMAIL_SEND_SUCCESS"));
            });

            Singleton<FactoryManager>.Instance.RemoteObjectsFactory.EMailService.SendKeyByEmail(model.RegistrationSettings.AccountSettings.UserName,
                                                                                                model.RegistrationSettings.BackupServiceUrl);
        }

        public bool VerifyData()
        {
            BAWebService2 ws = model.GetWebServiceSecureInstance();
            DigiNotarKeyVerification verificationResult = SecretKeyService.VerifySecretKey(
                model.RegistrationSettings.AccountSettings.SecretKey, ws);

            // If the full key is rejected and is longer than 16 characters, its first 16
            // characters are tried. For example, a 19-character key is checked as typed, then as
            // its first 16 characters.
            if (verificationResult == DigiNotarKeyVerification.NotCorrect && model.RegistrationSettings.AccountSettings.SecretKey.Length > 16)
            {
                verificationResult = SecretKeyService.VerifySecretKey(model.RegistrationSettings.AccountSettings.SecretKey.Substring(0, 16), ws);
            }
            
            // Only an explicit NotCorrect fails; any other verification result lets the step
            // continue.
            bool result = verificationResult != DigiNotarKeyVerification.NotCorrect;
            if (!result)
            {
                MessageDialogs.ShowErrorMessage(ResourceStrings.GetString("WRONGSECRETKEYMSG"));
            }
            return result;
        }
    }
}
