using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Dialogs;
using DalnoVan.Known.Objects.Framework;
using Microsoft.CSharp;
using Xunit;

namespace OnlineBackupClient.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so they never share
    /// Singleton&lt;UpdateManager&gt; or a main window at the same time.
    /// </summary>
    [Collection("OnlineBackupService")]
    public class UpdateTests
    {
        /// <summary>Puts an OnlineBackupClient.exe of the version into the folder.</summary>
        private static void NewClient(string folder, string version)
        {
            // Only the AssemblyVersion differs between calls, and the program does nothing when
            // run.
            CompilerParameters parameters = new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(folder, "OnlineBackupClient.exe") };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
                "[assembly: System.Reflection.AssemblyVersion(\"" + version + "\")] static class Program { static void Main() { } }");
            // A compile error fails the test at once, so no missing or stale executable is left
            // behind.
            Assert.Empty(results.Errors);
        }

        /// <summary>
        /// A newer client in the update folder is offered to the main window on its UI thread;
        /// Skip keeps that version from being offered again, but not a still newer one.
        /// </summary>
        [Fact]
        public void NewerClientIsOfferedAndASkippedVersionIsNotOfferedAgainWhileANewerOneIs()
        {
            string folder = MainWindow.NewFolder();
            NewClient(Directory.CreateDirectory(Path.Combine(folder, "Updates")).FullName, "99.0.0.0");
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                MainWindow.Run(server, folder, new ScheduleTasks(),
                    data =>
                    {
                        MainWindow.Answer("AutomaticUpdateDlg", dialog =>
                        {
                            File.WriteAllText(Path.Combine(data, "offered.txt"), dialog.Text);
                            // Registered before the click, so the answer is ready if Skip opens a
                            // message box.
                            MainWindow.Answer("MessageBoxForm", box => box.Close());
                            ((Button)dialog.Controls.Find("_btnSkipUpdate", true)[0]).PerformClick();
                        });
                        return true;
                    },
                    data => File.Exists(Path.Combine(data, "SkippedVersion.txt")),
                    data =>
                    {
                        Assert.Contains("99.0.0.0", File.ReadAllText(Path.Combine(data, "offered.txt")));
                        // Skip stores exactly the offered version.
                        Assert.Equal("99.0.0.0", File.ReadAllText(Path.Combine(data, "SkippedVersion.txt")));
                        Assert.True(Singleton<UpdateManager>.Instance.IsUpdateSkipped);
                        NewClient(Path.Combine(data, "Updates"), "100.0.0.0");
                        Assert.False(Singleton<UpdateManager>.Instance.IsUpdateSkipped);
                        Assert.True(Singleton<UpdateManager>.Instance.IsUpdateAvailable);
                        return true;
                    });
            }
        }
    }
}
