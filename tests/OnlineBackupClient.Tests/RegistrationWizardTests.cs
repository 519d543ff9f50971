using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Views.Wizard;
using DalnoVan.Views.Wizard.RegistrationWizard;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class RegistrationWizardTests
    {
        private const string Accounts =
            "<accounts><account userName='demo' password='demo' accountType='1' userProfile='HomeUser' language='EN' /></accounts>";

        /// <summary>
        /// Runs the test with the server stand-in (account demo/demo) and the service stand-in
        /// started on it through the service controller, its data in a temporary folder.
        /// </summary>
        private static void WithStandIns(System.Action<BAWebServiceStandIn, string> test)
        {
            string folder = MainWindow.NewFolder();
            BAWebServiceStandIn server = new BAWebServiceStandIn(Accounts);
            MainWindow.Settings(folder, server, null);
            try
            {
                using (MainWindow.Service())
                {
                    FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                    RemoteServiceSettings.Load();
                    test(server, folder);
                }
            }
            finally
            {
                server.Dispose();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Runs the wizard in its form: sign-in registers this computer and leads to the key
        /// step; a key whose confirmation differs keeps the wizard there; Back returns; Cancel
        /// closes the form and the wizard.
        /// </summary>
        [Fact]
        public void SignInRegistersTheComputerAndAKeyMustBeConfirmedBeforeTheLastStep()
        {
            WithStandIns((server, folder) =>
            {
                RemoteServiceSettings.Settings.FirstFailedLoginDate = DateTime.Now;
                RegistrationWizardController wizard = new RegistrationWizardController();
                string[] steps = new string[6];
                Exception failure = null;
                EventHandler drive = null;
                drive = delegate
                {
                    Application.Idle -= drive;
                    try
                    {
                        steps[0] = Controller.ActiveView;
                        wizard.NavigateNextView();
                        steps[1] = Controller.ActiveView;
                        IntroductoryWizardSetupAccountView account = (IntroductoryWizardSetupAccountView)Controller.GetViewInstance("intro-account");
                        account.UserName = "demo";
                        account.Password = "demo";
                        wizard.NavigateNextView();
                        steps[2] = Controller.ActiveView;

                        IntroductoryWizardEncryptionTypeView key = (IntroductoryWizardEncryptionTypeView)Controller.GetViewInstance("intro-security-key");
                        key.EncryptionKey = "my secret key";
                        key.textBoxConfirmKey.Text = "my secret kez";
                        key.KeyReminder = "the usual one";
                        wizard.NavigateNextView();
                        steps[3] = Controller.ActiveView;
                        key.textBoxConfirmKey.Text = "my secret key";
                        wizard.NavigateNextView();
                        steps[4] = Controller.ActiveView;
                        wizard.NavigatePrevView();
                        steps[5] = Controller.ActiveView;
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                    }
                    wizard.CancelRegistration();
                };
                Application.Idle += drive;

                Assert.Equal(DialogResult.Cancel, wizard.StartRegistration());
                Assert.Null(failure);
                Assert.Equal(new[] { "intro-start", "intro-account", "intro-security-key", "intro-security-key", "intro-complete", "intro-security-key" }, steps);
                Assert.Contains("name=\"" + Environment.MachineName + "\"", File.ReadAllText(Path.Combine(server.DataFolder, "accounts.xml")));
                Assert.Equal(DateTime.MinValue, RemoteServiceSettings.Settings.FirstFailedLoginDate);
                Assert.False(wizard.IsInProgress);
            });
        }
    }
}
