using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Dialogs;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using Microsoft.CSharp;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class UpdateTests
    {
        /// <summary>Puts an OnlineBackupClient.exe of the version into the folder.</summary>
        private static void NewClient(string folder, string version)
        {
            CompilerParameters parameters = new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(folder, "OnlineBackupClient.exe") };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
                "[assembly: System.Reflection.AssemblyVersion(\"" + version + "\")] static class Program { static void Main() { } }");
            Assert.Empty(results.Errors);
        }

        /// <summary>
        /// A newer client in the update folder is offered to the main window on its UI thread;
        /// Skip keeps that version from being offered again, but not a still newer one.
        /// </summary>
        [Fact]
        public void NewerClientIsOfferedAndASkippedVersionIsNotOfferedAgainWhileANewerOneIs()
        {
            string folder = SchedulerTests.NewFolder();
            string updates = Directory.CreateDirectory(Path.Combine(folder, "Updates")).FullName;
            NewClient(updates, "99.0.0.0");
            Process service = SchedulerTests.StartService(folder, SchedulerTests.FreePort());
            string offered = null;
            BAMainForm main = null;
            System.Windows.Forms.Timer clicker = new System.Windows.Forms.Timer { Interval = 200 };
            clicker.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (form is AutomaticUpdateDlg && offered == null)
                    {
                        offered = form.Text;
                        // Clicked after this tick: the click's message box needs the timer again.
                        form.BeginInvoke(new MethodInvoker(((Button)form.Controls.Find("_btnSkipUpdate", true)[0]).PerformClick));
                    }
                    else if (form.GetType().Name == "MessageBoxForm")
                    {
                        form.Close();
                    }
                }
            };
            try
            {
                Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
                Singleton<ServiceSettingsEngine>.Instance.Load();
                FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                SchedulerTests.WaitUntil(() =>
                {
                    try
                    {
                        return FactoryManager.Instance.RemoteObjectsFactory.TasksManager.IsTasksLoaded();
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                });
                RemoteServiceSettings.Load();
                RemoteServiceSettings.Settings.UpdateFolder = updates;
                RemoteServiceSettings.Update();
                Singleton<AccountEngine>.Instance.RefreshAccount();

                main = (BAMainForm)Controller.MainForm;
                main.Show();
                clicker.Start();
                for (DateTime end = DateTime.UtcNow.AddSeconds(30); !File.Exists(Path.Combine(folder, "SkippedVersion.txt")); Thread.Sleep(50))
                {
                    Assert.True(DateTime.UtcNow < end, "no offer");
                    Application.DoEvents();
                }

                Assert.Contains("99.0.0.0", offered);
                Assert.Equal("99.0.0.0", File.ReadAllText(Path.Combine(folder, "SkippedVersion.txt")));
                Assert.True(Singleton<UpdateManager>.Instance.IsUpdateSkipped);
                NewClient(updates, "100.0.0.0");
                Assert.False(Singleton<UpdateManager>.Instance.IsUpdateSkipped);
                Assert.True(Singleton<UpdateManager>.Instance.IsUpdateAvailable);
            }
            finally
            {
                clicker.Dispose();
                if (main != null)
                {
                    Application.Idle -= main.OnIdle;
                }
                Controller.ShutDown();
                typeof(RemoteServiceSettings).GetField("serviceSettingsValue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                service.Kill();
                service.WaitForExit();
                Directory.Delete(folder, true);
            }
        }
    }
}
