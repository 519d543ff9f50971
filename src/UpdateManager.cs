/*
 * Drives client-side software updates through the remote SoftwareUpdater from the factory manager
 * and tells attached observers about new versions. OnUpdateAvailable notifies observers, then,
 * unless the registration wizard is open, queues RunAutomaticUpdate on the main form's UI thread.
 * That prompt either starts the update, skips the version or shows progress for an update already
 * running. Before the remote update starts, StartUpdateProcess makes sure a ClientStarter process
 * exists, compiling it from embedded source when its global named event cannot be opened.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Helpers.CodeCompileHelper;
using DalnoVan.Diagnostics;
using DalnoVan.Dialogs;
using DalnoVan.Forms;
using DalnoVan.Interfaces;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Properties;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.IO;
using DalnoVan.Utils.System;

namespace DalnoVan
{
    public class UpdateManager : Singleton<UpdateManager>, INotifier, ISubject
    {
        /// <summary>
        /// Notify enumerates this list, so an observer must not call Attach or Detach from inside
        /// Update, or the enumeration throws.
        /// </summary>
        private readonly List<IObserver> observers = new List<IObserver>();

        protected UpdateManager() : base()
        {
        }

        #region Properties

        private BAMainForm MainForm
        {
            get
            {
                return (BAMainForm) Controller.MainForm;
            }
        }

        /// <summary>
        /// These properties query the remote updater on every read; nothing is cached here.
        /// </summary>
        public bool IsUpdateSkipped
        {
            get
            {
                return Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SoftwareUpdater.IsUpdateSkipped;
            }
        }

        public bool IsUpdateAvailable
        {
            get
            {
                return Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SoftwareUpdater.IsUpdateAvailable;
            }
        }

        public bool IsUpdateInProgress
        {
            get
            {
                return Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SoftwareUpdater.IsUpdateInProgress;
            }
        }

        #endregion

        public String GetTempDirectory()
        {
            return Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SoftwareUpdater.TempDirectory;
        }

        #region Methods

        public void OnUpdateAvailable(Version version)
        {
            // Observers are notified before the wizard check, so they hear of the version even
            // when the prompt is suppressed.
            Notify(string.Empty, version);
            if (UpdateRules.Instance.RegistrationWizardState == Views.Wizard.WizardStateEnum.Opened)
            {
                return;
            }
            // BeginInvoke returns at once and runs the dialog later on the form's thread, so
            // callers on other threads are not blocked.
            MainForm.BeginInvoke(new Action<Version>(RunAutomaticUpdate), version);
        }
        
        private void RunAutomaticUpdate(Version version)
        {
            // Nothing happens unless automatic updates are enabled and the updater does not report
            // the update as skipped.
            if (Singleton<ServiceSettingsEngine>.Instance.Settings.UpdateAutomatically && !Singleton<UpdateManager>.Instance.IsUpdateSkipped)
            {
                if (!IsUpdateInProgress)
                {
                    DialogResult result = AutomaticUpdateDlg.PopupDialog(version.ToString());
                    // OK starts the update, Ignore skips this version; any other result just
                    // closes the prompt.
                    if (result == DialogResult.OK)
                    {
                        StartUpdateProcess();
                    }
                    else if (result == DialogResult.Ignore)
                    {
                        SkipVersion(version);
                    }
                }
                else
                {
                    MainForm.ShowUpdateProgressionDialog();
                }
            }
        }

        public void StartUpdateProcess()
        {
            // Updating is refused while a backup or restore is running.
            if (ClientApplicationStatus.Status.IsProcessingBackupOrRestore)
            {
                MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("AUTOMATICUPDATE_TASK_INPROGRESS"));
                return;
            }
            // With automatic updates enabled the user is not asked to confirm.
            if (!Singleton<ServiceSettingsEngine>.Instance.Settings.UpdateAutomatically && !MessageDialogs.QueryMessage(ResourceStrings.GetString("UPDATE_QUERY")))
            {
                return;                
            }

            MainForm.ShowUpdateProgressionDialog();
            // The progress dialog is shown either way, but the starter and remote update are
            // launched only when no update is already running.
            if (!IsUpdateInProgress)
            {
                RunClientStarter();

                Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SoftwareUpdater.StartUpdate();
            }
        }

        private void RunClientStarter()
        {
            try
            {
                // If the event opens, a ClientStarter is assumed to be running and no new one is
                // built.
                EventWaitHandle eventWaitHandle = EventWaitHandle.OpenExisting(@"Global\ClientStarterEvent");
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                try
                {
                    // Backslashes are doubled so the path survives as a C# string literal, e.g.
                    // C:\App\a.exe becomes C:\\App\\a.exe.
                    string applicationPath = Assembly.GetExecutingAssembly().Location.Replace(@"\", @"\\");

                    string source = Properties.Resources.ClientStarter
                        .Replace("Main0", "Main")
                        .Replace("EventName0", @"Global\ClientStarterEvent".Replace(@"\", @"\\"))
                        .Replace("ApplicationPath0", applicationPath);

                    // we think that write application dir can be locked (network applications)
                    string clientStarterDir = Path.Combine(GetTempDirectory(), "ClientStarter");
                    // If the folder cannot be created, the system temp path is used instead.
                    try
                    {
                        if (!Directory.Exists(clientStarterDir))
                        {
                            Directory.CreateDirectory(clientStarterDir);
                        }
                    }
                    catch
                    {
                        clientStarterDir = System.IO.Path.GetTempPath();
                    }
                    string executablePath = Path.Combine(clientStarterDir, "ClientStarter.exe");
                    // Any previous executable is removed before the compiler writes to the same
                    // path.
                    FileSystemHelper.CheckAndDeleteFile(executablePath);
                    
                    CodeCompiler ccompiler = new CodeCompiler
                    {
                        GenerateExecutable = true,
                        GenerateInMemory = false,
                        OutputAssembly = executablePath,
                        ReferencedAssemblies = { "System.dll" }
                    };
                    Assembly assembly = ccompiler.BuildAssembly(source);

                    // The compiled file is started hidden, without the shell.
                    Process.Start(
                        new ProcessStartInfo(assembly.Location){UseShellExecute = false, CreateNoWindow = true,
                                WindowStyle = ProcessWindowStyle.Hidden});

                }
                catch(Exception ex)
                {
                    // Failures are only logged, so StartUpdateProcess still goes on to
                    // StartUpdate.
                    Logging.Instance.LogError("Running of ClientStarter is failed.", ex);
                }
            }
        }
        
        private void SkipVersion(Version version)
        {
            Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SoftwareUpdater.SkipVersion(version);
        }
        
        public void Notify(string mode, object data)
        {
            foreach (IObserver iobserver in this.observers)
            {
                // The mode argument is ignored; every observer gets the fixed
                // "newversion-available" tag with the data.
                iobserver.Update(this, "newversion-available", data);
            }
        }

        public void Attach(IObserver observer)
        {
            this.observers.Add(observer);
        }

        public void Detach(IObserver observer)
        {
            this.observers.Remove(observer);
        }

        #endregion
    }
}
