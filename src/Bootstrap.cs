/*
 * Launches the desktop client. Main passes any exception that escapes to ExceptionHandler, and
 * Start runs the startup sequence in a fixed order. That sequence checks the settings files, loads
 * client settings, enforces one instance through a machine-wide mutex, starts the Windows service
 * and waits for it, then sets up remote communication and the first-start registry marker. Last,
 * it sets the culture and hands the command line to RunClient. An ApplicationException during
 * setup ends in an English error message and exit, and the mutex is released at the end only when
 * this process created it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security.Principal;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Globalization;
using Microsoft.Win32;


using Belikov.GenuineChannels.GenuineExceptions;
using DalnoVan.Diagnostics.Interfaces;
using DalnoVan.Facade;
using DalnoVan.Service.Communication;
using DalnoVan.Utils;
using DalnoVan.Utils.System;
using DalnoVan.Exceptions;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using SocketException = System.Net.Sockets.SocketException;
using DestinationIsUnreachable = Belikov.GenuineChannels.GenuineExceptions.DestinationIsUnreachable;
using DalnoVan.Common;
using DalnoVan.Common.ExceptionHandling;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Helpers;
using DalnoVan.Common.Helpers.Win32;

namespace DalnoVan
{
	public class Bootstrap
	{
		/// <summary>
		/// Created in Start before the service is started; its splash is shown only in a local
		/// session with no command-line arguments.
		/// </summary>
		public static SplashFormProviderService SplashForm;

		#region KeyArguments
		private const string KeyTask = "/task";
		private const string KeyHelp = "/help";
		private const string KeyQuestionMark = "/?";
		private const string KeyTestComplete = "/debugWindow";
		#endregion
		/// <summary>
		/// Name of the registry value under HKLM\Software\OnlineBackupClient whose presence marks
		/// that the client has started before.
		/// </summary>
		private const string NonFirstStartupKey = "NonFirstStartup";

		private static Mutex singleInstance;
		private static SettingLocationProviderHandler normalSettingLocationProvider;
		/// <summary>
		/// True only when this process created the global mutex and so owns it; Start uses it to
		/// decide whether ReleaseMutex may be called.
		/// </summary>
		public static bool FirstInstance { get; private set; }

		[SecurityPermission(SecurityAction.Demand, ControlAppDomain = true)]
		private static void Main(string[] arguments)
		{
			try
			{
				Start(arguments);
			}
			catch (Exception ex)
			{
				ExceptionHandler.Catch(ex, string.Empty);
			}
		}

		/// <summary>
		/// Must begin with InitExceptionHandlers, so that failures later in startup, which reach
		/// the catch in Main, go to the registered handlers.
		/// </summary>
		private static void Start(IEnumerable<string> arguments)
		{
			InitExceptionHandlers();

			ServiceSettings serviceSettings;

			try
			{
				CheckIsSettingsPresented();
				// The provider points at the same application-data folder whose two files
				// CheckIsSettingsPresented has just confirmed.
				LoadClientSettings(new SettingLocationProviderHandler(()
					=> new Function<string>(Win32.GetClientApplicationData)));

				Process current = ProcessHelper.GetParentProcess();
				string processname = current == null ? string.Empty : current.ProcessName;

				// IsSingleApplicationInstance is evaluated first, so the mutex is created even
				// when the parent is OnlineBackupClient; such a child is let through although
				// another instance exists.
				if (!IsSingleApplicationInstance() && processname != "OnlineBackupClient")
				{
					MessageDialogs.ShowInformationMessage(Resources.Constants.Language.ResourceStrings.GetString("APP_ALREADY_STARTED"), true);
					BAServiceClient.DetachServer();
					Application.Exit();
					return;
				}

				if (processname != string.Empty)
				{
					DiagnosticsService.Instance.ReportDiaganostigInformation(
						Diagnostics.Interfaces.DiagnosticLevel.Medium,
						new object[] { },
						string.Format("Application was started under the {0}", processname)
					);
				}

				SplashForm = new SplashFormProviderService();
				// GetCommandLineArgs includes the executable path, so a length below 2 means no
				// arguments; SM_REMOTESESSION is zero in a local console session.
				if (Environment.GetCommandLineArgs().Length < 2 && Win32Helper.GetSystemMetrics(Win32Helper.SystemMetrics.SM_REMOTESESSION) == 0)
				{
					SplashForm.ShowSplash();
				}

				BAServiceClient.Instance.StartService();
				ServiceHelper.WaitServiceForStart(60, 1000); // waiting 60 sec.
				Singleton<PowerModeManagment>.Instance.Activate();
				InitCommunicationFramework();

				serviceSettings = RemoteServiceSettings.Settings;
				// Example: default settings with the marker already present means the client ran
				// before, so it reports the missing settings file and exits. Default settings with
				// no marker are accepted once: the marker is written and the flag cleared. With
				// real settings the marker is only added if absent.
				if (serviceSettings.UseDefaultSettings)
				{
					if (IsExistNonFirstStartupKey()) // isnt first startup
					{
						MessageDialogs.ShowErrorMessage(Resources.Constants.Language.ResourceStrings.GetString("CLIENT_SETTINGS_FILE_NOT_FOUND"), true);
						Application.Exit();
						return;
					}

					CreateNonFirstStartupKey();
					serviceSettings.UseDefaultSettings = false;
				}
				else if (!IsExistNonFirstStartupKey())
				{
					CreateNonFirstStartupKey();
				}
			}
			catch (ApplicationException)
			{
				// The culture is fixed to English here, before any language setting is applied.
				SetupCultureInfo("EN");

				if (!Singleton<ClientSettingsEngine>.Instance.IsLoaded)
				{
					// Loads again with no location provider, only when the earlier load did not
					// mark the engine as loaded.
					LoadClientSettings(null);
				}
				MessageDialogs.CustomLogo = Resources.Constants.Language.ResourceStrings.GetString("DALNOVAN_LOGO");
				MessageDialogs.ShowErrorMessage(Resources.Constants.Language.ResourceStrings.GetString("SETTINGS_PATH_NOT_FOUND"), true);
				Application.Exit();
				return;
			}

			// serviceSettings is always assigned here, since every path through the catch returns.
			Account dfacc = serviceSettings.Account;

			CommunicationService.InitCommunicationService(dfacc.UserName, dfacc.Password, serviceSettings.ServiceTimeOut,
				serviceSettings.webref, serviceSettings.TrackLogsFolder, serviceSettings.TrackServerResponse);

			DiagnosticsService.ForceCreateDiagnosticsService(serviceSettings.Diagnostics);

			//update application shutdown mode
			if (Environment.OSVersion.Version.Major >= 6)
			{
				// Registers the full original command line for Windows restart (OS major version 6
				// or later), so a restarted client gets the same arguments.
				Win32Helper.RegisterApplicationRestart(Environment.CommandLine, Win32Helper.RestartFlags.None);
			}

			// Takes the language from the loaded client settings; only the current thread's
			// cultures change.
			SetupCultureInfo(Singleton<ClientSettingsEngine>.Instance.Settings.Language);
			MessageDialogs.CustomLogo = Resources.Constants.Language.ResourceStrings.GetString("DALNOVAN_LOGO");

			// Without a temp directory only a message is shown and no client window runs.
			if (serviceSettings.TempDirectory != null)
			{
				RunClient(new List<string>(arguments));
			}
			else
			{
				MessageBox.Show(Resources.Constants.Language.ResourceStrings.GetString("NO_SETTINGS_MESSAGE"));
			}

			// The mutex was requested with initial ownership, which is granted only to its
			// creator; ReleaseMutex without ownership would throw, and it must run on this same
			// thread.
			if (FirstInstance) singleInstance.ReleaseMutex();
		}

		/// <summary>
		/// Creates a named mutex in the Global namespace with full control granted to the world
		/// SID, so instances in other sessions or accounts see the same mutex. Any exception while
		/// creating it counts as not being the first instance, which makes Start exit unless the
		/// parent is OnlineBackupClient.
		/// </summary>
		private static bool IsSingleApplicationInstance()
		{
			bool value;

			try
			{
				MutexSecurity mutexsecurity = new MutexSecurity();
				SecurityIdentifier identifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
				MutexAccessRule rule = new MutexAccessRule(identifier, MutexRights.FullControl, AccessControlType.Allow);

				mutexsecurity.AddAccessRule(rule);
				singleInstance = new Mutex(true, @"Global\DalnoVan2.NEW", out value, mutexsecurity);
			}
			catch (Exception)
			{
				value = false;
			}

			FirstInstance = value;
			return value;
		}

		/// <summary>
		/// Collects every missing file before throwing; for example, with only ServiceSettings.xml
		/// absent, the exception carries a one-item list.
		/// </summary>
		private static void CheckIsSettingsPresented()
		{
			string path = Win32.GetClientApplicationData();
			List<string> errorsettings = new List<string>();
			if (!File.Exists(Path.Combine(path, "ClientSettings.xml")))
			{
				errorsettings.Add("ClientSettings.xml");
			}
			if (!File.Exists(Path.Combine(path, "ServiceSettings.xml")))
			{
				errorsettings.Add("ServiceSettings.xml");
			}
			if (errorsettings.Count > 0)
			{
				throw new Win32.SettingsNotFoundException(errorsettings);
			}
		}

		/// <summary>
		/// Five remote and service connection failures share DestinationIsUnreachableHandler,
		/// TypeInitializationException has its own handler, and any other type falls to
		/// ShowExceptionAndExitHandler.
		/// </summary>
		private static void InitExceptionHandlers()
		{
			ExceptionHandler.DefaultExceptionHandler = ExceptionHandlersStorage.ShowExceptionAndExitHandler;
			ExceptionHandler.Catcher.Register(typeof(DestinationIsUnreachable), ExceptionHandlersStorage.DestinationIsUnreachableHandler);
			ExceptionHandler.Catcher.Register(typeof(SocketException), ExceptionHandlersStorage.DestinationIsUnreachableHandler);
			ExceptionHandler.Catcher.Register(typeof(Belikov.GenuineChannels.OperationException), ExceptionHandlersStorage.DestinationIsUnreachableHandler);
			ExceptionHandler.Catcher.Register(typeof(SeviceNotFoundException), ExceptionHandlersStorage.DestinationIsUnreachableHandler);
			ExceptionHandler.Catcher.Register(typeof(DalnoVan.Remoting.Client.Exceptions.ServiceStartException), ExceptionHandlersStorage.DestinationIsUnreachableHandler);
			ExceptionHandler.Catcher.Register(typeof(TypeInitializationException), ExceptionHandlersStorage.TypeInitializationExceptionHandler);
		}

		/// <summary>
		/// The location is assigned before Load, so Load reads through the new provider; passing
		/// null replaces any earlier provider.
		/// </summary>
		private static void LoadClientSettings(SettingLocationProviderHandler providerHandler)
		{
			Singleton<ClientSettingsEngine>.Instance.SettingsLocation = providerHandler;
			Singleton<ClientSettingsEngine>.Instance.Load();
		}

		/// <summary>
		/// Maps the language setting to a culture name and sets both the formatting and the UI
		/// culture, on the calling thread only.
		/// </summary>
		private static void SetupCultureInfo(string language)
		{
			string culture = Utils.Languages.GetCultureInfo(language);

			Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
		}

		/// <summary>
		/// Reading CurrentAccount acts as a connection probe: its value is discarded, and any
		/// exception triggers a reconnect to the service.
		/// </summary>
		private static void InitCommunicationFramework()
		{
			Singleton<FactoryManager>.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
			try
			{
				var acc = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AccountInfoManager.CurrentAccount;
			}
			catch (Exception)
			{
				Singleton<ApplicationManager>.Instance.ReconnecToService();
			}
		}

		/// <summary>
		/// Only the presence of the value counts, not its content; a missing Software or
		/// OnlineBackupClient key gives false.
		/// </summary>
		private static bool IsExistNonFirstStartupKey()
		{
			bool isExist = false;
			RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"Software");

			if (regKey != null)
			{
				regKey = regKey.OpenSubKey(@"OnlineBackupClient");
				isExist = regKey != null && regKey.GetValue(Bootstrap.NonFirstStartupKey) != null;
			}

			return isExist;
		}

		/// <summary>
		/// Opens the existing subkey for writing and stores 1; if HKLM\Software\OnlineBackupClient
		/// does not exist, nothing is written and IsExistNonFirstStartupKey stays false.
		/// </summary>
		[RegistryPermission(SecurityAction.Assert)]
		private static void CreateNonFirstStartupKey()
		{
			RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"Software");

			if (regKey != null)
			{
				regKey = regKey.OpenSubKey(@"OnlineBackupClient", true);

				if (regKey != null)
				{
					regKey.SetValue(NonFirstStartupKey, 1);
				}
			}
		}

		/// <summary>
		/// Options are tested in a fixed order: /task, then /help or /?, then /debugWindow, with
		/// exact, case-sensitive matching. Example: ["/task", "Nightly"] runs that task, ["/task"]
		/// alone runs nothing, and an unknown "/x" starts the normal UI. Every branch ends in
		/// BAApplication.Exit(true).
		/// </summary>
		private static void RunClient(List<string> arguments)
		{
			if (arguments.Count == 0)
			{
				BAApplication.Run();
			}
			else if (arguments.Contains(KeyTask))
			{
				// Load and start a specific backup task.
				int index = arguments.IndexOf(KeyTask);
				if (index >= 0 && index + 1 < arguments.Count)
				{
					BAApplication.RunBackupTask(arguments[index + 1]);
				}
			}
			else if (arguments.Contains(KeyHelp) || arguments.Contains(KeyQuestionMark))
			{
				// Show a help message and exit.
				MessageBox.Show(Resources.Constants.Language.ResourceStrings.GetString("CONSOLE_HELP_MESSAGE"), Resources.Constants.Language.ResourceStrings.GetString("CONSOLE_HELP_CAPTION"));
			}
			else if (arguments.Contains(KeyTestComplete))
			{
				// The flag is set before Run so that it is already in place when the main form
				// starts.
				BAMainForm.ActivateDebugWindow = true;
				BAApplication.Run();
			}
			else
			{
				BAApplication.Run();
			}

			BAApplication.Exit(true);
		}
	}
}
