#region Using Directives

using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Diagnostics;
using DalnoVan.Forms;
using DalnoVan.Interfaces;
using DalnoVan.Jobs;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Properties;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.PluginService.PluginServiceReference;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Service.Communication;
using DalnoVan.Utils.Common;
using DalnoVan.Utils.Common.Helpers;
using DalnoVan.Utils.IO;
using DalnoVan.Utils.System;
using DalnoVan.WebService;
using DalnoVan.WebService.BAService;
using OnlineBackupClient.File;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.Remoting;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using DalnoVan.Diagnostics.Interfaces;
using DalnoVan.Exchange.Common;
using DalnoVan.Explorer.Components.ResourceBrowser;
using DalnoVan.Explorer.Helpers;
using DalnoVan.Explorer.Helpers.CommonUI;
using DalnoVan.MapiPlugin;
using DalnoVan.Reflection;
using DalnoVan.VSS;
using DalnoVan.VSS.Wrappers;
using DalnoVan.WindowsProcesses;
using DalnoVan.ZipLib.Zip.Compression.IO;

#endregion Using Directives

namespace DalnoVan.Facade
{
    /// <summary>
    /// Stores the BA application state
    /// </summary>
    public class BAApplication
    {
        #region Fields

        private static string currrentTaskName = string.Empty;
        private static bool initialized;
        private static bool idleDone;
        private static readonly ApplicationContext context = new ApplicationContext();
        /// <summary>
        /// Kept in a field so that the same delegate instance can be removed again in
        /// Application_Idle. A fresh method-group conversion there would not unsubscribe reliably.
        /// </summary>
        private static readonly EventHandler initialIdleHandler = Application_Idle;

        /// <summary>
        /// Indicates whether the client exited or not.
        /// </summary>
        public static readonly System.Threading.ManualResetEvent Exited = new System.Threading.ManualResetEvent(false);
        private static readonly INotifier subject = new Subject("DalnoVan.Facade.BAApplication");

        private static RegistrationWizardController registrationWizardController;

        private static readonly object locker = new object();
        private static bool exiting;

        #endregion Fields

        #region Properties (4)

        /// <summary>
        /// Gets ISubject for notification
        /// </summary>
        public static ISubject Subject
        {
            get { return subject; }
        }

        /// <summary>
        /// Gets a value indicating whether the application has been initialized (i.e. Initialize() has been called)
        /// </summary>
        public static bool Initialized
        {
            get { return initialized; }
        }

        /// <summary>
        /// Gets the name of the current task.
        /// </summary>
        public static string CurrentTaskName
        {
            get
            {
                return currrentTaskName;
            }
        }

        public static RegistrationWizardController RegistrationWizardController
        {
            get
            {
                return registrationWizardController;
            }
        }

        #endregion Properties

        #region Constructors (1)

        /// <summary>
        /// Static constructor
        /// </summary>
        static BAApplication()
        {
            // Any first access to this class starts the initialization thread.
            // InitializeApplication therefore runs before RunSingleApplication.
            InitializeApplicationControllers();
            InitializeApplication(false);
        }

        #endregion Constructors

        #region Methods

        private static void InitializeApplicationControllers()
        {
            registrationWizardController = new RegistrationWizardController();
        }

        /// <summary>
        /// Show the application and hide the splash screen
        /// </summary>
        public static void ShowApplication()
        {
            // Only valid after the first idle pass has built the main form and hidden the splash
            // screen. Earlier calls are dropped silently.
            if (idleDone)
            {
                ActivateHome();
                StartUp startUp = Controller.StartUp();
                startUp.Show();  
            }
        }

        /// <summary>
        /// Start the application and ensure that only one instance of BA is running at once.
        /// </summary>
        public static void RunSingleApplication()
        {
            DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DiagnosticLevel.SystemInfo,
                                                    new object[0], string.Empty);

            Tracing.Instance.TraceMessage("RunSingleApplication is called");

            // Set application culture
            CultureInfo cultureInfo = ClientSettingsEngine.Instance.Settings.CultureInfo;
            // The culture is set before any form is created, so resources and formatting pick up
            // the user's setting.
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.Name = "MainThread";

            // Lower the application priority
            Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.BelowNormal;

            try
            {
                // first process some pending events so that window is shown earlier
                Application.DoEvents();

                // -- This is called after the Application has idled from the main thread (read 'main window has appeared')
               
               Application.Idle += initialIdleHandler;

                //Assume non-admin user is logged on.
               bool administratorOnly = true;

                //Check if the user is an administrator
               if (RemoteServiceSettings.Settings.AdministratorOnly)
               {
                   WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
                   WindowsPrincipal principal = new WindowsPrincipal(currentUser);

                   if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
                   {
                       administratorOnly = false;
                   }
               }

               //Only administrator can access the client.
               if (administratorOnly)
               {

                   try
                   {
                       // This blocks until the application context ends, for example through
                       // Application.Exit in Exit.
                       Application.Run(context);
                   }
                   finally
                   {
                       // ensure that remoting clients correctly detach from the server
                       BAServiceClient.DetachServer();
                   }

                   // Control will reach this point when the application is closing.

                   // Fire form shutdown event
                   Controller.ShutDown();
               }
               else
                   MessageDialogs.ShowErrorMessage(ResourceStrings.GetString("NO_ADMINISTRATOR"), true);
            }
            finally
            {
                try
                {
                    try
                    {
                        // Signalled before the restore cancellation so that waiters are released
                        // even if cancelling throws. It is set again in the inner finally for the
                        // same reason.
                        Exited.Set();

                        // if user exits explore during restore let the server know
                        if (ClientApplicationStatus.Status.IsRestoring)
                        {
                            // A restore running on the service would otherwise continue after the
                            // client is gone.
                            RemoteBackup.Instance.CancelProcess(BackuperCancelReason.ClientClosed);
                        }
                    }
                    catch (Exception ex)
                    {
                        Tracing.Instance.TraceMessage("3##### " + ex.Message + "/r/n" + ex.StackTrace);
                    }
                }
                finally
                {
                    Exited.Set();

                    // ensure that we exit the application so that no other thread is in use
                    DiagnosticsService.GetDiagnosticsService().Exit();
                    // This also runs after the error-message path, where no message loop was
                    // started.
                    Application.Exit();
                }
            }
        }

        private static void Application_Idle(object sender, EventArgs e)
        {
            // Application.Idle fires every time the message queue empties. Once MainForm has been
            // assigned, the startup work has run and later idle events must do nothing.
            if (context.MainForm != null)
            {
                return;
            }

            // Unsubscribe before any dialog is shown. The registration wizard pumps messages,
            // which raises Idle again, so this work must not run a second time.
            Application.Idle -= initialIdleHandler;

            context.MainForm = Controller.MainForm;

            // If we started without an account name, we hide the main form, setup the error listener, and
            // start registration.
            if (RemoteServiceSettings.Settings.StartedWithoutAccountName)
            {
                Controller.MainForm.Hide();
                Bootstrap.SplashForm.HideSplash();
                RegistrationWizardController.StartRegistration();

                // StartRegistration clears this flag only when an account was set up. If it is
                // still set, the user left registration without an account and the client exits.
                if (RemoteServiceSettings.Settings.StartedWithoutAccountName)
                {
                    Exit(true);
                    return;
                }
                else
                {
                    //Restart the service if the login was successfull.
                    BAServiceManager.Instance.Restart();
                }
            }

            // The user profile is fetched here only if the background init thread has set the
            // initialized flag. Otherwise it is fetched by that thread itself.
            if (Initialized)
            {
                GetUserProfile();
            }

            ActivateHome();

            StartUp startUp = Controller.StartUp();

            if (!ClientSettingsEngine.Instance.Settings.MinimizeToTrayOnStart && context.MainForm != null)
            {
                context.MainForm.Show();
            }

            Bootstrap.SplashForm.HideSplash();
            // Until this is set, ShowApplication ignores requests, so the home view cannot be
            // activated before the main form exists.
            idleDone = true;
        }

        private static void ValidateProfile(AccountInfo accountInfo)
        {
            // This MUST be called from the main thread as it pops up a message window!
            ServiceSettings settings = RemoteServiceSettings.Settings;
            // The profile is copied into the settings before the Windows-version check, so it is
            // stored whatever the check's result.
            settings.UserProfile = accountInfo.userProfile;

            if (!AccountValidator.IsAccountAllowedUnderCurrentWindowds(accountInfo))
            {
                MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("INVALID_WINDOWSVERSION"), true);
                Exit(true);
                return;
            }

            settings.UserProfileValidated = true;
            RemoteServiceSettings.Update();
        }

        private static void GetUserProfile()
        {
            // Nothing is fetched when there is no user name or when the profile was already
            // validated. The validated flag is stored through RemoteServiceSettings.Update, so
            // this normally happens once per account.
            if (!string.IsNullOrEmpty(RemoteServiceSettings.Settings.Account.UserName) &&
                    !RemoteServiceSettings.Settings.UserProfileValidated)
            {
                AccountInfo accInfo = null;
                // Locking on the service object serializes this call with other code that locks
                // the same instance. The UI thread and InitAppThread can both get here.
                lock (CommunicationService.Service)
                {
                    try
                    {
                        accInfo = CommunicationService.Service.GetAccountInfo(
                            SingletonManager.Get<FactoryManager>().RemoteObjectsFactory.SettingsManager.Settings.
                                Account.UserName);
                    }
                    catch (Exception ex)
                    {
                        DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(
                            DiagnosticLevel.ApplicationError,
                            new object[]
                                {
                                    SingletonManager.Get<FactoryManager>().RemoteObjectsFactory.SettingsManager.
                                        Settings.Account.UserName
                                },
                            "GetAccountInfo failed in Application_idle", ex.Message, ex.StackTrace);
                    }
                }

                // accInfo stays null when the call throws. The error is reported and validation is
                // left for a later attempt. The profile is validated on the main form's thread; before
                // that form is set, it is left to the call that the UI thread makes once it is.
                if (accInfo != null)
                {
                    Controller.RunOnUi(context.MainForm, delegate { ValidateProfile(accInfo); });
                }
            }
        }

        /// <summary>
        ///  Initialize the application
        /// <remarks>when we register calling InitializeApplication(false) will minize the start up page</remarks>
        /// </summary>
        public static void InitializeApplication(bool fromActivateHome)
        {
            Tracing.Instance.Start(TraceModes.ProgressMessages | TraceModes.ErrorMessages);
            // At most one init thread runs at a time. A call made while it is alive does nothing
            // and does not wait for it.
            bool initThread =
               AppConstants.InitAppThread != null && AppConstants.InitAppThread.IsAlive;
            if (!initThread)
            {
                AppConstants.InitAppThread = new Thread(DoInitializeApplication);
                AppConstants.InitAppThread.Name = "InitAppThread";
                AppConstants.InitAppThread.Start();
            }
        }

        private static void DoInitializeApplication()
        {
            try
            {
                // The flag is set before the work starts, so Application_Idle on the UI thread may
                // call GetUserProfile at the same time. It is reset on failure so ActivateHome
                // will start initialization again.
                initialized = true;

                GetUserProfile();
                SingletonManager.Get<AccountEngine>().RefreshAccount();
            }
            catch (Exception ex)
            {
                initialized = false;
                Logging.Instance.LogError("Error during execution of the threaded method 'DoInitializeApplication'", ex);
            }
        }

        /// <summary>
        /// This is called where we want to forcefully navigate to the first view, and it also blocks 
        /// the current 'term'. We don't want this on initial startup or after registration.
        /// </summary>
        public static void ActivateHome()
        {
            ServiceSettings settings = RemoteServiceSettings.Settings;

            if (!settings.StartedWithoutAccountName)
            {
                if (!Initialized)
                {
                    InitializeApplication(true);
                }

                // Clearing state and data first makes ForceGoHome start from a blank view rather
                // than the last one.
                Controller.State.Name = null;
                Controller.State.Data = null;
                Controller.ForceGoHome(false);

                // History is cleared after navigating, so Back cannot return to the view that was
                // active before.
                Controller.ClearHistory();
            }
            else
            {
                // NOTE: as we don't want registration view to change, we don't go on to the first view here..
                settings.Account.UserName = String.Empty;
                settings.Account.Password = String.Empty;
                RemoteServiceSettings.Update();

                Exit(true);
            }
        }

        /// <summary>
        /// Start the application (entry point of the application), Initialize the platform & settings
        /// </summary>        
        public static void Run()
        {
            // enable advanced Windows 2003 and Windows XP visual styles
            // Important:
            // Needs to be called before the controls are added to the form 
            // that are to be displayed in an enabled state in Windows!!!
            // ==> see MSDN Help for Application.EnableVisualStyles()
            Application.EnableVisualStyles();
            // Visual styles must already be enabled here, before RunSingleApplication creates any
            // controls.
            RunSingleApplication();
        }

        /// <summary>
        /// Start the backup task by name. Done for single task schedule.
        /// </summary>        
        public static void RunBackupTask(string taskName)
        {
            try
            {
                // A scheduled task is started only by the first client instance. A second instance
                // logs the error, detaches from the server and exits.
                if (Bootstrap.FirstInstance)
                {
                    // The backup is started only when the service connection could be refreshed.
                    // Otherwise just the error is logged.
                    if (CommunicationService.Instance.RefreshService(true))
                    {
                        SingletonManager.Get<FactoryManager>().RemoteObjectsFactory.Backuper.StartBackup(taskName);
                    }
                    else
                    {
                        SingletonManager.Get<FactoryManager>().RemoteObjectsFactory.Logging.LogError(
                            ResourceStrings.GetString("CONSOLE_CANT_CONNECT_TO_THE_SERVER"),
                            new Exception(ResourceStrings.GetString("CONSOLE_CANT_CONNECT_TO_THE_SERVER")));
                    }
                }
                else
                {
                    Logging.Instance.LogError(ResourceStrings.GetString("APP_ALREADY_STARTED"),
                        new Exception(ResourceStrings.GetString("APP_ALREADY_STARTED")));

                    BAServiceClient.DetachServer();
                    Exit(true);
                }
            }
            catch (Exception ex)
            {
                Logging.Instance.LogError(ex);
                // The exception is rethrown after logging. The finally block still signals Exited
                // and exits.
                throw;
            }
            finally
            {
                Exited.Set();

                // ensure that we exit the application so that no other thread is in use
                DiagnosticsService.GetDiagnosticsService().Exit();
                // Exit(false) allows the active view to refuse deactivation. Earlier Exit calls
                // will already have set the exiting guard, making this a no-op.
                Exit(false);
            }
        }

        /// <summary>
        /// Exits the program, with an optional parameter to 'Force' the exit without confirming the current view
        /// allows deactivation.
        /// </summary>
        /// <param name="force">Forces the application to exit without confirmation.</param>
        public static void Exit(bool force)
        {
            AnalyticsLogger logger = new AnalyticsLogger();
            logger.SendDataAsync();

            // Only the first caller gets past this guard. The analytics send above still happens
            // on every call, because it comes before the lock.
            lock (locker)
            {

                if (exiting)
                {
                    return;
                }
                exiting = true;
            }

            // Block BA update to ensure Form doesn't reactivate
            Controller.BeginUpdate();
            bool cancelled = false;

            try
            {
                DiagnosticsService.GetDiagnosticsService().Exit();

                // dont check canDeactivate when force = true
                if (!force && !Controller.CanDeactivate(Controller.ActiveView, true))
                {
                    cancelled = true;
                    lock (locker)
                    {
                        exiting = false;
                    }
                    return;
                }
       
                if (AppConstants.InitPluginsThread != null && AppConstants.InitPluginsThread.IsAlive)
                {
                    // Abort only requests termination. Join waits until the thread has actually
                    // stopped, before plugins are disposed in the finally block.
                    AppConstants.InitPluginsThread.Abort();
                    AppConstants.InitPluginsThread.Join();
                }

                if (AppConstants.CheckOnlineStatusThread != null && AppConstants.CheckOnlineStatusThread.IsAlive)
                {
                    try
                    {
                        AppConstants.CheckOnlineStatusThread.Abort();
                    }
                    catch (ThreadAbortException)
                    {
                        ;
                    }

                    // Wait for the aborted status thread to finish before the remote connections
                    // are closed below.
                    AppConstants.CheckOnlineStatusThread.Join();
                }

                // The cast assumes the controller's main form is a BAMainForm. An invalid cast
                // would skip straight to the finally block.
                BAMainForm mainForm = (BAMainForm)Controller.MainForm;

                try
                {
                    // Hide NotifyIcon tray
                    if (mainForm.NotifyIcon != null)
                    {
                        mainForm.NotifyIcon.Visible = false;
                    }
                }
                catch (Exception)
                {
                    // ignore
                }
            }
            finally
            {
                // EndUpdate pairs with BeginUpdate above and runs even when the view refuses
                // deactivation. The cleanup and Application.Exit after it are skipped when the view refuses.
                Controller.EndUpdate();
                if (!cancelled)
                {
                    Tracing.Instance.Stop();
                    BackupHelper.DisposePlugins();
                    SingletonManager.Get<FactoryManager>().CFManager.UnsubscribeFromService();
                    SingletonManager.Get<FactoryManager>().CFManager.CloseAllRemoteConnections();
                    Tracing.Instance.TraceMessage("Application.Exit ln 734");
                    Application.Exit();
                }
            }
        }

        /// <summary>
        /// Reports to the application recovery whether recovery after a crash has finished successfully.
        /// </summary>
        public static void ApplicationRecovery_OnApplicationCrash()
        {
            try
            {
                ApplicationRecovery.ApplicationRecoveryFinished(true);
            }
            catch
            {
                // Any exception while reporting success is reported as a failed recovery.
                ApplicationRecovery.ApplicationRecoveryFinished(false);
            }
        }
           

        /// <summary>
        /// After login, this method is called to run the installation wizard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public static DialogResult OnShowRegistrationWizard(object sender, EventArgs args)
        {
            // The dialog result of the wizard is passed back to the caller.
            return RegistrationWizardController.StartRegistration();
        }
        #endregion Methods
    }
}
