using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Xml;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Dialogs;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.IO;
using DalnoVan.Utils.System;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class ErrorReportTests
    {
        /// <summary>
        /// An error before the client has connected to the service (a damaged settings file at
        /// start): Send starts the service, and the report reaches its Outbox with each file it names.
        /// </summary>
        [Fact]
        public void ReportSentBeforeTheConnectionStartsTheServiceAndHoldsEachFileItNames()
        {
            string folder = SchedulerTests.NewFolder();
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceSettings.xml"));
            xml.SelectSingleNode("/ServiceSettings/ServicePort").InnerText = SchedulerTests.FreePort().ToString();
            xml.Save(Path.Combine(folder, "ServiceSettings.xml"));
            Environment.SetEnvironmentVariable("ONLINEBACKUP_DATA", folder);
            Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
            Singleton<ServiceSettingsEngine>.Instance.Load();
            FactoryManager.Instance.RemoteObjectsFactory = null;

            Timer clicker = new Timer { Interval = 200 };
            int waited = 0;
            bool clicked = false;
            clicker.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    Button send = form.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.OfType<Button>())
                        .FirstOrDefault(b => b.Text == ResourceStrings.GetString("SENDREPORTBUTTON"));
                    if (form is ErrorReportDlg && send != null && !clicked)
                    {
                        clicked = true;
                        // Clicked after this tick: the message box that follows needs the timer again.
                        form.BeginInvoke(new MethodInvoker(send.PerformClick));
                    }
                    else if (form.GetType().Name == "MessageBoxForm" || (form is ErrorReportDlg && ++waited > 300))
                    {
                        form.Close();
                    }
                }
            };
            ServiceController controller = Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService");
            try
            {
                clicker.Start();
                ErrorReportDlg.CreateInstance(new InvalidOperationException("There is an error in XML document (4, 37)."));

                string sent = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "Outbox"), "*-error.txt").Single());
                Assert.Contains("There is an error in XML document (4, 37).", sent);
                Assert.Contains("Content of <Logs.xml> file: \r\n" + Win32.LoadStringFromFile(FilePathProvider.LogsFilePath) + "\r\n", sent);
                Assert.Contains("Content of <Schedule.xml> file: \r\n" + Win32.LoadStringFromFile(FilePathProvider.ShedulerFilePath) + "\r\n", sent);
                Assert.Contains("Content of <ServiceSettings.xml> file: \r\n" + Win32.LoadStringFromFile(FilePathProvider.ServiceSettingsFilePath) + "\r\n", sent);
                Assert.Contains("Content of <ClientSettings.xml> file: \r\n" + Win32.LoadStringFromFile(FilePathProvider.ClientSettingsFilePath) + "\r\n", sent);
            }
            finally
            {
                clicker.Dispose();
                controller.Stop();
                controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                Directory.Delete(folder, true);
            }
        }
    }
}
