using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Xml;
using DalnoVan;
using DalnoVan.Resources.Constants.Language;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class ErrorReportTests
    {
        /// <summary>
        /// The client started by Bootstrap on a damaged ClientSettings.xml shows the error report;
        /// Send starts the service, and the report that reaches its outbox holds the settings files
        /// as they were. Bootstrap takes the client's data folder (under Mono /usr/share/OnlineBackupClient);
        /// what the test adds there is removed after.
        /// </summary>
        [Fact]
        public void ReportOfADamagedSettingsFileAtStartIsSentWithTheSettingsFiles()
        {
            string share = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OnlineBackupClient");
            string[] before = Directory.GetFileSystemEntries(share);
            // Settings an earlier start laid down there are put back after.
            string[] kept = new[] { "ClientSettings.xml", "ServiceSettings.xml" }.Select(f => Path.Combine(share, f)).Where(File.Exists).ToArray();
            string[] keptText = kept.Select(File.ReadAllText).ToArray();
            File.WriteAllText(Path.Combine(share, "ClientSettings.xml"), "<ClientSettings><Language>EN</Langu");
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceSettings.xml"));
            string port = MainWindow.FreePort().ToString();
            xml.SelectSingleNode("/ServiceSettings/ServicePort").InnerText = port;
            xml.Save(Path.Combine(share, "ServiceSettings.xml"));
            Environment.SetEnvironmentVariable("ONLINEBACKUP_DATA", share);
            AppDomain domain = AppDomain.CreateDomain("client", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Assert.True(((Starter)domain.CreateInstanceAndUnwrap(typeof(Starter).Assembly.FullName, typeof(Starter).FullName)).Run(), "the client did not end");
                string sent = File.ReadAllText(Directory.GetFiles(Path.Combine(share, "Outbox"), "*-error.txt").Single());
                Assert.Contains("Content of <ClientSettings.xml> file: \r\n<ClientSettings><Language>EN</Langu\r\n", sent);
                Assert.Contains("<ServicePort>" + port + "</ServicePort>", sent);
            }
            finally
            {
                ServiceController service = Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService");
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                AppDomain.Unload(domain);
                foreach (string added in Directory.GetFileSystemEntries(share).Except(before))
                {
                    if (Directory.Exists(added))
                        Directory.Delete(added, true);
                    else
                        File.Delete(added);
                }
                for (int i = 0; i < kept.Length; i++)
                {
                    File.WriteAllText(kept[i], keptText[i]);
                }
            }
        }

        private sealed class Starter : MarshalByRefObject
        {
            /// <summary>Runs Bootstrap's Main on a thread of its own, sending the report it offers; false if it does not end.</summary>
            public bool Run()
            {
                Thread main = new Thread(delegate()
                {
                    MainWindow.Answer("ErrorReportDlg", ResourceStrings.GetString("SENDREPORTBUTTON"));
                    MainWindow.Answer("MessageBoxForm", "OK");
                    typeof(Bootstrap).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
                }) { IsBackground = true };
                main.SetApartmentState(ApartmentState.STA);
                main.Start();
                return main.Join(TimeSpan.FromMinutes(2));
            }
        }
    }
}
