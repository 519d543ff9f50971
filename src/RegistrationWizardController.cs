/*
 * Drives a modal registration wizard through a fixed, ordered list of named steps and finishes by
 * applying the new account settings to the application. StartRegistration wires the main view and
 * step presenters once, resets the model and step index, then shows the form modally. The
 * presenters call back into NavigateNextView, NavigatePrevView and CancelRegistration. Every
 * presenter shares the single RegistrationWizardModel, and each step's data is pulled into it
 * before the wizard moves. On the last step, Next runs FinishRegistration: settings go to the
 * server, then to the local config, then the communication service and main window are rebuilt,
 * and only then does the form close.
 */
using System;
using System.Windows.Forms;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Forms;
using DalnoVan.Utils.System;
using DalnoVan.Domain;
using DalnoVan.Entities;
using DalnoVan.Service.Communication;
using DalnoVan.Common;
using DalnoVan.Views;
using DalnoVan.Views.Wizard;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan
{
    public class RegistrationWizardController
    {
        #region Variables

        #region Vars.Constants

        /// <summary>
        /// Array position is the step number, so these orders decide both navigation and the wizard
        /// state (first, in progress, last).
        /// </summary>
        string[] registrationViews = { "intro-start", "intro-account", "intro-security-key", "intro-complete" };
        /// <summary>
        /// The appliance variant inserts "intro-server" as step 1, so it has five steps instead of
        /// four.
        /// </summary>
        string[] registrationApplienceViews = { "intro-start", "intro-server", "intro-account", "intro-security-key", "intro-complete" };

        #endregion

        #region Vars.Main&Wizard

        /// <summary>
        /// Derived from currentViewIndex in ChangeCurrentViewIndex and sent to WizardStateChanged
        /// subscribers on every activation.
        /// </summary>
        WizardState wizardState;
        /// <summary>
        /// One model for the whole controller lifetime; every step presenter gets this same
        /// instance, so data grabbed on one step is visible to the others.
        /// </summary>
        RegistrationWizardModel model;

        #endregion

        #region Vars.Views

        /// <summary>
        /// Guards InitializeController so the view and presenter wiring and the event subscriptions
        /// happen only on the first StartRegistration.
        /// </summary>
        bool controllerInitialized = false;
        int currentViewIndex;

        /// <summary>
        /// Keyed by view name; only views that are IWizardViewRefactored are added, and validation
        /// and data grabbing look up the current view here.
        /// </summary>
        WizardViewPresenterDictionary wizardViewsPresenterDictionary;
        IWizardMainView wizardMainView;

        #endregion

        #endregion

        #region Constructor

        public RegistrationWizardController()
        {
            model = new RegistrationWizardModel();
            controllerInitialized = false;
        }

        #endregion

        #region Methods

        #region Init

        /// <summary>
        /// Wiring runs once, but settings, step index and state are reset on every call. A second
        /// StartRegistration therefore reuses the presenters yet starts again at step 0 with values
        /// reloaded from config.
        /// </summary>
        void InitializeController()
        {
            // if not already initialized
            if (!controllerInitialized)
            {
                InitializeWizardMainView();
                InitializeRegistrationViews();
                controllerInitialized = true;
            }
            // refresh data from config file on each first entry
            model.RefreshSettings();
            currentViewIndex = 0;
            wizardState = WizardState.FirstStep;
            // opening wizard
            UpdateRules.Instance.SetRegistrationWizardState(WizardStateEnum.Opened);
        }

        void InitializeWizardMainView()
        {
            // The main view presenter subscribes to both controller events here, which is how
            // title and state changes reach the form.
            wizardMainView = Controller.WizardFormRefactored as IWizardMainView;

            WizardMainViewPresenter presenter = new WizardMainViewPresenter(this);
            WizardInfoMessageChanged += presenter.OnWizardInfoMessageChanged;
            WizardStateChanged += presenter.OnWizardStateChanged;

            wizardMainView.Presenter = presenter;
        }

        void InitializeRegistrationViews()
        {
            wizardViewsPresenterDictionary = new WizardViewPresenterDictionary();

            // Every step presenter receives the shared model and this controller before any step
            // is shown.
            foreach (string viewName in RegistrationViewsNavigation)
            {
                IWizardViewRefactored wizardView = Controller.GetViewInstance(viewName) as IWizardViewRefactored;
                if (wizardView != null)
                {
                    wizardView.Presenter.Model = model;
                    wizardView.Presenter.Controller = this;
                    wizardViewsPresenterDictionary[viewName] = wizardView.Presenter;
                }
            }
            // Clears any result left from an earlier run so the dialog does not close as soon as
            // it is shown.
            wizardMainView.SetDialogResult(DialogResult.None);
        }

        #endregion

        #region Switching Methods

        string[] RegistrationViewsNavigation
        {
            get
            {
                // Chosen on every access, so all index arithmetic uses the array that matches the
                // current appliance flag.
                if (!BAResources.Instance.isAppliance)
                    return registrationViews;
                else
                    return registrationApplienceViews;
            }
        }

        /// <summary>
        /// IsInProgress is set before ShowDialog, which blocks until CancelRegistration or
        /// FinishRegistration closes the form; the dialog result is returned to the caller.
        /// </summary>
        public DialogResult StartRegistration()
        {
            InitializeController();
            ActivateViewByName(GetCurrentViewName());
            IsInProgress = true;
            return Controller.WizardFormRefactored.ShowDialog();
        }

        string GetNextViewName()
        {
            string nextView = string.Empty;
            // Returns an empty string on the last step. With four steps and index 3, 3 < 3 is
            // false, and DoNavigation treats that empty name as the signal to finish.
            if (currentViewIndex < RegistrationViewsNavigation.Length - 1)
                nextView = RegistrationViewsNavigation[currentViewIndex + 1];

            return nextView;
        }

        string GetPrevViewName()
        {
            string prevView = string.Empty;
            if (currentViewIndex > 0)
                prevView = RegistrationViewsNavigation[currentViewIndex - 1];

            return prevView;
        }

        /// <summary>
        /// Index 0 gives FirstStep and the final index gives LastStep. With the appliance list,
        /// index 3 ("intro-security-key") gives InProgress, while the same index in the four-step
        /// list gives LastStep.
        /// </summary>
        void ChangeCurrentViewIndex(string viewName)
        {
            currentViewIndex = Array.IndexOf(RegistrationViewsNavigation, viewName, 0, RegistrationViewsNavigation.Length);

            if (currentViewIndex == 0)
                wizardState = WizardState.FirstStep;
            else if (currentViewIndex == RegistrationViewsNavigation.Length - 1)
                wizardState = WizardState.LastStep;
            else
                wizardState = WizardState.InProgress;
        }

        string GetCurrentViewName()
        {
            return RegistrationViewsNavigation[currentViewIndex];
        }

        /// <summary>
        /// Returns a reference to the current view instance
        /// </summary>
        /// <returns>WinForms view object</returns>
        object GetCurrentViewInstance()
        {
            return Controller.GetViewInstance(GetCurrentViewName());
        }

        /// <summary>
        /// send << activate >> order to view controller
        /// </summary><param name="viewName">The view name</param>
        void ActivateViewByName(string viewName)
        {
            // The index and state are updated before the events fire, so subscribers receive the
            // new step's state.
            ChangeCurrentViewIndex(viewName);
            if (wizardViewsPresenterDictionary.Contains(viewName))
                if (WizardInfoMessageChanged != null)
                    WizardInfoMessageChanged(this, new WizardInfoMessageEventArgs(wizardViewsPresenterDictionary[viewName].ViewTitle));

            if (WizardStateChanged != null)
                WizardStateChanged(this, new WizardStateChangedEventArgs(wizardState));
            // Control passes to the view only after the title and state have been sent.
            Controller.GoTo(viewName, "initialization", null);
        }

        /// <summary>
        /// The form is disabled while the current step validates. It is re-enabled before normal
        /// navigation and disabled again while finishing, and the finally block always re-enables
        /// it.
        /// </summary>
        public void NavigateNextView()
        {
            BeginUpdate();
            try
            {
                if (ValidateDataBeforeNextStep())
                {
                    EndUpdate();
                    // A false result means there is no next view, so the current step was the last
                    // one and registration is completed.
                    if (!DoNavigation(GetNextViewName()))
                    {
                        BeginUpdate();
                        FinishRegistration();
                        MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("APPLICATION_WILL_NOW_RESTART"));
                        wizardMainView.SetDialogResult(DialogResult.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                string message = string.Format(ResourceStrings.GetString("ERROR_REGISTRATION_GENERAL_ERROR"),ex.Message);
                // These two codes in the exception text replace the formatted general error with a
                // cannot-connect message and a contact hint.
                if ((ex.Message.Contains("BAWS013002")) || (ex.Message.Contains("BAWS013010")))   //if error is server not found
                {
                    message = new System.Text.StringBuilder().
                        AppendLine(ResourceStrings.GetString("CONSOLE_CANT_CONNECT_TO_THE_SERVER")).
                        AppendLine(ResourceStrings.GetString("CONTACT_BACKUP_PROVIDER")).ToString();
                }

                MessageDialogs.ShowErrorMessage(message);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Going back skips validation, but DoNavigation still stores the current step's data in
        /// the model.
        /// </summary>
        public void NavigatePrevView()
        {
            DoNavigation(GetPrevViewName());
        }

        bool DoNavigation(string viewName)
        {
            bool result = false;

            // Runs even when viewName is empty, so on the last step the final view's data reaches
            // the model before FinishRegistration reads it.
            GrabDataFromCurrentView();

            if (viewName != string.Empty)
            {
                ActivateViewByName(viewName);
                result = true;
            }
            return result;
        }

        bool ValidateDataBeforeNextStep()
        {
            // The current step's presenter decides whether Next may proceed; a false result leaves
            // the wizard on the same step and shows no error.
            bool result = wizardViewsPresenterDictionary[GetCurrentViewName()].CanReleaseViewForNextStep();
            return result;
        }

        void GrabDataFromCurrentView()
        {
            wizardViewsPresenterDictionary[GetCurrentViewName()].GrabDataFromView();
        }

        #endregion

        #region Finish methods

        /// <summary>
        /// Marks the wizard closed for UpdateRules before closing the form, the same order
        /// FinishRegistration uses.
        /// </summary>
        public void CancelRegistration()
        {
            WizardClosedForUpdateRules();
            Controller.WizardFormRefactored.Close();
            IsInProgress = false;
        }

        /// <summary>
        /// The server is written before the local config, and the application context is rebuilt
        /// only after both are saved, because it reads the stored credentials and URL. An exception
        /// at any step skips the close and propagates to NavigateNextView's handler.
        /// </summary>
        public void FinishRegistration()
        {
            SaveSettingsToServer();
            SaveSettingsLocaly();
            ReinitializeApplicationContext();
            
            WizardClosedForUpdateRules();
            CloseWizard();
            IsInProgress = false;
        }

        void WizardClosedForUpdateRules()
        {
            UpdateRules.Instance.SetRegistrationWizardState(WizardStateEnum.Closed);
        }

        void SaveSettingsToServer()
        {
            WebService.BAService.BAWebService2 webService = model.GetWebServiceSecureInstance();
            // The reminder is sent only when one was entered. If it fails, a message is shown and
            // the secret key is still stored.
            if (!string.IsNullOrEmpty(model.RegistrationSettings.AccountSettings.SecretKeyReminder))
            {
                if (!SecretKeyService.StoreSecretKeyReminder(model.RegistrationSettings.AccountSettings.SecretKeyReminder, webService))
                    MessageDialogs.ShowErrorMessage(ResourceStrings.GetString("STORING_REMINDER_FAILED"));
            }
            SecretKeyService.StoreSecretKey(model.RegistrationSettings.AccountSettings.SecretKey, webService);
            model.ChangeDefaultLaungage();
        }

        void SaveSettingsLocaly()
        {
            model.SaveSettings();
        }

        void ReinitializeApplicationContext()
        {
            CommunicationService.InitCommunicationService(model.RegistrationSettings.AccountSettings.UserName, model.RegistrationSettings.AccountSettings.Password, RemoteServiceSettings.Settings.ServiceTimeOut,
                model.RegistrationSettings.BackupServiceUrl, ServiceSettingsEngine.Instance.Settings.TrackLogsFolder, ServiceSettingsEngine.Instance.Settings.TrackServerResponse);
            // Registration now supplies an account name, so the flag recording a start without one
            // is cleared.
            RemoteServiceSettings.Settings.StartedWithoutAccountName = false;

            // A plugin thread is started only if plugins are not ready and no earlier init thread
            // is still alive, so a repeated registration does not run two initialisations at once.
            if (!RemoteServiceSettings.Settings.PluginsReady)
            {
                if (AppConstants.InitPluginsThread == null || !AppConstants.InitPluginsThread.IsAlive)
                {
                    AppConstants.InitPluginsThread = new System.Threading.Thread(PluginsHelper.InitPlugins);

                    AppConstants.InitPluginsThread.Name = "InitPluginsForClientThread";
                    AppConstants.InitPluginsThread.Start();
                }
            }

            // additional update to main window
            DalnoVan.Views.BASystemView mainView = (DalnoVan.Views.BASystemView)Controller.GetViewInstance("remote");
            // Tells the main remote view that the user changed, using the settings just applied.
            mainView.UserHasBeenChanged();
        }

        void CloseWizard()
        {
            // The registration form is hidden first so the backup wizard can be shown as its own
            // modal dialog before the registration form is closed.
            Controller.WizardFormRefactored.Hide();
            
            if (model.RegistrationSettings.StartBackupWizard)
            {
                ActivateViewByName("backup-start");
                Controller.WizardForm.ShowDialog();
            }
            Controller.WizardFormRefactored.Close();
        }

        #endregion

        #region Other methods

        /// <summary>
        /// Disables input and shows a wait cursor on the wizard form during long work; EndUpdate
        /// reverses both.
        /// </summary>
        void BeginUpdate()
        {
            Controller.WizardFormRefactored.Enabled = false;
            Controller.WizardFormRefactored.Cursor = Cursors.WaitCursor;
        }

        void EndUpdate()
        {
            Controller.WizardFormRefactored.Cursor = Cursors.Default;
            Controller.WizardFormRefactored.Enabled = true;
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// True from StartRegistration until CancelRegistration or FinishRegistration completes.
        /// </summary>
        public bool IsInProgress { get; set; }

        #region Events

        /// <summary>
        /// Raised from ActivateViewByName with the step's ViewTitle, only for views that have a
        /// registered presenter.
        /// </summary>
        public event WizardInfoMessageEventHandler WizardInfoMessageChanged;
        public event WizardStateChangedEventHandler WizardStateChanged;

        #endregion
        #endregion
    }
}
